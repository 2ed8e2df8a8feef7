using System;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 同步任务类型（同时用作扫描到的文件状态）。
    /// A flag set: None is 0 and every other member owns exactly one bit below 16, because
    /// PSSyncConverter splits values bit by bit through Convert.ToInt16 and a conflict is the OR of
    /// a local-side and a server-side action.
    /// </summary>
    [Flags]
    public enum SyncTaskType
    {
        None = 0,
        NewLocalFile = 1,
        NewServerFile = 2,
        ModifyLocalFile = 4,
        ModifyServerFile = 8,
        DeleteLocalFile = 16,
        DeleteServerFile = 32
    }
}
