namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 同步算法接口
    /// </summary>
    public interface ISyncAlgorithms
    {
        /// <summary>
        /// Build Task Dictionary.
        /// </summary>
        SyncTaskDictionary BuildTaskDictionary(SyncConfigItem item);

        /// <summary>
        /// Get All SyncFiles
        /// </summary>
        SyncTaskDictionary GetAllSyncFiles(SyncConfigItem item);
    }
}
