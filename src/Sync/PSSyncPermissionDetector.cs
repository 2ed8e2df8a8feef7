/*
 * Narrows sync tasks to what the current user may do. A task's type is split into single types by
 * PSSyncConverter, and each one is checked against the user's permission on the server file or,
 * when there is none, on the last existing folder. Denied types are replaced by None and the list
 * is recombined into one type; if every type is denied the result is plain None.
 */
using System.Collections.Generic;
using DormeMex.ClientLibrary;
using DormeMex.Common;

namespace DormeMex.ClientLibrary.Sync
{
    public class PSSyncPermissionDetector
    {
        private bool Promise_Update(SyncTaskType type)
        {
            // Besides the local-side tasks that Promise_DownLoad allows, update rights also allow
            // pushing a modified file to the server, but not deleting a server file.
            if (type == SyncTaskType.DeleteLocalFile ||
                type == SyncTaskType.ModifyLocalFile ||
                type == SyncTaskType.ModifyServerFile ||
                type == SyncTaskType.NewLocalFile)
            {
                return true;
            }
            return false;
        }
        private bool Promise_DownLoad(SyncTaskType taskType)
        {
            // Only tasks that change local files count, so download-only rights never allow
            // changing or deleting server files.
            if (taskType == SyncTaskType.DeleteLocalFile ||
                taskType == SyncTaskType.ModifyLocalFile ||
                taskType == SyncTaskType.NewLocalFile)
            {
                return true;
            }
            return false;
        }

        private bool Promise_Deposit(SyncTaskType type,PSFile file)
        {
            if (file != null)
            {
                if (file.Author != SyncModel.Instance.CurrentSite.CurrentUser.Name)
                {
                    if (type == SyncTaskType.DeleteServerFile ||
                            type == SyncTaskType.ModifyServerFile)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only the exact permission combinations listed (and the full roles Contributor and
        /// FolderSubFolderFileAll) are matched; any other combination falls through and denies every action.
        /// </summary>
        private bool HasPermission(PSPermissionType access, SyncTaskType type)
        {
            bool hasPermission = false;
            // Values are matched exactly, not by flag tests, so one extra bit changes the outcome:
            // DownLoad with ModifyServerFile is denied, while DownLoad | UpdateListItems with the
            // same type goes through Promise_Update and is allowed.
            switch (access)
            {
                case PSPermissionType.FolderSubFolderFileAll:
                case PSPermissionType.Contributor:
                case PSPermissionType.AddListItems:
                    hasPermission = true;
                    break;
                case PSPermissionType.None:
                    hasPermission = false;
                    break;
                case PSPermissionType.DeleteListItems | PSPermissionType.AddListItems:
                    hasPermission = true;
                    break;
                case PSPermissionType.DeleteListItems | PSPermissionType.ApproveItems:
                    hasPermission = false;
                    break;
                case PSPermissionType.DownLoad:
                    hasPermission = Promise_DownLoad(type);
                    break;
                case PSPermissionType.DownLoad | PSPermissionType.AddListItems:
                    hasPermission = Promise_DownLoad(type);
                    break;
                case PSPermissionType.DownLoad | PSPermissionType.UpdateListItems:
                    hasPermission = Promise_Update(type);
                    break;
                case PSPermissionType.DownLoad | PSPermissionType.ApproveItems:
                    hasPermission = false;
                    break;
            }
            return hasPermission;
        }

        public SyncTaskType ModifyTypeByPermission(SyncTask task)
        {
            PSSyncConverter converter = new PSSyncConverter();
            List<SyncTaskType> tlist = converter.ToTypeList(task.SyncType);
            List<SyncTaskType> nList = new List<SyncTaskType>();
            PSPermissionType permission = PSPermissionType.None;
            // With no server file, the permission comes from the folder that GetLastExitFolder
            // returns for the task Id; if that is null the permission stays None and every type is
            // denied.
            if(task.ServerFile==null)
            {
                FolderStateDetector detector = new FolderStateDetector();
                PSFolder folder = detector.GetLastExitFolder(task.Config.Context.ServerProjectUrl,task.Id);
                if(folder!=null)
                {
                    permission = folder.CurrentUserPermission;
                }

            }
            else
            {
                permission = task.ServerFile.CurrentUserPermission;
            }
            foreach (SyncTaskType t in tlist)
            {
                if (HasPermission(permission, t))
                {
                    nList.Add(t);
                }
                else
                {
                    // Denied types become None rather than being dropped, so the list keeps one
                    // entry per split type.
                    nList.Add(SyncTaskType.None);
                }
            }
            // An empty split list also counts as all None, so ToType is never called with it.
            if (IsAllNone(nList))
            {
                return SyncTaskType.None;
            }
            else
                return converter.ToType(nList);
        }

        public SyncTaskType ModifyTypeByPermission(SyncTaskType type,PSFolder folder)
        {
            PSSyncConverter converter = new PSSyncConverter();
            List<SyncTaskType> tlist = converter.ToTypeList(type);
            List<SyncTaskType> nList = new List<SyncTaskType>();
            foreach (SyncTaskType t in tlist)
            {
                // Unlike the task overload there is no fallback lookup: the folder is used
                // directly and must not be null.
                if (HasPermission(folder.CurrentUserPermission, t))
                {
                    nList.Add(t);
                }
                else
                {
                    nList.Add(SyncTaskType.None);
                }
            }
            if(IsAllNone(nList))
            {
                return SyncTaskType.None;
            }
            else
                return converter.ToType(nList);
        }

        private bool IsAllNone(List<SyncTaskType> tList)
        {
            bool allNone = true;
            foreach (SyncTaskType t in tList)
            {
                if (t != SyncTaskType.None)
                {
                    allNone = false;
                }
            }
            return allNone;
        }
        public bool HasPermission(PSFolder folder)
        {
            // Only an exact None denies; any other value returns true, even DeleteListItems |
            // ApproveItems, which HasPermission(access, type) rejects for every task type.
            if (folder.CurrentUserPermission == PSPermissionType.None)
            {
                return false;
            }
            else
                return true;
        }
    }
}
