#region Directives
using System;
using DormeMex.Common;
using System.Xml;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics.CodeAnalysis;
#endregion
namespace DormeMex.ClientLibrary
{

    /// <summary>
    /// This class represents an attachment of a PSFile.
    /// </summary>
    public class PSFileAttachment : IPSFileAttachment, IDisposable
    {
        #region Field
        // Indicate the type
        private PSFileAttachementType _attType;
        
        // Attachment's author
        private string _author;
        
        // Attachment's name
        private string _name;
        
        // Attachment's description
        private string _description;
        
        // Attachment's created time
        private string _createDate;
        
        // The unique ID of the attachment
        private string _uniqueID;
        
        // The file attachment associate with
        private PSFile _file;
        
        // The version of the file 
        private string _version;
        
        // The local path of the file attachment associates with
        private string _localPath;
        
        // The relative url of the file attachment
        private string _url;
        
        // The service helper of the file, used to communicate with server
        private WebServiceHelper _helper;
        
        // if object is disposed,
        private bool _disposed;
        #endregion

        #region Property

        /// <summary>
        /// Get or set Attachmenttype 
        /// </summary>
        public PSFileAttachementType AttType
        {
            get { return this._attType; }
            set { this._attType = value; }
        }

        #endregion
	

        #region Initialize
        /// <summary>
        /// Initial the empty PSFileAttachment
        /// </summary>
        public PSFileAttachment()
        { }
        
        /// <summary>
        /// Initial new insatnce with full information and localpath
        /// </summary>
        /// <param name="path">The local path of the file</param>
        /// <param name="description">the description of the file</param>
        public PSFileAttachment(string path, string description)
        {
            _localPath = path;
            _description = description;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initial new instance of PSFileAttachment.
        /// </summary>
        /// <param name="node">the node of psfile attachment.</param>
        /// <param name="file">the instance of PSFile runtime object.</param>
        /// <param name="attType">the attach type of file attachment</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "checked by caller")]
        public PSFileAttachment(XmlNode node, PSFile file, PSFileAttachementType attType)
        {
            this._uniqueID = node.Attributes["UniqueID"].Value.ToString();
            this._name = node.Attributes["Name"].Value.ToString();
            this._author = node.Attributes["Author"].Value.ToString();
            this._description = node.Attributes["Description"].Value.ToString();
            this._createDate = node.Attributes["CreateTime"].Value.ToString();
            this._version = node.Attributes["Version"].Value.ToString();
            this._url = node.Attributes["Url"].Value.ToString();
            this._file = file;
            this._attType = attType;
            // Each attachment owns its own helper, which Dispose releases.
            this._helper = new WebServiceHelper(file.ProjectUrl);
        }
        #endregion
       
        #region Public property

        /// <summary>
        /// Get or Set local path of file attachment
        /// </summary>
        public string LocalPath
        {
            get { return _localPath; }
            set { this._localPath = value; }
        }
        
        /// <summary>
        /// Get the author of file attachment
        /// </summary>
        public string Author
        {
            get { return this._author; }
        }


        /// <summary>
        /// Get or set the description of file attchment
        /// </summary>
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Get the createdate of file attachment
        /// </summary>
        public string CreateDate
        {
            get { return this._createDate; }
        }

        /// <summary>
        /// Get or set the name of the file attachment
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Get the unique id of the file attachment
        /// </summary>
        public string UniqueID
        {
            get { return this._uniqueID; }
        }

        /// <summary>
        /// Get the file attachment which associated with
        /// </summary>
        public PSFile File
        {
            get { return this._file; }
        }

        /// <summary>
        /// Get or set the version of file attachment
        /// </summary>
        public string Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        /// <summary>
        /// Get the relative url of the file attachment
        /// </summary>
        public string Url
        {
            get { return this._url; }
        }

        /// <summary>
        /// Get the reference nodelist of the file attachment
        /// </summary>
        public XmlNodeList ReferNodeList
        {
            get
            {
                // ToString downloads the attachment over the network, so every read of this
                // property makes a fresh request and parses the content as XML.
                string fileInfo = this.ToString();
                XmlDocument document = new XmlDocument();
                document.LoadXml(fileInfo);
                // The "//" path matches Reference elements at any depth, not only children of the
                // root.
                return document.DocumentElement.SelectNodes("//Reference");
            }
        }
        #endregion

        #region Public method

        /// <summary>
        /// Delete the attachment from the server
        /// </summary>
        public void Delete()
        {
            string attType = AttType.ToString();
            string relatedUrl = this._file.RelatedUrl;
            string uniqueId = this.UniqueID;

            string returnXml = this._helper.PSStorageHelper.DeleteAttachment(attType, relatedUrl, uniqueId);
            WebServiceHelper.HandleResult(returnXml);
        }

        /// <summary>
        /// Update the attachment information in the server.
        /// </summary>
        public void Update()
        {
            string attType = AttType.ToString();
            string relatedUrl = this._file.RelatedUrl;
            string uniqueId = this.UniqueID;

            // The name and the description are sent as two separate calls. If the second fails,
            // the name change has already been applied.
            string result = this._helper.PSStorageHelper.UpdateAttachmentName(attType, relatedUrl, uniqueId, Name);
            WebServiceHelper.HandleResult(result);
            
            result = this._helper.PSStorageHelper.UpdateAttachmentDescription(attType, relatedUrl, uniqueId, Description);
            WebServiceHelper.HandleResult(result);
        }

        /// <summary>
        /// Save the content of the local file as the attachment's binary.
        /// </summary>
        /// <param name="localPath">The local path of the file.</param>
        public void SaveBinary(string localPath)
        {
            string attType = AttType.ToString();
            string relatedUrl = this._file.RelatedUrl;
            string uniqueId = this.UniqueID;

            // The whole local file is loaded into memory before upload.
            string result = this._helper.PSStorageHelper.SaveAttachmentBinary(attType, relatedUrl,
                uniqueId, StorageHelper.LoadContent(localPath));
            
            WebServiceHelper.HandleResult(result);
        }

        /// <summary>
        /// Open the file as byte array.
        /// </summary>
        /// <returns>Bytes of the file</returns>
        public byte[] OpenBinary()
        {
            // Url must be absolute for new Uri to succeed; otherwise it throws UriFormatException.
            Uri uri = new Uri(this.Url);
            WebRequest req = WebRequest.Create(uri);
            req.Credentials = WebServiceHelper.DefaultCredentials;

            using (WebResponse res = req.GetResponse())
            {
                Stream st = res.GetResponseStream();
                // A reply without a ContentLength (-1, e.g. a chunked one) is read to its end.
                if (res.ContentLength < 0)
                {
                    MemoryStream whole = new MemoryStream();
                    st.CopyTo(whole);
                    return whole.ToArray();
                }
                byte[] image = new byte[res.ContentLength];
                int size = (int)res.ContentLength;
                int offset = 0;
                while (size > 0)
                {
                    int bytesRead = st.Read(image, offset, size);
                    // If the stream ends early, the loop stops and the tail of the array stays zeros.
                    // It is still returned at full length.
                    if (bytesRead == 0)
                        break;
                    offset = offset + bytesRead;
                    size = size - bytesRead;
                }

                return image;
            }
        }


        /// <summary>
        /// This method is an interface to return the string of the file attachment.
        /// </summary>
        /// <returns>String of the file attachment.</returns>
        public override string ToString()
        {
            byte[] fileBinary = this.OpenBinary();
            // The bytes are always decoded as UTF-8, whatever the attachment's real encoding.
            string fileContent = Encoding.UTF8.GetString(fileBinary);

            return fileContent;
        }

        /// <summary>
        /// This method is used to download the file attachment and save the file to the local path.
        /// </summary>
        /// <param name="localPath">The path to save the file.</param>
        public void DownLoad(string localPath)
        {
            byte[] fileBinary = this.OpenBinary();
            // A zero-length download still creates or truncates the target file, so the local file
            // always exists afterward.
            FileInfo fileInfo = new FileInfo(localPath);
            if (fileBinary != null && fileBinary.Length > 0)
            {
                using (FileStream fs = new FileStream(localPath, FileMode.Create))
                {
                    fs.Write(fileBinary, 0, fileBinary.Length);

                    fs.Close();
                }
            }
            else
            {
                // Create a new file
                FileStream fs = fileInfo.Create();
                fs.Close();
            }
        }


        /// <summary>
        /// Implement the Disposer
        /// </summary>
        /// <param name="disposing">Disposing or not</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    if (_helper != null)
                    {
                        _helper.Dispose();
                    }
                }
            }
            // Calling Dispose again is harmless, because the helper is released only on the first
            // call.
            this._disposed = true;
        }

        /// <summary>
        /// Dispose all unmanaged resource and collect garbage
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
