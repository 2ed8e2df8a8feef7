/*
 * Represents one file's pending synchronisation step between a local folder and the server
 * project, and carries it out. Excute picks an operation from SyncType; each operation checks its
 * preconditions (file present, not in use, non-empty as the case requires), acts through
 * PSSyncNetProxy or PSSyncLocalProxy, calls UpdateRecord to rewrite the stored sync tag, then sets
 * Success, Result and a log entry through NewLog. Exceptions inside an operation's try block
 * become a Serious result instead of escaping. GiveUp and the two Clone forms support
 * SyncTaskDictionary, which runs these tasks in batches.
 */
using System.IO;
using DormeMex.ClientLibrary.Resources;
using DormeMex.Common;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 最小单位
    /// </summary>
    public class SyncTask
    {
        private string _id;
        private string _context;
        private bool _success;
        private bool _lock;

        /// <summary>
        /// The action Excute performs. Values combine with |: one holding more than one action,
        /// such as NewLocalFile | NewServerFile, is what TypeConflict reports, and Excute does not
        /// act on it.
        /// </summary>
        private SyncTaskType _type;
        /// <summary>
        /// Within this class it is only turned into the state text that opens each log entry.
        /// </summary>
        private SyncTaskType _state;

        private PSFile _serverFile;
        private FileInfo _localFile;
        private SyncConfigItem _config;
        /// <summary>
        /// Snapshot of the stored tag taken when the task was built or cloned; the SyncFileTag
        /// property instead reads the store afresh.
        /// </summary>
        private SyncFileTag _tag;

        private Synclog _log;

        /// <summary>
        /// Keeps its default until an operation runs; each operation sets it on every path, to
        /// Success or a specific failure.
        /// </summary>
        private TaskDoResult _result;

        private SyncTaskType _reserveOperateType;

        public SyncTaskType ReserveOperateType
        {

            get { return _reserveOperateType; }
            set { _reserveOperateType = value; }
        }

        public string Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public string FileName
        {
            // Prefers the local name; with no local file it takes the last segment of the server
            // RelatedUrl, so one of the two must be set.
            get
            {
                if (_localFile != null)
                {
                    return _localFile.Name;
                }
                return Path.GetFileName(_serverFile.RelatedUrl);
            }
        }


        public SyncConfigItem Config
        {
            get { return _config; }
        }

        public PSFile ServerFile
        {
            get { return _serverFile; }
            set { _serverFile = value; }
        }

        public FileInfo LocalFile
        {
            get { return _localFile; }
            set { _localFile = value; }
        }

        public SyncTaskType SyncType
        {
            get { return _type; }
            set { _type = value; }
        }

        public SyncTaskType State
        {
            get { return _state; }
            set { _state = value; }
        }


        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public SyncFileTag Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public Synclog Log
        {
            get { return _log; }
        }

        public bool Success
        {
            get { return _success; }
        }

        public bool TypeConflict
        {
            get
            {
                // The converter splits SyncType into single actions; more than one means the type
                // combines actions and the task is a conflict.
                PSSyncConverter converter = new PSSyncConverter();
                var typeList = converter.ToTypeList(_type);
                if (typeList.Count > 1)
                {
                    return true;
                }
                return false;
            }
        }

        public bool Lock
        {
            get { return _lock; }
            set { _lock = value; }
        }

        public TaskDoResult Result
        {
            get { return _result; }
        }

        public SyncTask()
        {

        }

        /// <summary>
        /// Independent copy used by SyncTaskDictionary.Clone: files and config stay shared
        /// references, but the tag is copied field by field so later changes to either tag stay
        /// separate. State, Context, Lock, ReserveOperateType, Result and the log are not copied.
        /// </summary>
        public static SyncTask Clone(string id, PSFile serverFile, FileInfo localFile, SyncTaskType type, SyncConfigItem config, SyncFileTag tag)
        {
            SyncTask syncTask = new SyncTask();
            syncTask._id = id;
            syncTask._serverFile = serverFile;
            syncTask._localFile = localFile;
            syncTask._type = type;
            syncTask._config = config;
            if (tag != null)
            {
                syncTask._tag = new SyncFileTag();
                syncTask._tag.ParentFolder = tag.ParentFolder;
                syncTask._tag.Id = tag.Id;
                syncTask._tag.LocalModifiedTime = tag.LocalModifiedTime;
                syncTask._tag.ServerModifiedTime = tag.ServerModifiedTime;
                syncTask._tag.Locking = tag.Locking;
                syncTask._tag.Version = tag.Version;
            }
            return syncTask;
        }

        /// <summary>
        /// config must not be null, since its Tag is read to look up the stored tag for this id.
        /// </summary>
        public SyncTask(string id, PSFile serverFile, FileInfo localFile, SyncTaskType type, SyncConfigItem config)
        {
            this._id = id;
            this._serverFile = serverFile;
            this._localFile = localFile;
            this._type = type;
            this._config = config;
            this._tag = SyncFolderTagHelper.GetFileTag(id, config.Tag);
        }

        public SyncFileTag SyncFileTag
        {
            get
            {
                // Unlike Tag, this reloads the stored tag on every read, so it reflects any
                // UpdateRecord done since the task was created.
                return GetSyncFileTag();

            }
        }

        private SyncFileTag GetSyncFileTag()
        {
            return SyncFolderTagHelper.GetFileTag(Id, _config.Tag);
        }

        /// <summary>
        /// 执行任务，完成后修改其状态
        /// </summary>
        public void Excute()
        {
            // New and modified files share a path: both local actions download and both server
            // actions upload. The combined NewLocalFile | NewServerFile case and any other value,
            // None included, do nothing and leave Success and Result as they were.
            switch (SyncType)
            {
                case SyncTaskType.DeleteLocalFile:
                    DeleteLocalFile();
                    break;
                case SyncTaskType.DeleteServerFile:
                    DeleteServerFile();
                    break;
                case SyncTaskType.NewLocalFile:
                    Download();
                    break;
                case SyncTaskType.NewServerFile:
                    Upload();
                    break;
                case SyncTaskType.ModifyLocalFile:
                    Download();
                    break;
                case SyncTaskType.ModifyServerFile:
                    Upload();
                    break;
                case SyncTaskType.NewLocalFile | SyncTaskType.NewServerFile:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends the local file, which must exist, to the server. With no ServerFile it is uploaded
        /// as new under Config; otherwise it overwrites ServerFile only when non-empty, so a
        /// zero-length file never replaces server content, though a new upload may be empty.
        /// </summary>
        private void Upload()
        {
            PSSyncNetProxy netProxy = new PSSyncNetProxy();
            try
            {
                if (File.Exists(_localFile.FullName))
                {
                    if (ServerFile == null)
                    {
                        netProxy.UpLoad(Config, LocalFile);
                        UpdateRecord();
                        _success = true;
                        _result = TaskDoResult.Success;
                        NewLog(LogDoneResult.Success, string.Empty);
                    }
                    else
                    {
                        if (LocalFile.Length == 0)
                        {
                            _result = TaskDoResult.LocalNullUploadServerFail;
                            NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalNullUploadServerFail);
                            
                        }else
                        {
                            netProxy.UpLoad(ServerFile, LocalFile);
                            UpdateRecord();
                            _success = true;
                            _result = TaskDoResult.Success;
                            NewLog(LogDoneResult.Success, string.Empty);
                        }
                        
                    }
                }
                else
                {
                    _result = TaskDoResult.LocalDeletedNewServerFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalDeletedNewServerFail);
                }

            }
            catch (System.Exception ex)
            {
                // Failures from the proxy or from UpdateRecord both land here, with the exception
                // message appended to the failure text.
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }

        /// <summary>
        /// Fetches the server file into the local folder for both new and modified local files. It
        /// proceeds only when the detector reports the local file not in use and the server still
        /// has the file; CreateFile then writes it from the server copy.
        /// </summary>
        private void Download()
        {
            PSSyncNetProxy netProxy = new PSSyncNetProxy();
            PSSyncLocalProxy localProxy = new PSSyncLocalProxy();
            try
            {
                #region 使用文件的状态进行替换
                FileStateDetector detector = new FileStateDetector();

                if (detector.IsUsing(LocalFile)==false)
                {
                    if (netProxy.HasFile(_serverFile))
                    {
                        localProxy.CreateFile(_config, _serverFile);
                        UpdateRecord();
                        _success = true;
                        _result = TaskDoResult.Success;
                        NewLog(LogDoneResult.Success, string.Empty);
                    }
                    else
                    {
                        _result = TaskDoResult.ServerDeletedNewLocalFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_ServerDeletedNewLocalFail);
                    }
                }
                else
                {
                    // For a file reported in use, the read-only attribute picks the failure
                    // recorded: read-only, else occupied. A read-only file the detector does not
                    // report in use never reaches this check.
                    if ((LocalFile.Attributes & FileAttributes.ReadOnly) > 0)
                    {
                        _result = TaskDoResult.LocalFileReadOnly;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalFileReadOnly);
                    }
                    else
                    {
                        _result = TaskDoResult.LocalOccupiedModifyLocalFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalOccupiedModifyLocalFail);
                    }
                }

                #endregion
            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }



        /// <summary>
        /// Removes the local file when it still exists and is not in use; UpdateRecord then drops
        /// its stored tag because SyncType is a delete. A file already gone fails with
        /// LocalDeletedDeleteLocalFail rather than counting as done.
        /// </summary>
        private void DeleteLocalFile()
        {
            #region 删除本地文件

            try
            {
                FileStateDetector detector = new FileStateDetector();
                var localProxy = new PSSyncLocalProxy();
                if (File.Exists(LocalFile.FullName))
                {
                    if (detector.IsUsing(LocalFile) == false)
                    {
                        localProxy.Delete(LocalFile);
                        UpdateRecord();
                        _result = TaskDoResult.Success;
                        NewLog(LogDoneResult.Success, string.Empty);
                        _success = true;
                    }
                    else
                    {
                        if ((LocalFile.Attributes & FileAttributes.ReadOnly) > 0)
                        {
                            _result = TaskDoResult.LocalFileReadOnly;
                            NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalFileReadOnly);
                        }
                        else
                        {
                            _result = TaskDoResult.LocalOccupiedDeleteLocalFail;
                            NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_localOccupiedDeleteLocalFail);
                        }
                    }
                }
                else
                {
                    _result = TaskDoResult.LocalDeletedDeleteLocalFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_localDeletedDeleteLocalFail);
                }

            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Calls Recycle on the server file only while the server still reports it; a file already
        /// gone fails with ServerDeletedDeleteServerFail.
        /// </summary>
        private void DeleteServerFile()
        {
            PSSyncNetProxy netProxy = new PSSyncNetProxy();
            try
            {

                if (netProxy.HasFile(ServerFile))
                {
                    netProxy.Recycle(ServerFile);
                    UpdateRecord();
                    _success = true;
                    _result = TaskDoResult.Success;
                    NewLog(LogDoneResult.Success, string.Empty);
                }
                else
                {
                    _result = TaskDoResult.ServerDeletedDeleteServerFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_ServerDeletedDeleteServerFail);
                }


            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }

        /// <summary>
        /// Creates the local copy of a server file, refusing when a file already sits at the local
        /// path derived from RelatedUrl or when the server no longer has the file.
        /// </summary>
        private void NewLocalFile()
        {
            PSSyncConverter converter = new PSSyncConverter();

            var netProxy = new PSSyncNetProxy();
            var localProxy = new PSSyncLocalProxy();

            // Computed before the try block, so a converter failure here reaches the caller
            // instead of becoming a Serious result.
            var localFileFullPath = converter.ToLocalFullName(Config, ServerFile.RelatedUrl);

            try
            {
                if (!File.Exists(localFileFullPath))
                {
                    if (netProxy.HasFile(_serverFile))
                    {
                        localProxy.CreateFile(_config, _serverFile);
                        UpdateRecord();
                        _success = true;
                        _result = TaskDoResult.Success;
                        NewLog(LogDoneResult.Success, string.Empty);
                    }
                    else
                    {
                        _result = TaskDoResult.ServerDeletedNewLocalFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_ServerDeletedNewLocalFail);
                    }
                }
                else
                {
                    _result = TaskDoResult.LocalExitNewLocalFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalExitNewLocalFail);
                }
            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }

        /// <summary>
        /// Uploads a local file as new, refusing when it is gone locally or the server already
        /// holds a file at the relative URL derived from its local path.
        /// </summary>
        private void NewServerFile()
        {
            PSSyncNetProxy netProxy = new PSSyncNetProxy();
            PSSyncConverter converter = new PSSyncConverter();

            var projectUrl = _config.Context.ServerProjectUrl;
            var relatedUrl = converter.ToFileRelatedUrl(_localFile.FullName, _config);

            try
            {

                if (File.Exists(_localFile.FullName))
                {
                    if (!netProxy.HasFile(projectUrl, relatedUrl))
                    {
                        netProxy.UpLoad(Config, LocalFile);
                        UpdateRecord();
                        _success = true;
                        _result = TaskDoResult.Success;
                        NewLog(LogDoneResult.Success, string.Empty);
                    }
                    else
                    {
                        _result = TaskDoResult.ServerExitNewServerFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_ServerExitNewServerFail);
                    }
                }
                else
                {
                    _result = TaskDoResult.LocalDeletedNewServerFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalDeletedNewServerFail);
                }

            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the local file from the server copy via ModifyFile. Checks run in order:
        /// local file present, server file present, local file not in use, with read-only told
        /// apart from occupied as in Download.
        /// </summary>
        private void ModifyLocalFile()
        {
            var netProxy = new PSSyncNetProxy();
            var localProxy = new PSSyncLocalProxy();
            try
            {
                if (File.Exists(_localFile.FullName))
                {
                    if (netProxy.HasFile(_serverFile))
                    {
                        FileStateDetector detector = new FileStateDetector();
                        if (detector.IsUsing(LocalFile)==false)
                        {
                            localProxy.ModifyFile(_serverFile, _localFile);
                            UpdateRecord();
                            _success = true;
                            _result = TaskDoResult.Success;
                            NewLog(LogDoneResult.Success, string.Empty);
                        }
                        else
                        {
                            if ((LocalFile.Attributes & FileAttributes.ReadOnly) > 0)
                            {
                                _result = TaskDoResult.LocalFileReadOnly;
                                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalFileReadOnly);
                            }
                            else
                            {
                                _result = TaskDoResult.LocalOccupiedModifyLocalFail;
                                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalOccupiedModifyLocalFail);
                            }
                        }
                    }
                    else
                    {
                        _result = TaskDoResult.ServerDeletedModifyLocalFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_ServerDeletedModifyLocalFail);
                    }
                }
                else
                {
                    _result = TaskDoResult.LocalDeletedModifyLocalFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalDeletedModifyLocalFail);
                }
            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the server file with the local one. A zero-length local file is rejected
        /// before the server is even queried, so an emptied local file cannot blank the server
        /// copy.
        /// </summary>
        private void ModifyServerFile()
        {
            PSSyncNetProxy netProxy = new PSSyncNetProxy();
            try
            {
                if (File.Exists(_localFile.FullName))
                {
                    if (LocalFile.Length == 0)
                    {
                        _result = TaskDoResult.LocalNullUploadServerFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalNullUploadServerFail);
                    }else if(netProxy.HasFile(ServerFile))
                    {
                        netProxy.UpLoad(ServerFile, LocalFile);
                        UpdateRecord();
                        _success = true;
                        _result = TaskDoResult.Success;
                        NewLog(LogDoneResult.Success, string.Empty);
                    }
                    else
                    {
                        _result = TaskDoResult.ServerDeltedModifyServerFail;
                        NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_ServerDeleltedModifyServerFail);
                    }
                }
                else
                {
                    _result = TaskDoResult.LocalDeletedModifyServerFail;
                    NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_LocalDeletedModifyServerFail);
                }
            }
            catch (System.Exception ex)
            {
                _result = TaskDoResult.Serious;
                NewLog(LogDoneResult.Fail, PSSyncInformation.Fail_Serious + ex.Message);
            }
        }

        /// <summary>
        /// 放弃执行，并给出理由
        /// </summary>
        public void GiveUp()
        {
            // Marks the task handled without acting: type None makes
            // SyncTaskDictionary.CleanTypeNone drop it, and Success true makes it count as a
            // success if Excute runs afterwards.
            _type = SyncTaskType.None;
            _success = true;
            // Appending to a null string treats it as empty, giving state text, "/", then the
            // give-up text.
            string log = null;
            log += PSSyncInformation.ToStateString(State);
            log += "/";
            log += PSSyncInformation.GiveUpTask;
            _log = new Synclog(FileName, System.DateTime.Now, LogDoneResult.Success, log, PSSyncInformation.GiveUpTask);
            CurrentUser.SyncLogList.Add(_log);
        }

        /// <summary>
        /// Brings the stored tag in line after a successful action. Deletes remove the tag for this
        /// id. Other actions derive whichever of local path and server relative URL is missing from
        /// the other, read the server file's current state and store a new tag with local write
        /// time, server modified time and server version.
        /// </summary>
        private void UpdateRecord()
        {
            if (_type == SyncTaskType.DeleteLocalFile || _type == SyncTaskType.DeleteServerFile)
            {
                SyncFolderTagHelper.Delete(_id, _config.Tag, _config);
            }
            else
            {
                string localFullName = null;
                string serverRelatedUrl = null;
                PSSyncConverter converter = new PSSyncConverter();
                // A new local file has no LocalFile yet, so its path is derived from
                // ServerFile.RelatedUrl through Config.
                if (_localFile == null && _serverFile != null)
                {
                    localFullName = converter.ToLocalFullName(_config, ServerFile.RelatedUrl);
                    serverRelatedUrl = ServerFile.RelatedUrl;
                }
                else if (_localFile != null && _serverFile == null)
                {
                    localFullName = LocalFile.FullName;
                    serverRelatedUrl = converter.ToFileRelatedUrl(LocalFile.FullName, _config);
                }
                else
                {
                    localFullName = LocalFile.FullName;
                    serverRelatedUrl = ServerFile.RelatedUrl;
                }
                var netProxy = new PSSyncNetProxy();
                var serverFileState = netProxy.GetFile(_config.Context.ServerProjectUrl, serverRelatedUrl);
                FileInfo local = new FileInfo(localFullName);
                // A missing server entry throws; the calling operation catches it and records
                // Serious even though the file action itself already completed.
                if (serverFileState == null)
                {
                    throw new System.Exception(StringInformationRes.FileUploadFailed);
                }
                // The write time comes from a new FileInfo, so it reflects the file just written
                // or uploaded rather than the state cached in LocalFile.
                SyncFileTag tag = new SyncFileTag(_id, false, local.LastWriteTime, serverFileState.ModifiedTime, serverFileState.Version);
                SyncFolderTagHelper.Add(tag, _config.Tag, _config);
            }
        }

        /// <summary>
        /// Builds one log entry and appends it to CurrentUser.SyncLogList: the full text is state
        /// text, "/", action text and error run together; the short form keeps action and error.
        /// error must be non-null because Replace is called on it, so success calls pass
        /// string.Empty.
        /// </summary>
        public void NewLog(LogDoneResult result, string error)
        {
            // Several failure texts name the file as {0}.
            error = error.Replace("{0}", FileName);
            // With FileName "a.txt", an error "cannot open {0}" has become "cannot open a.txt" by
            // this point.
            string log = null;
            log += PSSyncInformation.ToStateString(State);
            log += "/";
            var action = PSSyncInformation.ToActionString(SyncType);
            log += action;
            log += error;
            _log = new Synclog(FileName, System.DateTime.Now, result, log, action + error);
            CurrentUser.SyncLogList.Add(_log);
        }

        /// <summary>
        /// Unlike the static Clone, this goes through the constructor, so the copy's tag is
        /// reloaded from the store rather than taken from this task, and State, Result and log
        /// start fresh.
        /// </summary>
        public SyncTask Clone() {
            return new SyncTask(Id, ServerFile, LocalFile, SyncType, Config);
        }
    }
}
