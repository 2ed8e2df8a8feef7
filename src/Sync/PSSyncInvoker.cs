/*
 * Routes client sync requests from a path or URL to the sync model. Every public call first
 * classifies the path as a local file, local folder, server file or server folder. It then finds
 * the matching SyncConfigItem and turns config item, path and type into a task id with
 * PSSyncConverter. Lookups read saved SyncFileTag state, and sync calls build SyncTask objects
 * through the SyncModel singleton and run them. InitializeResources stores the site, user config
 * and sync log list on shared static state that these calls go through.
 */
using System;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using DormeMex.Common;
using System.Windows.Forms;
using System.IO;
using FileTransferClientLib;
using DormeMex.ClientLibrary;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 客户端同步功能调用类，所有同步功能，都从这个类中调用
    /// </summary>
    public class PSSyncInvoker
    {
        /// <summary>
        /// Overwrites any site and config already held by the singleton, so calling it again
        /// switches every later sync call to the new site.
        /// </summary>
        public void InitializeResources(PSSite site)
        {
            SyncModel.Instance.CurrentSite = site;
            SyncModel.Instance.CurrentUserConfig = new SyncConfig(UserSetting.CurrentUserSetting);
            CurrentUser.SyncLogList = SyncLogListHelper.Get();
        }

        public bool HasSyncConfigItem(string fullPath)
        {
            if (GetSyncConfigItem(fullPath) != null)
            {
                return true;
            }
            return false;
        }

        private SyncConfigItem GetSyncConfigItem(string fullPath)
        {
            PathType type = GetPathType(fullPath);

            switch (type)
            {
                case PathType.Error:
                    throw new Exception("Path error ! \n Please Check parameter, Retry. ");
                case PathType.LocalFilePath:
                    // A local file is looked up with the folder path type, the same as a local
                    // folder.
                    return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.LocalFolderPath);
                case PathType.LocalFolderPath:
                    return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.LocalFolderPath);
                case PathType.ServerFileUrl:
                    return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.ServerFileUrl);
                case PathType.ServerFolderUrl:
                    return SyncConfigItemDetector.GetSyncConfigItem(fullPath, PathType.ServerFolderUrl);
                default:
                    throw new Exception("Unkown error!");
            }
        }

        private bool IsServerUrl(string fullPath)
        {
            if (fullPath.StartsWith("http://", StringComparison.Ordinal))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private PathType GetServerPathType(string fullPath)
        {
            // Each call creates a new proxy and asks the server for the node, so every
            // classification of a server URL is a network round trip.
            PSSyncNetProxy proxy = new PSSyncNetProxy();
            IPSNode node = proxy.GetObject(fullPath);

            if (node == null)
            {
                return PathType.Error;
            }
            // The type must match exactly: a PSDwgFile, which derives from PSFile, matches neither
            // branch and gives PathType.Error.
            if (node.GetType() == typeof(PSFolder))
            {
                return PathType.ServerFolderUrl;
            }
            if (node.GetType() == typeof(PSFile))
            {
                return PathType.ServerFileUrl;
            }
            return PathType.Error;
        }

        private PathType GetLocalPathType(string fullPath)
        {
            // Both the not-found exception and any exception from the existence checks are caught
            // and replaced by the generic message, so callers never see the first text.
            try
            {
                if (Directory.Exists(fullPath))
                {
                    return PathType.LocalFolderPath;
                }
                else if (File.Exists(fullPath))
                {
                    return PathType.LocalFilePath;
                }
                else
                {
                    throw new Exception("Error localPath ! Check parameter!");
                }
            }
            catch
            {
                throw new Exception("Unkown Error ! Check paremeter!");
            }
        }

        private PathType GetPathType(string fullPath)
        {
            if (IsServerUrl(fullPath))
            {
                return GetServerPathType(fullPath);
            }
            else
            {
                return GetLocalPathType(fullPath);
            }
        }

        public SyncFileTag GetLastState(string fullPath)
        {
            SyncConfigItem selectedConfigItem = GetSyncConfigItem(fullPath);
            // GetSyncConfigItem has already classified the path once, so a server URL is fetched
            // from the server twice here.
            PathType type = GetPathType(fullPath);
            PSSyncConverter converter = new PSSyncConverter();
            string id = converter.ToId(selectedConfigItem, fullPath, type);

            return SyncFolderTagHelper.Get(id, selectedConfigItem);
        }

        public Dictionary<string, SyncFileTag> GetLastState(string[] fullPaths)
        {
            Dictionary<string, SyncFileTag> syncItemDic = new Dictionary<string, SyncFileTag>();

            foreach (string fullPath in fullPaths)
            {
                SyncFileTag tag = GetLastState(fullPath);
                // Dictionary.Add throws ArgumentException if the same path appears twice in the
                // input.
                syncItemDic.Add(fullPath, tag);
            }
            return syncItemDic;
        }

        public SyncTask SyncCadFile(string fullPath)
        {
            SyncConfigItem selectedConfigItem = GetSyncConfigItem(fullPath);
            PathType type = GetPathType(fullPath);
            PSSyncConverter converter = new PSSyncConverter();
            string id = converter.ToId(selectedConfigItem, fullPath, type);
            // Syncs the whole config item, then picks out only the task whose id matches this
            // path; a null dictionary or a missing task both end in the same exception.
            SyncTaskDictionary syncTasks = SyncModel.Instance.SyncSingleItem(selectedConfigItem);

            if (syncTasks != null)
            {
                SyncTask task = syncTasks[id];
                if (task == null)
                {
                    throw new Exception("Sync CAD_File Fail!");
                }
                else
                {
                    return task;
                }
            }
            throw new Exception("Sync CAD_File Fail!");
        }

        public SyncTaskDictionary SyncCadFiles(string[] fullPaths)
        {
            // Clears shared state, so tasks left over from an earlier batch are dropped before
            // this batch is built.
            SyncModel.Instance.CurrentUserTaskDictionary.Clear();
            List<string> syncTaskIds = new List<string>();

            foreach (string fullPath in fullPaths)
            {
                SyncConfigItem selectedConfigItem = GetSyncConfigItem(fullPath);
                PathType type = GetPathType(fullPath);
                PSSyncConverter converter = new PSSyncConverter();
                string id = converter.ToId(selectedConfigItem, fullPath, type);
                syncTaskIds.Add(id);

                #region 提高同步检索效率

                // Several paths under one config item share a single SyncSingleItem call, because
                // the first call adds all of that item's tasks and later ids are already present.
                if (!SyncModel.Instance.CurrentUserTaskDictionary.ContainsKey(id))
                {
                    //id这样的task没有建立过，说明还没有建立相应的syncTask对象,刷新一遍
                    SyncTaskDictionary syncTasks = SyncModel.Instance.SyncSingleItem(selectedConfigItem);
                    if (syncTasks != null)
                    {
                        foreach (SyncTask syncTask in syncTasks.Values)
                        {
                            SyncModel.Instance.CurrentUserTaskDictionary.Add(syncTask.Id, syncTask);
                        }
                    }
                    else
                    {
                        throw new Exception("Sync CAD_File Fail!");
                    }
                }
                #endregion

            }

            // Rebuilt in the order the paths were given, holding only the requested ids that
            // actually produced a task.
            SyncTaskDictionary sortTaskDictionary = new SyncTaskDictionary();

            foreach (string syncTaskId in syncTaskIds)
            {
                if (SyncModel.Instance.CurrentUserTaskDictionary.ContainsKey(syncTaskId))
                {
                    sortTaskDictionary.Add(syncTaskId, SyncModel.Instance.CurrentUserTaskDictionary[syncTaskId]);
                }
            }

            SyncModel.Instance.CurrentUserTaskDictionary.Append(sortTaskDictionary);

            // Returns the shared singleton dictionary, not sortTaskDictionary, so callers hold
            // live state that the next SyncCadFiles call clears.
            return SyncModel.Instance.CurrentUserTaskDictionary;
        }

        public void SyncDo(string fullPath)
        {
            SyncTask syncTask = SyncCadFile(fullPath);
            syncTask.Excute();
        }

        public void SyncDo(string[] fullPaths)
        {
            // The returned dictionary is ignored. The effect that matters is that SyncCadFiles
            // rebuilds the shared task dictionary on the singleton before Excute is called.
            SyncCadFiles(fullPaths);
            SyncModel.Instance.Excute();
        }
    }
}
