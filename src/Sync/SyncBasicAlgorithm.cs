/*
 * Builds the per-file sync task dictionary for one configured folder pair. Local files are entered
 * first, and server files are merged onto them by a shared id. Each unlocked task's action and
 * state are then derived from its tag and from the detected local and server file states. Finally,
 * permission rules adjust every action. All steps change and return the same dictionary instance,
 * so later steps work on the tasks that earlier ones created.
 */
using System.Collections.Generic;
using System.IO;

namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// Basic sync algorithm.
    /// </summary>
    public class SyncBasicAlgorithm : ISyncAlgorithms
    {
        /// <summary>
        /// Build Task Dictionary.
        /// </summary>
        /// <param name="item"> sync config item.</param>
        /// <returns> SyncTaskDictionary.</returns>
        public SyncTaskDictionary BuildTaskDictionary(SyncConfigItem item)
        {
            // The order of steps matters. Step 2 matches server files against ids that step 1
            // inserted, step 3 needs both file slots filled to classify a task, and step 4
            // rewrites the action that step 3 chose.
            SyncTaskDictionary resultDictionary = new SyncTaskDictionary();
            resultDictionary = this.Build_Step_1_AccordingLocal(resultDictionary, item);
            resultDictionary = this.Build_Step_2_AccordingLocalAndServer(resultDictionary, item);
            resultDictionary = this.Build_Step_3_AccordingSyncFolderTag(resultDictionary, item);
            resultDictionary = this.Build_Step_4_ModifyTypeByPermission(resultDictionary);
            return resultDictionary;
        }

        /// <summary>
        /// Get All SyncFiles
        /// </summary>
        /// <param name="item">SyncConfigItem</param>
        /// <returns>Task Dictionary</returns>
        public SyncTaskDictionary GetAllSyncFiles(SyncConfigItem item)
        {
            // Steps 3 and 4 are skipped, so item.Tag is not reloaded, no action is classified and
            // permissions are not applied. The result only shows which files exist on either side.
            SyncTaskDictionary resultDictionary = new SyncTaskDictionary();
            resultDictionary = this.Build_Step_1_AccordingLocal(resultDictionary, item);
            resultDictionary = this.Build_Step_2_AccordingLocalAndServer(resultDictionary, item);
            return resultDictionary;
        }

        /// <summary>
        /// Build Step 1, According To Local
        /// </summary>
        /// <param name="resultDictionary">, dictionary which higher and lower is different</param>
        /// <param name="item">SyncConfigItem</param>
        /// <returns>SyncTask</returns>
        private SyncTaskDictionary Build_Step_1_AccordingLocal(SyncTaskDictionary resultDictionary, SyncConfigItem item)
        {
            PSSyncLocalProxy local = new PSSyncLocalProxy();
            List<FileInfo> files = local.GetFiles(item);
            foreach (FileInfo file in files)
            {
                PSSyncConverter converter = new PSSyncConverter();
                // This id must equal the one converter.ToId produces for the matching server file
                // in step 2. Otherwise the local and server copies end up in two separate tasks.
                string id = converter.ToId(item, file);
                SyncTask task = new SyncTask(id, null, file, SyncTaskType.None, item);

                resultDictionary.Add(task);
            }

            return resultDictionary;
        }

        /// <summary>
        /// Build Step 2, According To Local And Server
        /// </summary>
        /// <param name="resultDictionary">sync task Dictionary</param>
        /// <param name="item">SyncConfigItem</param>
        /// <returns>SyncTaskDictionary</returns>
        private SyncTaskDictionary Build_Step_2_AccordingLocalAndServer(SyncTaskDictionary resultDictionary, SyncConfigItem item)
        {
            PSSyncNetProxy net = new PSSyncNetProxy();
            List<PSFile> files = net.GetFiles(item);
            foreach (PSFile file in files)
            {
                PSSyncConverter converter = new PSSyncConverter();
                string id = converter.ToId(file);
                // A matching id attaches the server file to the existing local task. An unmatched
                // id creates a server-only task whose LocalFile stays null.
                if (resultDictionary.ContainsKey(id))
                {
                    resultDictionary[id].ServerFile = file;
                }
                else
                {
                    SyncTask task = new SyncTask(id, file, null, SyncTaskType.None, item);
                    resultDictionary.Add(task);
                }
            }

            return resultDictionary;
        }

        /// <summary>
        /// Build Step 3, According To SyncFolderTag
        /// This method occupys so many rows because Syncform need distinguishes different tpye occurrence moment.
        /// </summary>
        /// <param name="resultDictionary">sync task Dictionary</param>
        /// <param name="item">sync config item</param>
        /// <returns>SyncTaskDictionary</returns>
        private SyncTaskDictionary Build_Step_3_AccordingSyncFolderTag(SyncTaskDictionary resultDictionary, SyncConfigItem item)
        {
            // Get syncFolderTag From SyncFolerTag.
            item.Tag = SyncFolderTagHelper.Get(item);

            // enumerate all values of resultDictionary, and modify SyncType state.
            foreach (SyncTask syncTask in resultDictionary.Values)
            {
                // Only if tag is null, should alter "tag.path" to correct match.
                if (syncTask.Tag == null)
                {
                    // A task without a tag gets a fresh, unlocked tag keyed by its id, so it is
                    // classified below.
                    syncTask.Tag = new SyncFileTag(syncTask.Id);
                    syncTask.Tag.Locking = false;
                }

                // Locked tasks are skipped entirely and keep whatever SyncType and State they
                // already had.
                if (!syncTask.Tag.Locking)
                {
                    FileStateDetector fileState = new FileStateDetector();
                    PSSyncConverter converter = new PSSyncConverter();

                    // New fils,New Folder
                    if (syncTask.ServerFile == null && !syncTask.Tag.Synced && syncTask.LocalFile != null)
                    {
                        // A local-only file that was never synced needs its server copy created.
                        // The action is therefore NewServerFile, while State records that the file
                        // is new locally, and continue skips the state comparison.
                        syncTask.SyncType = SyncTaskType.NewServerFile;
                        syncTask.State = SyncTaskType.NewLocalFile;
                        continue;
                    }

                    if (syncTask.LocalFile == null && !syncTask.Tag.Synced && syncTask.ServerFile != null)
                    {
                        // This is the mirror case: a never-synced, server-only file must be
                        // created locally, and State records that it is new on the server.
                        syncTask.SyncType = SyncTaskType.NewLocalFile;
                        syncTask.State = SyncTaskType.NewServerFile;
                        continue;
                    }

                    // View current file state.
                    SyncTaskType localState = fileState.ViewLocalFileState(syncTask);
                    SyncTaskType serverState = fileState.ViewServerFileState(syncTask);

                    // There is no conflict.
                    if (localState == SyncTaskType.NewLocalFile && serverState == SyncTaskType.NewServerFile)
                    {
                        // This branch is checked before the general both-changed branch, because
                        // this pair would also satisfy that one. New on both sides maps to
                        // ModifyLocalFile | ModifyServerFile instead of the two converted actions.
                        syncTask.SyncType = SyncTaskType.ModifyLocalFile | SyncTaskType.ModifyServerFile;
                    }
                    else if (localState == SyncTaskType.DeleteLocalFile && serverState == SyncTaskType.DeleteServerFile)
                    {
                        // Deleted on both sides needs no action. State below still becomes both
                        // delete flags combined.
                        syncTask.SyncType = SyncTaskType.None;
                    }
                    else if (localState == SyncTaskType.None && serverState == SyncTaskType.None)
                    {
                        // Nothing changed on either side, and none of the three State checks below
                        // match, so State is left as it was.
                        syncTask.SyncType = SyncTaskType.None;
                    }
                    else if (localState == SyncTaskType.None && serverState != SyncTaskType.None)
                    {
                        // Only one side changed, so the action comes from converting that side's
                        // state alone.
                        syncTask.SyncType = converter.ToAction(serverState);
                    }
                    else if (localState != SyncTaskType.None && serverState == SyncTaskType.None)
                    {
                        syncTask.SyncType = converter.ToAction(localState);
                    }
                    else if (localState != SyncTaskType.None && serverState != SyncTaskType.None)
                    {
                        // Both sides changed in some other combination. The two converted actions
                        // are OR-ed as flags, so the task carries both operations.
                        syncTask.SyncType = converter.ToAction(localState) | converter.ToAction(serverState);
                    }

                    // State records which side or sides changed: the single non-None state, or
                    // both OR-ed together. For example, DeleteLocalFile with DeleteServerFile
                    // gives DeleteServerFile | DeleteLocalFile even though SyncType is None.
                    if (localState == SyncTaskType.None && serverState != SyncTaskType.None)
                    {
                        syncTask.State = serverState;
                    }

                    if (localState != SyncTaskType.None && serverState == SyncTaskType.None)
                    {
                        syncTask.State = localState;
                    }

                    if (localState != SyncTaskType.None && serverState != SyncTaskType.None)
                    {
                        syncTask.State = serverState | localState;
                    }
                }
            }

            return resultDictionary;
        }

        /// <summary>
        /// Build Step 4, Modify SyncType By Permission
        /// </summary>
        /// <param name="taskDictionary">the same as it called</param>
        /// <returns>SyncTaskDictionary</returns>
        private SyncTaskDictionary Build_Step_4_ModifyTypeByPermission(SyncTaskDictionary taskDictionary)
        {
            // filter the data by permission.
            foreach (SyncTask task in taskDictionary.Values)
            {
                PSSyncPermissionDetector permissionDetector = new PSSyncPermissionDetector();
                // Every task passes through here, locked ones included. SyncType is replaced by
                // whatever the detector returns, and State is left unchanged.
                task.SyncType = permissionDetector.ModifyTypeByPermission(task);
            }

            return taskDictionary;
        }
    }
}
