using System.IO;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 文件状态检测：将本地文件、服务器文件分别与上次同步记录（SyncFileTag）比较。
    /// The tag holds, from the last successful task, the local LastWriteTime, the server
    /// ModifiedTime and the server Version; a tag with an empty Version was never synced.
    /// Each View method returns a single value, never a combination, because
    /// PSSyncConverter.ToAction accepts only single values.
    /// </summary>
    public class FileStateDetector
    {
        /// <summary>
        /// 文件是否被占用：不能以独占方式打开写入时为 true（只读文件也算）。
        /// A null or missing file is not in use, since a download may create it.
        /// </summary>
        public bool IsUsing(FileInfo file)
        {
            if (file == null || !File.Exists(file.FullName))
            {
                return false;
            }
            try
            {
                using (FileStream stream = new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// 本地文件状态：None, NewLocalFile, ModifyLocalFile or DeleteLocalFile.
        /// </summary>
        public SyncTaskType ViewLocalFileState(SyncTask task)
        {
            SyncFileTag tag = task.Tag;
            if (task.LocalFile == null)
            {
                // Gone locally: a deletion only if it had been synced before.
                if (tag.Synced)
                {
                    return SyncTaskType.DeleteLocalFile;
                }
                return SyncTaskType.None;
            }
            if (!tag.Synced)
            {
                return SyncTaskType.NewLocalFile;
            }
            if (task.LocalFile.LastWriteTime != tag.LocalModifiedTime)
            {
                return SyncTaskType.ModifyLocalFile;
            }
            return SyncTaskType.None;
        }

        /// <summary>
        /// 服务器文件状态：None, NewServerFile, ModifyServerFile or DeleteServerFile.
        /// </summary>
        public SyncTaskType ViewServerFileState(SyncTask task)
        {
            SyncFileTag tag = task.Tag;
            if (task.ServerFile == null)
            {
                if (tag.Synced)
                {
                    return SyncTaskType.DeleteServerFile;
                }
                return SyncTaskType.None;
            }
            if (!tag.Synced)
            {
                return SyncTaskType.NewServerFile;
            }
            if (task.ServerFile.ModifiedTime != tag.ServerModifiedTime || task.ServerFile.Version != tag.Version)
            {
                return SyncTaskType.ModifyServerFile;
            }
            return SyncTaskType.None;
        }
    }
}
