/*
 * Defines the permission flags, the task state and priority codes sent to the server as integers,
 * and the kinds of external reference path.
 */
using System;

namespace DormeMex.Common
{
    /// <summary>
    /// 权限。按位组合；数值越大权限越高，属性的读写级别按数值比较。
    /// </summary>
    [Flags]
    public enum PSPermissionType
    {
        /// <summary>
        /// With every bit set, -1 still sorts below None when permission levels are compared by
        /// number.
        /// </summary>
        未知 = -1,
        None = 0,
        Read = 0x1,
        DownLoad = 0x2,
        AddListItems = 0x4,
        UpdateListItems = 0x8,
        DeleteListItems = 0x10,
        ApproveItems = 0x20,
        Contributor = Read | DownLoad | AddListItems | UpdateListItems | DeleteListItems,
        /// <summary>
        /// Contributor is 0x1F; adding ApproveItems and bit 0x40 gives 0x7F, the largest value
        /// here.
        /// </summary>
        FolderSubFolderFileAll = Contributor | ApproveItems | 0x40
    }

    /// <summary>
    /// 任务状态，以整数发送给服务器。
    /// </summary>
    public enum PSTaskState
    {
        NotStarted = 0,
        Not_Started = NotStarted,
        Scheduled_Start = 1,
        InProgress = 2,
        Completed = 3,
        Deferred = 4
    }

    /// <summary>
    /// 任务优先级，以整数发送给服务器。
    /// </summary>
    public enum PSTaskPriority
    {
        Low = 0,
        Normal = 1,
        High = 2
    }

    /// <summary>
    /// 外部参照路径的种类。
    /// </summary>
    public enum RefPathType
    {
        Relative,
        Absolute,
        None
    }
}
