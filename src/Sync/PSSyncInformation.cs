/*
 * Holds the shared display text for file synchronization as public static fields: Hashtable
 * lookups from SyncTaskType values to localized descriptions, localized labels, fixed option keys
 * and failure messages. Every field has an initializer, and Initialize assigns each one again with
 * the same expression. ToStateString, ToActionString and ToTypeString share one pattern:
 * PSSyncConverter.ToTypeList turns a SyncTaskType into a list, each entry is looked up in one
 * table, and the texts are joined with commas. The Hashtable subclasses that follow fill their
 * key-to-text pairs in their constructors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 文件同步信息
    /// </summary>
    public static class PSSyncInformation
    {
        /// <summary>
        /// Rebuilds the five lookup tables as new instances and reassigns every string field.
        /// Because these assignments repeat the field initializers, a second call only changes
        /// something if outside code replaced one of these writable fields or the resource
        /// properties now return different text.
        /// </summary>
        public static void Initialize()
        {
        	//本地任务类型
            ChineseSyncTaskAction = new PSSyncTaskActionInfo();
            //任务类型
            ChineseSyncTaskType = new PSSyncTaskTypeInfo();
            //检测文件状态
            ChineseSyncFileState = new PSSyncFileStateInfo();
            //同步任务结果
            ChineseSyncTaskDoResult = new PSSyncTaskDoResultInfo();
            // The tables are replaced, not refilled, so any reference taken before this call keeps
            // pointing at the old Hashtable objects.
            ChineseBenchmark = new PSSyncBenchmarkInfo();
            ChineseUserSelected = Resources.StringInformationRes.UsersSelect;
            ChineseAddLock = Resources.StringInformationRes.ShowLockedFiles;
            ChineseCutLock = Resources.StringInformationRes.HiddenLockFile;
            ChineseHideTaskTypeNone = Resources.StringInformationRes.HiddenNoActionFiles;
            ChineseSync = Resources.StringInformationRes.Synchronous;
            ChineseUnSync = Resources.StringInformationRes.NotSynchronized;
            ChineseAddTaskTypeNone = Resources.StringInformationRes.ShowNoActionFile;
            //本地文件
            ChineseLocalSyncFolder = Resources.StringInformationRes.LocalFolder;
            //服务器文件
            ChineseServerSyncFolder = Resources.StringInformationRes.ServerFolder;
            ChineseContext = Resources.StringInformationRes.Background;

            ChineseNull = Resources.StringInformationRes.Null;
            //用户可选择增加的工作
            ChineseExcute = Resources.StringInformationRes.UserselectableOperation;
            // These option keys are fixed literals rather than resource text, so they stay the
            // same under any culture; HideTaskTypeNone holds ShowNeedOperate, not its own name.
            AddTaskTypeNone = "addTaskTypeNone";
            HideTaskTypeNone = "ShowNeedOperate";
            AddLock = "AddLock";
            CutLock = "CutLock";
            Sync = "Sync";
            UnSync = "UnSync";
            // GiveUpTask is grouped with the literal keys but is localized resource text like the
            // labels above.
            GiveUpTask = Resources.StringInformationRes.UsersGiveUpSynchronization;

            // Several failure fields share one resource. ServerDeletedDeleteServer and
            // ServerDeletedNewLocal both use FailureServerFilesHaveBeenDeleted, and
            // LocalDeletedNewServer and LocalDeletedModifyServer both use
            // FailureTheLocalFileHasBeenDeletedCanNotUpload, so the text alone does not tell those
            // cases apart.
            Fail_Serious = Resources.StringInformationRes.SyncFailed;
            Fail_localOccupiedDeleteLocalFail = Resources.StringInformationRes.FailedCanNotDeleteLocalFilesOccupied;
            Fail_localDeletedDeleteLocalFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeleted;
            Fail_ServerDeletedDeleteServerFail = Resources.StringInformationRes.FailureServerFilesHaveBeenDeleted;
            Fail_ServerDeletedNewLocalFail = Resources.StringInformationRes.FailureServerFilesHaveBeenDeleted;
            Fail_LocalExitNewLocalFail = Resources.StringInformationRes.FailureLocalFileSameNameAlreadyExistCanNotDownloaded;
            Fail_ServerExitNewServerFail = Resources.StringInformationRes.FailureServerSameNameFileAlreadyExistsCanNotUpload;
            Fail_LocalDeletedNewServerFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeletedCanNotUpload;
            Fail_LocalOccupiedModifyLocalFail = Resources.StringInformationRes.FailureTheLocalFileIsOccupiedCanNotBeDownloaded;
            Fail_ServerDeletedModifyLocalFail = Resources.StringInformationRes.FailureTheServerFileHasBeenDeletedCanNotDownload;
            Fail_LocalDeletedModifyLocalFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeletedCanNotBeDownloaded;
            Fail_LocalNullUploadServerFail = Resources.StringInformationRes.FailureEmptyTheContentsOfLocalFilesToUpload;
            Fail_ServerDeleltedModifyServerFail = Resources.StringInformationRes.FailureServerFilesHaveBeenDeletedAndCanNotUpload;
            Fail_LocalDeletedModifyServerFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeletedCanNotUpload;
            Fail_LocalFileReadOnly = Resources.StringInformationRes.FailureLocalFileReadonlySynchronizationFailed;

        }

        /// <summary>
        /// 转换为字符串
        /// </summary>
        public static string ToStateString(SyncTaskType state)
        {
            // Reads from the file-state table. With types [A, B] the result is textA,textB, and an
            // empty list gives an empty string.
            PSSyncConverter converter = new PSSyncConverter();
            List<SyncTaskType> types = converter.ToTypeList(state);
            StringBuilder buff = new StringBuilder();
            foreach (SyncTaskType taskType in types)
            {
                // A comma is added only once the buffer already holds text. A type missing from
                // the table makes the Hashtable indexer return null, which appends nothing. So [A,
                // missing, C] gives textA,,textC, while a missing first entry leaves no leading
                // comma.
                if (buff.Length > 0)
                {
                    buff.Append(",");
                }
                buff.Append((string)PSSyncInformation.ChineseSyncFileState[taskType]);
            }
            return buff.ToString();
        }
        /// <summary>
        /// 转换为动作字符串
        /// </summary>
        public static string ToActionString(SyncTaskType action)
        {
            // Same join as ToStateString but over the action table, where ModifyLocalFile and
            // NewLocalFile both map to the Download text; a list holding both yields that word
            // twice.
            PSSyncConverter converter = new PSSyncConverter();
            List<SyncTaskType> types = converter.ToTypeList(action);
            StringBuilder buff = new StringBuilder();
            foreach (SyncTaskType taskType in types)
            {
                if (buff.Length > 0)
                {
                    buff.Append(",");
                }
                // The cast expects each stored value to be a string; the tables in this file store
                // only resource strings.
                buff.Append((string)PSSyncInformation.ChineseSyncTaskAction[taskType]);
            }
            return buff.ToString();
        }
        /// <summary>
        /// 转换为类型字符串
        /// </summary>
        public static string ToTypeString(SyncTaskType type)
        {
            // Same join over ChineseSyncTaskType, so the output depends on the entries
            // PSSyncTaskTypeInfo holds.
            PSSyncConverter converter = new PSSyncConverter();
            List<SyncTaskType> types = converter.ToTypeList(type);
            StringBuilder buff = new StringBuilder();
            foreach (SyncTaskType taskType in types)
            {
                if (buff.Length > 0)
                {
                    buff.Append(",");
                }
                buff.Append((string)PSSyncInformation.ChineseSyncTaskType[taskType]);
            }
            return buff.ToString();
        }
        /// <summary>
        /// 本地任务类型
        /// </summary>
        public static PSSyncTaskActionInfo ChineseSyncTaskAction = new PSSyncTaskActionInfo();
        /// <summary>
        /// 同步任务类型
        /// </summary>
        public static PSSyncTaskTypeInfo ChineseSyncTaskType = new PSSyncTaskTypeInfo();
        /// <summary>
        /// 扫描文件时的状态
        /// </summary>
        public static PSSyncFileStateInfo ChineseSyncFileState = new PSSyncFileStateInfo();
        /// <summary>
        /// 同步任务所返回的结果
        /// </summary>
        public static PSSyncTaskDoResultInfo ChineseSyncTaskDoResult = new PSSyncTaskDoResultInfo();
        /// <summary>
        /// 同步文件后的具体结果信息
        /// </summary>
        public static PSSyncBenchmarkInfo ChineseBenchmark = new PSSyncBenchmarkInfo();
        /// <summary>
        /// 用户选择
        /// </summary>
        public static string ChineseUserSelected = Resources.StringInformationRes.UsersSelect;
        /// <summary>
        /// 展示Lock
        /// </summary>
        public static string ChineseAddLock = Resources.StringInformationRes.ShowLockedFiles;
        /// <summary>
        /// 过滤Lock
        /// </summary>
        public static string ChineseCutLock = Resources.StringInformationRes.HiddenLockFile;
        /// <summary>
        /// 隐藏没有操作的文件
        /// </summary>
        public static string ChineseHideTaskTypeNone = Resources.StringInformationRes.HiddenNoActionFiles;
        /// <summary>
        /// 同步
        /// </summary>
        public static string ChineseSync = Resources.StringInformationRes.Synchronous;
        /// <summary>
        /// 未同步
        /// </summary>
        public static string ChineseUnSync = Resources.StringInformationRes.NotSynchronized;
        /// <summary>
        /// 显示没有操作的文件
        /// </summary>
        public static string ChineseAddTaskTypeNone = Resources.StringInformationRes.ShowNoActionFile;
        /// <summary>
        /// 本地同步目录
        /// </summary>
        public static string ChineseLocalSyncFolder = Resources.StringInformationRes.LocalFolder;
        /// <summary>
        /// 服务器同步目录
        /// </summary>
        public static string ChineseServerSyncFolder = Resources.StringInformationRes.ServerFolder;
        /// <summary>
        /// 后台
        /// </summary>
        public static string ChineseContext = Resources.StringInformationRes.Background;
        /// <summary>
        /// 空
        /// </summary>
        public static string ChineseNull = Resources.StringInformationRes.Null;
        /// <summary>
        /// 用户可选择
        /// </summary>
        public static string ChineseExcute = Resources.StringInformationRes.UserselectableOperation;
        /// <summary>
        /// 字符串
        /// </summary>
        public static string AddTaskTypeNone = "addTaskTypeNone";
        /// <summary>
        /// Callers must compare against this exact value, which differs from the field name.
        /// </summary>
        public static string HideTaskTypeNone = "ShowNeedOperate";
        /// <summary>
        /// 字符串
        /// </summary>
        public static string AddLock = "AddLock";
        /// <summary>
        /// 字符串
        /// </summary>
        public static string CutLock = "CutLock";
        /// <summary>
        /// 字符串
        /// </summary>
        public static string Sync = "Sync";
        /// <summary>
        /// 字符串
        /// </summary>
        public static string UnSync = "UnSync";
        /// <summary>
        /// 字符串
        /// </summary>
        public static string GiveUpTask = Resources.StringInformationRes.UsersGiveUpSynchronization;

        /// <summary>
        /// 字符串
        /// </summary>
        public static string Fail_Serious = Resources.StringInformationRes.SyncFailed;
        /// <summary>
        /// Each Fail_ message is a plain resource string set when the type is initialized and set
        /// again by Initialize.
        /// </summary>
        public static string Fail_localOccupiedDeleteLocalFail = Resources.StringInformationRes.FailedCanNotDeleteLocalFilesOccupied;
        public static string Fail_localDeletedDeleteLocalFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeleted;
        public static string Fail_ServerDeletedDeleteServerFail = Resources.StringInformationRes.FailureServerFilesHaveBeenDeleted;
        public static string Fail_ServerDeletedNewLocalFail = Resources.StringInformationRes.FailureServerFilesHaveBeenDeleted;
        public static string Fail_LocalExitNewLocalFail = Resources.StringInformationRes.FailureLocalFileSameNameAlreadyExistCanNotDownloaded;
        public static string Fail_ServerExitNewServerFail = Resources.StringInformationRes.FailureServerSameNameFileAlreadyExistsCanNotUpload;
        public static string Fail_LocalDeletedNewServerFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeletedCanNotUpload;
        public static string Fail_LocalOccupiedModifyLocalFail = Resources.StringInformationRes.FailureTheLocalFileIsOccupiedCanNotBeDownloaded;
        public static string Fail_ServerDeletedModifyLocalFail = Resources.StringInformationRes.FailureTheServerFileHasBeenDeletedCanNotDownload;
        public static string Fail_LocalDeletedModifyLocalFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeletedCanNotBeDownloaded;
        public static string Fail_LocalNullUploadServerFail = Resources.StringInformationRes.FailureEmptyTheContentsOfLocalFilesToUpload;
        public static string Fail_ServerDeleltedModifyServerFail = Resources.StringInformationRes.FailureServerFilesHaveBeenDeletedAndCanNotUpload;
        public static string Fail_LocalDeletedModifyServerFail = Resources.StringInformationRes.FailureTheLocalFileHasBeenDeletedCanNotUpload;
        public static string Fail_LocalFileReadOnly = Resources.StringInformationRes.FailureLocalFileReadonlySynchronizationFailed;

    }
    /// <summary>
    /// 同步文件的后的具体结果.例如：上传结果、下载结果、删除结果、删除服务器任务结果、操作结果。
    /// </summary>
    [Serializable]
    public class PSSyncResultInfo : Hashtable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected PSSyncResultInfo(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PSSyncResultInfo()
        {
            // Hashtable.Add throws ArgumentException on a duplicate key, so each LogDoneResult
            // value is stored once. Keys are boxed enum values, so lookups must use LogDoneResult
            // values, not their integers. The protected constructor above lets deserialization
            // rebuild the table through Hashtable's serialization path.
            Add(LogDoneResult.Fail, Resources.StringInformationRes.Failure);
            Add(LogDoneResult.Success, Resources.StringInformationRes.Success);
        }
    }
    /// <summary>
    /// 本地任务类型
    /// </summary>
    [Serializable]
    public class PSSyncTaskActionInfo : Hashtable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected PSSyncTaskActionInfo(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PSSyncTaskActionInfo()
        {
            // Maps seven SyncTaskType values to action words. The local Modify and New cases share
            // the Download text and the server ones share Upload, so the word does not show
            // whether a file is new or changed. Any type not added here looks up as null.
            Add(SyncTaskType.DeleteLocalFile, Resources.StringInformationRes.RemoveTheLocal);
            Add(SyncTaskType.DeleteServerFile, Resources.StringInformationRes.RemoveServer);
            Add(SyncTaskType.ModifyLocalFile, Resources.StringInformationRes.Download);
            Add(SyncTaskType.ModifyServerFile, Resources.StringInformationRes.Upload);
            Add(SyncTaskType.NewLocalFile, Resources.StringInformationRes.Download);
            Add(SyncTaskType.NewServerFile, Resources.StringInformationRes.Upload);
            // None maps to the cancel text, so a task with no operation reads as cancelled in
            // action strings.
            Add(SyncTaskType.None, Resources.StringInformationRes.Cancel);
        }
    }
    /// <summary>
    /// 扫描文件时的状态
    /// </summary>
    [Serializable]
    public class PSSyncFileStateInfo : Hashtable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected PSSyncFileStateInfo(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PSSyncFileStateInfo()
        {
            // Describes what a scan found for the same seven types. Unlike the action table, each
            // type here has its own resource, and None maps to the no-operation text.
            Add(SyncTaskType.DeleteLocalFile, Resources.StringInformationRes.FoundInTheLocalFolderFilesDeleted);
            Add(SyncTaskType.DeleteServerFile, Resources.StringInformationRes.FoundInTheServerFolderFilesDeleted);
            Add(SyncTaskType.ModifyLocalFile, Resources.StringInformationRes.FoundInTheLocalFolderTheFileIsModified);
            Add(SyncTaskType.ModifyServerFile, Resources.StringInformationRes.FoundInTheServerFolderFilesAreModified);
            Add(SyncTaskType.NewLocalFile, Resources.StringInformationRes.FoundInTheLocalFolderTheNewFiles);
            Add(SyncTaskType.NewServerFile, Resources.StringInformationRes.FolderInTheServerDocumentFoundInTheNew);
            Add(SyncTaskType.None, Resources.StringInformationRes.NotOperate);
        }
    }
}
