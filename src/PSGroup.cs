using System;
using System.Globalization;
using System.Text;
using System.Xml;
using DormeMex.ClientLibrary.Properties;
using DormeMex.Common;

namespace DormeMex.ClientLibrary {
  /// <summary>
  /// Represents DormeMex group entity that used to group DormeMex users.
  /// </summary>
  public class PSGroup : PSMember {

    #region fields

    /// <summary>
    /// Filled either by the public constructor with blank defaults and Security type, or from the
    /// server's group XML; the id is only set later through setID.
    /// </summary>
    private int _idField;

    private string _nameField;

    private string _descriptionField;

    private string _ownerIDField;

    private PSGroupType _typeField;

    private string _projectIDField;

    private bool _isSiteGroup;

    private bool _isModified;

    /// <summary>
    /// Holds the outer XML the group was read from; it is not refreshed when properties change, so
    /// the Xml property is the current form.
    /// </summary>
    internal string _xml;

    private PSUserCollection _users;
    #endregion

    #region public Properties

    /// <summary>
    /// Gets a value that indicates whether current group has been modified before last Update opearation.
    /// </summary>
    public bool IsModified {
      get { return _isModified; }
      internal set { _isModified = value; }
    }

    /// <summary>
    /// Gets the unique group id.
    /// </summary>
    public override int Id {
      get { return _idField; }
    }

    /// <summary>
    /// Gets or sets the group name.
    /// </summary>
    public override string Name {
      get { return _nameField; }
      // Every setter marks the group modified so that Update sends it; assigning the same value
      // still counts as a change.
      set { _nameField = value; _isModified = true; }
    }

    /// <summary>
    /// Gets a value that indicates whether the user is in current group.
    /// </summary>
    /// <param name="user">The user to be checked whether it is the member of current group.</param>
    /// <returns>True if the user is in this group; otherwise, False.</returns>
    public bool IsUserInGroup(PSUser user) {
      // Lookup is by logon name only, so a user is treated as a member whenever any entry in Users
      // has the same LogOnName.
      PSUser userInGroup = Users.GetByName(user.LogOnName);
      return userInGroup != null;
    }

    /// <summary>
    /// Gets the UNIC group logon name.
    /// </summary>
    public override string LogOnName {
      // Derived from the name and the project id each time it is read; the setter discards its
      // value, so the logon name cannot be set directly.
      get { return FormatHelper.GetAbsoluteProperty(_nameField, ProjectId); }
      set { }
    }

    /// <summary>
    /// Gets or sets the group description.
    /// </summary>
    public string Description {
      get { return _descriptionField; }
      set { _descriptionField = value; _isModified = true; }
    }

    /// <summary>
    /// Gets or sets the group owner id.
    /// </summary>
    public string OwnerId {
      get { return _ownerIDField; }
      set { _ownerIDField = value; _isModified = true; }
    }

    /// <summary>
    /// Gets the project id that current group is in; null for site group(IsSiteGroup=true).
    /// </summary>
    public string ProjectId {
      get { return _projectIDField; }
    }

    /// <summary>
    /// Gets wether current group is site group that is the member of all projects; false for other grpups that are project specificed.
    /// </summary>
    public bool IsSiteGroup {
      get { return _isSiteGroup; }
    }

    /// <summary>
    /// Gets the group type(security/distribution).
    /// </summary>
    public PSGroupType GroupType {
      get { return _typeField; }
    }

    /// <summary>
    /// Gets a PSUserCollection contains all users in current group.
    /// </summary>
    public PSUserCollection Users {
      // The collection is created on first access and then reused, so later reads see the same
      // instance.
      get {
        if (_users == null) {
          _users = new PSUserCollection(this);
        }
        return _users;
      }
    }

    /// <summary>
    /// Gets Xml that represent current group with all users in this group with format compliance to xml Schema Definition(XSD)
    /// </summary>
    public string Xml {
      get {
        StringBuilder sb = new StringBuilder();
        // Attributes are written without a declaration or an enclosing document, giving a single
        // PSGroup element followed by the raw user XML.
        XmlTextWriter writer = new XmlTextWriter(new System.IO.StringWriter(sb, CultureInfo.CurrentCulture));
        writer.WriteStartElement("PSGroup");
        // Id is formatted with the current culture, and initMember parses it back the same way, so
        // both ends must agree on the culture.
        writer.WriteAttributeString("ID", Id.ToString(CultureInfo.CurrentCulture));
        writer.WriteAttributeString("Name", Name);
        writer.WriteAttributeString("OwnerID", OwnerId);
        writer.WriteAttributeString("Description", Description);
        writer.WriteAttributeString("ProjectID", ProjectId);
        writer.WriteAttributeString("IsSiteGroup", IsSiteGroup.ToString());
        writer.WriteAttributeString("Type", GroupType.ToString());

        // The users' XML is inserted unescaped, so Users.Xml must already be well formed for the
        // result to parse.
        writer.WriteRaw(Users.Xml);
        writer.WriteEndElement();

        return sb.ToString();

      }
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Initializes the underlying id,projectId fields
    /// </summary>
    /// <param name="id">The id of this group.</param>
    /// <param name="pid">The project id that this group belongs to; null for site group.</param>
    /// <param name="isSite">Whether this group is a site group(isSite=true) or a project group(isSite=false)</param>
    internal void setID(int id, string pid, bool isSite) {
      // Sets the modified flag as well, so a group that has just been given an id is sent by the
      // next Update.
      _idField = id;
      _projectIDField = pid;
      _isSiteGroup = isSite;
      _isModified = true;
    }
    #endregion

    #region constructor

    /// <summary>
    /// Initializes a PSGroup object with default(a blank and modified) status.
    /// Need to initialize properties: Name and GroupType at lease before Add it to a PSGroupCollection.
    /// </summary>
    public PSGroup() {
      _nameField = string.Empty;
      _ownerIDField = string.Empty;
      _descriptionField = string.Empty;
      _typeField = PSGroupType.Security;
      // Project id starts empty rather than null, so the Xml property writes an empty ProjectID
      // attribute for a group that was never given one.
      _projectIDField = string.Empty;
    }

    /// <summary>
    /// Initializes a PSGroup object based on specific group information with xml format compliance with Xsd.
    /// </summary>
    /// <param name="groupNode">The XmlNode that represent this group with the format compliance with Xsd.</param>
    internal PSGroup(XmlNode groupNode) {
      initMember(groupNode);
    }

    private void initMember(XmlNode xml) {
      // Every attribute is required: if one is missing, the indexer returns null and reading Value
      // throws; ID, IsSiteGroup and Type also throw on values that do not parse.
      _nameField = xml.Attributes["Name"].Value;
      _descriptionField = xml.Attributes["Description"].Value;
      _idField = int.Parse(xml.Attributes["ID"].Value, CultureInfo.CurrentCulture);
      _ownerIDField = xml.Attributes["OwnerID"].Value;
      _projectIDField = xml.Attributes["ProjectID"].Value;
      _isSiteGroup = bool.Parse(xml.Attributes["IsSiteGroup"].Value);
      _typeField = (PSGroupType)Enum.Parse(typeof(PSGroupType), xml.Attributes["Type"].Value);
      // _isModified stays false here, so a group loaded from the server is not sent by Update
      // until a setter or setID changes it.
      _xml = xml.OuterXml;
    }

    /// <summary>
    /// Initializes a PSGroup object based on specific group id.
    /// Will throw if the unerlying group doesn't exsit.
    /// </summary>
    /// <param name="id">group id.</param>
    internal PSGroup(int id) {
      string result = WebServiceHelper.DefaultHelper.PSPermissionHelper.GetGroupByID(id);
      // Throws before parsing when the server returns an Error fragment, so a missing group
      // surfaces as an exception and not as a parse failure.
      WebServiceHelper.HandleResult(result);
      XmlDocument xmlDoc = new XmlDocument();
      // No resolver is set, so external entities and DTDs referenced by the reply are not fetched.
      xmlDoc.XmlResolver = null;
      xmlDoc.LoadXml(result);
      // Takes the first element in document order, which is the root group element of the reply.
      initMember(xmlDoc.SelectSingleNode("//*"));
    }

    #endregion

    #region public methods

    /// <summary>
    /// Updates/saves changes of member properties.
    /// </summary>
    public void Update() {
      // Unmodified groups make no service call; IsModified is not reset afterwards, so later
      // Update calls send the group again.
      if (IsModified) {
        string result = WebServiceHelper.DefaultHelper.PSPermissionHelper.UpdateGroup(Xml);
        WebServiceHelper.HandleResult(result);
      }
    }

    #endregion

  }
}
