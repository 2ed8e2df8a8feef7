/*
 * Static helper for a desktop client that moves content between local disk and server nodes, and
 * keeps a cut/copy flag on the system clipboard. Uploads go through UploadPSItem, which mirrors a
 * local tree onto a project or folder. Each file is registered in HelpUploadItems under its local
 * path before its upload starts, so fu_Uploaded can attach properties, discussion and drawing
 * reference data when it completes. Drawing xrefs are gathered by GetPSItems into PSXrefItems, and
 * UploadXrefs places them in folders built on demand. Downloads work as a queue: DownLoad fills
 * FileDownloads, only the head runs, and each completion saves the file, dequeues it and starts
 * the next.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Collections;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;
using FileTransferClientLib;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 仓储操作类
    /// </summary>
    public sealed class StorageHelper
    {
        /// <summary>
        /// 当前的站点的根站点
        /// </summary>
        public static PSSite RootSite;

        // 当前下载队列中正在下载的索引
        private static int index;

        // 当前上传或下载的数据
        private static List<PSObject> _sourObjects = new List<PSObject>();
        // 模拟剪切板
        private static SimulateClipboard _clipBoard = new SimulateClipboard();

        // 当前需要上传的文件的队列
        public static List<FileUpload> FileUploads = new List<FileUpload>();
        // 当前需要下载的文件的队列
        public static List<FileDownloadProxy> FileDownloads = new List<FileDownloadProxy>();

        /// <summary>
        /// Maps each prepared local path, as returned by HandleOfficeFilePath, to its upload item.
        /// Entries are only replaced when the same path is uploaded again, and fu_Uploaded looks
        /// items up by the path the upload reports.
        /// </summary>
        private static Dictionary<string, PSUploadItem> HelpUploadItems = new Dictionary<string, PSUploadItem>();
        /// <summary>
        /// 外部参照PSItem
        /// </summary>

        public static Dictionary<string, PSXrefItem> PSXrefItems = new Dictionary<string, PSXrefItem>();

        #region 构造函数

        // 私有化构造函数
        private StorageHelper()
        {
        }

        #endregion

        #region 属性

        /// <summary>
        /// 得到剪切或复制的状态
        /// </summary>
        public static ClipBoardOpType ClipOPType
        {
            // Read from the system clipboard on every access; nothing is cached.
            get { return GetClipOPType(); }
        }

        /// <summary>
        /// Decodes the operation from the first byte of the "Flag" stream that SetClipBoard writes.
        /// A byte equal to the Copying value gives Copying, any other byte gives Moving, and a
        /// clipboard without the "Flag" format gives None.
        /// </summary>
        private static ClipBoardOpType GetClipOPType()
        {
            if (Clipboard.ContainsData("Flag"))
            {
                IDataObject iData = Clipboard.GetDataObject();
                // The second argument allows format conversion; the cast expects the MemoryStream
                // that SetClipBoard stores.
                MemoryStream stream = (MemoryStream)iData.GetData("Flag", true);
                // Within one process the clipboard may hand back the stream that was written.
                stream.Position = 0;
                // ReadByte returns -1 on an empty stream, which also falls through to Moving.
                int flag = stream.ReadByte();
                if (flag == (int)ClipBoardOpType.Copying)
                {
                    return ClipBoardOpType.Copying;
                }
                else
                {
                    return ClipBoardOpType.Moving;
                }
            }
            else
            {
                return ClipBoardOpType.None;
            }
        }

        /// <summary>
        /// 设置剪切或复制的状态
        /// </summary>
        /// <param name="type"></param>
        public static void SetClipBoard(ClipBoardOpType type)
        {
            // Writes a four-byte stream under the "Flag" format: the enum value cast to a byte,
            // then three zero bytes. GetClipOPType reads only the first of these bytes.
            IDataObject iData = new DataObject();
            MemoryStream stream = new MemoryStream(4);
            byte[] bytes;
            switch (type)
            {
                case ClipBoardOpType.Copying:
                    bytes = new byte[] { (byte)type, 0, 0, 0 };
                    break;
                case ClipBoardOpType.Moving:
                    bytes = new byte[] { (byte)type, 0, 0, 0 };
                    break;
                default:
                    bytes = new byte[] { (byte)type, 0, 0, 0 };
                    break;
            }
            // Writing leaves the stream positioned at its end.
            stream.Write(bytes, 0, bytes.Length);
            iData.SetData("Flag", stream);
            // Passing false means the data is not kept on the clipboard after the application
            // exits. Whatever the clipboard held before is replaced.
            Clipboard.SetDataObject(iData, false);
        }

        /// <summary>
        /// 当前需要进行相关操作的数据（如：复制、剪切、上传等操作）
        /// </summary>
        public static List<PSObject> SourObjects
        {
            get
            {
                // Returns the shared static list itself, so callers add and remove entries
                // directly.
                return _sourObjects;
            }
        }

        /// <summary>
        /// 模拟剪切板
        /// </summary>
        public static SimulateClipboard ClipBoard
        {
            get { return _clipBoard; }
        }

        /// <summary>
        /// 拷贝或复制时调用，目标是否为父节点或者自身
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static bool FromIsToParent(IPSNode from, IPSNode to)
        {
            // Only two projects or two folders are compared; any other pairing of node types
            // returns false without walking.
            bool isSameOrBelow = false;
            if ((from is PSProject && to is PSProject) ||
           (from is PSFolder && to is PSFolder))
            {
                // The loop walks up from the target while the source URL is not longer. A true
                // result means the target is the source itself or lies somewhere below it.
                for (PSObject topNode = (PSObject)from, bottomNode = (PSObject)to; topNode.Url.Length <= bottomNode.Url.Length; bottomNode = (PSObject)bottomNode.Parent)
                {
                    // Urls are compared exactly, including case. Example: from "a/b", to "a/b/c":
                    // the walk compares "a/b/c", then its parent "a/b", which matches. With to
                    // "a/x/c" it compares "a/x/c" and "a/x", then stops at "a" because that url is
                    // shorter than the source, returning false.
                    if (bottomNode.Url == topNode.Url)
                    {
                        isSameOrBelow = true;
                        break;
                    }
                }
            }
            return isSameOrBelow;
        }

        /// <summary>
        /// 加载本地内容
        /// </summary>
        /// <param name="localFilePath"></param>
        /// <returns></returns>
        public static byte[] LoadContent(string localFilePath)
        {
            // The path first goes through HandleOfficeFilePath, so an open Office or drawing file
            // is read from its temp-folder copy.
            byte[] content;
            // 处理office文件问题
            string tmpPath = HandleOfficeFilePath(localFilePath);
            using (FileStream stream = File.Open(tmpPath, FileMode.Open, FileAccess.Read))
            {
                // The buffer is sized to the whole file, so the entire content is held in memory
                // at once.
                content = new byte[stream.Length];
                stream.Read(content, 0, content.Length);
                stream.Close();
            }
            return content;
        }

        #endregion

        #region 通用方法

        /// <summary>
        /// 上传后更新文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        public static bool UpdateFileItem(PSFile file, PSUploadItem root, UpdateAction action)
        {
            // Acts only when the upload tree holds exactly one file; with zero or several files
            // nothing changes and false is returned.
            bool result = false;
            if (root.Files.Count == 1)
            {
                PSUploadItem f = root.Files[0];
                string localPath = f.Path;

                string comment;
                PSFileDiscussion discussion;
                switch (action)
                {
                    // Check-in uses the discussion text as its comment when that text is
                    // non-empty, and the Nothing resource string otherwise.
                    case UpdateAction.CheckIn:
                        comment = StringInformationRes.Nothing;
                        if (f.Discussion != null && !string.IsNullOrEmpty(f.Discussion.Content))
                        {
                            comment = f.Discussion.Content;
                        }
                        file.CheckIn(localPath, comment);

                        break;
                    // Update stores the new content without a comment. Any other action skips the
                    // content step but still applies the discussion and properties below.
                    case UpdateAction.Update:

                        file.SaveBinary(localPath);
                        break;
                    default:
                        break;
                }

                // The discussion is added for every action, including check-in, where its text has
                // already served as the comment.
                if (f.Discussion != null)
                {
                    discussion = f.Discussion;
                    file.Discussions.Add(discussion);
                }
                // The item's property set replaces the file's own and is then pushed with Update.
                if (f.ExtendProperties != null)
                {
                    file.ExtendProperties = f.ExtendProperties;
                    file.ExtendProperties.Update();
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 准备要上传的外部参照
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public static Dictionary<string, PSXrefItem> GetAllPSItems(PSUploadItem root, IPSNode toNode)
        {
            // Merges the xref maps of the files at the top level of the tree; subfolders are not
            // descended. When two files yield the same lowercased path key, the first one found is
            // kept.
            Dictionary<string, PSXrefItem> results = new Dictionary<string, PSXrefItem>();
            foreach (PSUploadItem item in root.Files)
            {
                Dictionary<string, PSXrefItem> childItems = GetPSItems(item, toNode);
                foreach (KeyValuePair<string, PSXrefItem> psItem in childItems)
                {
                    if (!results.ContainsKey(psItem.Key))
                    {
                        results.Add(psItem.Key, psItem.Value);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// 本地文件上传准备
        /// </summary>
        /// <param name="root">本地文件树</param>
        /// <param name="toNode">上传目标节点</param>
        /// <param name="uploadType">上传类型</param>
        public static void UploadPSItem(PSUploadItem root, IPSNode toNode, PSFileUploadType uploadType)
        {
            // Per-file setup errors are collected and thrown together at the end, so one failed
            // file does not stop the loop.
            var errorMsg = new List<string>();
            // Recorded for fu_Uploaded, which assigns this site to the file it rebuilds; each
            // recursive call for a subfolder sets it again.
            RootSite = toNode.Site;
            // The target is handled as either a folder or a project; whichever cast does not apply
            // yields null.
            PSFolder folder = toNode as PSFolder;
            PSProject project = toNode as PSProject;

            if (root.Files.Count > 0)
            {
                foreach (PSUploadItem item in root.Files)
                {
                    if (item.IsCanceled)
                    {
                        continue;
                    }
                    //得到Office文件类型
                    item.Path = HandleOfficeFilePath(item.Path);

                    // The path was reassigned above so that the registered key and the path given
                    // to PSFile.FactoryCreate are the same, the temp copy when an Office file is
                    // open. Removing first lets a repeated upload replace the stored item instead
                    // of failing on a duplicate key.
                    if (HelpUploadItems.ContainsKey(item.Path))
                    {
                        HelpUploadItems.Remove(item.Path);
                    }
                    HelpUploadItems.Add(item.Path, item);

                    PSFile psFile = PSFile.FactoryCreate(item.FileName, item.Path);
                    psFile.Site = toNode.Site;
                    toNode.Expand();
                    FileUpload fu = null;
                    try
                    {
                        if (folder != null)
                        {
                            fu = folder.Files.InitUpload(psFile);
                        }
                        else if (project != null)
                        {
                            fu = project.Files.InitUpload(psFile);
                        }
                        fu.UploadType = uploadType;
                        FileUploads.Add(fu);
                        // Handlers are attached before Upload is called, so a completion raised
                        // during Upload still reaches fu_Uploaded.
                        fu.Uploaded += fu_Uploaded;
                        fu.ExceptionRaised += fu_ExceptionRaised;
                        fu.Upload();
                    }
                    catch (PSException ex)
                    {
                        // Only PSException is collected; the continue also skips this file's
                        // xrefs. Other exception types propagate at once.
                        errorMsg.Add(ex.Message);
                        continue;
                    }

                    // Once the main file is uploading, its xrefs are gathered and uploaded. Items
                    // that are the main drawing or have no valid target are skipped.
                    var allsubs = GetPSItems(item, toNode);
                    UploadXrefs(allsubs, toNode);
                }
            }

            if (root.Folders.Count > 0)
            {
                foreach (PSUploadItem item in root.Folders)
                {
                    if (item.IsCanceled)
                    {
                        continue;
                    }
                    // If a subfolder of that name already exists, it replaces this new object
                    // below, so re-uploading merges into the existing folder.
                    var psFolder = new PSFolder(item.FileName);
                    toNode.Expand();
                    try
                    {
                        PSFolder f = null;
                        if (folder != null)
                        {

                        f = folder.SubFolders[item.FileName];
                        if (f == null)
                        {
                            psFolder = folder.SubFolders.Add(psFolder);
                        }
                        else
                        {
                            psFolder = f;
                        }
	                    }
                        else if (project != null)
                        {

                        f = project.SubFolders[item.FileName];
                        if (f == null)
                        {
                            psFolder = project.SubFolders.Add(psFolder);
                        }
                        else
                        {
                            psFolder = f;
                        }
	                    }
                        
                        // A null folder here ends the whole call, skipping the remaining folders,
                        // the refresh and the error report.
                        if (psFolder == null)
                        {
                            return;
                        }
                        if (item.ExtendProperties != null)
                        {
                            psFolder.ExtendProperties = item.ExtendProperties;
                            psFolder.ExtendProperties.Update();
                        }
                    }
                    catch (PSException ex)
                    {
                        // Folder errors are shown at once in a message box instead of being
                        // collected, and that folder's contents are skipped.
                        MessageBox.Show(ex.Message, StringInformationRes.Error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        continue;
                    }
                    // Recurses with the local folder as the new tree and the server folder as the
                    // target, mirroring nested folders depth first.
                    UploadPSItem(item, psFolder, uploadType);
                }
                // Refreshed once after all subfolders, and only when the tree had folders.
                toNode.Refresh();
            }

            // Each collected message goes on its own line of one exception. A PSException thrown
            // by a recursive call leaves the outer loop at that point, because that call is
            // outside the try.
            if (errorMsg.Count != 0)
            {
                var builder = new StringBuilder();
                foreach (var s in errorMsg)
                {
                    builder.AppendLine(s);
                }
                throw new PSException(PSExceptionType.UploadPath, builder.ToString());
            }
        }

        // 上传发生异常
        private static void fu_ExceptionRaised(ExceptionArgs args)
        {
        }

        // 上传完成后事件处理
        static void fu_Uploaded(UploadCompletedEventArgs args)
        {
            // Rebuilds the file from the server's XML reply. If its local path is registered and
            // the item is not canceled, the stored properties, discussion and drawing reference
            // data are applied to it.
            if (args.ExtData != null)
            {
                PSFile psFile = PSFile.FactoryCreate(args.ExtData.DocumentElement, null);

                // Keys are stored without lowercasing and compared case-sensitively, so the
                // reported path must match in case.
                if (!HelpUploadItems.ContainsKey(args.LocalPath))
                {
                    return;
                }
                PSUploadItem uploadItem = HelpUploadItems[args.LocalPath];
                if (psFile != null && uploadItem != null && !uploadItem.IsCanceled)
                {
                    if (uploadItem.ExtendProperties != null)
                    {
                        // The site is set only when properties are applied, using the one recorded
                        // by the most recent UploadPSItem call.
                        psFile.Site = RootSite;
                        psFile.ExtendProperties = uploadItem.ExtendProperties;
                        psFile.ExtendProperties.Update();
                    }
                    if (uploadItem.Discussion != null)
                    {
                        psFile.Discussions.Add(uploadItem.Discussion);
                    }

                    PSDwgFile psDwg = psFile as PSDwgFile;
                    if (psDwg != null && uploadItem.DwgXref != null && uploadItem.DwgXref.RefData != null)
                    {
                        psDwg.RefXmlFiles.Add(uploadItem.DwgXref.RefData);
                    }

                    // A LetCheckOut upload is checked in right away, with the discussion text or
                    // an empty comment.
                    if (args.UploadType == PSFileUploadType.LetCheckOut)
                    {
                        try
                        {
                            if (uploadItem.Discussion != null && !string.IsNullOrEmpty(uploadItem.Discussion.Content))
                            {
                                psFile.CheckIn(uploadItem.Discussion.Content);
                            }
                            else
                            {
                                psFile.CheckIn("");
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            // Runs whether or not the check-in succeeds, removing the file from
                            // the user's checked-out list.
                            UserSetting.CurrentUserSetting.ConfigSetting.CheckOutFileList.RemoveCheckFile(psFile.Id);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 下载文件/文件夹
        /// </summary>
        /// <param name="psobject">要下载的对象</param>
        /// <param name="localPath">本地路径</param>
        public static void DownLoadObject(PSObject psobject, string localPath)
        {
            // DownLoad fills FileDownloads recursively, then only the head is started. Each
            // completion starts the next, so files download one after another.
            DownLoad(psobject, localPath);

            // 开始下载
            if (FileDownloads.Count > 0)
            {
                index = 0;
                // The completion handler is attached to each proxy just before it starts.
                FileDownloads[index].DownloadDataCompleted += WebClient_DownloadDataCompleted;
                FileDownloads[index].StartDownloadAsync();
            }
        }

        /// <summary>
        /// 下载异步回掉函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            // Cancelled or failed downloads skip saving but still reach the dequeue below, so the
            // queue keeps moving.
            if (e.Cancelled == false && e.Error == null)
            {
                // The user state is read as the target local path.
                string localFilePath = e.UserState as string;
                IFileDownload proxy = sender as IFileDownload;
                try
                {
                    // A target that cannot be opened for writing counts as in use: the download is
                    // marked as an error and nothing is saved.
                    bool fileInUse = FileInUse(localFilePath);
                    if (fileInUse)
                    {
                        proxy.Status = DownloadStatus.Error;
                        MessageBox.Show(StringInformationRes.CacheDirectorySameNameFileUsing, StringInformationRes.SystemError,
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else
                    {
                        SaveFile(localFilePath, e.Result);
                    }
                }
                catch (OutOfMemoryException ex)
                {
                    // Out of memory is reported to the user as a lack of disk space in the cache
                    // folder.
                    Console.Write(ex);
                    proxy.Status = DownloadStatus.Error;
                    MessageBox.Show(StringInformationRes.CacheDirectoryDiskSpaceLack, StringInformationRes.SystemError,
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                catch
                {
                    // Any other exception marks the download as an error and is rethrown.
                    proxy.Status = DownloadStatus.Error;
                    throw;
                }
            }
            // After a handled error this is reached too: a FileDownloadProxy sender gets the
            // Compeleted status in place of Error and is disposed.
            FileDownloadProxy syncProxy = sender as FileDownloadProxy;
            if (syncProxy != null)
            {
                syncProxy.Status = DownloadStatus.Compeleted;
                syncProxy.Dispose();
            }
            // The finished download is taken to be the head, since only the head is started here
            // and in DownLoadObject.
            FileDownloads.RemoveAt(0);

            // 开始下一个文件的下载
            if (FileDownloads.Count > 0)
            {
                index = 0;
                FileDownloads[index].DownloadDataCompleted += WebClient_DownloadDataCompleted;
                FileDownloads[index].StartDownloadAsync();
            }
        }

        // 判断文件是否有打开
        private static bool FileInUse(string localFilePath)
        {
            // File.OpenWrite creates a missing file, so a missing target counts as not in use and
            // leaves an empty file until SaveFile writes it. Any failure, such as a missing folder
            // or denied access, counts as in use.
            bool fileInUse = false;
            try
            {
                using (File.OpenWrite(localFilePath))
                {
                    fileInUse = false;
                }
            }
            catch
            {
                fileInUse = true;
            }
            return fileInUse;
        }

        // 保存文件到本地磁盘
        private static void SaveFile(string localPath, byte[] content)
        {
            // FileMode.Create truncates an existing file, so the downloaded bytes replace its
            // content.
            using (FileStream stream = new FileStream(localPath, FileMode.Create, FileAccess.Write))
            {
                stream.Write(content, 0, content.Length);
                stream.Flush();
                stream.Close();
            }
        }

        // 文件夹下载
        private static void DownLoad(PSObject psobject, string localPath)
        {
            // Projects and folders become local directories. Files are queued as proxies and given
            // their local path, but nothing downloads yet. Each node is then expanded and its
            // children handled under a path joined from the child's name.
            switch (psobject.NodeType)
            {
                case PSNodeType.Project:
                case PSNodeType.Folder:
                    if (!Directory.Exists(localPath))
                    {
                        Directory.CreateDirectory(localPath);
                    }
                    break;
                case PSNodeType.File:
                    PSFile file = (PSFile)psobject;
                    FileDownloadProxy proxy = new FileDownloadProxy(file, localPath);
                    FileDownloads.Add(proxy);
                    file.LocalPath = localPath;
                    break;
                default:
                    break;
            }

            psobject.Expand();
            for (int i = 0; i < psobject.Children.Count; i++)
            {
                PSObject item = (PSObject)psobject.Children[i];
                string path = Path.Combine(localPath, item.Name);
                // A child whose name resolves outside the current folder, such as "..\x" or an
                // absolute path, is skipped along with all its descendants.
                if (!IsWithinFolder(localPath, path))
                {
                    continue;
                }
                DownLoad(item, path);
            }
        }

        // 判断路径是否位于指定文件夹之内
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            // Both paths are made absolute, and the base gets exactly one trailing separator, so
            // base "C:\a" does not contain "C:\ab\f". The check ignores case, the base folder
            // itself does not count as within, and an empty base means the current directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region 上传

        /// <summary>
        /// 得到指定字面值中无效的字符
        /// </summary>
        /// <param name="text"></param>
        /// <param name="maxLength"></param>
        /// <param name="isProject"></param>
        /// <returns></returns>
        public static string GetInvalidChar(string text, int maxLength, bool isProject)
        {
            // Each distinct match already ends with a space and gets another, so "a:b?" gives ":
            // ?  ". Null or empty text, or text with no match, gives an empty string.
            var result = new StringBuilder();
            var invalidChars = ParseInvalidChars(text, maxLength, isProject);
            if (invalidChars != null)
            {
                for (int i = 0; i < invalidChars.Length; i++)
                {
                    result.Append(invalidChars[i] + " ");
                }
                return result.ToString();
            }
            return string.Empty;
        }

        // 解析字符
        private static string[] ParseInvalidChars(string text, int maxLength, bool isProject)
        {
            IList<string> result = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            // Only the first maxLength characters are checked; maxLength 0 leaves an empty string
            // and returns null.
            if (text.Length > maxLength)
            {
                text = text.Substring(0, maxLength);
            }
            Regex reg = null;
            if (isProject)
            {
                // Both patterns match ".." and the same single characters; project names also
                // reject "+".
                reg = new Regex(@"(\.\.)|[\\/:*?""<>|#{}%~&+]");
            }
            else
            {
                reg = new Regex(@"(\.\.)|[\\/:*?""<>|#{}%~&]");
            }
            Match m = reg.Match(text);
            if (!m.Success)
            {
                return null;
            }
            while (m.Success)
            {
                string str = m.Value + " ";
                // Duplicates are dropped and the first-seen order is kept; matches do not overlap,
                // so "..." yields one "..".
                if (!result.Contains(str))
                {
                    result.Add(str);
                }
                m = m.NextMatch();
            }

            string[] results = new string[result.Count];
            result.CopyTo(results, 0);
            return results;
        }

        /// <summary>
        /// 文件是否被打开
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool FileIsInUse(string path)
        {
            // Like FileInUse, any failure to open counts as in use, and probing a missing file
            // creates it empty.
            try
            {
                FileStream fs = File.OpenWrite(path);
                fs.Close();
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// 如果用户传的office文件被打开，则创建文件的备份版本
        /// 解决 2003下摸板的问题：程序是用Copy而不是占位符
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string HandleOfficeFilePath(string path)
        {
            // Returns the original full path unless the extension is one of the listed Office, CSV
            // or drawing types and the file is in use. In that case the file is copied over any
            // same-named file in the temp folder and the copy's path is returned. Extensions are
            // lowercased first, so matching ignores case.
            string newPath = string.Empty;

            FileInfo file = new FileInfo(path);
            string exten = Path.GetExtension(file.FullName).ToLower(CultureInfo.CurrentCulture);

            try
            {
                if (exten == ".doc" || exten == ".ppt" || exten == ".xls" ||
                    exten == ".docx" || exten == ".pptx" || exten == ".xlsx" ||
                    exten == ".csv" || exten == ".dwg" ||
                    exten == ".dwf" || exten == ".dwfx" || exten == ".dwt")
                {
                    if (FileIsInUse(path))
                    {
                        //替换成系统临时文件
                        string tempFile = Path.Combine(Path.GetTempPath(), file.Name);
                        file = file.CopyTo(tempFile, true);
                    }
                }
            }
            catch
            {
                // A failure in the probe or the copy becomes a generic exception carrying a
                // resource message, without the original as inner exception.
                throw new Exception(StringInformationRes.FailureOfTheTemporaryFileHandlingOffice);
            }
            finally
            {
                // Runs on every path: newPath holds the copy when the copy succeeded and the
                // original otherwise.
                newPath = file.FullName;
            }
            return newPath;
        }

        #region 外部参照实现

        /// <summary>
        /// 准备要上传的外部参照
        /// </summary>
        /// <param name="file"></param>
        /// <param name="toNode"></param>
        /// <returns></returns>
        public static Dictionary<string, PSXrefItem> GetPSItems(PSUploadItem file, IPSNode toNode)
        {
            // Builds a map keyed by lowercased local path. It holds one entry for the main
            // drawing, marked IsMainDwg, and one for each xref at any depth, and each item's
            // Children mirror the reference tree. A drawing without xrefs gives an empty map.
            Dictionary<string, PSXrefItem> result = new Dictionary<string, PSXrefItem>();
            if (file.DwgXref != null && file.DwgXref.Children.Count > 0)
            {
                string fromPath = file.Path.ToLower(CultureInfo.CurrentCulture);
                PSXrefItem psItem = null;
                if (result.ContainsKey(fromPath))
                {
                    psItem = result[fromPath];
                    psItem.IsMainDwg = true;
                }
                else
                {
                    psItem = new PSXrefItem();
                    psItem.IsMainDwg = true;
                    psItem.FromPath = file.Path;
                    psItem.RefPath = "";
                    psItem.ToPath = GetToPathByMainFile(file.DwgXref, toNode);
                    psItem.Discussion = file.Discussion;
                    psItem.ExtendProperty = file.ExtendProperties;
                    psItem.SetRefData(file.DwgXref.RefData);
                    if (!result.ContainsKey(fromPath))
                    {
                        result.Add(fromPath, psItem);
                    }
                }

                foreach (PSDwgXref item in file.DwgXref.Children)
                {
                    var childItem = new PSXrefItem();
                    childItem.FromPath = item.RealFile;
                    childItem.RefPath = item.RefPath;
                    // Only relative references get a computed target. Others are marked invalid
                    // with "Non-Relative", and UploadXrefs skips them.
                    if (item.RefPathType != RefPathType.Relative)
                    {
                        childItem.IsValidToPath = false;
                        childItem.ToPath = "Non-Relative";
                    }
                    else
                    {
                        // A relative reference that climbs above the project gets an empty path
                        // and is marked with "Ref Error".
                        string path = GetToPathByMainFile(item, toNode);
                        if (string.IsNullOrEmpty(path))
                        {
                            childItem.IsValidToPath = false;
                            childItem.ToPath = "Ref Error";
                        }
                        else
                        {
                            childItem.ToPath = path;
                        }
                    }
                    childItem.SetRefData(item.RefData);
                    // The child joins the main item's tree even if its path key is already in the
                    // map; the map keeps the earlier item for that key.
                    psItem.Children.Add(childItem);
                    string tmpPath = childItem.FromPath.ToLower(CultureInfo.CurrentCulture);
                    if (!result.ContainsKey(tmpPath))
                    {
                        result.Add(tmpPath, childItem);
                    }

                    // 获取下一级别的外部参照以及alltoPath字符串
                    GetPSItemsAll(childItem, item, result);
                }
            }
            return result;
        }

        // 获取下一级别的外部参照以及alltoPath字符串
        // 递归算法；外部参照依赖的外部参照复制到上传节点的绝对路径以父节点的绝对路径开头
        private static void GetPSItemsAll(PSXrefItem xrefItem, PSDwgXref xref, Dictionary<string, PSXrefItem> result)
        {
            // Handles deeper levels, resolving each child against its parent's computed target
            // rather than the upload node. Recursion ends at xrefs without children.
            foreach (PSDwgXref childXref in xref.Children)
            {
                PSXrefItem childXrefItem = new PSXrefItem();
                childXrefItem.FromPath = childXref.RealFile;
                childXrefItem.RefPath = childXref.RefPath;
                if (childXref.RefPathType != RefPathType.Relative)
                {
                    childXrefItem.IsValidToPath = false;
                    childXrefItem.ToPath = "Non-Relative";
                }
                else
                {
                    string path = GetToPathByXref(xrefItem, childXref);
                    if (string.IsNullOrEmpty(path))
                    {
                        childXrefItem.IsValidToPath = false;
                        childXrefItem.ToPath = "Ref Error";
                    }
                    else
                    {
                        childXrefItem.ToPath = path;
                    }
                }
                childXrefItem.SetRefData(childXref.RefData);
                xrefItem.Children.Add(childXrefItem);
                string tmpPath = childXrefItem.FromPath.ToLower(CultureInfo.CurrentCulture);
                if (!result.ContainsKey(tmpPath))
                {
                    result.Add(tmpPath, childXrefItem);
                }

                GetPSItemsAll(childXrefItem, childXref, result);
            }
        }

        /// <summary>
        /// 用递归方法计算外部参照复制到上传节点的完全路径
        /// </summary>
        /// <param name="xrefItem"></param>
        /// <param name="childXref"></param>
        /// <returns></returns>
        private static string GetToPathByXref(PSXrefItem xrefItem, PSDwgXref childXref)
        {
            // An invalid parent target yields an empty result, which the caller marks "Ref Error",
            // so invalidity passes down to every descendant.
            if (!xrefItem.IsValidToPath)
            {
                return string.Empty;
            }
            string toPath = string.Empty;
            string tmpParentPath = string.Empty;
            string fileRelPath = string.Empty;
            string parentToPath = xrefItem.ToPath;
            // Example: parent ToPath "Lib/a/b/main.dwg" and RefPath "..\c\x.dwg" start from
            // "Lib/a/b". The ".." moves to "Lib/a", and the names add "/c/x.dwg", giving
            // "Lib/a/c/x.dwg".
            tmpParentPath = parentToPath.Substring(0, parentToPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase));
            string childRefPath = childXref.RefPath;
            string[] array = childRefPath.Split('\\');
            foreach (string item in array)
            {
                if (item == "..")
                {
                    // Climbing past the first segment returns empty; for example, one ".." from
                    // "Lib" finds no "/" left.
                    if (tmpParentPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        return string.Empty;
                    }
                    tmpParentPath = tmpParentPath.Substring(0, tmpParentPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase));
                }
                else if (item == ".")
                {
                    continue;
                }
                else
                {
                    // Segments are rejoined with forward slashes, so the backslash reference
                    // becomes a server-style path.
                    fileRelPath = fileRelPath + "/" + item;
                }
            }

            toPath = tmpParentPath + fileRelPath;
            return toPath;
        }

        /// <summary>
        /// 使用xref的相对路径部分计算为相对于目标点相对路径，然后加上目标的基位置完全路径
        /// </summary>
        /// <param name="xref"></param>
        /// <param name="toNode"></param>
        /// <returns></returns>
        private static string GetToPathByMainFile(PSDwgXref xref, IPSNode toNode)
        {
            // With no parent node, the result is the file name under the target's related url.
            // Otherwise the backslash-separated RefPath is replayed: ".." moves the node up and
            // restarts from its url, "." restarts from the current url, and names are appended.
            string toPath = string.Empty;
            if (xref.oParentNode == null)
            {
                string fileName = Path.GetFileName(xref.RealFile);
                toPath = toNode.RelatedUrl + "/" + fileName;
            }
            else
            {
                string childRefPath = xref.RefPath;
                string[] arrayPath = childRefPath.Split('\\');
                // With fewer than two segments, such as a bare file name, nothing is replayed and
                // toPath stays empty before the prefix step.
                if (arrayPath.Length >= 2)
                {
                    foreach (string one in arrayPath)
                    {
                        if (!string.IsNullOrEmpty(one))
                        {
                            // Each ".." goes one level further up from the target. Going up
                            // from a project fails.
                            if (one == "..")
                            {
                                if (toNode is PSProject)
                                {
                                    return string.Empty;
                                }
                                toNode = toNode.Parent;
                                toPath = toNode.RelatedUrl;
                            }
                            else if (one == ".")
                            {
                                // Example: related url "p/f" and RefPath ".\sub\x.dwg" give
                                // "p/f/sub/x.dwg", and the prefix step then makes it
                                // "Lib/p/f/sub/x.dwg".
                                toPath = toNode.RelatedUrl;
                            }
                            else
                            {
                                toPath = toPath + "/" + one;
                            }
                        }
                    }
                }
            }

            // The site of the possibly climbed node supplies the library name, which is prefixed
            // unless the path already starts with it, ignoring case. This is a plain prefix test,
            // so with library "Docs" a path "Docs2/x" is left unchanged.
            string defaultLibraryName = toNode.Site.SiteConfig["DefaultDocLib"];
            if (!toPath.ToLower(CultureInfo.CurrentCulture).StartsWith(defaultLibraryName.ToLower(CultureInfo.CurrentCulture), StringComparison.OrdinalIgnoreCase))
            {
                toPath = defaultLibraryName + "/" + toPath;
            }
            return toPath;
        }

        /// <summary>
        /// 上传外部参照
        /// </summary>
        /// <param name="xrefs"></param>
        /// <param name="toNode"></param>
        public static void UploadXrefs(Dictionary<string, PSXrefItem> xrefs, IPSNode toNode)
        {
            // Each xref that is neither the main drawing nor invalid has its ToPath split on "/".
            // All segments but the last become nested subfolders, found or created from the
            // target's project, and the last segment is the file name.
            string[] parts;
            IPSNode tmpNode;
            PSProject tmpProject;
            PSFolder tmpFolder;
            foreach (PSXrefItem item in xrefs.Values)
            {
                if (item.IsMainDwg)
                {
                    continue;
                }
                if (!item.IsValidToPath)
                {
                    continue;
                }
                parts = item.ToPath.Split('/');

                // Folders are built from the project that contains the target, not from the target
                // itself.
                tmpNode = toNode.ParentProject;
                tmpProject = tmpNode as PSProject;
                tmpFolder = tmpNode as PSFolder;
                // A ToPath with no "/" gives a single segment and is not uploaded.
                if (parts.Length >= 2)
                {
                    for (int i = 0; i < parts.Length - 1; i++)
                    {
                        string defaultLibraryName = toNode.Site.SiteConfig["DefaultDocLib"];
                        // Empty segments and the library name are skipped wherever they appear,
                        // not only at the start. This comparison is case-sensitive, unlike the
                        // prefix test in GetToPathByMainFile.
                        if (string.IsNullOrEmpty(parts[i]) || parts[i] == defaultLibraryName)
                        {
                            continue;
                        }
                        tmpNode.Expand();

                        if (tmpProject != null)
                        {
                            if (tmpProject.SubFolders[parts[i]] == null)
                            {
                                tmpNode = tmpProject.SubFolders.Add(parts[i]);
                            }
                            else
                            {
                                tmpNode = tmpProject.SubFolders[parts[i]];
                            }
                        }
                        else if (tmpFolder != null)
                        {
                            if (tmpFolder.SubFolders[parts[i]] == null)
                            {
                                tmpNode = tmpFolder.SubFolders.Add(parts[i]);
                            }
                            else
                            {
                                tmpNode = tmpFolder.SubFolders[parts[i]];
                            }
                        }
                        // Re-cast after each step so the next segment is looked up under the
                        // folder just found or created.
                        tmpProject = tmpNode as PSProject;
                        tmpFolder = tmpNode as PSFolder;
                    }
                    PSFile psFile = PSFile.FactoryCreate(parts[parts.Length - 1], item.FromPath);
                    psFile.Site = toNode.Site;
                    FileUpload tmpFileUpload = null;
                    if (tmpProject != null)
                    {
                        tmpFileUpload = tmpProject.Files.InitUpload(psFile);
                    }
                    else if (tmpFolder != null)
                    {
                        tmpFileUpload = tmpFolder.Files.InitUpload(psFile);
                    }
                    // The key is lowercased with the current culture, as fUpload_Uploaded does on
                    // lookup; a later xref with the same local path overwrites the entry.
                    PSXrefItems[item.FromPath.ToLower(CultureInfo.CurrentCulture)] = item;
                    FileUploads.Add(tmpFileUpload);
                    // Xref uploads use their own handler, which applies properties, discussion and
                    // reference data but performs no check-in.
                    tmpFileUpload.Uploaded += new UploadCompletedEventHandler(fUpload_Uploaded);
                    tmpFileUpload.Upload();
                }
            }
        }

        // 外部参照上传完成事件处理
        static void fUpload_Uploaded(UploadCompletedEventArgs args)
        {
            // Completions without server XML, or for paths not in the map, are ignored.
            if (args.ExtData != null)
            {
                PSFile psFile = PSFile.FactoryCreate(args.ExtData.DocumentElement, null);

                // UploadXrefs registers each xref in PSXrefItems before starting its upload.
                if (!PSXrefItems.ContainsKey(args.LocalPath.ToLower(CultureInfo.CurrentCulture)))
                {
                    return;
                }
                PSXrefItem xrefItem = PSXrefItems[args.LocalPath.ToLower(CultureInfo.CurrentCulture)];
                // Unlike fu_Uploaded, there is no cancel check here, and the site is not set
                // before the properties are updated.
                if (psFile != null && xrefItem != null)
                {
                    if (xrefItem.ExtendProperty != null)
                    {
                        psFile.ExtendProperties = xrefItem.ExtendProperty;
                        psFile.ExtendProperties.Update();
                    }
                    if (xrefItem.Discussion != null)
                    {
                        psFile.Discussions.Add(xrefItem.Discussion);
                    }
                    PSDwgFile psDwg = psFile as PSDwgFile;
                    if (psDwg != null && xrefItem.GetRefData() != null)
                    {
                        psDwg.RefXmlFiles.Add(xrefItem.GetRefData());
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
