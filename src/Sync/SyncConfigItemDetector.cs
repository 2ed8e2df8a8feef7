/*
 * Answers questions about sync configuration pairs: whether a pair's local and server folders are
 * usable, what their folder names are, and whether a new pair may sit at a given server or local
 * location without nesting inside or around an existing pair. It also finds which configured pair
 * encloses a given path or URL. Every lookup goes through SyncConfigDetector, which scans
 * SyncModel.Instance.CurrentUserConfig with exact string equality, so paths and URLs must match
 * the stored form character for character. Server checks walk PSFolder parents upward or
 * subfolders breadth first. Local checks use the local proxy's parent and child directory lists,
 * or prefix paths built from the string.
 */
namespace DormeMex.ClientLibrary.Sync
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DormeMex.Common;

    /// <summary>
    /// Some function about checking SyncConfigItem(s)
    /// </summary>
    public class SyncConfigItemDetector
    {
        /// <summary>
        /// Inspection Sync Environment
        /// </summary>
        /// <param name="item"> sync config item</param>
        /// <returns> bool</returns>
        public bool InspectionSyncEnvironment(SyncConfigItem item)
        {
            // Both folders are fetched before any check, so both lookups run even when the local
            // folder is missing. The pair counts as usable only if both folders exist and
            // item.Exit is true.
            PSSyncNetProxy net = new PSSyncNetProxy();
            PSSyncLocalProxy local = new PSSyncLocalProxy();
            DirectoryInfo localFolder = local.GetFolder(item.Context.LocalFolderPath);
            PSFolder serverFolder = net.GetFolder(item);
            if (localFolder == null)
            {
                return false;
            }

            if (serverFolder == null)
            {
                return false;
            }

            if (!item.Exit)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// View Local FolderName
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>string</returns>
        public static string ViewLocalFolderName(SyncConfigItem item)
        {
            string localFolderPath = item.Context.LocalFolderPath;
            // The folder name is the last segment after a backslash, e.g. C:\Sync\Docs gives Docs.
            // A trailing backslash gives an empty string, and a path with no backslash is returned
            // whole.
            string[] segments = localFolderPath.Split(new char[1] { '\\' });
            return segments[segments.Length - 1];
        }

        /// <summary>
        /// View Server Foldername
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>string</returns>
        public static string ViewServerFoldername(SyncConfigItem item)
        {
            string serverRelatedUrl = item.Context.ServerRelatedUrl;
            // The same rule applies with '/', e.g. Shared/Docs gives Docs.
            string[] segments = serverRelatedUrl.Split(new char[1] { '/' });
            return segments[segments.Length - 1];
        }

        /// <summary>
        /// Is Sync folder Legal
        /// </summary>
        /// <param name="projectUrl">projectUrl</param>
        /// <param name="relatedUrl">relatedUrl</param>
        /// <returns>bool</returns>
        public static bool IsSyncLegalUrl(string projectUrl, string relatedUrl)
        {
            // The location is legal only when no PSFolder ancestor and no folder in its subtree is
            // already configured; the subtree includes the folder itself.
            PSSyncNetProxy net = new PSSyncNetProxy();
            PSFolder serverFolder = net.GetFolder(projectUrl, relatedUrl);
            try
            {
                // 如果父子一直到根目录都允许，则该“同步夹”可以创建。
                if (IsFatherAllow(serverFolder) && IsChildAllow(serverFolder))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any exception from either check is replaced by a PSException of the default
                // type, and the original exception is not kept.
                throw new PSException(default(PSExceptionType));
            }
        }

        /// <summary>
        /// Get RelatedUrls
        /// </summary>
        /// <param name="relatedUrl"> current relatedurl</param>
        /// <returns>List string</returns>
        private static List<string> GetRelatedUrls(string relatedUrl)
        {
            string[] segments = relatedUrl.Split(new char[] { '/' });
            List<string> relatedUrls = new List<string>();
            for (int i = 1; i < segments.Length; i++)
            {
                string prefix = string.Empty;
                for (int j = 0; j < i; j++)
                {
                    prefix += segments[j];
                    if (j != i - 1)
                    {
                        prefix += "/";
                    }
                }

                relatedUrls.Add(prefix);
            }

            return relatedUrls;
        }

        /// <summary>
        /// Is Father Allow
        /// </summary>
        /// <param name="serverFolder">server Folder</param>
        /// <returns>bool</returns>
        private static bool IsFatherAllow(PSFolder serverFolder)
        {
            SyncConfigDetector configDetector = new SyncConfigDetector();
            // The upward walk continues only while the parent is exactly PSFolder; the first
            // parent of another type ends it with true. The folder itself is not checked here,
            // because IsChildAllow starts from it.
            if (serverFolder.Parent.GetType() == typeof(PSFolder))
            {
                if (configDetector.HasCorrespondingItem(serverFolder.Parent.ProjectUrl, serverFolder.Parent.RelatedUrl))
                {
                    // An ancestor that already has a config item makes the location illegal, since
                    // the new pair would be nested inside it.
                    return false;
                }
                else
                {
                    return IsFatherAllow((PSFolder)serverFolder.Parent);
                }
            }

            return true;
        }

        /// <summary>
        /// Get SyncConfigItem
        /// </summary>
        /// <param name="serverFolder">server Folder</param>
        /// <returns>SyncConfigItem</returns>
        private static SyncConfigItem GetSyncConfigItem(PSFolder serverFolder)
        {
            SyncConfigItem item = null;
            SyncConfigDetector configDetector = new SyncConfigDetector();

            // Returns the nearest configured folder going upward: the folder itself, then each
            // PSFolder ancestor in turn. It returns null once a parent is not a PSFolder.
            item = configDetector.GetCorrespondingItemByServer(serverFolder.ProjectUrl, serverFolder.RelatedUrl);
            if (item != null)
            {
                return item;
            }

            if (serverFolder.Parent.GetType() == typeof(PSFolder))
            {
                item = configDetector.GetCorrespondingItemByServer(serverFolder.Parent.ProjectUrl, serverFolder.Parent.RelatedUrl);
                if (item != null)
                {
                    return item;
                }
                else
                {
                    // Recursing on the parent checks that parent once more before moving further
                    // up.
                    return GetSyncConfigItem((PSFolder)serverFolder.Parent);
                }
            }

            return item;
        }

        /// <summary>
        /// Is Child Allow
        /// </summary>
        /// <param name="serverFolder"> serverFolder</param>
        /// <returns> bool</returns> 
        private static bool IsChildAllow(PSFolder serverFolder)
        {
            SyncConfigDetector configDetector = new SyncConfigDetector();
            bool isAllow = true;
            // Breadth-first traversal starts from the folder itself and stops at the first
            // configured folder. For an allowed location, every folder in the subtree is visited
            // and its SubFolders are read.
            Queue<PSFolder> queue = new Queue<PSFolder>();

            // level traversal.
            queue.Enqueue(serverFolder);
            PSFolder folder = null;
            while (queue.Count > 0)
            {
                folder = queue.Dequeue();
                if (configDetector.HasCorrespondingItem(folder.ProjectUrl, folder.RelatedUrl))
                {
                    isAllow = false;
                    break;
                }

                foreach (PSFolder child in folder.SubFolders)
                {
                    queue.Enqueue(child);
                }
            }

            return isAllow;
        }

        /// <summary>
        /// Is sync folder legal
        /// </summary>
        /// <param name="localPath"> local folder path</param>
        /// <returns>bool</returns>
        public static bool IsSyncLegalPath(string localPath)
        {
            PSSyncLocalProxy local = new PSSyncLocalProxy();
            DirectoryInfo localFolder = local.GetFolder(localPath);
            if (localFolder == null)
            {
                // A missing local folder raises NullReferenceException instead of returning false.
                throw new NullReferenceException();
            }

            // Each directory is compared by FullName, so a match needs the configured
            // LocalFolderPath to equal FullName exactly.
            List<DirectoryInfo> parents = local.GetParents(localFolder, new List<DirectoryInfo>());
            List<DirectoryInfo> children = local.GetChildren(localFolder, new List<DirectoryInfo>());

            SyncConfigDetector configDetector = new SyncConfigDetector();

            // Any configured ancestor or descendant makes the path illegal, e.g. checking C:\A\B
            // when C:\A is already configured returns false.
            foreach (DirectoryInfo parent in parents)
            {
                if (configDetector.HasCorrespondingItem(parent.FullName))
                {
                    return false;
                }
            }

            foreach (DirectoryInfo child in children)
            {
                if (configDetector.HasCorrespondingItem(child.FullName))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get syncConfigItem by localpath from SyncModel.currentConfig.
        /// </summary>
        /// <param name="localPath"> LocalFilePath or LocalFolderPath</param>
        /// <param name="type"> PathType[LocalFilePath,LocalFolderPath,] </param>
        /// <returns> SyncConfigItem</returns>
        public static SyncConfigItem GetSyncConfigItemByLocalPath(string localPath, PathType type)
        {
            PSSyncLocalProxy local = new PSSyncLocalProxy();
            List<DirectoryInfo> parents = new List<DirectoryInfo>();
            SyncConfigDetector configDetector = new SyncConfigDetector();

            // Only the two local path types are handled. Any other type leaves parents empty, and
            // the method returns null.
            if (type == PathType.LocalFilePath)
            {
                // Query "file" by localPath 
                FileInfo localFile = new FileInfo(localPath);

                // get all parentNodes of file.
                parents = local.GetParents(localFile.Directory, new List<DirectoryInfo>());
            }
            else if (type == PathType.LocalFolderPath)
            {
                // Query "folder" by localPath 
                DirectoryInfo localFolder = new DirectoryInfo(localPath);

                // get all parentNodes of folder.
                parents = local.GetParents(localFolder, new List<DirectoryInfo>());

                // must add "current folder" manualy.
                parents.Add(new DirectoryInfo(localPath));
            }

            // Candidates are checked in list order, and the first configured directory wins. In
            // the folder case, the folder itself is appended last, after its parents.
            foreach (DirectoryInfo one in parents)
            {
                SyncConfigItem found = configDetector.GetCorrespondingItemByLocal(one.FullName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Get SyncConfigItem By ServerUrl
        /// </summary>
        /// <param name="serverFullUrl">serverFullUrl</param>
        /// <param name="type"> File Or Folder</param>
        /// <returns>SyncConfigItem</returns>
        public static SyncConfigItem GetSyncConfigItemByServerUrl(string serverFullUrl, PathType type)
        {
            PSSyncNetProxy net = new PSSyncNetProxy();
            // The node is cast according to type, so a type that does not match the node's actual
            // class throws InvalidCastException.
            IPSNode node = net.GetObject(serverFullUrl);
            if (type == PathType.ServerFileUrl)
            {
                PSFile file = (PSFile)node;
                IPSNode parentNode = file.Parent;
                // A file is resolved through its parent folder, and only when that parent is
                // exactly PSFolder; otherwise the method returns null.
                if (parentNode.GetType() == typeof(PSFolder))
                {
                    return GetSyncConfigItem((PSFolder)parentNode);
                }
            }
            else if (type == PathType.ServerFolderUrl)
            {
                PSFolder folder = (PSFolder)node;
                return GetSyncConfigItem(folder);
            }

            return null;
        }

        /// <summary>
        /// Get subpaths.
        /// </summary>
        /// <param name="localPath">locacl file or folder Path</param>
        /// <param name="splitChar"> spiltChar</param>
        /// <returns> paths</returns>
        private static List<string> GetSubPaths(string localPath, char[] splitChar)
        {
            // Builds every leading prefix, shortest first, including the full path, rejoined with
            // splitChar[0]. For example, C:\a\b split on '\' gives C:, C:\a and C:\a\b. An empty
            // string yields a single empty entry.
            string[] segments = localPath.Split(splitChar);
            List<string> paths = new List<string>();
            for (int i = 0; i < segments.Length; i++)
            {
                string temp = null;
                for (int j = 0; j <= i; j++)
                {
                    temp += segments[j];
                    if (j != i)
                    {
                        temp += splitChar[0];
                    }
                }

                paths.Add(temp);
            }

            return paths;
        }

        /// <summary>
        /// Get SyncConfigItem localPath is file or folder.
        /// </summary>
        /// <param name="fullPath">file or folder full path</param>
        /// <param name="type">PathType[LocalFilePath,LocalFolderPath,ServerFileUrl, ServerFolderUrl]</param>
        /// <returns>SyncConfigItem</returns>
        public static SyncConfigItem GetSyncConfigItem(string fullPath, PathType type)
        {
            // Error is rejected up front. Any type other than the four local and server ones falls
            // through to null.
            if (type == PathType.Error)
            {
                throw new Exception("Error Parameter!");
            }

            SyncConfigDetector configDetector = new SyncConfigDetector();
            SyncConfigItem item = null;

            if (type == PathType.LocalFilePath || type == PathType.LocalFolderPath)
            {
                // Prefixes are tried shortest first, so when configured folders are nested, the
                // outermost one is returned.
                List<string> localPaths = GetSubPaths(fullPath, new char[] { Path.DirectorySeparatorChar });
                foreach (string localPath in localPaths)
                {
                    item = configDetector.GetCorrespondingItemByLocal(localPath);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            else if (type == PathType.ServerFileUrl || type == PathType.ServerFolderUrl)
            {
                // Server prefixes are compared with ServerProjectUrl + "/" + ServerRelatedUrl, so
                // the full URL must use exactly that form. For example, with project P and related
                // url Docs, P/Docs/a.txt matches at the prefix P/Docs.
                List<string> serverPaths = GetSubPaths(fullPath, new char[] { '/' });
                foreach (string serverPath in serverPaths)
                {
                    item = configDetector.GetCorrespondingItemByServer(serverPath);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
    }
}
