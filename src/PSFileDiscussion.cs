#region Directives
using System;
using System.Xml;
using DormeMex.ClientLibrary.Resources;
#endregion

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// Provide function to discuss topic.
    /// </summary>
    public class PSFileDiscussion : IPSFileDiscussion
    {
        #region Private field
        private string _uniqueId;
        private string _title;
        private string _content;
        private string _author;
        private string _createDate;
        private string _psGuid;
        private string _version;
        private string _pareDiscUniqueid;
        private bool _isTopic = false;
        private PSFile _file;
        #endregion

        #region Public property

        /// <summary>
        /// The discussion's unique id.
        /// </summary>
        public string UniqueID
        {
            get { return this._uniqueId; }

            set { this._uniqueId = value; }
        }

        /// <summary>
        /// The discussion's title.
        /// </summary>
        public string Title
        {
            get { return this._title; }

            set { this._title = value; }
        }

        /// <summary>
        /// The discussion's content.
        /// </summary>
        public string Content
        {
            get { return this._content; }

            set { this._content = value; }
        }

        /// <summary>
        /// The discussion's author.
        /// </summary>
        public string Author
        {
            get { return this._author; }

            set { this._author = value; }
        }

        /// <summary>
        /// The discussion's created date.
        /// </summary>
        public string CreateDate
        {
            get { return this._createDate; }

            set { this._createDate = value; }
        }

        /// <summary>
        /// The file version associated with discussion.
        /// </summary>
        public string Version
        {
            get { return this._version; }

            set { this._version = value; }
        }

        /// <summary>
        /// The file’s Guid property
        /// </summary>
        public string PSGuid
        {
            get { return this._psGuid; }

            set { this._psGuid = value; }
        }

        /// <summary>
        /// the parent node uniqueid.
        /// </summary>
        public string PareDiscUniqueid
        {
            get { return this._pareDiscUniqueid; }

            set { this._pareDiscUniqueid = value; }
        }

        /// <summary>
        /// Indicate whether discussion is a topic.
        /// </summary>
        public bool IsTopic
        {
            get { return this._isTopic; }

            set { this._isTopic = value; }
        }

        /// <summary>
        /// The discussion's file.
        /// </summary>
        public PSFile File
        {
            get { return this._file; }

            set { this._file = value; }
        }

        /// <summary>
        /// Get ParentDiscussion.
        /// </summary>
        public PSFileDiscussion ParentDiscussion
        {
            // This requires File to be set, otherwise it throws NullReferenceException. A topic's
            // parent id is passed on as is to GetDiscussionById.
            get { return File.GetDiscussionById(PareDiscUniqueid); }
        }

        #endregion

        #region Public method

        /// <summary>
        /// Initial new instance of PSFileDiscussion.
        /// </summary>
        public PSFileDiscussion()
        {
        }

        /// <summary>
        /// Initial new instance of PSFileDiscussion.
        /// </summary>
        /// <param name="title">The title of discussion.</param>
        /// <param name="content">The content of discussion.</param>
        public PSFileDiscussion(string title, string
            content)
        {
            this._title = title;
            this._content = content;
        }

        /// <summary>
        /// Initial new instance of PSFileDiscussion.
        /// </summary>
        /// <param name="title">The title of discussion.</param>
        /// <param name="content">The content of discussion.</param>
        /// <param name="topic">The topic of discussion.</param>
        /// <param name="file">The PSFile of discussion.</param>
        public PSFileDiscussion(string title, string content, PSFileDiscussion topic, PSFile file)
        {
            this._title = title;
            this._content = content;
            this._file = file;
            if (topic != null)
            {
                // A reply records its parent only by id. With no topic, the parent id stays null.
                this._pareDiscUniqueid = topic.UniqueID;
            }
        }

        /// <summary>
        /// Initial new instance of PSFileDiscussion.
        /// </summary>
        /// <param name="xmlNode">The node of psfile discussion.</param>
        /// <param name="file">The instance of PSFile runtime object.</param>
        internal PSFileDiscussion(System.Xml.XmlNode xmlNode, PSFile file)
        {
            this.Initial(xmlNode);
            this._file = file;
        }

        /// <summary>
        /// Parse node
        /// </summary>
        /// <param name="xmlNode">The node of psfile discussion.</param>
        private void Initial(XmlNode xmlNode)
        {
            // Every attribute must be present, or the indexer returns null and .Value throws
            // NullReferenceException.
            this._uniqueId = xmlNode.Attributes["UniqueID"].Value.ToString();
            this._title = xmlNode.Attributes["Title"].Value.ToString();
            this._content = xmlNode.Attributes["Content"].Value.ToString();
            string rawAuthor = xmlNode.Attributes["Author"].Value.ToString();
            // This keeps the text after the first '#'. With no '#', IndexOf gives -1, so the whole
            // string is kept; "5#jdoe" gives "jdoe".
            this._author = rawAuthor.Substring(rawAuthor.IndexOf("#", StringComparison.OrdinalIgnoreCase) + 1, rawAuthor.Length - rawAuthor.IndexOf("#", StringComparison.OrdinalIgnoreCase) - 1);
            this._createDate = xmlNode.Attributes["Created"].Value.ToString();
            this._version = xmlNode.Attributes["Version"].Value.ToString();
            this._psGuid = xmlNode.Attributes["PSGuid"].Value.ToString();
            this._pareDiscUniqueid = xmlNode.Attributes["PareDiscUniqueid"].Value.ToString();
            // bool.Parse accepts only "True" or "False", ignoring case; anything else throws
            // FormatException.
            this._isTopic = bool.Parse(xmlNode.Attributes["IsTopic"].Value.ToString());
        }

        /// <summary>
        /// Help to determine wether 2 discussion are equal.
        /// </summary>
        /// <param name="first">PSFile discussion.</param>
        /// <param name="second">PSFile discussion.</param>
        /// <returns></returns>
        private bool EqualHelper(PSFileDiscussion first, PSFileDiscussion second)
        {
            // Identity is the UniqueID alone, which keeps Equals consistent with GetHashCode. Two
            // unsaved discussions with null ids compare equal.
            if (first.UniqueID != second.UniqueID)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Provide functiton to update the discussion.
        /// </summary>
        public void Update()
        {
            WebServiceHelper helper = new WebServiceHelper(File.ProjectUrl);

            // The result is checked for an error first, then parsed as the updated discussion.
            // Parsing refreshes every field, including Author and Version.
            string result = helper.PSStorageHelper.UpdateDiscuss(File.RelatedUrl, this.UniqueID, this.Title, this.Content);
            WebServiceHelper.HandleResult(result);
            
            XmlDocument document = new XmlDocument();
            document.LoadXml(result);

            this.Initial(document.DocumentElement);

        }
        
        /// <summary>
        /// Provide function to delete the discussion.
        /// </summary>
        public void Delete()
        {
            WebServiceHelper helper = new WebServiceHelper(File.ProjectUrl);
            
            string result = helper.PSStorageHelper.DeleteDiscussion(this._file.RelatedUrl, this.UniqueID);
            WebServiceHelper.HandleResult(result);
        }


        /// <summary>
        /// Override function equal.
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>If the 2 object is equal return true.</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            if (Object.ReferenceEquals(this, obj))
                return true;

            PSFileDiscussion other = obj as PSFileDiscussion;

            if (other == null)
            {
                return false;
            }

            return this.EqualHelper(this, other);
        }

        /// <summary>
        /// Overriden. Override function to rewrite GetHashCode.
        /// </summary>
        /// <returns>Returns the hash code of discussion.</returns>
        public override int GetHashCode()
        {
            // Discussions built by the public constructors have no UniqueID yet; they all hash
            // alike, as they all compare equal.
            return this.UniqueID == null ? 0 : this.UniqueID.GetHashCode();
        }
        #endregion
    }
}
