namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 服务器文件夹状态检测
    /// </summary>
    public class FolderStateDetector
    {
        /// <summary>
        /// 取得任务所在路径上最近的仍存在的服务器文件夹。
        /// taskId is the file's related url ("DocLib/a/b/x.txt"); its folders are tried from the
        /// nearest ("DocLib/a/b") up to the first segment. Null when none of them exists.
        /// </summary>
        public PSFolder GetLastExitFolder(string projectUrl, string taskId)
        {
            PSSyncNetProxy netProxy = new PSSyncNetProxy();
            string folderUrl = taskId;
            int index = folderUrl.LastIndexOf('/');
            while (index > 0)
            {
                folderUrl = folderUrl.Substring(0, index);
                PSFolder folder = netProxy.GetFolder(projectUrl, folderUrl);
                if (folder != null)
                {
                    return folder;
                }
                index = folderUrl.LastIndexOf('/');
            }
            return null;
        }
    }
}
