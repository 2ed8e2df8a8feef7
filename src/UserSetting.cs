/*
 * Owns the per-user XML settings file under the application data folder, and the single
 * XmlDocument that the other settings classes here read and save. Static members create the folder
 * and file on demand, load the document once, list saved logons, and read or write values by
 * slash-separated paths. An instance ties one LogOnUser to that document. When SetLogonUser runs
 * during construction, it records the site, user, password choice and last-logon time, which
 * PSSiteUserConfig relies on to find its elements.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Xml;
    using System.IO;
    using System.Windows.Forms;
    using System.Data;
    using System.Globalization;
    using System.Collections.ObjectModel;
    using DormeMex.ClientLibrary.Resources;
    using DormeMex.Common;

    public class UserSetting
    {
        private const string _configFileName = "UserSetting.xml";
        private const string _dataFolderName = "DormeMex";
        /// <summary>
        /// Shared document loaded once by Config. The other classes reach it through OwnerDocument
        /// and save it whole to ConfigPath.
        /// </summary>
        private static XmlDocument _config;
        private static UserSetting _CurrentUserSetting;
        private static string _folderPath;
        private LogOnUser _LogonInformation;

        private PSSiteUserConfig _configSetting;

        public static XmlDocument Config
        {
            get
            {
                if (_config == null)
                {
                    _config = new XmlDocument();
                    // Reading ConfigPath first creates the file with an empty UserSetings root if
                    // it is missing, so Load finds a file even on first run.
                    _config.Load(ConfigPath);
                }
                return _config;
            }
        }

        public static string ConfigPath
        {
            get
            {
                // Every read checks the disk and recreates the file if it was deleted, though an
                // already loaded Config keeps its in-memory contents.
                string configPath = Path.Combine(FolderPath, _configFileName);
                if (!File.Exists(configPath))
                {
                    CreateConfigFile();
                }
                return configPath;
            }
        }

        private static string UserKey
        {
            get
            {
                // The key is the part of the digest string from index 24 on. Because it comes from
                // the file path, moving the settings folder changes the key, and stored passwords
                // no longer decrypt with it.
                string MD5 = Encryptor.MD5(ConfigPath);
                return MD5.Substring(24);
            }
        }

        public static UserSetting CurrentUserSetting
        {
            get { return _CurrentUserSetting; }
            set
            {
                _CurrentUserSetting = value;
            }
        }

        public static string FolderPath
        {
            get
            {
                if (_folderPath == null)
                {
                    _folderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), _dataFolderName);
                    // Settings live in a fixed subfolder below the data folder; the folder is
                    // created on first access and the path is cached.
                    _folderPath = Path.Combine(_folderPath, "2.1.2011.0126");
                    if (!Directory.Exists(_folderPath))
                    {
                        Directory.CreateDirectory(_folderPath);
                    }
                }
                return _folderPath;
            }
        }

        public static Collection<LogOnUser> LogOnUsers
        {
            get
            {
                // Rebuilt from the document on every access, so callers get a fresh collection
                // each time.
                return GetLogonUserList();
            }
        }

        #region logUser

        private static Collection<LogOnUser> GetLogonUserList()
        {
            Collection<LogOnUser> users = new Collection<LogOnUser>();
            // Every User element must have UserName, Password and LastLogon attributes, and its
            // parent Site a Url attribute; a missing one throws NullReferenceException.
            XmlNodeList nodeList = Config.SelectNodes("/UserSetings/Site/User");

            DataTable UserList = new DataTable("UserList");
            UserList.Locale = System.Globalization.CultureInfo.CurrentCulture;
            UserList.Columns.Add("SiteURL");
            UserList.Columns.Add("UserName");
            UserList.Columns.Add("Password");
            // Typed as DateTime so the view below sorts by time, not by text.
            UserList.Columns.Add("LastLogon", typeof(DateTime));
            for (int i = 0; i < nodeList.Count; i++)
            {
                string[] s = new string[]{nodeList[i].ParentNode.Attributes["Url"].Value,
                nodeList[i].Attributes["UserName"].Value,
                nodeList[i].Attributes["Password"].Value,
                nodeList[i].Attributes["LastLogon"].Value};
                UserList.Rows.Add(s);
            }

            DataView dv = UserList.DefaultView;
            dv.Sort = "LastLogon DESC";
            // ToTable copies the rows in sorted order, most recent logon first.
            UserList = dv.ToTable();

            for (int i = 0; i < UserList.Rows.Count; i++)
            {
                DataRow dr = UserList.Rows[i];
                LogOnUser user = new LogOnUser();
                user.SiteUrl = dr["SiteURL"].ToString();
                user.UserName = dr["UserName"].ToString();
                // An empty stored password stays empty instead of being passed to decryption.
                user.Password = (String.IsNullOrEmpty(dr["Password"].ToString()) ? "" : DecryptString(dr["Password"].ToString()));
                users.Add(user);
            }
            return users;
        }

        public LogOnUser CurrentLogOnInformation
        {
            get { return _LogonInformation; }
        }

        public UserSetting(LogOnUser userLogOnInformation)
        {
            _LogonInformation = userLogOnInformation;
            SetLogonUser();
        }

        /// <summary>
        /// Passing false skips SetLogonUser and leaves the file untouched; ConfigSetting then needs
        /// the User and Setings elements to exist already.
        /// </summary>
        public UserSetting(LogOnUser userLogOnInformation, bool setLogOnUser)
        {
            _LogonInformation = userLogOnInformation;
            if (setLogOnUser)
            {
                SetLogonUser();
            }
        }

        public PSSiteUserConfig ConfigSetting
        {
            get
            {
                // Created on first use; its constructor also adds a CheckOutFiles element if
                // missing and saves.
                if (_configSetting == null)
                {
                    _configSetting = new PSSiteUserConfig(_LogonInformation);
                }
                return _configSetting;
            }
        }

        private string _cachePath;
        /// <summary>
        /// 获取当前连接信息的缓存目录。
        /// </summary>
        public string CacheFolderPath
        {
            get
            {
                //initial cache folder path
                if (_cachePath == null)
                {
                    _cachePath = _LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture).Replace("http://", string.Empty).Replace("https://", string.Empty).Replace("/", ".");
                    _cachePath = _cachePath.Replace(':', '.').Trim();
                    _cachePath = Path.Combine(FolderPath, _cachePath);
                    _cachePath = Path.Combine(_cachePath, _LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture));
                    DirectoryInfo folder = new DirectoryInfo(_cachePath);
                    if (!folder.Exists)
                    {
                        folder.Create();
                    }
                }

                return _cachePath;
            }
        }

        /// <summary>
        /// Gets or sets windows integrated user.
        /// </summary>
        public static bool WindowsIntegrated
        {
            get
            {
                string integrated = _ReadSetting("/UserSetings", "WindowsIntegrated");
                if (string.IsNullOrEmpty(integrated))
                {
                    return false;
                }
                // bool.Parse accepts only "True" or "False", ignoring case, so any other stored
                // text throws FormatException.
                return bool.Parse(integrated);
            }
            // With OverWrite true, the path "/UserSetings" resolves to the existing root, and the
            // attribute is set on it.
            set { _WriteSetting("/UserSetings", "WindowsIntegrated", value.ToString(), true); }
        }

        /// <summary>
        /// Gets or sets Cultrue.
        /// </summary>
        public static string CultureInfo
        {
            // This property name hides the System.Globalization.CultureInfo type inside the class,
            // which is why the class spells that type out in full.
            get { return _ReadSetting("/UserSetings", "CultrueInfo"); }
            set { _WriteSetting("/UserSetings", "CultrueInfo", value, true); }
        }

        #endregion logUser

        #region setting
        private void SetLogonUser()
        {
            // Site URL and user name are stored lowercased, so lookups here and in
            // PSSiteUserConfig match regardless of the case typed at logon.
            if (string.IsNullOrEmpty(_ReadSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]", "Url")))
            {
                // OverWrite false with a last step that has no predicate always appends a new Site
                // element, which is why the read above guards it.
                _WriteSetting("/UserSetings/Site", "Url", _LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture), false);
            }
            if (string.IsNullOrEmpty(_ReadSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/User[@UserName=" + XPathLiteral(_LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]", "UserName")))
            {
                _WriteSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/User", "UserName", _LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture), false);
                // Uses the three-argument overload with an empty value, which creates the Setings
                // element and leaves its text alone.
                _WriteSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/User[@UserName=" + XPathLiteral(_LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/Setings", "", false);
            }
            switch (_LogonInformation.SaveInfo)
            {
                case 0:
                    _WriteSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/User[@UserName=" + XPathLiteral(_LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]", "Password", "", true);
                    break;
                case 1:
                    _WriteSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/User[@UserName=" + XPathLiteral(_LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]", "Password", EncryptString(_LogonInformation.Password), true);
                    break;
            }
            // Refreshed on every SetLogonUser call; GetLogonUserList sorts on it, newest first.
            _WriteSetting("/UserSetings/Site[@Url=" + XPathLiteral(_LogonInformation.SiteUrl.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]/User[@UserName=" + XPathLiteral(_LogonInformation.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture)) + "]", "LastLogon", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture), true);
        }

        #endregion

        #region encrypt

        private static string EncryptString(string sInputString)
        {
            // Both directions use UserKey, so encryption and decryption must run against the same
            // ConfigPath.
            return Encryptor.EncryptString(sInputString, UserKey);
        }

        private static string DecryptString(string sInputString)
        {
            return Encryptor.DecryptString(sInputString, UserKey);
        }

        #endregion

        #region config
        private static void CreateConfigFile()
        {
            XmlDocument xd = new XmlDocument();
            XmlDeclaration xdecl = xd.CreateXmlDeclaration("1.0", "utf-8", null);
            xd.AppendChild(xdecl);
            XmlElement root = xd.CreateElement("UserSetings");
            xd.AppendChild(root);
            if (!Directory.Exists(FolderPath))
            {
                Directory.CreateDirectory(FolderPath);
            }
            xd.Save(Path.Combine(FolderPath, _configFileName));
        }

        /// <summary>
        /// Quotes a value as an XPath string literal, so an apostrophe in it cannot end the literal.
        /// </summary>
        internal static string XPathLiteral(string value)
        {
            // Worked cases: it's has an apostrophe but no double quote, so it becomes "it's". The
            // value a'b"c has both, so it becomes concat('a',"'",'b"c').
            if (value.IndexOf('\'') < 0)
            {
                return "'" + value + "'";
            }
            if (value.IndexOf('"') < 0)
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static string _ReadSetting(string Xpath)
        {
            string s = string.Empty;
            XmlNodeList xl = Config.SelectNodes(Xpath);
            foreach (XmlNode xnode in xl)
            {
                // Joins the inner text of every matching node with semicolons; no match gives an
                // empty string.
                s += ((string.IsNullOrEmpty(s)) ? xnode.InnerText : ";" + xnode.InnerText);
            }
            return s;
        }


        private static string _ReadSetting(string Xpath, string AttributeName)
        {
            // A missing node and a missing attribute both read as an empty string, which callers
            // treat as not yet set.
            XmlNode xn = Config.SelectSingleNode(Xpath);
            if (xn == null)
            {
                return string.Empty;
            }
            if (xn.Attributes[AttributeName] == null)
            {
                return string.Empty;
            }
            return xn.Attributes[AttributeName].Value;
        }

        /// <summary>
        /// Write Setting,will Create not exist Element if not overwrite.
        /// </summary>
        private static void _WriteSetting(string Xpath, string value, bool OverWrite)
        {
            // Walks the path the same way as the attribute overload below. Here, missing steps are
            // created only when OverWrite is false, and an empty value leaves the text unchanged.
            string[] xpath = Xpath.Split(new char[] { '/' });
            XmlNode xnRoot = Config.SelectSingleNode("/");
            XmlNode xn = null;
            for (int i = 0; i < xpath.Length; i++)
            {
                if (string.IsNullOrEmpty(xpath[i]) || (xpath[i].IndexOf('[') > 0 && xpath[i].IndexOf(']') < 0))
                {
                    xpath[i + 1] = xpath[i] + "/" + xpath[i + 1];
                }
                else
                {
                    xn = xnRoot.SelectSingleNode(xpath[i]);
                    if (xn == null && !OverWrite)
                    {
                        xn = xnRoot.AppendChild(Config.CreateElement(xpath[i]));
                        xnRoot.AppendChild(xn);
                        xnRoot = xnRoot.SelectSingleNode(xpath[i]);
                    }
                    else
                    {
                        xnRoot = xnRoot.SelectSingleNode(xpath[i]);
                    }
                }
            }
            if (!string.IsNullOrEmpty(value))
            {
                xnRoot.InnerText = value;
            }
            Config.Save(ConfigPath);
        }

        private static void _WriteSetting(string Xpath, string AttributeName, string value, bool OverWrite)
        {
            // Splitting on '/' also cuts through slashes inside predicates, so pieces are
            // rejoined: an empty piece, or one with '[' but no ']', is glued onto the next. Worked
            // case: the leading empty piece turns UserSetings into /UserSetings. Site[@Url='x/y']
            // splits into Site[@Url='x and y'], which rebuild into the whole step before it is
            // selected.
            string[] xpath = Xpath.Split(new char[] { '/' });
            XmlDocument xDoc = Config;
            XmlNode xnRoot = xDoc.SelectSingleNode("/");
            XmlNode xn = null;
            // The last step is left out of the walk and handled after it; missing intermediate
            // steps are always created here, whatever OverWrite says.
            for (int i = 0; i < xpath.Length - 1; i++)
            {
                if (string.IsNullOrEmpty(xpath[i]) || (xpath[i].IndexOf('[') > 0 && xpath[i].IndexOf(']') < 0))
                {
                    xpath[i + 1] = xpath[i] + "/" + xpath[i + 1];
                }
                else
                {
                    xn = xnRoot.SelectSingleNode(xpath[i]);
                    if (xn == null)
                    {
                        xn = xnRoot.AppendChild(xDoc.CreateElement(xpath[i]));
                        xnRoot.AppendChild(xn);
                        xnRoot = xnRoot.SelectSingleNode(xpath[i]);
                    }
                    else
                    {
                        xnRoot = xnRoot.SelectSingleNode(xpath[i]);
                    }
                }
            }
            string lastNode = xpath[xpath.Length - 1];
            xn = xnRoot.SelectSingleNode(lastNode);
            // With OverWrite and an existing node, the attribute is updated in place. Otherwise a
            // new element named by the last step is appended, so OverWrite false adds a sibling
            // even when a match exists.
            if (OverWrite && xn != null)
            {
                ((XmlElement)xn).SetAttribute(AttributeName, value);
            }
            else
            {
                xn = xnRoot.AppendChild(xDoc.CreateElement(lastNode));
                ((XmlElement)xn).SetAttribute(AttributeName, value);
                xnRoot.AppendChild(xn);
            }
            // Saves the whole shared document, not only the changed node.
            xDoc.Save(ConfigPath);
        }
        #endregion
    }
}
