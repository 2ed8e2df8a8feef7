/*
 * Presents the task-folder children of one task object as a collection that skips other child
 * types. It shares the parent's Children list instead of copying it. Add creates the folder on the
 * server, parses the reply into a new PSTaskFolder, appends it to the shared list and fires Added
 * on the parent. The class is its own untyped enumerator, and GetEnumerator hands out clones with
 * their own position. The generic interface wraps such a clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DormeMex.ClientLibrary.Resources;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// PSTaskFolder的集合，用来表示PSTaskFolder的集合
    /// </summary>
    public class PSTaskFolderCollection : IEnumerator, IEnumerable<PSTaskFolder>
    {
        #region Field
        private PSTaskObject _parent;
        /// <summary>
        /// This is the same list object as the parent's Children, so changes made through either
        /// one are seen by both.
        /// </summary>
        private List<IPSNode> _items;
        /// <summary>
        /// The field is 0 until Reset sets it to -1. GetEnumerator always resets the clones it
        /// returns.
        /// </summary>
        private int _position;
        #endregion

        #region Constructor
        internal PSTaskFolderCollection(PSTaskObject parent)
        {
            this._parent = parent;
            this._items = parent.Children;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 创建新的PSTaskFolder
        /// </summary>
        /// <param name="name">PSTaskFolder的name</param>
        /// <returns>PSTaskFolder对象</returns>
        public PSTaskFolder Add(string name)
        {
            // The duplicate check is case-insensitive, and the error text names the existing
            // folder's path.
            if (this[name] != null)
            {
                PSTaskFolder task = this[name];
                string errorMessage = string.Format(CultureInfo.CurrentCulture, StringInformationRes.ProgramAlreadyExists, task.RelatedUrl);
                throw new PSException(PSExceptionType.DuplicatedNameIsNotAllowed, errorMessage);
            }

            WebServiceHelper helper = new WebServiceHelper(this._parent.ProjectUrl);
            string result = helper.PSStorageHelper.CreateTaskFolder(this._parent.RelatedUrl, name);
            // The server reply must pass HandleResult and be a PSTaskFolder XML element, which the
            // PSTaskFolder constructor requires.
            WebServiceHelper.HandleResult(result);

            PSTaskFolder folder = new PSTaskFolder(result, this._parent);
            this._items.Add(folder);
            this._parent.Events.FireAdded(folder);
            return folder;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// 按照下标索引
        /// </summary>
        /// <param name="index">下标</param>
        /// <returns>PSTaskFolder对象</returns>
        public PSTaskFolder this[int index]
        {
            get
            {
                // Index counts only folders and starts at -1. For example, with children [item,
                // folder A, item, folder B], index 1 returns B. An index past the last folder
                // throws ArgumentOutOfRangeException.
                int i = -1;
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException(StringInformationRes.IndexCrossborder);
                }
                foreach (PSTaskObject ob in this._items)
                {
                    if (ob is PSTaskFolder)
                    {
                        i++;
                    }
                    if (i == index)
                    {
                        return (PSTaskFolder)ob;
                    }
                }
                throw new ArgumentOutOfRangeException(StringInformationRes.IndexCrossborder);
            }
        }

        /// <summary>
        /// 按照名称索引
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>PSTaskFolder</returns>
        public PSTaskFolder this[string name]
        {
            get
            {
                return this.GetTaskFolderByName(name);
            }
        }

        /// <summary>
        /// 根据名称获得任务文件夹PSTaskFolder
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>文件夹</returns>
        private PSTaskFolder GetTaskFolderByName(string name)
        {
            PSTaskFolder taskFolder = null;
            foreach (PSTaskObject ob in this._parent.Children)
            {
                // The name match ignores case under the current culture. The loop has no break, so
                // when several folders match, the last one wins. The result is null when none
                // match.
                if (ob is PSTaskFolder && ob.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    taskFolder = ob as PSTaskFolder;
                }
            }
            return taskFolder;
        }
        #endregion

        #region IEnumerator成员
        public object Current
        {
            get
            {
                try
                {
                    // A position outside the list makes the list indexer throw, and that exception
                    // is turned into InvalidCastException.
                    return this._items[this._position] as PSTaskFolder;
                }
                catch
                {
                    throw new InvalidCastException();
                }
            }
        }

        /// <summary>
        /// 移动下一个
        /// </summary>
        /// <returns>是否成功</returns>
        public bool MoveNext()
        {
            // The loop advances past non-folder children. At the end it returns false and leaves
            // the position on the last index.
            while (this._position < this._items.Count - 1)
            {
                this._position++;
                if (this._items[this._position] is PSTaskFolder)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 重置计数
        /// </summary>
        public void Reset()
        {
            _position = -1;
        }
        #endregion

        public IEnumerator GetEnumerator()
        {
            // Returns a shallow copy with its own position, so a new loop leaves any loop already in
            // progress alone.
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        System.Collections.Generic.IEnumerator<PSTaskFolder> System.Collections.Generic.IEnumerable<PSTaskFolder>.GetEnumerator()
        {
            return new PSTaskFolderCollectionEnumerator(this.GetEnumerator());
        }

        /// <summary>
        /// Adapts the untyped clone enumerator to IEnumerator&lt;PSTaskFolder&gt; by casting each
        /// Current value.
        /// </summary>
        private class PSTaskFolderCollectionEnumerator : System.Collections.Generic.IEnumerator<PSTaskFolder>
        {
            System.Collections.IEnumerator _enumerator;

            public PSTaskFolderCollectionEnumerator(System.Collections.IEnumerator enumerator)
            {
                this._enumerator = enumerator;
            }

            public PSTaskFolder Current
            {
                get { return (PSTaskFolder)this._enumerator.Current; }
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            object System.Collections.IEnumerator.Current
            {
                get { return _enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }
        }
    }
}
