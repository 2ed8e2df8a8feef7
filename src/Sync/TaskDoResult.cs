namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 任务执行返回结果
    /// Each value is a distinct key of PSSyncTaskDoResultInfo, except the misspelt alias below.
    /// </summary>
    public enum TaskDoResult
    {
        Success,
        Serious,
        LocalOccupiedDeleteLocalFail,
        LocalDeletedDeleteLocalFail,
        ServerDeletedDeleteServerFail,
        ServerDeletedNewLocalFail,
        LocalExitNewLocalFail,
        ServerExitNewServerFail,
        LocalDeletedNewServerFail,
        LocalOccupiedModifyLocalFail,
        ServerDeletedModifyLocalFail,
        LocalDeletedModifyLocalFail,
        LocalNullUploadServerFail,
        ServerDeleltedModifyServerFail,
        /// <summary>
        /// Second spelling used by SyncTask; same value, so it shares the text of
        /// ServerDeleltedModifyServerFail in PSSyncTaskDoResultInfo.
        /// </summary>
        ServerDeltedModifyServerFail = ServerDeleltedModifyServerFail,
        LocalDeletedModifyServerFail,
        LocalFileReadOnly
    }
}
