/*
 * Holds a batch of sync tasks keyed by task id and runs them together, counting successes and
 * failures, then dropping tasks whose type is None. It also reports whether the batch holds
 * conflicts or any actionable task, and clones itself with independent task copies.
 */
using System;
using System.Collections.Generic;

namespace DormeMex.ClientLibrary.Sync
{
    [Serializable]
    public class SyncTaskDictionary : System.Collections.Generic.Dictionary<string, SyncTask>
    {
        /// <summary>
        /// Both counters grow across every Excute call and are never reset, not by Append or Clear
        /// either; they lie outside the data the base dictionary serializes.
        /// </summary>
        private int _successCount;
        #region SyncTaskList Construct

        /// <summary>
        /// Lets the serializable dictionary be rebuilt from the data the base Dictionary stored.
        /// </summary>
        protected SyncTaskDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public SyncTaskDictionary() { }
        #endregion

        public int SuccessCount
        {
            get { return _successCount; }
        }

        private int _failCount;

        public int FailCount
        {
            get { return _failCount; }
        }

        /// <summary>
        /// Replaces rather than extends the contents: it clears first, then adds each task under
        /// its own Id, so two source tasks with the same Id make Dictionary.Add throw.
        /// </summary>
        public void Append(SyncTaskDictionary syncTasks)
        {
            this.Clear();
            foreach (SyncTask task in syncTasks.Values)
            {
                this.Add(task);
            }
        }

        /// <summary>
        /// 是否需要人工干预
        /// </summary>
        public bool NeedInterfere
        {
            get
            {
                PSSyncConverter converter = new PSSyncConverter();
                foreach (SyncTask task in this.Values)
                {
                    var typeList = converter.ToTypeList(task.SyncType);
                    if (typeList.Count > 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 是否需要执行
        /// </summary>
        public bool NeedExcute
        {
            get
            {
                // False for an empty batch or one where every task is None, for example after each
                // was given up.
                if (this.Count == 0)
                {
                    return false;
                }
                foreach (SyncTask task in this.Values)
                {
                    if (task.SyncType != SyncTaskType.None)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 执行任务，并清除类型为None的任务
        /// </summary>
        public void Excute()
        {
            // Each task runs in turn and its Success picks the counter, so given-up tasks count as
            // successes. CleanTypeNone runs after the loop because removing entries while
            // enumerating Values would throw.
            if (this.Keys.Count > 0)
            {
                foreach (SyncTask task in this.Values)
                {
                    task.Excute();
                    if (task.Success)
                    {
                        _successCount++;
                    }
                    else
                    {
                        _failCount++;
                    }

                }
                CleanTypeNone();
            }

        }

        public void Add(SyncTask task)
        {
            this.Add(task.Id, task);
        }

        public void CleanTypeNone()
        {
            // Ids are gathered first and removed afterwards, since the dictionary cannot change
            // during enumeration.
            List<string> ids = new List<string>();
            foreach (SyncTask task in this.Values)
            {
                if (task.SyncType == SyncTaskType.None)
                {
                    ids.Add(task.Id);
                }
            }

            foreach (string id in ids)
            {
                this.Remove(id);
            }
        }

        public void CleanTypeNoneOrConflict()
        {
            List<string> ids = new List<string>();
            foreach (SyncTask task in this.Values)
            {
                PSSyncConverter converter = new PSSyncConverter();
                var typeList = converter.ToTypeList(task.SyncType);
                // Also drops tasks whose type combines several actions, the same test as
                // SyncTask.TypeConflict.
                if (typeList.Count > 1 || task.SyncType == SyncTaskType.None)
                {
                    ids.Add(task.Id);
                }
            }
            foreach (string id in ids)
            {
                this.Remove(id);
            }
        }


        // Override the 'GetObjectData' method.
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Keys are kept as they are, and each task is copied through SyncTask.Clone so tags are
        /// not shared; files and config still are.
        /// </summary>
        public SyncTaskDictionary Clone()
        {
            SyncTaskDictionary dic = new SyncTaskDictionary();
            SyncTask temp, clone;
            foreach (string key in this.Keys)
            {
                temp = this[key];
                clone = SyncTask.Clone(temp.Id, temp.ServerFile, temp.LocalFile, temp.SyncType, temp.Config, temp.Tag);
                dic.Add(key, clone);
            }
            return dic;
        }
    }
}
