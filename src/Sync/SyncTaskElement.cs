/*
 * Defines three serializable Hashtable tables that map sync enum values to localized display text:
 * task types, task execution results and sync benchmarks. Each default constructor fills its table
 * with one Add per listed enum value and reads each text once, when the table is built.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 任务描述与类型等信息的对应表
    /// [Serializable]属性，支持序列化的序列化，以便保存和同步以势能的目标对象。
    /// </summary>
    [Serializable()]

    public class PSSyncTaskTypeInfo : System.Collections.Hashtable
    {
        /// <summary>
        /// Hands deserialization to Hashtable's constructor, so a restored table gets its stored
        /// entries and the default constructor's Adds do not run.
        /// </summary>
        protected PSSyncTaskTypeInfo(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public PSSyncTaskTypeInfo()
        {
            // Keys are boxed SyncTaskType values, so lookups must use the enum type; a plain int
            // such as 0 does not equal the boxed enum and finds nothing. Hashtable.Add throws
            // ArgumentException on a repeated key, so each value may be added only once.
            Add(SyncTaskType.DeleteLocalFile, StringInformationRes.RemoveLocalRemoveLocalDiskFile);
            Add(SyncTaskType.DeleteServerFile, StringInformationRes.RemoveTheServerDelServerFile);
            Add(SyncTaskType.ModifyLocalFile, StringInformationRes.DownloadFileOverwriteLocalFile);
            Add(SyncTaskType.ModifyServerFile, StringInformationRes.UploadLocalFileOverwriteServerFiles);
            Add(SyncTaskType.NewLocalFile, StringInformationRes.DownloadServerFileToLocal);
            Add(SyncTaskType.NewServerFile, StringInformationRes.UploadLocalFileToServer);
            Add(SyncTaskType.None, StringInformationRes.CancelOperationIgnoreFileConflict);
        }

    }
    /// <summary>
    ///任务执行返回结果与结果表述的对应表
    /// </summary>
    [Serializable()]

    public class PSSyncTaskDoResultInfo : System.Collections.Hashtable
    {

        public PSSyncTaskDoResultInfo()
        {
            // Keys are TaskDoResult values; the success text comes from StringInformationRes, and
            // every failure text comes from PSSyncInformation.
            Add(TaskDoResult.Success, StringInformationRes.Success);
            Add(TaskDoResult.Serious, PSSyncInformation.Fail_Serious);
            Add(TaskDoResult.LocalOccupiedDeleteLocalFail, PSSyncInformation.Fail_localOccupiedDeleteLocalFail);
            Add(TaskDoResult.LocalDeletedDeleteLocalFail, PSSyncInformation.Fail_localDeletedDeleteLocalFail);
            Add(TaskDoResult.ServerDeletedDeleteServerFail, PSSyncInformation.Fail_ServerDeletedDeleteServerFail);
            Add(TaskDoResult.ServerDeletedNewLocalFail, PSSyncInformation.Fail_ServerDeletedNewLocalFail);
            Add(TaskDoResult.LocalExitNewLocalFail, PSSyncInformation.Fail_LocalExitNewLocalFail);
            Add(TaskDoResult.ServerExitNewServerFail, PSSyncInformation.Fail_ServerExitNewServerFail);
            Add(TaskDoResult.LocalDeletedNewServerFail, PSSyncInformation.Fail_LocalDeletedNewServerFail);
            Add(TaskDoResult.LocalOccupiedModifyLocalFail, PSSyncInformation.Fail_LocalOccupiedModifyLocalFail);
            Add(TaskDoResult.ServerDeletedModifyLocalFail, PSSyncInformation.Fail_ServerDeletedModifyLocalFail);
            Add(TaskDoResult.LocalDeletedModifyLocalFail, PSSyncInformation.Fail_LocalDeletedModifyLocalFail);
            Add(TaskDoResult.LocalNullUploadServerFail, PSSyncInformation.Fail_LocalNullUploadServerFail);
            Add(TaskDoResult.ServerDeleltedModifyServerFail, PSSyncInformation.Fail_ServerDeleltedModifyServerFail);
            Add(TaskDoResult.LocalDeletedModifyServerFail, PSSyncInformation.Fail_LocalDeletedModifyServerFail);
            Add(TaskDoResult.LocalFileReadOnly, PSSyncInformation.Fail_LocalFileReadOnly);
        }
    }
    /// <summary>
    /// 同步基准与其英文描述的对应表
    /// </summary>
    [Serializable()]

    public class PSSyncBenchmarkInfo : System.Collections.Hashtable
    {
        /// <summary>
        /// Restores stored entries through Hashtable's constructor, the same way as
        /// PSSyncTaskTypeInfo.
        /// </summary>
        protected PSSyncBenchmarkInfo(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public PSSyncBenchmarkInfo()
        {
            // Two entries, keyed by SyncBenchmark values, so lookups must pass the enum rather
            // than its number.
            Add(SyncBenchmark.LocalBenchmark, StringInformationRes.LocalBase);
            Add(SyncBenchmark.ServerBenchmark, StringInformationRes.ServerBasic);
        }

    }
}
