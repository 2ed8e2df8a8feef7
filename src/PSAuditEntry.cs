using System;
using System.Xml.Serialization;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// Provide functions to audit the PS Object.
    /// </summary>
    [XmlRoot(Namespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", IsNullable = false, ElementName = "PSAuditEntry")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class PSAuditEntry
    {
        #region Private field
        private string _event;
        private string _itemId;
        private string _itemType;
        private string _projectId;
        private string _userName;
        private string _occurred;
        private string _docLocation;
        #endregion

        #region Public property
        /// <summary>
        /// Get or set the item id.
        /// </summary>
        [XmlAttribute]
        public string ItemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }
        
        /// <summary>
        /// Get or set the project id.
        /// </summary>
        [XmlAttribute]
        public string ProjectId
        {
            get { return _projectId; }
            set { _projectId = value; }
        }
        
        /// <summary>
        /// Get or set the user name.
        /// </summary>
        [XmlAttribute]
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Get or set the audit event.
        /// </summary>
        [XmlAttribute]
        public string Event
        {
            get { return _event; }
            set { _event = value; }
        }
        
        /// <summary>
        /// Get or set the occurred time.
        /// </summary>
        [XmlAttribute]
        public string Occurred
        {
            get { return _occurred; }
            set { _occurred = value; }
        }
        
        /// <summary>
        /// Get or set the item type.
        /// </summary>
        [XmlAttribute]
        public string ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }
        
        /// <summary>
        /// Get or set the doc location.
        /// </summary>
        [XmlAttribute]
        public string DocLocation
        {
            get { return _docLocation; }
            set { _docLocation = value; }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the PSAuditEntry class.
        /// </summary>
        public PSAuditEntry()
        { }

        /// <summary>
        /// Initializes a new instance of the PSAuditEntry class.
        /// </summary>
        /// <param name="xml">The xml string includes the information of audit entry.</param>
        internal PSAuditEntry(string xml)
        {
            // The xml must hold a root element that has all seven attributes, or .Value throws
            // NullReferenceException. Names differ in case from the properties, for example
            // "ItemID" for ItemId.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode node = doc.DocumentElement;

            _docLocation = node.Attributes["DocLocation"].Value;
            _event = node.Attributes["Event"].Value;
            _itemId = node.Attributes["ItemID"].Value;
            _itemType = node.Attributes["ItemType"].Value;
            _occurred = node.Attributes["Occurred"].Value;
            _projectId = node.Attributes["ProjectID"].Value;
            _userName = node.Attributes["UserName"].Value;
        }

        #endregion

        #region Public method

        /// <summary>
        /// Get audit event types.
        /// </summary>
        /// <returns>Event types</returns>
        public static string[] GetAuditEventType()
        {
            // This goes through the shared default helper, so it uses that helper's server rather
            // than any particular project's.
            return WebServiceHelper.DefaultHelper.PSPermissionHelper.GetAuditEventType(); 
        }

        /// <summary>
        /// Get audit item types.
        /// </summary>
        /// <returns>Item types</returns>
        public static string[] GetAuditItemType()
        {
            // This calls the server on every invocation; nothing is cached.
            return WebServiceHelper.DefaultHelper.PSPermissionHelper.GetAuditItemType();
        }
        #endregion

    }
}
