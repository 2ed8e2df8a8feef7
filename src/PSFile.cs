using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using DormeMex.Common;
using DormeMex.ClientLibrary;


using System.Windows.Forms;
using System.Web;
using System.ComponentModel;

using DormeMex.ClientLibrary.Resources;
using System.Globalization;



namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// Represents a DormeMex file
    /// </summary>
    [Serializable]    
    public class PSFile : PSObject, IDisposable
    {
        #region Definition

        private String _version;
        private String _majorVersion;
        private String _minorVersion;
        private String _status;
        private long _length;
        private String _checkedOutBy;
        private string _checkedOutByUserId; 
        private String _checkInComment;
        private PSFileType _fileType;

        [NonSerialized]
        private PSFileVersionCollection _versions;
        [NonSerialized]
        private PSFileDiscussionCollection _discussions;

        [NonSerialized]
        PSFileAttachmentCollection _attachments;

        #endregion

        #region Property

        string m_localPath;
        [NonSerialized]
        PSFileDiscussion _discussion;

        private IPSGetFileContent _downloadBridge;

        #endregion

        /// <summary>
        /// Creates a DormeMexFile object
        /// </summary>
        /// <param name="name">File name</param>
        /// <param name="localPath">The direct path of the file</param>
        /// <returns></returns>
        public static PSFile FactoryCreate(string name, string localPath)
        {
            string ext = System.IO.Path.GetExtension(name);

            PSFile file = null;

            // Extensions are compared in lower case, so ".DWG" also yields a PSDwgFile. A name
            // without an extension gives an empty string and a plain PSFile.
            switch (ext.ToLower(CultureInfo.CurrentCulture))
            {
                case ".dwg":
                    file = new PSDwgFile(name, localPath);
                    break;
                default:
                    file = new PSFile(name, localPath);
                    break;
            }

            return file;
        }
        internal static PSFile FactoryCreate(XmlNode node, IPSNode parent)
        {
            // The node must carry a Name attribute, or this throws before any type is chosen.
            string ext = System.IO.Path.GetExtension(node.Attributes["Name"].Value.ToString());

            PSFile file = null;

            switch (ext.ToLower(CultureInfo.CurrentCulture))
            {
                case ".dwg":
                    file = new PSDwgFile(node, parent);
                    break;
                default:
                    file = new PSFile(node, parent);
                    break;
            }

            return file;
        }
        internal static PSFile FactoryCreate(string strStructure, IPSNode parent)
        {
            XmlDocument doc = new XmlDocument();
            // No resolver, so external entities and DTDs in the server XML are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(strStructure);

            return PSFile.FactoryCreate(doc.DocumentElement, parent);
        }

        /// <summary>
        /// Gets the file's type
        /// </summary>
        public PSFileType FileType
        {
            get { return _fileType; }
        }

        private void IniFileType()
        {
            string ext = Path.GetExtension(this.Name).ToLower(CultureInfo.CurrentCulture);
            switch (ext)
            {
                // Exact extension match only; anything not listed maps to Other.
                case ".dwg":
                    _fileType = PSFileType.DWG;
                    break;
                case ".dwf":
                    _fileType = PSFileType.DWF;
                    break;
                case ".dwt":
                    _fileType = PSFileType.DWT;
                    break;
                case ".master":
                    _fileType = PSFileType.Master;
                    break;

                case ".cs":
                    _fileType = PSFileType.CS;
                    break;
                case ".txt":
                    _fileType = PSFileType.TXT;
                    break;
                case ".doc":
                    _fileType = PSFileType.DOC;
                    break;
                case ".excel":
                    _fileType = PSFileType.Excel;
                    break;
                default:
                    _fileType = PSFileType.Other;
                    break;
            }
        }

        /// <summary>
        /// Gets the user who last checked out the file
        /// </summary>
        public string CheckedOutBy
        {
            get { return _checkedOutBy; }
        }

        /// <summary>
        /// Gets userId who last Checked out files
        /// </summary>
        public string CheckedOutByUserId
        {
            get { return _checkedOutByUserId; }
        }


        #region Two Cache Values

        /// <summary>
        /// Gets whether the file's version on the server has changed
        /// </summary>
        /// <returns>True if changed; otherwise, false.</returns>
        public bool ServerVersionHasChanged
        {
            get { return CheckVersionHasChanged(); }
        }      

        /// <summary>
        /// Judge if the version has changed   
        /// </summary>
        /// <returns></returns>
        private bool CheckVersionHasChanged()
        {
            // Reading ServerVersionHasChanged is not free. It calls Refresh, which contacts the
            // server, reloads extended properties and fires Refreshed, and then compares the
            // version strings before and after.
            string originalVersion = this.Version;

            string newVersion = this.Version;
            this.Refresh();
            newVersion = this.Version;
            if (newVersion.Equals(originalVersion))
                return false;
            else
                return true;
        }
        #endregion

        /// <summary>
        /// Gets the file's version
        /// </summary>
        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// The file's Major Version
        /// </summary>
        public string MajorVersion
        {
            get { return _majorVersion; }
        }

        /// <summary>
        /// Get the file's minor version
        /// </summary>
        public string MinorVersion
        {
            get { return _minorVersion; }
        }

        /// <summary>
        /// Gets the file's status
        /// </summary>
        public string Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Gets the file's length
        /// </summary>
        public long Length
        {
            get { return _length; }
        }

        /// <summary>
        /// Gets or sets the local path of the file
        /// </summary>
        public string LocalPath
        {
            get { return m_localPath; }
            set { m_localPath = value; }
        }

        /// <summary>
        /// Gets file's size
        /// </summary>
        public string Size
        {
            get
            {
                // Both thresholds are strict. Exactly 1,048,576 bytes shows "1024.00 KB", and
                // exactly 1024 bytes shows "1024 B". Example: 1,572,864 bytes gives "1.50 MB" with
                // the F format's default decimals.
                if (this.Length > 1048576)
                {
                    double mbDouble = this.Length / 1024.0 / 1024.0;
                    return string.Format(CultureInfo.CurrentCulture, "{0:F} MB", mbDouble);
                }
                else if (this.Length > 1024)
                {
                    double kbDouble = this.Length / 1024.0;
                    return string.Format(CultureInfo.CurrentCulture, "{0:F} KB", kbDouble);
                }
                else
                    return string.Format(CultureInfo.CurrentCulture, "{0} B", this.Length);
            }
        }

        /// <summary>
        /// Gets the file's availability status
        /// </summary>
        public string CheckOutStatus
        {
            get
            {
                // A null or unknown status falls through to NotCheckOut. IsCheckOut compares
                // against that same localized string.
                switch (this.Status)
                {
                    case "LongTerm":
                        return StringInformationRes.CheckOutTheLongterm;                        
                    case "LongTermOffline":
                        return StringInformationRes.CheckOutOffline;                        
                    case "ShortTerm":
                        return StringInformationRes.CheckOutShortterm;                        
                    default://InService
                        return StringInformationRes.NotCheckOut;                        
                }
            }
        }

        /// <summary>
        /// Gets the user's check-in comments
        /// </summary>
        public string CheckInComment
        {
            get { return _checkInComment; }
        }
        
        /// <summary>
        /// Gets whether the file has checked out
        /// </summary>
        /// <returns>True if checked out; otherwise, false.</returns>
        public bool IsCheckedOut
        {
            get { return IsCheckOut(); }
        }

        /// <summary>
        /// Gets whether the file has be released
        /// </summary>
        /// <returns>True if released; otherwise, false.</returns>
        public bool IsPublished
        {
            get { return IsPublish(); }
        }

        /// <summary>
        /// Gets the collection of the file's versions
        /// </summary>
        /// <returns>A collection of the file's versions.</returns>
        public PSFileVersionCollection Versions
        {
            get
            {
                // Each read builds a new collection, so loops that touch Discussions or Versions
                // more than once create one collection per access.
                _versions = new PSFileVersionCollection(this);
                return _versions;
            }
        }
        public PSFileDiscussionCollection Discussions
        {
            get
            {
                _discussions = new PSFileDiscussionCollection(this);
                return _discussions;
            }
        }
        public PSFileAttachmentCollection Attachments
        {
            get
            {
                this._attachments = new PSFileAttachmentCollection(this, PSFileAttachementType.CommonFile);
                return this._attachments;
            }
        }

        /// <summary>
        /// Gets or sets the file's discussion
        /// </summary>
        internal PSFileDiscussion Discussion
        {
            get { return _discussion; }
            set { _discussion = value;}
        }
        
        #region Public methods, functions (Exposed to the public)

        /// <summary>
        /// Intializes a new instance of the PSFile class.
        /// </summary>
        public PSFile()
        {
           
        }
        /// <summary>
        /// Intializes a new instance of the PSFile class from a name and a local path.
        /// </summary>
        /// <param name="name">File name</param>
        /// <param name="localPath">Local path of the file</param>
        internal PSFile(string name, string localPath)
        {
            _name = name;
            m_localPath = localPath;
        }

     

        /// <summary>
        /// Intializes a new instance of the PSFile class.
        /// </summary>
        /// <param name="strStructure">PSFile xml content</param>
        /// <param name="parent">Parent node</param>
        internal PSFile(string strStructure, IPSNode parent)
        {
            this.Expanded = true;

            ReInitData(strStructure, parent);

        }

        /// <summary>
        /// Reloads the object's data from PSFile xml content
        /// </summary>
        /// <param name="strStructure">PSFile xml content</param>
        /// <param name="parent">Parent node</param>
        private void ReInitData(string strStructure, IPSNode parent)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(strStructure);

            Init(doc.DocumentElement, parent);
        }

        /// <summary>
        /// Intializes a new instance of the PSFile class.
        /// </summary>
        /// <param name="node">PSFile xml node</param>
        /// <param name="parent">Parent node</param>
        internal PSFile(XmlNode node, IPSNode parent)
        {
            this.Expanded = true;

            Init(node, parent);
        }      


        /// <summary>
        /// Extract the data of the passed PSFile xml node to the object
        /// </summary>
        /// <param name="node">An XmlNode object</param>
        /// <param name="parent">Parent Node</param>
        protected override void Init(XmlNode node,IPSNode parent)
        {
            // Only a PSFile element is accepted, whichever constructor or reload path calls this.
            if (node.Name != "PSFile")
            {
                throw new ArgumentException(StringInformationRes.XmlDataSourceElementTypeIsNotCorrect);
            }

            _version = node.Attributes["Version"].Value;
            _majorVersion = node.Attributes["MajorVersion"].Value;
            _minorVersion = node.Attributes["MinorVersion"].Value;

            _author = node.Attributes["Author"].Value;
            _status = node.Attributes["Status"].Value;
            // Parsed with the current culture, so the server must send a plain integer that the
            // client culture accepts.
            _length = long.Parse(node.Attributes["Length"].Value, CultureInfo.CurrentCulture);
            _checkedOutBy = node.Attributes["CheckedOutBy"].Value;
            _checkedOutByUserId = node.Attributes["CheckedOutByUserID"].Value;
            
            _checkInComment = node.Attributes["CheckInComment"].Value;
            // Own attributes are read first, and every attribute listed must be present or the
            // lookup throws. The file type is then taken from Name, and the download bridge from
            // the type, so IniFileType must stay ahead of InitialDownloadBridge.
            base.Init(node, parent);

            // Every reload clears the local path. This includes the reloads triggered by Publish,
            // CheckIn, Refresh and even reading IsCheckedOut, so LocalPath survives only until the
            // next server round trip.
            LocalPath = String.Empty;

            IniFileType();
            InitialDownloadBridge();

        }

       

        void InitialDownloadBridge()
        {
            // DWT, Master and CS files are fetched through the special downloader, which is given
            // the file itself. Every other type is fetched from Url.
            if (this.FileType == PSFileType.DWT || this.FileType == PSFileType.Master || this.FileType == PSFileType.CS)
                _downloadBridge = new PSSpecialFileDownload(this);
            else
                _downloadBridge = new PSCommonFileDownload(this.Url);   
        }

       
        /// <summary>
        /// Copies the selected file to the Clip board
        /// </summary>
        private void Copy()
        {
            StorageHelper.SetClipBoard(ClipBoardOpType.Copy);
            // The shared source list holds each file at most once.
            if(!StorageHelper.SourObjects.Contains(this))
            StorageHelper.SourObjects.Add(this);
        }

        /// <summary>
        /// Cut the selected file to the clip board which can be use for paste
        /// </summary>
        private void Cut()
        {
            StorageHelper.SetClipBoard(ClipBoardOpType.Cut);
            if (!StorageHelper.SourObjects.Contains(this))
            StorageHelper.SourObjects.Add(this);
        }

        /// <summary>
        /// Copy the file's URL ,which can be share 
        /// </summary>
        public void CopyUrl()
        {
            // The WinForms Clipboard requires an STA thread.
            Clipboard.Clear();
            IDataObject d = new DataObject(this.Url);
            Clipboard.SetDataObject(d);
        }

        /// <summary>
        /// Recycles a file
        /// </summary>
        public void Recycle()
        {
            // Checked-out files cannot be recycled. The node leaves the parent's children only
            // after the server call has returned.
            if (this.IsCheckedOut)
            {
                string sError = String.Format(CultureInfo.CurrentCulture, StringInformationRes.FileIsCheckOutDelFail, this.RelatedUrl, this.CheckedOutBy);
                throw new PSException(PSExceptionType.ObjectIsCheckedOut, sError);
            }
            else
            {
                WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
                String result = helper.PSStorageHelper.RecyleFile(this.RelatedUrl);
                WebServiceHelper.HandleResult(result);

                this.Parent.Children.Remove(this);
            }
        }

        public void Delete()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            String result = helper.PSStorageHelper.DeleteFile(this.RelatedUrl);
            WebServiceHelper.HandleResult(result);
            this.Parent.Children.Remove(this);
        }

        /// <summary>
        /// Publishes the file
        /// </summary>
        /// <param name="comment">Publish comments</param>
        /// <param name="deleteMinor">Whether to delete the minor versions</param>
        public void Publish(String comment, bool deleteMinor)
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);

            // The current server content is read and sent back with the publish request. The XML
            // that comes back replaces this object's data.
            byte[] bytes = this.OpenBinary();

            String result = helper.PSStorageHelper.PulishFile(this.RelatedUrl, comment, bytes, deleteMinor);
            WebServiceHelper.HandleResult(result);

            ReInitData(result, this.Parent);            
        }

 

      
        /// <summary>
        /// Downloads a file
        /// </summary>
        /// <param name="localPath">Local path to save the file to</param>
        public override void DownLoad(String localPath)
        {
            // Content is fetched before anything is touched on disk, so a failed download leaves
            // any existing local file in place.
            byte[] content = this.OpenBinary();

            FileInfo info = new FileInfo(localPath);

            if (!info.Directory.Exists)
                info.Directory.Create();

            // The existing file is removed because FileMode.CreateNew throws when the target
            // already exists.
            if (info.Exists)
                info.Delete();

            // An empty or null result still produces a zero-length file at localPath.
            if (content != null && content.Length > 0)
            {
                
                FileStream xFile = new FileStream(localPath, FileMode.CreateNew);
                xFile.Write(content, 0, content.Length);
                xFile.Close();
            }
            else
            {
                FileStream xFile = info.Create();
                xFile.Close();
            }
            this.LocalPath = localPath;
        }

        #region Calling methods locally

        /// <summary>
        /// Saves a binary value
        /// </summary>
        /// <param name="content">File content</param>
        internal void SaveBinary(byte[] content)
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);

            String result = helper.PSStorageHelper.UploadFile(this.RelatedUrl, content);
            WebServiceHelper.HandleResult(result);
        }
        /// <summary>
        /// Gets a binary value
        /// </summary>
        /// <returns>Returns the file content</returns>
        internal byte[] OpenBinary()
        {
            return this._downloadBridge.OpenBinary();
        }

        internal void CancelDownload()
        {
            this._downloadBridge.Cancel();
        }
        #endregion

        /// <summary>
        /// Uploads a file
        /// </summary>
        /// <param name="localPath">Local path of the file to upload</param>
        public void SaveBinary(string localPath)
        {          

            Byte[] content = StorageHelper.LoadContent(localPath);         
            this.SaveBinary(content);

            this.Refresh();
        }

        /// <summary>
        /// Uploads the local file and checks it in.
        /// </summary>
        /// <param name="localPath">Local path of the file</param>
        /// <param name="comment">Check-in comments</param>
        public void CheckIn(string localPath, string comment)
        {
           // The content is uploaded before the check-in, so the checked-in version holds the
           // local file's bytes.
           Byte[] content = StorageHelper.LoadContent(localPath);

           this.SaveBinary(content);
           this.CheckIn(comment);
        }
        internal void CheckIn(string comment)
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);   

            String result = helper.PSStorageHelper.CheckInFile(this.RelatedUrl, comment);
            WebServiceHelper.HandleResult(result);

            ReInitData(result, this.Parent);
            
        }

        /// <summary>
        /// Checkouts the file
        /// </summary>
        /// <param name="localPath">Local path to download the file to</param>
        public void CheckOut(String localPath)
        {
            // The check-out happens first, so if the file is already checked out, nothing is
            // downloaded.
            this.CheckOut();
            this.DownLoad(localPath);
        }

        /// <summary>
        /// CheckOut the file only
        /// </summary>
        public void CheckOut()
        {
            if (this.IsCheckedOut)
            {
                throw new PSException(PSExceptionType.ObjectHasBeenCheckedOut, StringInformationRes.HasBeenCheckedOut);
            }
            else
            {
                WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);

                String result = helper.PSStorageHelper.CheckOutFile(this.RelatedUrl);
                WebServiceHelper.HandleResult(result);
                 
                // InternalRefresh only reloads the file data. Unlike Refresh, it does not reload
                // extended properties or fire Refreshed.
                this.InternalRefresh();
            }
        }
        /// <summary>
        /// Copies the file to a specified destination, while renaming the file
        /// </summary>
        /// <param name="newUrl">The destination path</param>
        /// <param name="replateSame">Whether to replace a file with same file name in the destination directory</param>    
        public void CopyTo(string newUrl, bool replateSame)
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            String result = helper.PSStorageHelper.CopyFile(this.RelatedUrl, newUrl, replateSame.ToString());
            WebServiceHelper.HandleResult(result);
        }
        /// <summary>
        /// Moves the file, while renaming the file
        /// </summary>
        /// <param name="newUrl">The destination path</param>
        /// <param name="replaceSame">Whether to replace a file with same file name in the destination directory</param>
        public void MoveTo(string newUrl, bool replaceSame)
        {
            // The copy runs first, so the source is deleted only after the copy call has returned.
            this.CopyTo(newUrl, replaceSame);
            this.Delete();
        }

        /// <summary>
        /// Move the file to a specific node with over Write
        /// </summary>
        /// <param name="destNode"></param>
        /// <param name="overWrite"></param>
        public override void MoveTo(PSObject destNode, bool overWrite)
        {
            // Checked-out files cannot be moved. The destination is refreshed and Moved fires only
            // after the source has been deleted.
            if (this.IsCheckedOut)
            {
                throw new PSException(PSExceptionType.MoveCheckedOutFileNotEnabled, StringInformationRes.FileIsCheckedOutNotMove);
            }
            //Copy and paste with IsMove ;
            CopyTo(destNode, overWrite);
            this.Delete();

            destNode.Refresh();
            this.Events.FireMoved(this, destNode);
        }
        /// <summary>
        /// Copy the file to a specific node with over Write
        /// </summary>
        /// <param name="destNode"></param>
        /// <param name="overWrite"></param>
        public override void CopyTo(PSObject destNode, bool overWrite)
        {
            string destination = Path.Combine(destNode.ProjectUrl, destNode.RelatedUrl);

            CopyTo(destination, overWrite);
            destNode.Refresh();
        }

        /// <summary>
        /// Renames the file on the server and updates its extended properties.
        /// </summary>
        public void Update()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);

            String result = helper.PSStorageHelper.RenameFile(this.Id, this.Name);
            WebServiceHelper.HandleResult(result);

            ReInitData(result, this.Parent);

            this.ExtendProperties = this.ExtendProperties;
            this.ExtendProperties.Update();
        }

        /// <summary>
        /// Determines whether the object has released
        /// </summary>
        /// <returns>True if the object has publish; otherwise, false</returns>
        private bool IsPublish()
        {
            // A file counts as published when its minor version is exactly "0". The value is
            // refreshed from the server on every call.
            InternalRefresh();
            return (this.MinorVersion == "0");
        }

        /// <summary>
        /// Determines whether the object has checked out
        /// </summary>
        /// <returns>True if the object has checked out; otherwise, false</returns>
        private bool IsCheckOut()
        {
            // Each check contacts the server first. Any status other than the three checked-out
            // values counts as not checked out, whoever holds the file.
            InternalRefresh();
            if (this.CheckOutStatus != StringInformationRes.NotCheckOut)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Refresh file's detail information
        /// </summary>
        public override void Refresh()
        {
            // Data is reloaded before Refreshed fires, so handlers see the new values.
            InternalRefresh();
            this.ExtendProperties.Refresh();

            this.Events.FireRefreshed(this);
        }

        void InternalRefresh()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);

            String result = helper.PSStorageHelper.GetFile(this.RelatedUrl);
            WebServiceHelper.HandleResult(result);

            ReInitData(result, this.Parent);
        }

        


        #region Methods for Discussion

        internal void DeleteAllDiscussions()
        {
            if (this.Discussions.Count > 0)
            {
                foreach (PSFileDiscussion discussion in this.Discussions)
                {
                    discussion.Delete();
                }
            }
        }

        /// <summary>
        /// Adds a new discussion for this specified file
        /// </summary>
        /// <param name="newDiscussion">New discussion</param>
        /// <param name="topic">Discussion topic</param>
        public void ReplyDiscussion(PSFileDiscussion newDiscussion, PSFileDiscussion topic)
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);

            String result = helper.PSStorageHelper.ReplyDiscussTopic(newDiscussion.Title, newDiscussion.Content, newDiscussion.Version, topic.UniqueID, this.Id);
            WebServiceHelper.HandleResult(result);

        }

     

        /// <summary>
        /// Gets a discussion list
        /// </summary>
        /// <returns></returns>
        internal List<PSFileDiscussion> GetFileDiscussions()
        {
            List<PSFileDiscussion> discussionList = new List<PSFileDiscussion>();
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            String discussions = helper.PSStorageHelper.GetFileDiscussions(this.RelatedUrl);
            WebServiceHelper.HandleResult(discussions);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(discussions);

            // Only direct PSDiscussion children of the root are read.
            XmlNodeList nodeList = doc.DocumentElement.SelectNodes("PSDiscussion");

            foreach (XmlNode xNode in nodeList)
            {
                PSFileDiscussion discussion = new PSFileDiscussion(xNode, this);
                discussionList.Add(discussion);
            }
            return discussionList;
        }


        /// <summary>
        /// Gets specific Discussion
        /// </summary>
        /// <param name="guid">Discussion Guid</param>
        /// <returns>PSFileDiscussion instance</returns>
        internal PSFileDiscussion GetDiscussionById(string guid)
        {
            // Only null is rejected here; an empty guid just finds no match.
            if (guid == null)
            {
                throw new ArgumentNullException(StringInformationRes.ParameterGuidCanNotBeEmpty);
            }

            // With no discussions this throws; when discussions exist but none has the guid, it
            // returns null.
            if (this.Discussions.Count == 0)
            {
                throw new Exception(StringInformationRes.FileNoCorrespondDiscussion);
            }

            foreach (PSFileDiscussion discussion in this.Discussions)
            {
                if (discussion.UniqueID == guid)
                {
                    return discussion;
                }
            }

            return null;
        }

        #endregion

        internal List<PSFileAttachment> GetAttachments(PSFileAttachementType attachmentType)
        {
            List<PSFileAttachment> attachmentList = new List<PSFileAttachment>();

            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            String attachments = helper.PSStorageHelper.GetAttachments(this.RelatedUrl, attachmentType.ToString());

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(attachments);
            // The "//" query matches PSFileAttachment elements at any depth in the response.
            XmlNodeList nodeList = doc.DocumentElement.SelectNodes("//PSFileAttachment");

            foreach (XmlNode xNode in nodeList)
            {
                PSFileAttachment attach = new PSFileAttachment(xNode,this,attachmentType);
                attachmentList.Add(attach);
            }
            return attachmentList;
        }

        /// <summary>
        /// Gets a collection of the file's version
        /// </summary>
        /// <returns>A collection of the file's version</returns>
        internal List<PSFileVersion> GetFileVersions()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            String strFileInfo = helper.PSStorageHelper.GetFileVersionsXml(this.RelatedUrl);
            WebServiceHelper.HandleResult(strFileInfo);

            List<PSFileVersion> versionList = new List<PSFileVersion>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(strFileInfo);

            // Version elements are collected from anywhere in the document.
            XmlNodeList nodeList = doc.SelectNodes("//Version");

            foreach (XmlNode xNode in nodeList)
            {
                PSFileVersion version = new PSFileVersion(xNode, this);
                versionList.Add(version);
            }
            return versionList;
        }

        /// <summary>
        /// Creates a PSFileCollection
        /// </summary>
        /// <returns>An empty collection</returns>
        protected override PSFileCollection CreateFileCollection()
        {
            return new EmptyPSFileCollection(this);
        }
        /// <summary>
        /// Creates a PSFolderCollection
        /// </summary>
        /// <returns>An empty collection</returns>
        protected override PSFolderCollection CreateFolderCollection()
        {
            return new EmptyPSFolderCollection(this);
        }
        /// <summary>
        /// Creates a PSProjectCollection
        /// </summary>
        /// <returns>An empty collection</returns>
        protected override PSProjectCollection CreateProjectCollection()
        {
            return new EmptyPSProjectCollection(this);
        }

        /// <summary>
        /// Gets the node's type
        /// </summary>
        public override PSNodeType NodeType
        {
            get { return PSNodeType.File; }
        }
        /// <summary>
        /// Executes a command
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <param name="args">Arguments</param>
        public override void ExecuteCommand(string cmd, object[] args)
        {
            switch (cmd)
            {
                case "Copy":
                    Copy();
                    break;

                case "Cut":
                    Cut();
                    break;

                case "CopyURL":
                    CopyUrl();
                    break;
                // The Delete command recycles the file rather than calling Delete, and Deleted
                // fires only if Recycle returned.
                case "Delete":
                    Recycle();
                    Events.FireDeleted(this);
                    break;

                case "Refresh":
                    Refresh();
                    break;

                case "Publish":
                    // Publishing from a command always deletes the minor versions. args[0] is the
                    // comment.
                    Publish(args[0].ToString(), true);
                    Events.FireRefreshed(this);
                    break;

                case "StartRename":
                    Events.FireStartRename(this);
                    break;

                case "EndRename":
                    //same name return
                    string noExtendName = System.IO.Path.GetFileNameWithoutExtension(this.Name);
                    // A rename to the current name without its extension is a no-op, and nothing
                    // is sent to the server.
                    if ((string)args[0] == noExtendName)
                        break;
                    this.Name = (string)args[0];
                    this.Update();
                    Events.FireRefreshed(this);                    
                    break;

                case "Download":
                    this.DownLoad((string)args[0]);
                    break;

                case "ViewProperty":
                    Events.FireViewProperty(this);
                    break;
                case "LaunchWorkflow":
                    Events.FireLaunchWorkFlow(this);
                    break;

                case "ExcuteTaskItem":
                    Events.FireExecuteTaskItem(this);
                    break;

                case "Move":
                    // args[0] is the destination node and args[1] is passed as the overwrite flag.
                    bool isMove = (bool)args[1];
                    this.MoveTo((PSObject)args[0], isMove);
                    break;
            }
        }


        internal bool CheckFileExtension(string extName)
        {
            // GetExtension returns the extension with its leading dot, or an empty string when
            // there is none. The blocked list is matched without the dot, e.g. "a.EXE" becomes
            // "exe".
            string ext = System.IO.Path.GetExtension(extName).ToLower(System.Globalization.CultureInfo.CurrentCulture);
              
            if (ext.Contains("."))
            {
                ext = ext.Remove(0, 1);
            }
            return Site.SiteConfig.BlockedFileTypes.Contains(ext);

        }

        internal bool CheckFileSize(string localPath)
        {
            Int64 size = 0;
            FileInfo info = new FileInfo(localPath);
            size = info.Length;
            // AllowMaxFileSize is in megabytes. The 1024L factors keep the product in long
            // arithmetic, so large limits do not overflow int. Example: 10 allows files up to
            // 10,485,759 bytes; exactly 10 MB is rejected. FileInfo.Length throws if the file does
            // not exist.
            return (size < this.Site.SiteConfig.AllowMaxFileSize * 1024L * 1024L);
        }

        #endregion



        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_attachments != null)
                        _attachments.Dispose();                   
                }

            }
            // The flag is set even on repeat calls; attachments are disposed at most once.
            _disposed = true;

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        private bool _disposed;
    }

    /// <summary>
    /// Represents a DormeMex DWG file
    /// </summary>
    public class PSDwgFile : PSFile, IDisposable
    {

        /// <summary>
        /// Intializes a new instance of the PSDwgFile class.
        /// </summary>
        /// <param name="node">PSFile xml node</param>
        /// <param name="parent">Parent node</param>
        internal PSDwgFile(XmlNode node, IPSNode parent)
            : base(node, parent)
        {
        }


        internal PSDwgFile(string strStruct, IPSNode parent)
            : base(strStruct, parent)
        {
        }

        internal PSDwgFile(string name, string localPath)
            : base(name, localPath)
        {
        }

        /// <summary>
        /// Gets all markup files attached to this 2D file
        /// </summary>
        public PSFileAttachmentCollection MarupFiles
        {
            get
            {
                // Each read builds a new collection and keeps only the last one, so only that one
                // is disposed.
                _marketupFiles = new PSFileAttachmentCollection(this, PSFileAttachementType.MarkupFile);
                return this._marketupFiles;
            }
        }

        /// <summary>
        /// Gets all 2D RefXmlfiles of this 2D file
        /// </summary>
        public PSFileAttachmentCollection RefXmlFiles
        {
            get
            {
                _refXmlFiles = new PSFileAttachmentCollection(this, PSFileAttachementType.RefXMLFile);
                return this._refXmlFiles;
            }
        }

        public PSFileAttachmentCollection CommonAttachFiles
        {
            get
            {
                this._commonAttachFiles = new PSFileAttachmentCollection(this, PSFileAttachementType.CommonFile);
                return this._commonAttachFiles;
            }
        }



        PSFileAttachmentCollection _marketupFiles;
        PSFileAttachmentCollection _refXmlFiles;
        PSFileAttachmentCollection _commonAttachFiles;

        #region XrefFiles

        List<PSDwgFile> _xrefs;

        /// <summary>
        /// Gets all 2D XRefFiles of this 2D file
        /// </summary>
        public List<PSDwgFile> Xrefs
        {
            get
            {               
                    _xrefs = GetXrefFiles();
                    return this._xrefs;
             
            }
        }

        List<PSDwgFile> GetXrefFiles()
        {
            List<PSDwgFile> loXrefList = new List<PSDwgFile>();

            if (this.RefXmlFiles.Count > 0)
            {
                // Only the first RefXML attachment is read. Each node's "modelID" attribute holds
                // the relative xref path.
                XmlNodeList xrefNodes = this.RefXmlFiles[0].ReferNodeList;

              
                IPSNode parentNode = null;
                
                foreach (XmlNode refNode in xrefNodes)
                {
                    string relatedUrl = refNode.Attributes["modelID"].Value.ToString();

                    parentNode = this.Parent;
                    PSDwgFile loXref = GetXrefFile(parentNode, relatedUrl);
                    // Missing xrefs are skipped instead of failing the whole list.
                    if (loXref != null) //When local model version low. The Xref may does not exist, in this case we will ignore the xreffiles.
                        loXrefList.Add(loXref);
                }


            }
            return loXrefList;
        }

        /// <summary>
        /// Gets xrefFile based on xrefPath
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="refPath"></param>
        /// <returns></returns>
        private PSDwgFile GetXrefFile(IPSNode parent, string refPath)
        {
            PSDwgFile loXrefFile = null;

            // Only paths starting with "." are resolved. Anything else, such as a drive-rooted
            // path, returns null and is dropped from Xrefs.
            if (!refPath.StartsWith(".", StringComparison.OrdinalIgnoreCase))
            {
                // only relative paths are resolved
                return null;
            }
            string xrefName = System.IO.Path.GetFileName(refPath);


            // Xref paths are split on backslashes only. A path needs at least a directory part and
            // a file name, as in ".\a.dwg" giving [".", "a.dwg"]; a single part returns null.
            string[] xrefPathParts = refPath.Split('\\');

            if (xrefPathParts.Length >= 2)
            {
                // Climbs one parent per leading ".." and stops at the root project, then blanks
                // every "." and ".." so the loop below skips them. Example: for "..\Shared\a.dwg",
                // starting at the folder that holds this file, this moves up one level, descends
                // into "Shared" and then looks up "a.dwg".
                parent = GetRefRootPathNode(parent, ref xrefPathParts);
                //Expand it
                for (int iIndex = 0; iIndex < xrefPathParts.Length - 1; iIndex++)
                {
                    if (!string.IsNullOrEmpty(xrefPathParts[iIndex]))
                    {
                        parent.Expand();
                        // A folder in the path that is not on the server makes the whole xref
                        // count as missing, and it is skipped.
                        parent = parent.GetChildByName(xrefPathParts[iIndex]);
                        if (parent == null) // a folder of the path is not on the server: ignored as a missing xref
                            return null;
                    }

                }

                // The last path part is the file name and is looked up in the resolved folder's
                // Files. The cast succeeds only when that entry is a PSDwgFile or null.
                loXrefFile = (PSDwgFile)((PSObject)parent).Files[xrefName];

                return loXrefFile;
            }
            return null;
        }

        private IPSNode GetRefRootPathNode(IPSNode toNode, ref string[] refPathParts)
        {
            for (int iIndex = 0; iIndex < refPathParts.Length - 1; iIndex++)
            {
                // Only ".." moves the start node; "." keeps the current folder.
                if (refPathParts[iIndex] == "..")
                {
                    IPSNode currentParent = toNode.Parent;

                    PSProject projectNode = currentParent as PSProject;
                    if (projectNode != null)
                    {
                        // Once the parent is the root project, further ".." parts are not
                        // followed; ClearDot still blanks them, so they are ignored rather than
                        // climbing past the root.
                        if (projectNode.IsRoot())
                        {
                            toNode = currentParent;
                            break;
                        }
                    }
                    toNode = toNode.Parent;
                }
            }
            ClearDot(ref refPathParts);
            return toNode;
        }

        private void ClearDot(ref string[] refPathParts)
        {
            // The last element, the file name, is left untouched even if it is "." or "..".
            for (int iIndex = 0; iIndex < refPathParts.Length - 1; iIndex++)
            {
                if (refPathParts[iIndex] == "." || refPathParts[iIndex] == "..")
                {
                    refPathParts[iIndex] = "";
                }
            }
        }

        #endregion
        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The base runs first and disposes the base attachments under its own flag. This class
            // keeps a separate _disposed for its three collections.
            base.Dispose(disposing);
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_marketupFiles != null)
                        this._marketupFiles.Dispose();
                    if (_refXmlFiles != null)
                        this._refXmlFiles.Dispose();
                    if (_commonAttachFiles != null)
                        this._commonAttachFiles.Dispose();
                }

            }
            _disposed = true;
        }

        /// <summary>
        /// Hides the base Dispose(). Both end up in this override, because Dispose(bool) is
        /// virtual.
        /// </summary>
        new public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        private bool _disposed;

    }


}
