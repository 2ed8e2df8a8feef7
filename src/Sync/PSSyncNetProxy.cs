/*
 * Gives the sync code server-side operations on the current site held by SyncModel.Instance. It
 * looks up or builds projects, folders and files, and tests existence by checking whether the
 * built object is null. It walks folder trees for folders or files, creates missing folder paths
 * one segment at a time, and uploads files from a temporary clone of the local file that is
 * deleted afterwards. Downloads create the local directory first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary.Sync
{
    public class PSSyncNetProxy
    {
        /// <summary>
        /// This list is shared by every GetChildren call on the same proxy and is never cleared, so
        /// repeated calls return a growing list.
        /// </summary>
        private List<PSNode> _nodeList = new List<PSNode>();

        /// <summary>
        /// 递归获取子项工程的文件夹
        /// </summary>
        /// <param name="currentNode">当前节点</param>
        /// <returns>文件夹节点列表</returns>
        public List<PSNode> GetChildren(PSNode currentNode)
        {
            currentNode.Expand();

            // Only children of type Folder are collected. The walk still descends into any child
            // whose Children count is above zero before its own Expand call.
            foreach (PSNode child in currentNode.Children)
            {
                if (child.NodeType == PSNodeType.Folder)
                {
                    _nodeList.Add(child);
                }

                if (child.Children.Count > 0)
                {
                    child.Expand();
                    GetChildren(child);
                }
            }
            return _nodeList;
        }

        public PSFolder GetFolder(SyncConfigItem item)
        {
            // The folder is built from the project URL and related URL stored in the item's
            // context.
            return SyncModel.Instance.CurrentSite.BuildFolder(item.Context.ServerProjectUrl, item.Context.ServerRelatedUrl);
        }

        public PSFolder GetFolder(string projectUrl, string folderRelatedUrl)
        {
            return SyncModel.Instance.CurrentSite.BuildFolder(projectUrl, folderRelatedUrl);
        }

        public PSFolder GetFolder(string folderUrl)
        {
            try
            {
                IPSNode node = SyncModel.Instance.CurrentSite.GetObject(folderUrl);
                if (node != null)
                {
                    // Only an object of exactly type PSFolder is returned, so subclasses give
                    // null. Any exception from the lookup also gives null.
                    if (node.GetType() == typeof(PSFolder))
                    {
                        return (PSFolder)node;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        public PSProject GetProject(string serverProjectUrl)
        {
            return SyncModel.Instance.CurrentSite.BuildProject(serverProjectUrl);
        }

        /// <summary>
        /// Depth-first walk: files of the folder first, then each subfolder's files, all added to
        /// allFiles. Each folder is read again from the server, so changes made elsewhere are seen.
        /// </summary>
        public List<PSFile> GetFiles(PSFolder folder, List<PSFile> allFiles)
        {
            folder.Refresh();

            foreach (PSFile fil in folder.Files)
            {
                allFiles.Add(fil);
            }

            foreach (PSFolder fol in folder.SubFolders)
            {
                GetFiles(fol, allFiles);
            }

            return allFiles;
        }

        public List<PSFile> GetFiles(SyncConfigItem item)
        {
            PSFolder folder = GetFolder(item);
            List<PSFile> allFiles = new List<PSFile>();
            // A new list is passed in, so each call returns only the files under this item's
            // folder.
            return GetFiles(folder, allFiles);
        }

        /// <summary>
        /// 获取工程中的一个文件
        /// </summary>
        /// <param name="projectUrl">工程地址</param>
        /// <param name="relatedUrl">相对地址</param>
        /// <returns>文件</returns>
        public PSFile GetFile(string projectUrl, string relatedUrl)
        {
            return SyncModel.Instance.CurrentSite.BuildFile(projectUrl, relatedUrl);
        }

        /// <summary>
        /// 获取服务器上的一个对象
        /// </summary>
        /// <param name="url">对象地址</param>
        /// <returns>节点</returns>
        public IPSNode GetObject(string url)
        {
            return SyncModel.Instance.CurrentSite.GetObject(url);
        }

        /// <summary>
        /// 判断服务器是否存在文件夹
        /// </summary>
        /// <param name="projectUrl">工程地址</param>
        /// <param name="folderRelatedUrl">文件夹相对工程的地址</param>
        /// <returns>是否存在</returns>
        public bool HasFolder(string projectUrl, string folderRelatedUrl)
        {
            PSFolder folder = GetFolder(projectUrl, folderRelatedUrl);
            // A null result from BuildFolder counts as absent.
            if (folder == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 服务器上是否存在文件
        /// </summary>
        /// <param name="file">文件</param>
        /// <returns>是否存在</returns>
        public bool HasFile(PSFile file)
        {
            if (file == null)
            {
                return false;
            }

            // The file is built again from its own project and related URL, so existence is
            // checked on the server and not from the passed object.
            PSFile psFile = SyncModel.Instance.CurrentSite.BuildFile(file.ProjectUrl, file.RelatedUrl);
            if (psFile == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 判断服务器是否存在文件夹
        /// </summary>
        /// <param name="folder">文件夹</param>
        /// <returns>是否存在</returns>
        public bool HasFolder(PSFolder folder)
        {
            if (folder == null)
            {
                return false;
            }

            PSFolder psFolder = SyncModel.Instance.CurrentSite.BuildFolder(folder.ProjectUrl, folder.RelatedUrl);
            if (psFolder == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 服务器上是否存在文件
        /// </summary>
        /// <param name="projectUrl">工程地址</param>
        /// <param name="relatedUrl">相对地址</param>
        /// <returns>是否存在</returns>
        public bool HasFile(string projectUrl, string relatedUrl)
        {
            PSFile psFile = SyncModel.Instance.CurrentSite.BuildFile(projectUrl, relatedUrl);
            if (psFile == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 服务器创建目录
        /// </summary>
        /// <param name="projectUrl">工程地址</param>
        /// <param name="folderRelatedUrl">文件夹相对工程的地址</param>
        public PSFolder UpLoad(string projectUrl, string folderRelatedUrl)
        {
            PSFolder folder = null;
            // Segment 0 is never created. Each later segment is checked and created if missing.
            // For "Docs/a/b", i=1 checks "Docs/a" and i=2 checks "Docs/a/b".
            string[] folderPath = folderRelatedUrl.Split('/');

            for (int i = 0; i < folderPath.Length; i++)
            {
                string currentFolder = null, parentFolderPath = null;

                //从第i个path开始
                if (i > 0)
                {
                    //检查该文件夹是否已经存在
                    for (int j = 0; j <= i; j++)
                    {
                        currentFolder = currentFolder + "/" + folderPath[j];
                    }
                    // The path starts as null plus "/", so it begins with a slash, as in
                    // "/Docs/a", and Remove drops that first character.
                    currentFolder = currentFolder.Remove(0, 1);

                    if (!HasFolder(projectUrl, currentFolder))
                    {
                        //取得父文件夹的url，获取父文件夹
                        if (i > 1)
                        {
                            // The parent path covers segments 0 through i-1.
                            for (int k = 0; k <= i - 1; k++)
                            {
                                parentFolderPath = parentFolderPath + "/" + folderPath[k];
                            }
                        }
                        // A folder right under the library (i is 1) has the project as its parent.
                        PSObject parent = i > 1 ? (PSObject)GetFolder(projectUrl, parentFolderPath.Remove(0, 1)) : GetProject(projectUrl);

                        //存在则添加子文件夹，同时保存下来xml
                        try
                        {
                            // Any failure to create the folder is replaced by a generic Exception
                            // with the resource message.
                            folder = parent.SubFolders.Add(folderPath[i]);
                        }
                        catch
                        {
                            throw new Exception(StringInformationRes.NotCreateFileInServer);
                        }
                    }
                }
            }
            // The result is the last folder created, or null when every segment already existed.
            // The caller then looks the folder up.
            return folder;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="item">同步配置项</param>
        /// <param name="localFile">本地文件</param>
        public void UpLoad(SyncConfigItem item, FileInfo localFile)
        {
            string projectUrl = item.Context.ServerProjectUrl;
            // The local folder root is cut from the directory, and the rest is appended to the
            // server path. For example, root "C:\Sync", directory "C:\Sync\a\b" and server path
            // "Docs" give "Docs\a\b", which becomes "Docs/a/b" after the next line.
            string folderRelatedUrl = item.Context.ServerRelatedUrl + localFile.DirectoryName.Remove(0, item.Context.LocalFolderPath.Length);
            folderRelatedUrl = folderRelatedUrl.Replace(@"\", "/");

            PSFolder folder = UpLoad(projectUrl, folderRelatedUrl);

            if (folder == null)
            {
                folder = GetFolder(projectUrl, folderRelatedUrl);
            }

            PSSyncLocalProxy localProxy = new PSSyncLocalProxy();
            // The upload reads from a clone of the local file. The clone is deleted whether the
            // upload succeeds or fails, and a failure is rethrown.
            FileInfo cloneFile = localProxy.Clone(localFile);

            try
            {
                // The server file keeps the original local name, not the clone's name.
                PSFile file = PSFile.FactoryCreate(localFile.Name, cloneFile.FullName);
                file.Site = SyncModel.Instance.CurrentSite;
                folder.Files.Add(file);
                cloneFile.Delete();
            }
            catch
            {
                cloneFile.Delete();
                throw;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="serverFile">服务器上文件</param>
        /// <param name="localFile">本地文件</param>
        public void DownLoad(PSFile serverFile, FileInfo localFile)
        {
            string localOldDirectory = Path.GetDirectoryName(localFile.FullName);
            DirectoryInfo localNewFolder = new DirectoryInfo(localOldDirectory);

            //如果本地文件还不包括node，则创建
            if (!localNewFolder.Exists)
            {
                // Create also makes any missing parent directories.
                localNewFolder.Create();
            }

            //存放node到本地
            serverFile.DownLoad(localFile.FullName);
        }

        /// <summary>
        /// 将服务器文件移到回收站
        /// </summary>
        /// <param name="serverFile">服务器文件</param>
        public void Recycle(PSFile serverFile)
        {
            serverFile.Recycle();
        }

        /// <summary>
        /// 将本地文件更新到服务器
        /// </summary>
        /// <param name="serverFile">服务器文件</param>
        /// <param name="localFile">本地文件</param>
        public void UpLoad(PSFile serverFile, FileInfo localFile)
        {
            PSSyncLocalProxy localProxy = new PSSyncLocalProxy();
            FileInfo cloneFile = localProxy.Clone(localFile);

            try
            {
                // An empty clone is not uploaded and no error is raised. The server file stays
                // unchanged.
                if (cloneFile.Length > 0)
                {
                    serverFile.SaveBinary(cloneFile.FullName);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The clone is removed on every path, including after an exception.
                if (cloneFile.Exists)
                {
                    cloneFile.Delete();
                }
            }
        }
    }
}
