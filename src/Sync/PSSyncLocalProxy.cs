/*
 * Handles the local disk side of synchronization. It lists the files under a sync item's local
 * folder, walks folder ancestors and descendants, and deletes, creates, overwrites or copies local
 * files. Downloads go through PSFile.DownLoad, and the local path for a server file comes from
 * PSSyncConverter.ToLocalFullName. No state is kept between calls; the recursive helpers append to
 * the list the caller passes in and return that same list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 磁盘操作类
    /// </summary>
    public class PSSyncLocalProxy
    {
        private List<FileInfo> GetFiles(DirectoryInfo folder, List<FileInfo> allFiles)
        {
            // Subfolders are walked before this folder's own files. For a root holding file a and
            // subfolder s with file b, the list is [b, a]. An exception from GetDirectories or
            // GetFiles, such as denied access, propagates out.
            foreach (DirectoryInfo dir in folder.GetDirectories())
            {
                GetFiles(dir, allFiles);
            }
            foreach (FileInfo file in folder.GetFiles())
            {
                allFiles.Add(file);
            }
            return allFiles;
        }
        /// <summary>
        /// 得到本地文件集合
        /// </summary>
        public List<FileInfo> GetFiles(SyncConfigItem item)
        {
            DirectoryInfo folder = new DirectoryInfo(item.Context.LocalFolderPath);
            List<FileInfo> allFiles = new List<FileInfo>();
            return GetFiles(folder, allFiles);
        }
        /// <summary>
        /// 得到本地目录
        /// </summary>
        public DirectoryInfo GetFolder(string localFolderPath)
        {
            try
            {
                //first judge the ParentFolderPath was a drive.we cannot use dirContext.Parent.FullName to judge.because we cannot use dirContext.Parent.FullName to glance at the root dir's Parent is null.
                string[] drives = Directory.GetLogicalDrives();
                foreach (string drive in drives)
                {
                    // Exact, case-sensitive string comparison against the drive strings, so only a
                    // path spelled the same way as a returned drive is refused.
                    if (drive == localFolderPath)
                    {
                        return null;
                    }
                }

                if (Directory.Exists(localFolderPath))
                {
                    return new DirectoryInfo(localFolderPath);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // Any exception from the checks above becomes null, the same result as a missing
                // folder.
                return null;
            }
        }
        /// <summary>
        /// 得到目录集合
        /// </summary>
        public List<DirectoryInfo> GetParents(DirectoryInfo folder, List<DirectoryInfo> allFolders)
        {
            if (folder != null)
            {
                // Ancestors are added nearest first, and the walk ends when Parent is null at the
                // root. For C:\a\b the list becomes [C:\a, C:\]; a null folder leaves the list
                // unchanged.
                if (folder.Parent != null)
                {
                    allFolders.Add(folder.Parent);
                }
                GetParents(folder.Parent, allFolders);
            }
            return allFolders;
        }
        /// <summary>
        /// 得到目录集合
        /// </summary>
        public List<DirectoryInfo> GetChildren(DirectoryInfo folder, List<DirectoryInfo> allFolders)
        {
            foreach (DirectoryInfo dir in folder.GetDirectories())
            {
                // Pre-order: each folder is added before its own subfolders, and the starting
                // folder itself is not added. A null folder throws NullReferenceException.
                allFolders.Add(dir);
                GetChildren(dir, allFolders);
            }
            return allFolders;
        }
        /// <summary>
        /// 删除本地文件
        /// </summary>
        public void Delete(FileInfo localFile)
        {
            try
            {
                // Every exception is swallowed, so a locked or protected file stays in place with
                // no signal to the caller.
                if (localFile.Exists)
                {
                    localFile.Delete();
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// 创建本地文件
        /// </summary>
        public void CreateFile(SyncConfigItem item, PSFile serverFile)
        {
            PSSyncConverter converter = new PSSyncConverter();
            string localFullName = converter.ToLocalFullName(item, serverFile.RelatedUrl);
            string localFolderPath = Path.GetDirectoryName(localFullName);
            DirectoryInfo folder = new DirectoryInfo(localFolderPath);
            // Create builds every missing folder in the chain, so deep server paths work on an
            // empty local tree.
            if (!folder.Exists)
            {
            	//递归创建目录
                folder.Create();
            } 
         serverFile.DownLoad(localFullName);
        }
        /// <summary>
        /// 修改本地文件
        /// </summary>
        public void ModifyFile(PSFile serverFile, FileInfo localFile)
        {
            // Downloads straight onto the existing local path; whatever DownLoad does with the old
            // contents decides what is kept.
            serverFile.DownLoad(localFile.FullName);
        }
        /// <summary>
        /// 克隆本地文件
        /// </summary>
        /// <param name="localFile"></param>
        public FileInfo Clone(FileInfo localFile)
        {
            // Only the file name is kept, so clones of same-named files from different folders
            // land on one path, and the overwrite flag lets the later copy replace the earlier
            // one.
            string localCloneFullName = Path.Combine(
                UserSetting.FolderPath, localFile.Name);

            FileInfo localCloneFile = localFile.CopyTo(
                localCloneFullName, true);

            // CopyTo keeps the source's read-only attribute. Clearing it on the copy lets a later
            // Clone overwrite this file, since overwriting a read-only target fails.
            localCloneFile.IsReadOnly = false;

            return localCloneFile;
        }
    }
}
