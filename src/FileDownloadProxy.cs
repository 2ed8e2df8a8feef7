using System;
using System.Net;
using FileTransferClientLib;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 文件异步下载代理：GET file.Url with the site's credentials.
    /// DownloadDataCompleted (inherited from WebClient) is raised with sender = this proxy,
    /// e.UserState = the local path and e.Result = the file bytes; saving them is the caller's job.
    /// </summary>
    public class FileDownloadProxy : WebClient, IFileDownload, IDisposable
    {
        private PSFile _file;
        private string _localPath;
        private DownloadStatus _status;

        public FileDownloadProxy(PSFile file, string localPath)
        {
            this._file = file;
            this._localPath = localPath;
        }

        public DownloadStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// 开始异步下载
        /// </summary>
        public void StartDownloadAsync()
        {
            this.Credentials = WebServiceHelper.DefaultCredentials;
            this.DownloadDataAsync(new Uri(_file.Url), _localPath);
        }
    }
}
