// Stand-in for the outside FileTransferClientLib upload library; only the members
// DormeMex.ClientLibrary uses.
using System;
using System.Xml;

namespace FileTransferClientLib
{
    /// <summary>
    /// Handler of FileUpload.Uploaded (no sender).
    /// </summary>
    public delegate void UploadCompletedEventHandler(UploadCompletedEventArgs args);

    /// <summary>
    /// Result of a finished upload.
    /// </summary>
    public class UploadCompletedEventArgs : EventArgs
    {
        private string _localPath;
        private PSFileUploadType _uploadType;
        private XmlDocument _extData;

        public UploadCompletedEventArgs(string localPath, PSFileUploadType uploadType, XmlDocument extData)
        {
            this._localPath = localPath;
            this._uploadType = uploadType;
            this._extData = extData;
        }

        /// <summary>
        /// FullName of the uploaded local file.
        /// </summary>
        public string LocalPath
        {
            get { return _localPath; }
        }

        public PSFileUploadType UploadType
        {
            get { return _uploadType; }
        }

        /// <summary>
        /// The server's final reply: the uploaded file's &lt;PSFile .../&gt; xml.
        /// </summary>
        public XmlDocument ExtData
        {
            get { return _extData; }
        }
    }
}
