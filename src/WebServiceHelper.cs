using System;
using System.Globalization;
using System.Net;
using System.Xml;
using DormeMex.ClientLibrary.Resources;
using DormeMex.ClientLibrary.PSExtentionService;
using DormeMex.ClientLibrary.PSPermissionService;
using DormeMex.ClientLibrary.PSStorageService;
using DormeMex.ClientLibrary.WSSListsService;
using DormeMex.ClientLibrary.WSSUserGroupService;
using DormeMex.Common;

namespace DormeMex.ClientLibrary {
  /// <summary>
  /// Represent an exception returned from web service.
  /// </summary>
  [global::System.Serializable]
  public class WebSerivceException : Exception {
    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public WebSerivceException() { }

    /// <summary>
    /// Constructor with exception message.
    /// </summary>
    /// <param name="msg">Exception message</param>
    public WebSerivceException(string msg)
      : base(msg) {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    protected WebSerivceException(
    System.Runtime.Serialization.SerializationInfo info,
    System.Runtime.Serialization.StreamingContext context)
      : base(info, context) { }

    /// <summary>
    /// Constructor
    /// </summary>
    public WebSerivceException(string message, Exception innerException)
      : base(message, innerException) {
    }
    #endregion
  }

  /// <summary>
  /// Provides interoperation with DormeMex web services(hosted by WSS).
  /// </summary>
  public class WebServiceHelper : IDisposable {
    #region private fields
    /// <summary>
    /// Static state shared by every instance; setting it affects all helpers that are built later
    /// with the server-only constructor.
    /// </summary>
    private static ICredentials _defaultCredentials;

    private static WebServiceHelper _defaultHelper;

    private string _server;

    private ICredentials _credential;

    private PSStorage _PSStorageHelper;

    private UserGroup _wssUserGroupHelper;

    private PSPermissionService.PSPermission _PSPermissionHelper;

    private Lists _wssListHelper;

    private PSExtention _PSExtentionHelper;

    #endregion

    #region static properties
    /// <summary>
    /// Gets or sets the default credential(user name and password) that used to login WSS site(s).
    /// </summary>
    public static ICredentials DefaultCredentials {
      get {
        if (_defaultCredentials == null) {
          // Reading before anything is assigned throws ArgumentNullException rather than returning
          // null, so callers must log in first.
          throw new ArgumentNullException(StringInformationRes.NoUserLogin);
        }
        return _defaultCredentials;
      }
      set {
        _defaultCredentials = value;
      }
    }

    /// <summary>
    /// Gets or sets the default helper for the default WSS site.
    /// </summary>
    /// <exception cref="ArgumentNullException">If the default helper has be set when accese.</exception>
    public static WebServiceHelper DefaultHelper {
      get {
        if (_defaultHelper == null) {
          throw new ArgumentNullException(StringInformationRes.NotLoggedInSite);
        }
        return _defaultHelper;
      }
      set {
        _defaultHelper = value;
      }
    }

    #endregion

    #region static Methods
    /// <summary>
    /// Use the credential(user name and password) of this helper to check whether user logged in WSS site.
    /// </summary>
    /// <returns>True if current user has been authenticated by WSS site.</returns>
    public bool CheckCredentials() {
      bool checkResult = false;

      // Only NetworkCredential is supported; any other ICredentials type gives null here and the
      // next line throws NullReferenceException.
      NetworkCredential credential = _credential as NetworkCredential;
      string currentVersion = "2.1.2011.0126";
      string result = string.Empty;

      try {
        result = PSPermissionHelper.CheckLoginWithVersion(credential.UserName, credential.Password, currentVersion);
      } catch (Exception ex) {
        // The type is matched by name, so only a SOAP fault falls back to the older login call;
        // every other failure is rethrown unchanged.
        if (ex.GetType().Name.Equals("SoapException")) {
          // may be the version of current Extendsion is too low, so CheckLoginWithVersion call failed.
          result = PSPermissionHelper.CheckLogin(credential.UserName, credential.Password);
        } else {
          throw;
        }
      }
      
      // Anything other than "true" or "false" is treated as a possible error fragment;
      // HandleResult throws if it is one, and otherwise the login counts as failed.
      if(result.Trim().ToLower()!="true" && result.Trim().ToLower()!="false") {
        HandleResult(result);
        checkResult = false;
      } else {
        // bool.Parse ignores case and surrounding white space, so it accepts the same trimmed
        // values that the check above let through.
        checkResult = bool.Parse(result);
      }
      return checkResult;
    }

    private bool CheckVersion(string requiredVersion, string currentVersion) {
      string[] rArray = requiredVersion.Split('.');
      string[] cArray = currentVersion.Split('.');

      // Only the first two dot-separated parts are compared as integers. For example, 2.1 against
      // 2.0 returns true at the second part.
      for (int i = 0; i < 2; i++) {
        int r = Convert.ToInt32(rArray[i]);
        int c = Convert.ToInt32(cArray[i]);

        if (r != c) {
          return c > r;
        }
      }

      if (rArray.Length > 2) {
        // The text after the second dot has a dot inserted at index 7 before it is parsed as a
        // date, so that part must be at least seven characters long.
        return DateTime.Parse(currentVersion.Substring(currentVersion.IndexOf('.', currentVersion.IndexOf('.') + 1) + 1).Insert(7, ".")) >= DateTime.Parse(requiredVersion.Substring(requiredVersion.IndexOf('.', requiredVersion.IndexOf('.') + 1) + 1).Insert(7, "."));
      }

      return true;
    }

    #endregion

    #region constructors
    /// <summary>
    /// Constructs a new instance for the specific WSS site and credential(user name and password) to login the site.
    /// </summary>
    /// <param name="server"></param>
    /// <param name="credential"></param>
    public WebServiceHelper(string server, ICredentials credential) {
      _credential = credential;
      init(server);
    }

    /// <summary>
    /// Constructs a new instance for the specific WSS site that using the DefaultCredentials to login current site.
    /// </summary>
    /// <param name="server"></param>
    public WebServiceHelper(string server) {
      // _credential is always null at this point in a new instance, so the static
      // DefaultCredentials is always used, and reading it throws if none is set.
      if (_credential == null) {
        _credential = DefaultCredentials;
      }
      init(server);
    }

    private void init(string server) {
      // Timeout is in milliseconds; 180000 ms gives each service call 3 minutes.
      const int TimeOut = 180000;
      _server = server;
      if (!Server.EndsWith("/", StringComparison.OrdinalIgnoreCase)) {
        _server += "/";
      }

      _PSStorageHelper = new PSStorage();
      // Credentials is assigned straight after, so the explicit credential replaces the default
      // one that this flag would have set.
      _PSStorageHelper.UseDefaultCredentials = true;
      _PSStorageHelper.Credentials = _credential;
      _PSStorageHelper.Url = Server + "_vti_bin/PSStorage.asmx";
      _PSStorageHelper.Timeout = TimeOut;

      _wssUserGroupHelper = new UserGroup();
      _wssUserGroupHelper.UseDefaultCredentials = true;
      _wssUserGroupHelper.Credentials = _credential;
      _wssUserGroupHelper.Url = Server + "_vti_bin/UserGroup.asmx";
      _wssUserGroupHelper.Timeout = TimeOut;

      _PSPermissionHelper = new PSPermissionService.PSPermission();
      _PSPermissionHelper.UseDefaultCredentials = true;
      _PSPermissionHelper.Credentials = _credential;
      _PSPermissionHelper.Url = Server + "_vti_bin/PSPermission.asmx";
      _PSPermissionHelper.Timeout = TimeOut;

      _wssListHelper = new Lists();
      _wssListHelper.UseDefaultCredentials = true;
      _wssListHelper.Credentials = _credential;
      _wssListHelper.Url = Server + "_vti_bin/Lists.asmx";
      _wssListHelper.Timeout = TimeOut;

      _PSExtentionHelper = new PSExtention();
      _PSExtentionHelper.UseDefaultCredentials = true;
      _PSExtentionHelper.Credentials = _credential;
      _PSExtentionHelper.Url = Server + "_vti_bin/PSExtention.asmx";
      _PSExtentionHelper.Timeout = TimeOut;
    }

    #endregion

    #region properties
    /// <summary>
    /// Gets current WSS site(server).
    /// </summary>
    public string Server {
      get {
        return _server;
      }
    }

    /// <summary>
    /// Gets the Web Service(web services class) helper object for underlying site/server.
    /// </summary>
    public PSStorage PSStorageHelper {
      get { return _PSStorageHelper; }
    }

    /// <summary>
    /// Gets the Web Service(web services class) helper object for underlying site/server.
    /// </summary>
    public UserGroup WssUserGroupHelper {
      get { return _wssUserGroupHelper; }
    }

    /// <summary>
    /// Gets the Web Service(web services class) helper object for underlying site/server.
    /// </summary>
    public PSPermissionService.PSPermission PSPermissionHelper {
      get { return _PSPermissionHelper; }
    }

    /// <summary>
    /// Gets the Web Service(web services class) helper object for underlying site/server.
    /// </summary>
    public Lists WssListHelper {
      get { return _wssListHelper; }
    }

    /// <summary>
    /// Gets the Web Service(web services class) helper object for underlying site/server.
    /// </summary>
    public PSExtention PSExtentionHelper {
      get { return _PSExtentionHelper; }
    }

    #endregion

    #region static helper methods
    /// <summary>
    /// Checks if the result fragment is an error node that info the error details.
    /// </summary>
    /// <param name="resultFragment">the xml fragment to check.</param>
    /// <returns></returns>
    public static bool IsErrorResult(string resultFragment) {
      // Null or empty input counts as success, so HandleResult never throws on an empty reply.
      if (string.IsNullOrEmpty(resultFragment)) return false;
      System.IO.StringReader sr = new System.IO.StringReader(resultFragment);
      XmlTextReader reader = new XmlTextReader(sr);
      reader.DtdProcessing = DtdProcessing.Prohibit;
      // Only the first node is read, so an Error element counts only when it comes first; an XML
      // declaration or leading white space hides it.
      reader.Read();
      if (reader.Name == "Error") {
        return true;
      }
      return false;
    }

    private static void ParseErrorResult(string ErrorFragment, out int ErrorID, out string ErrorMsg, out string ErrorType) {
      System.IO.StringReader sr = new System.IO.StringReader(ErrorFragment);
      XmlTextReader reader = new XmlTextReader(sr);
      reader.DtdProcessing = DtdProcessing.Prohibit;
      reader.Read();

      // If an attribute is missing, the reader does not move and reads the previous node's value;
      // a missing or non-numeric ID throws in Convert.ToInt32.
      reader.MoveToAttribute("ID");
      reader.ReadAttributeValue();
      ErrorID = Convert.ToInt32(reader.Value, CultureInfo.CurrentCulture);

      reader.MoveToAttribute("Message");
      reader.ReadAttributeValue();
      ErrorMsg = reader.Value;

      reader.MoveToAttribute("Type");
      reader.ReadAttributeValue();
      ErrorType = reader.Value;
    }

    /// <summary>
    /// Checks the return result from web services, if the string is an error result xml fragment, will throw exception.
    /// </summary>
    /// <param name="resultFragment">result returned from web services.</param>
    public static void HandleResult(string resultFragment) {
      if (IsErrorResult(resultFragment)) {
        int ErrorID;
        string ErrorMsg, ErrorType;
        ParseErrorResult(resultFragment, out ErrorID, out ErrorMsg, out ErrorType);

        if (string.IsNullOrEmpty(ErrorType)) {
          throw new WebSerivceException(ErrorMsg);
        } else {
          // ErrorType must name a PSExceptionType member exactly; an unknown name makes Enum.Parse
          // throw ArgumentException in place of the server error.
          throw new PSException((PSExceptionType)Enum.Parse(typeof(PSExceptionType), ErrorType), ErrorMsg);
        }
      }
    }

    #endregion

    #region IDispose implements

    /// <summary>
    /// Releases all the resourced used by underlying web services call helper.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing) {
      if (!_disposed) {
        if (disposing) {
          _PSExtentionHelper.Dispose();
          _PSPermissionHelper.Dispose();
          _PSStorageHelper.Dispose();
          _wssListHelper.Dispose();
          _wssUserGroupHelper.Dispose();
        }
      }
      // The flag is set even when disposing is false, so a later Dispose(true) skips releasing the
      // service proxies.
      _disposed = true;
    }

    private bool _disposed;

    /// <summary>
    /// Releases all the resourced used by underlying web services call helper.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
  }

}
