using System;
using System.Net;
using DormeMex.Common;
using System.IO;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    ///  工作流关系图
    /// </summary>
    public class PSWorkflowImage
    {
        #region member

        PSWorkflowTemplateContentParse _parse;
        PSSite _site;
        string _name;
        string _serverPath;
        string _localPath;
        byte[] _bytes;
        #endregion
        /// <summary>
        /// 初始化工作流关系图
        /// </summary>
        /// <param name="name">图名</param>
        /// <param name="parse">解析器</param>
        /// <param name="site">站点</param>
        internal PSWorkflowImage(string name, PSWorkflowTemplateContentParse parse, PSSite site)
        {
            _name = name;
            _parse = parse;
            _site = site;
        }

        #region properties
        /// <summary>
        /// 图名
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// 服务器路径
        /// </summary>
        public string ServerPath
        {
            get 
            {
                // Built on first read and kept. Later changes to the parser or site do not alter
                // it. TemplateID is used unless it is Guid.Empty, in which case ID is used. The
                // result has the form Url + "/PSWorkflow/" + guid + "/" + image name, with the
                // guid in hyphenated lower-case form.
                if (string.IsNullOrEmpty(_serverPath))
                {
                    //先从工作流模板的模板ID属性尝试获取GUID，如果为空GUID那么从ID尝试获取
                    Guid guid = Guid.Empty;
                    if (_parse.TemplateID == Guid.Empty)
                    {
                        guid = _parse.ID;
                    }
                    else
                    {
                        guid = _parse.TemplateID;
                    }

                    _serverPath = _site.Url + "/PSWorkflow/" + guid.ToString()+"/"+_parse.GetImage(_name);
                }
                return _serverPath;
            }
        }
        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath
        {
            get { return _localPath; }
        }
        #endregion

        #region DownLoad

        /// <summary>
        /// 下载到本地
        /// </summary>
        /// <param name="localPath">本地路径</param>
        public void Download(string localPath)
        {
            // The old file is deleted only after a successful download. If OpenBinary returns null,
            // the old file is kept, _localPath keeps its previous value and a WebException is thrown.
            byte[] bytes = OpenBinary();
            if (bytes == null)
            {
                throw new WebException(StringInformationRes.WebAccessFail);
            }
            FileInfo f = new FileInfo(localPath);
            if (f.Exists)
            {
                f.Delete();
            }
            using (FileStream fs = new FileStream(localPath, FileMode.Create, FileAccess.Write))
            {
                fs.Write(bytes, 0, bytes.Length);
            }
            _localPath = localPath;
        }
        /// <summary>
        /// 打开同步
        /// </summary>
        /// <returns>打开字节流</returns>
        public byte[] OpenBinary()
        {
            try
            {
                 // The cache is keyed by ServerPath, so images of the same name in other templates
                 // are kept apart. A cached value is returned without a request. Otherwise the
                 // image is downloaded with the default credentials and then stored.
                 _bytes = PSWorkflowHelper.ImageCache[ServerPath];
                if (_bytes == null)
                {
                    WebClient client = new WebClient();
                    client.Credentials = WebServiceHelper.DefaultCredentials;
                    _bytes = client.DownloadData(ServerPath);
                    //缓存图
                    PSWorkflowHelper.ImageCache.Cache(ServerPath, _bytes);
                }
                return _bytes;
            }
            catch
            { 
                // Any failure, including in the cache lookup, yields null, so callers must check
                // for null.
                return null;
            }
        }
        /// <summary>
        /// 打开异步
        /// </summary>
        /// <param name="localPath">本地路径</param>
        private void DownloadAsync(string localPath)
        {
            FileInfo f = new FileInfo(localPath);
            if (f.Exists)
            {
                f.Delete();
            }
            OpenBinaryAsync();
        }
        /// <summary>
        /// 打开字节流异步
        /// </summary>
        public void OpenBinaryAsync()
        {
            // Each call uses a new WebClient. Its events are raised on the synchronization context
            // captured at this call; in Windows Forms that is the UI thread when started there.
            WebClient client = new WebClient();
            client.Credentials = WebServiceHelper.DefaultCredentials;
            client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(wc_DownloadDataCompleted);
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
            client.DownloadDataAsync(new System.Uri(ServerPath));

        }
        /// <summary>
        /// 下载字符串完成
        /// </summary>
        public event DownloadStringCompletedEventHandler DownloadStringCompleted;
        /// <summary>
        /// 下载字符串完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (DownloadStringCompleted != null)
            {
                DownloadStringCompleted(sender, e);
            }
        }
        /// <summary>
        /// 下载进度改变
        /// </summary>
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;
        /// <summary>
        /// 下载进度改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (DownloadProgressChanged != null)
            {
                DownloadProgressChanged(sender, e);
            }
        }
        /// <summary>
        /// 下载完成
        /// </summary>
        public event DownloadDataCompletedEventHandler DownloadDataCompleted;
        /// <summary>
        /// 下载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void wc_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            // Result is read only when the download succeeded. When it failed or was cancelled,
            // nothing is cached and DownloadDataCompleted is raised with e.Error or e.Cancelled set.
            if (e.Error == null && !e.Cancelled)
            {
                _bytes = e.Result;
                //缓存图
                PSWorkflowHelper.ImageCache.Cache(ServerPath, _bytes);
            }
            if (DownloadDataCompleted != null)
            {
                DownloadDataCompleted(sender, e);
            }
        }
        /// <summary>
        /// 获取字节流
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                // The first read downloads synchronously. If the download fails, _bytes stays null
                // and the next read tries again.
                if (_bytes == null)
                {
                    OpenBinary();
                }
                return _bytes;
            }
        }
        #endregion
    }
}
