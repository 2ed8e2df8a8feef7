/*
 * Client-side model types that mirror local files, server folders, tasks and workflow members for
 * a Windows Forms UI. Local paths are wrapped as PSUploadItem trees through GetItem and
 * InitSubItems, held under the static Root, and shown one folder level at a time by BindListView,
 * which remembers the current folder in the ListView's Tag. PSFolderCollection views a parent's
 * expanded child nodes, counts and enumerates only the PSFolder entries, and creates folders
 * through a web service call. PSTask and PSWorkflowMemberCollection take their data from the site
 * or from XML member nodes, and the Property namespace supplies design-time editors for property
 * grids.
 */
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Collections.Generic;
    using DormeMex.Common;
    using System.Xml;
    using System.Globalization;

    /// <summary>
    /// 一个参照项
    /// </summary>
    public class PSXrefItem
    {
        private bool _isMainDwg; //是否为主图
        private PSXrefItem _parent; //父参照项
        private List<PSXrefItem> _children; //子参照项列表
        private string _name; //参照项名称
        private string _fromPath; //来源路径
        private string _refPath; //参照路径
        private string _toPath; //目标路径
        private PSObjectProperty _extendProperty; //扩展属性
        private PSFileDiscussion _discussion; //文件备注
        /// <summary>
        /// This field has no property and is reached only through GetRefData and SetRefData, which
        /// pass the array reference itself. Changes made to the returned array therefore show in
        /// the item, and the value is null until SetRefData is called.
        /// </summary>
        private byte[] _refData;

        /// <summary>
        /// Starts as true, so a new item counts as having a valid target path until IsValidToPath
        /// is set to false.
        /// </summary>
        private bool _isValidToPath = true;

        /// <summary>
        /// 创建一个参照项
        /// </summary>
        public PSXrefItem()
        {
            // Children is created once here and has no setter, so callers fill it in place. Adding
            // a child does not set that child's Parent, which must be assigned separately.
            _children = new List<PSXrefItem>();
        }

        /// <summary>
        /// 是否为主图
        /// </summary>
        public bool IsMainDwg
        {
            get { return _isMainDwg; }
            set { _isMainDwg = value; }
        }

        /// <summary>
        /// 参照项的父项
        /// </summary>
        public PSXrefItem Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// 参照项的子项
        /// </summary>
        public List<PSXrefItem> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 来源路径
        /// </summary>
        public string FromPath
        {
            get { return _fromPath; }
            set { _fromPath = value; }
        }

        /// <summary>
        /// 参照路径
        /// </summary>
        public string RefPath
        {
            get { return _refPath; }
            set { _refPath = value; }
        }

        /// <summary>
        /// 目标路径
        /// </summary>
        public string ToPath
        {
            get { return _toPath; }
            set { _toPath = value; }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public PSObjectProperty ExtendProperty
        {
            get { return _extendProperty; }
            set { _extendProperty = value; }
        }

        /// <summary>
        /// 文件备注
        /// </summary>
        public PSFileDiscussion Discussion
        {
            get { return _discussion; }
            set { _discussion = value; }
        }

        public byte[] GetRefData()
        {
            return _refData;
        }
        public void SetRefData(byte[] data)
        {
            this._refData = data;
        }
        public bool IsValidToPath
        {
            get
            {
                return _isValidToPath;
            }
            set
            {
                _isValidToPath = value;
            }
        }
    }

    /// <summary>
    /// Upload 操作的列表项
    /// </summary>
    [Serializable]
    public class PSUploadItem : System.Windows.Forms.ListViewItem
    {
        private bool _isCanceled;
        /// <summary>
        /// Lets the [Serializable] ListViewItem base rebuild an item from SerializationInfo. None
        /// of the upload fields are read from info, so they keep their initial values.
        /// </summary>
        protected PSUploadItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// This static flag is shared by every PSUploadItem. InitRoot passes it to InitSubItems, so
        /// it must be set before InitRoot to decide whether folders are read one level deep or down
        /// the whole tree.
        /// </summary>
        public static bool IsRecursion
        {
            get
            {
                return PSUploadItem._isRecursion;
            }
            set
            {
                PSUploadItem._isRecursion = value;
            }
        }

        public bool IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }

        private static bool _isRecursion;

        /// <summary>
        /// Set by GetItem(path, owner) or by the ParentFolder setter. BindListView reads it to
        /// build the '..' entry, and when it is null there, Root's children are shown instead.
        /// </summary>
        private PSUploadItem _parentFolder;

		public PSUploadItem ParentFolder
		{
			get { return _parentFolder; }
			set { _parentFolder = value; }
		}
		
        private string _fileName;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private string _path;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        private bool _isFile;

        public bool IsFile
        {
            get { return _isFile; }
            set { _isFile = value; }
        }
        /// <summary>
        /// Stays empty for folders and for items made by the constructors. Apart from the Extension
        /// setter, only the private GetItem fills it, from FileInfo.Extension.
        /// </summary>
        private string _extension = string.Empty;
        private PSFileDiscussion _discussion;

        public PSFileDiscussion Discussion
        {
            get { return _discussion; }
            set { _discussion = value; }
        }

        private DormeMex.Common.PSDwgXref _dwgXref;

        public DormeMex.Common.PSDwgXref DwgXref
        {
            get { return _dwgXref; }
            set { _dwgXref = value; }
        }

        private long _length;

        public long Length
        {
            get { return _length; }
            set { _length = value; }
        }

        private DateTime _modifyTime;

        public DateTime ModifyTime
        {
            get { return _modifyTime; }
            set { _modifyTime = value; }
        }
        private bool _isRoot;

        public bool IsRoot
        {
            get { return _isRoot; }
            set { _isRoot = value; }
        }

        //文件时为扩展名，目录时为""
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        private PSObjectProperty _ExtendProperties;

        public PSObjectProperty ExtendProperties
        {
            get
            {
                // Built lazily on the first read from Target. For a PSFile the permission comes
                // from the file's parent; otherwise it comes from the target itself. With no
                // Target the getter returns null and tries again on later reads, so setting Target
                // first lets the next read build it.
                if (_ExtendProperties == null)
                {
                    if (this.Target != null)
                    {
                        this._ExtendProperties = new PSObjectProperty(this,
                            (this.Target is PSFile) ? this.Target.Parent.CurrentUserPermission :
                                                                    this.Target.CurrentUserPermission);
                    }
                    else
                    {
                        this._ExtendProperties = null;
                    }
                }

                return this._ExtendProperties;
            }
            // Stores value.Clone(this) rather than value, so the held object is whatever Clone
            // returns for this item. A null value throws here.
            set { this._ExtendProperties = value.Clone(this); }
        }

        private PSObject _target;

        public PSObject Target
        {
            get { return _target; }
            set { _target = value; }
        }

        private string _tempLateXML = string.Empty;

        public string TempLateXml
        {
            get { return _tempLateXML; }
            set { _tempLateXML = value; }
        }

        private List<PSUploadItem> _subFolders = new List<PSUploadItem>();

        public List<PSUploadItem> Folders
        {
            get { return _subFolders; }
        }

        private List<PSUploadItem> _subFiles = new List<PSUploadItem>();
        public List<PSUploadItem> Files
        {
            get { return _subFiles; }
        }

        /// <summary>
        /// Makes the hidden top-level container: IsRoot is true and no text or columns are filled,
        /// so BindListView adds no '..' entry when this item is the one being shown.
        /// </summary>
        public PSUploadItem() 
        { 
            _isRoot = true; 
        }

        public PSUploadItem(string fileame, string path,
            bool isfile, long length, DateTime modifytime)
        {
            _fileName = fileame;
            _path = path;
            _isFile = isfile;
            _length = length;
            _modifyTime = modifytime;

            // The columns in order are the name as item text, the modified time, the size (blank
            // for folders) and the type (the file type, or the folder label). FileSize formats the
            // raw length.
            this.Text = _fileName;
            this.ImageIndex = ImageHelper.GetIconIndex(path);
            this.SubItems.Add(_modifyTime.ToString());
            this.SubItems.Add(isfile ? FormatHelper.FileSize(_length) : "");
            this.SubItems.Add(isfile ? ImageHelper.GetFileType(path) : 
                DormeMex.ClientLibrary.Resources.StringInformationRes.Folder);
        }

        /// <summary>
        /// Reads the folder at _path from disk and appends child items, all subfolders before all
        /// files, each with this item as ParentFolder. Files do nothing here. The lists are
        /// appended to and not cleared, so each call adds its children again. With isRecursion true
        /// every subfolder is filled the same way down the tree; with false the subfolders stay
        /// empty.
        /// </summary>
        public void InitSubItems(bool isRecursion)
        {
            if (!_isFile)
            {
                System.IO.DirectoryInfo parentFolder = new System.IO.DirectoryInfo(_path);

                System.IO.DirectoryInfo[] folders = parentFolder.GetDirectories();

                PSUploadItem subFolder;

                foreach (System.IO.DirectoryInfo item in folders)
                {
                    subFolder = GetItem(item.FullName, this);

                    if (isRecursion)
                    {
                        // Lets the message loop run between folders so that a deep recursive scan
                        // keeps the window responsive.
                        System.Windows.Forms.Application.DoEvents();
                        subFolder.InitSubItems(true);
                    }

                    _subFolders.Add(subFolder);
                }

                System.IO.FileInfo[] files = parentFolder.GetFiles();

                foreach (System.IO.FileInfo item in files)
                {
                    _subFiles.Add(GetItem(item.FullName, this));
                }
            }
        }

        public List<PSUploadItem> SubItemList
        {
            get
            {
                // Builds a new list on every read, folders first and then files, so changing the
                // returned list does not change Folders or Files.
                List<PSUploadItem> subItems = new List<PSUploadItem>();
                subItems.AddRange(this.Folders);
                subItems.AddRange(this.Files);
                return subItems;
            }
        }

        /// <summary>
        /// The public way to wrap a path: the private overload decides between file and folder, and
        /// this one links the result to its owner. A path that is neither a file nor a folder makes
        /// the private overload return null, so setting the owner throws here.
        /// </summary>
        public static PSUploadItem GetItem(string path, PSUploadItem onwer)
        {
            PSUploadItem item = GetItem(path);
            item._parentFolder = onwer;
            return item;
        }

        private static PSUploadItem GetItem(string path)
        {
            // A path is checked as a file first and then as a folder. Folders get length 0 and a
            // blank size column; files also get their extension.
            if (System.IO.File.Exists(path))
            {
                System.IO.FileInfo file = new System.IO.FileInfo(path);
                PSUploadItem uploadItem = new PSUploadItem(file.Name, file.FullName, true, file.Length, file.LastWriteTime);
                uploadItem._extension = file.Extension;

                return uploadItem;
            }
            else if (System.IO.Directory.Exists(path))
            {
                System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(path);
                return new PSUploadItem(folder.Name, folder.FullName, false, 0, folder.LastWriteTime);
            }

            return null;
        }

        /// <summary>
        /// 用递归的方法得到指定目录下的所有文件目录实体
        /// </summary>
        /// <param name="onwer"></param>
        /// <param name="isRecursion"></param>
        /// <returns></returns>
        public static List<PSUploadItem> GetFileAndFolderEntityList(PSUploadItem onwer, bool isRecursion)
        {
            // Flattens the loaded tree under onwer: first its own folders and files, then, when
            // isRecursion is true, each subfolder's result appended in folder order. For a folder
            // A holding a1 beside a file f, the list is A, f, a1. Only children already read by
            // InitSubItems appear, because nothing is read from disk here.
            List<PSUploadItem> list = new List<PSUploadItem>(onwer.SubItemList);

            if (isRecursion)
            {
                foreach (PSUploadItem item in onwer.SubItemList)
                {
                    if (!item._isFile)
                        list.AddRange(GetFileAndFolderEntityList(item, isRecursion));
                }
            }
            return list;
        }

        public static PSUploadItem Root;

        public static void InitRoot(List<string> files)
        {
            // Replaces any earlier Root, so items from a previous call are dropped. A null list
            // leaves an empty Root.
            Root = new PSUploadItem();

            if (files != null)
            {
                PSUploadItem item;

                foreach (string file in files)
                {
                    try
                    {
                        // GetItem throws for a path that is neither a file nor a folder, and so
                        // does reading a folder that denies access. The catch below leaves out
                        // only that path, and the loop goes on with the next.
                        item = GetItem(file, Root);

                        // Only folders are expanded, using the shared IsRecursion flag. Each given
                        // path becomes a direct child of Root, whatever its real parent directory
                        // is.
                        if (!item._isFile)
                        {
                            item.InitSubItems(_isRecursion);
                            Root.Folders.Add(item);
                        }
                        else
                            Root.Files.Add(item);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }
            }
        }

        public static List<PSUploadItem> RootList;

        /// <summary>
        /// Shows the folder remembered in list.Tag, or Root the first time while Tag is still null.
        /// The two-argument overload stores the shown item back into Tag.
        /// </summary>
        public static void BindListView(System.Windows.Forms.ListView list)
        {
            if (list.Tag == null)
                BindListView(list, Root);
            else
                BindListView(list, (PSUploadItem)list.Tag);
        }

        /// <summary>
        /// Fills the list with one folder level and makes item the current folder. An item whose
        /// Text is '..' is the up-entry that was clicked: its name is restored and its own children
        /// are shown, or Root's children when it has no parent. Each non-root item gets its parent
        /// relabeled '..' and placed first. Tracing Root, A, B: showing B lists A as '..' and then
        /// B's children. Clicking that entry restores the text 'A', lists A's children and puts
        /// Root above it as '..'.
        /// </summary>
        public static void BindListView(System.Windows.Forms.ListView list, PSUploadItem item)
        {
            List<PSUploadItem> subItems = null;

            if (item.Text == "..")
            {
                item.Text = item._fileName;
                subItems = (item._parentFolder == null) ? Root.SubItemList : item.SubItemList;
            }
            else
                subItems = item.SubItemList;

            list.Items.Clear();

            if (!item._isRoot)
            {
                // The parent item itself is relabeled, so its real name comes back only when that
                // '..' entry is later bound as item.
                item._parentFolder.Text = "..";
                list.Items.Add(item._parentFolder);
            }

            for (int i = 0; i < subItems.Count; i++)
            {
                list.Items.Add(subItems[i]);
            }

            list.Tag = item;
        }

        /// <summary>
        /// Returns an empty string for every item instead of its name or path.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 表示一个文件夹的集合
    /// </summary>
    public class PSFolderCollection : IPSFolderCollection, System.Collections.IEnumerator, IEnumerable<PSFolder>, System.Collections.IEnumerable
    {
        protected  PSObject _parent;

        /// <summary>
        /// 用指定的文件夹创建对象引用。
        /// </summary>
        internal PSFolderCollection(PSObject parent)
        {
            // Expands the parent before taking its Children, so the collection sees the loaded
            // child nodes. _items holds whatever list Children returns, and that list may mix
            // folders with other node types.
            this._parent = parent;
            _parent.Expand();
            this._items = _parent.Children;
        }

        /// <summary>
        /// 添加一个文件夹
        /// </summary>
        /// <param name="name">新添加的项</param>
        internal virtual PSFolder Add(string name)
        {
            // A name ending in '.files', in any letter case, gets an underscore appended, so
            // 'Plans.files' is created as 'Plans.files_'.
            if (name.ToLower(CultureInfo.CurrentCulture).EndsWith(".files", StringComparison.OrdinalIgnoreCase))
                name += "_";

            WebServiceHelper helper = new WebServiceHelper(Parent.ProjectUrl);
            string result = string.Empty;

            // Under a folder, the new folder's path is the parent's RelatedUrl, then '/', then the
            // name. Under a project only the bare name is sent. For a parent of any other type no
            // request is made and result stays empty.
            if (this.Parent is PSFolder)
                result = helper.PSStorageHelper.CreateFolder(Parent.RelatedUrl + "/" + name);
            else if (this.Parent is PSProject)
                result = helper.PSStorageHelper.CreateFolder(name);

            // HandleResult runs first. Only after that check is result passed to the PSFolder
            // constructor and the new folder added to _items.
            WebServiceHelper.HandleResult(result);

            PSFolder folder = new PSFolder(result, this.Parent);
            _items.Add(folder);
            return folder;
        }

        /// <summary>
        /// Only value.Name is used. The server creates a new folder, and that new PSFolder is
        /// returned and added, not value.
        /// </summary>
        public PSFolder Add(PSFolder value)
        {
            return value = this.Add(value.Name);
        }

        public bool Contains(string name)
        {
            if (this.GetFolderByName(name) != null)
                return true;
            return false;
        }

        public int Count
        {
            get
            {
                // Counts only PSFolder nodes, so the items file, folder, file, folder give 2. The
                // list is walked again on every read.
                int count = 0;

                foreach (IPSNode item in this._items)
                {
                    if (item is PSFolder)
                        count++;
                }

                return count;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // MemberwiseClone gives a shallow copy that shares _items but has its own position.
            // Each foreach therefore gets a fresh cursor, and the collection's own position is
            // left alone.
            System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }

        public PSObject Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// 移除指定的文件夹
        /// </summary>
        /// <param name="value">指定的文件夹</param>
        public void Remove(PSFolder value)
        {
            // The lookup uses the list's IndexOf. A folder that is not in the list raises an
            // IndexOutOfRangeException with a message naming it. Recycle runs before the removal,
            // so if Recycle throws, the folder stays listed.
            int index = this._items.IndexOf(value);
            if (index < 0)
                throw new IndexOutOfRangeException(string.Format(CultureInfo.CurrentCulture, DormeMex.ClientLibrary.Resources.StringInformationRes.DirectoryNotExist, new object[] { value.ToString() }));

            value.Recycle();
            this._items.Remove(value);
        }

        public PSFolder this[string name]
        {
            get{return this.GetFolderByName(name);}
        }

        /// <summary>
        /// Searches Parent.Children rather than _items and matches folder names without regard to
        /// case, returning the first match or null. Contains and the string indexer both rely on
        /// this method.
        /// </summary>
        private PSFolder GetFolderByName(string name)
        {
            foreach (IPSNode item in this.Parent.Children)
            {
                if ((item is PSFolder) && item.Name.Equals(name,StringComparison.OrdinalIgnoreCase))
                    return (PSFolder)item;
            }
                
            return null;
        }

        /// <summary>
        /// 取得位于指定索引的文件夹
        /// </summary>
        /// <param name="index">指定索引</param>
        /// <returns>指定索引的文件夹或null</returns>
        public PSFolder this[int index]
        {
            get
            {
                // count holds the folder index of the last folder seen, starting at -1. For the
                // items file, folderA, file, folderB and index 1, count becomes 0 at folderA and 1
                // at folderB, which is returned. A negative index, or one past the last folder,
                // throws IndexOutOfRangeException.
                int count = -1;

                if (index < 0) throw new IndexOutOfRangeException();

                for (int i = 0; i < this._items.Count; i++)
                {
                    if (_items[i] is PSFolder)
                        count++;
                    if (count == index)
                        return (PSFolder)_items[i];
                }

                throw new IndexOutOfRangeException();
            }
        }
        
        /// <summary>
        /// The cursor used when this object, or a clone of it, acts as an enumerator; -1 means
        /// before the first element.
        /// </summary>
        private int position = -1;

        //IEnumerator and IEnumerable require these methods.



        // Declare the MoveNext method required by IEnumerator:
        public bool MoveNext()
        {
            // Moves past non-folder nodes and stops on the next PSFolder. For the items file,
            // folder it returns true once with position at 1, then returns false.
            while (position < _items.Count - 1)
            {
                position++;

                if (_items[position] is PSFolder)
                    return true;
            }

            return false;

        }

        // Declare the Reset method required by IEnumerator:
        public void Reset()
        {
            position = -1;
        }

        // Declare the Current property required by IEnumerator:
        public object Current
        {
            get
            {
                // Before the first MoveNext, or after the end of the list, the index is out of
                // range and that error is replaced with an InvalidCastException. A non-folder node
                // would give null through 'as'.
                try
                {
                    return (_items[position] as PSFolder);
                }
                catch
                {
                    throw new InvalidCastException();
                }
            }
        }

        #region IEnumerable<PSFolder> 成员

        private List<IPSNode> _items;

        System.Collections.Generic.IEnumerator<PSFolder> System.Collections.Generic.IEnumerable<PSFolder>.GetEnumerator()
        {
            // Wraps a fresh clone from the non-generic GetEnumerator and casts each Current to
            // PSFolder, so both forms of enumeration skip non-folder nodes in the same way.
            return new PSFolderCollectionEnumerator(this.GetEnumerator());
        }

        private class PSFolderCollectionEnumerator : System.Collections.Generic.IEnumerator<PSFolder>
        {
            private System.Collections.IEnumerator _enumerator;

            public PSFolderCollectionEnumerator(System.Collections.IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }
            public PSFolder Current
            {
                get
                {
                    return (PSFolder)this._enumerator.Current;
                }
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            object System.Collections.IEnumerator.Current
            {
                get 
                { 
                    return this._enumerator.Current; 
                }
            }

            public bool MoveNext()
            {
                return this._enumerator.MoveNext();
            }

            public void Reset()
            {
                this._enumerator.Reset();
            }
        }
        #endregion
    }

    /// <summary>
    /// 空的文件夹集合。
    /// </summary>
    public class EmptyPSFolderCollection : PSFolderCollection
    {
        /// <summary>
        /// The base constructor still expands owner and takes its children, so Count, lookup and
        /// Remove all work; only adding is blocked.
        /// </summary>
        public EmptyPSFolderCollection(PSObject owner) : base(owner) { }

        /// <summary>
        /// Both Add overloads end up here, since Add(PSFolder) calls this virtual method, so any
        /// add throws InvalidOperationException.
        /// </summary>
        internal override PSFolder Add(string name)
        {
            throw new System.InvalidOperationException(
                DormeMex.ClientLibrary.Resources.StringInformationRes.NonFolderContainerCanNotAddSubfolders);
        }
    }

    /// <summary>
    /// 任务。
    /// </summary>
    public class PSTask : PSNode
    {
        private TaskFilter _filter;
        private PSTaskItemCollection _taskItems;

        #region 构造函数

        public PSTask(PSSite site)
        {
            Site = site;
        }

        #endregion
        #region 初始化

        //PSStorage 调用
        internal PSTask(PSSite site, IPSNode parent, XmlNode node)
        {
            Site = site;
            _parent = parent;
            // The node must carry a name attribute. Without it the indexer returns null and
            // reading Value throws.
            _name = node.Attributes["name"].Value;
        }

        #endregion
        #region PSTask 属性

        public override PSNodeType NodeType
        {
            get
            {
                return PSNodeType.Task;
            }
        }

        #endregion
        #region PSTask 成员

        public TaskFilter Filter
        {
            get
            {
                // Created on the first read, so Serialize always has a filter to work on.
                // Assigning null makes the next read create a fresh default filter.
                if (_filter == null)
                    _filter = new TaskFilter();
                return _filter;
            }
            set
            {
                _filter = value;
            }
        }
        public PSTaskItemCollection MyTaskItems
        {
            get
            {
                // Asks the site again on every read with the current filter. The field is
                // overwritten each time and is never returned on its own.
                _taskItems = this.GetTaskItems();
                return _taskItems;
            }
        }
        public string MyTaskData
        {
            get
            {
                // Like MyTaskItems, this calls the site on every read, but it returns the raw
                // string data for the same serialized filter.
                return this.GetMyTaskItemListData();
            }
        }

        private string GetMyTaskItemListData()
        {
            return Site.GetMyTaskItemListData(this.Filter.Serialize());
        }

        private PSTaskItemCollection GetTaskItems()
        {
            return Site.GetMyTaskItemList(this.Filter.Serialize());
        }

        #endregion
    }
}

namespace DormeMex.ClientLibrary.Property
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms.Design;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using System.ComponentModel.Design;

    /// <summary>
    /// PSPropertyCategories 集合编辑器。
    /// </summary>
    internal class PSCategoryCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// 重写 CreateCollectionForm。
        /// </summary>
        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            CollectionForm form = base.CreateCollectionForm();
            // Keeps the base form and changes only its caption to the category editor title.
            form.Text = DormeMex.ClientLibrary.Resources.StringInformationRes.PropertyCategoryCollectionEditor;
            return form;
        }

        /// <summary>
        /// 创建 PSCategoryCollectionEditor 新实例。
        /// </summary>
        public PSCategoryCollectionEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// 如果多个对象被选中时时候可编辑。
        /// </summary>
        protected override bool CanSelectMultipleInstances()
        {
            return true;
        }

        /// <summary>
        /// 创建类别集合类型。
        /// </summary>
        protected override Type CreateCollectionItemType()
        {
            return typeof(PSPropertyCategory);
        }

        /// <summary>
        /// 指定类别类型。
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(PSPropertyCategory) };
        }

        /// <summary>
        /// 决定在集合中是否可以移除分类。
        /// </summary>
        protected override bool CanRemoveInstance(object value)
        {
            // Read-only categories can never be removed; all others follow the base rule. The cast
            // expects each item to be a PSPropertyCategory, which matches the item type declared
            // below.
            if (((PSPropertyCategory)value).ISReadOnly)
                return false;
            else
                return base.CanRemoveInstance(value);
        }
    }

    /// <summary>
    /// PSPropertyBase 集合编辑器。
    /// </summary>
    internal class PSPropertyCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// 创建 PSPropertyCollectionEditor 新实例。
        /// </summary>
        /// <param name="type"></param>
        public PSPropertyCollectionEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// 多个对象是否能够被选中，并编辑。
        /// </summary>
        protected override bool CanSelectMultipleInstances()
        {
            // Only one property is selected and edited at a time.
            return false;
        }

        /// <summary>
        /// CanDesign 为 false 的不能被删除。
        /// </summary>
        protected override bool CanRemoveInstance(object value)
        {
            // Properties with CanDesign set to false cannot be removed in the editor; all others
            // fall back to the base rule.
            if (!((PSPropertyBase)value).CanDesign)
                return false;
            else
                return base.CanRemoveInstance(value);
        }

        /// <summary>
        /// 指定集合的数据类型。
        /// </summary>
        protected override Type CreateCollectionItemType()
        {
            return typeof(PSPropertyBase);
        }

        /// <summary>
        /// 指定能增加的集合元素类型。
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(PSPropertyBase) };
        }

        /// <summary>
        /// 重写 CreateCollectionForm。
        /// </summary>
        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            CollectionForm form = base.CreateCollectionForm();
            form.Text = DormeMex.ClientLibrary.Resources.StringInformationRes.PropertiesCollectionEditor;

            form.Closed += new EventHandler(_CollectionForm_Closed);
            return form;
        }

        void _CollectionForm_Closed(object sender, EventArgs e)
        {
           
        }
    }

    /// <summary>
    /// 多行文本编辑器。
    /// </summary>
    public class MultilineTextEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try
            {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
                    provider.GetService(typeof(IWindowsFormsEditorService));

                // Only string values are edited, and only when the host supplies an editor
                // service. Otherwise the value comes back unchanged.
                if (edSvc != null && value is System.String)
                {
                    TextBox text = new TextBox();
                    text.AcceptsReturn = true;
                    text.Multiline = true;
                    text.Height = 120;
                    text.BorderStyle = BorderStyle.None;
                    // Line endings are normalized to CRLF for the TextBox. Each '\r\n' is first
                    // reduced to '\n', and every '\n' is then widened, so 'a\nb\r\nc' becomes
                    // 'a\r\nb\r\nc' without doubling the CRLFs that were already there.
                    text.Text = ((System.String)value).Replace("\r\n", "\n").Replace("\n", "\r\n");
                    // DropDownControl returns only after the drop-down closes, so the TextBox
                    // holds the edited text when it is read below.
                    edSvc.DropDownControl(text);
                    return text.Text;
                }
            }
            catch (Exception ex)
            {
                return ex;
            }
            return value;
        }
    }

    /// <summary>
    /// PSPropertyAlias 集合编辑器。
    /// </summary>
    internal class PSPropertyAliasCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// 用于存储新类型元素的 CollectionForm 类。
        /// </summary>
        private CollectionForm form;

        /// <summary>
        /// 重写 CreateCollectionForm。
        /// </summary>
        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            // The form is kept in a field so that CreateInstance can use it as the owner of its
            // dialog. CreateInstance therefore relies on this method having run first.
            form = base.CreateCollectionForm();
            form.Text = DormeMex.ClientLibrary.Resources.StringInformationRes.AliasCollectionEditor;
            return form;
        }

        /// <summary>
        /// 创建 PSPropertyAliasCollectionEditor 新实例。
        /// </summary>
        public PSPropertyAliasCollectionEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// 如果多个对象被选中时时候可编辑。
        /// </summary>
        protected override bool CanSelectMultipleInstances()
        {
            return true;
        }

        /// <summary>
        /// 创建集合类型。
        /// </summary>
        protected override Type CreateCollectionItemType()
        {
            return typeof(PSPropertyAlias);
        }

        /// <summary>
        /// 指定元素类型。
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(PSPropertyAlias) };
        }

        /// <summary>
        /// 决定在集合中是否可以移除元素。
        /// </summary>
        protected override bool CanRemoveInstance(object value)
        {
            return base.CanRemoveInstance(value);
        }

        /// <summary>
        /// 在集合中创建元素实例。
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            Add_CollectionItem_PropertyGrid_Form m_Form = null;
            object item = base.CreateInstance(itemType);

            // Reads the public Aliases property of the object being edited, using reflection. If
            // that object has no such property, GetProperty returns null and this line throws.
            object aliases = this.Context.Instance.GetType().GetProperty("Aliases").GetValue(this.Context.Instance, null);

            m_Form = new Add_CollectionItem_PropertyGrid_Form(item, aliases);

            // The new item is returned only when the dialog closes with OK; any other result
            // returns null.
            if (m_Form.ShowDialog(form) == System.Windows.Forms.DialogResult.OK)
            {
                return m_Form.SelectedObject;
            }
            else
                return null;
        }

        /// <summary>
        /// 重写 GetObjectsFromInstance。
        /// </summary>
        protected override System.Collections.IList GetObjectsFromInstance(object instance)
        {
            // A null instance gives null instead of being passed to the base class.
            if (instance != null)
                return base.GetObjectsFromInstance(instance);
            else
                return null;
        }
    }
}
namespace DormeMex.ClientLibrary
{
    using System;
    using System.Xml;
    using DormeMex.Common;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// 流程的成员集合
    /// </summary>
    public class PSWorkflowMemberCollection : System.Collections.IEnumerator, IEnumerable<PSWorkflowMember>, System.Collections.IEnumerable
    {
        private PSSite _site;
        private PSWorkflowInstance _instance;

        /// <summary>
        /// Holds members in insertion order. The XML constructor skips duplicates by Id, but Add
        /// does not.
        /// </summary>
        private List<PSWorkflowMember> _items = new List<PSWorkflowMember>();

        //空集合
        public PSWorkflowMemberCollection()
        { }

        //工作流调用
        internal PSWorkflowMemberCollection(System.Xml.XmlNode node,
            PSWorkflowInstance instance, PSSite site)
        {
            _instance = instance;
            _site = site;

            GetAllowedMemberList(node, _site);
        }

        /// <summary>
        /// 获取指定位置的元素
        /// </summary>
        /// <param name="i">索引值</param>
        /// <returns></returns>
        public PSWorkflowMember GetAt(int i)
        {
            // An index at or past Count gives null. A negative index reaches the list and throws
            // ArgumentOutOfRangeException.
            if (i < this._items.Count)
            {
                return _items[i];
            }
            else
                return null;
        }


        private void GetAllowedMemberList(System.Xml.XmlNode node, PSSite site)
        {
            if (node == null) return;

            // Reads each direct 'member' child of node; a null node or no members leaves the
            // collection empty. Members are compared with Equals, which matches Id without case,
            // so a member with id 'A7' that comes after one with 'a7' is dropped.
            XmlNodeList members = node.SelectNodes("member");

            if (members == null || members.Count == 0) return;

            foreach (XmlNode item in members)
            {
                PSWorkflowMember member = GetMember(item, site);

                if (member != null && !_items.Contains(member))
                    _items.Add(member);
            }
        }


        /// <summary>
        /// 得到允许阅读的成员
        /// </summary>
        /// <param name="node">成员节点</param>
        /// <param name="site"></param>
        /// <returns></returns>
        private PSWorkflowMember GetMember(XmlNode node, PSSite site)
        {
            // The member node needs a 'type' child, or reading InnerText throws. The text 'user'
            // or 'group' picks the member class; any other text yields null, which the caller
            // skips.
            XmlNode typeNode = node.SelectSingleNode("type");
            PSWorkflowMember member = null;

            switch (typeNode.InnerText)
            {
                case "user":
                    member = new PSWorkflowUser(node, _instance, site);
                    break;
                case "group":
                    member = new PSWorkflowGroup(node, _instance, site);
                    break;
                default:
                    break;
            }

            return member;
        }

        /// <summary>
        /// 移除成员
        /// </summary>
        /// <param name="member"></param>
        public void Remove(PSWorkflowMember member)
        {
            // Contains and Remove both use Equals, so any member with the same Id, ignoring case,
            // removes the stored one.
            if (_items.Contains(member))
                _items.Remove(member);
        }


        /// <summary>
        /// 添加成员
        /// </summary>
        /// <param name="member"></param>
        public void Add(PSWorkflowMember member)
        {
            // Appends without a duplicate check, unlike members read from XML.
            _items.Add(member);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// 检查是否包含指定id的成员
        /// </summary>
        /// <param name="memberid"></param>
        /// <returns></returns>
        public bool Contains(string memberid)
        {
            // Compares Id with ==, which is ordinal and case-sensitive, unlike Equals, so 'A7'
            // does not match 'a7' here.
            foreach (PSWorkflowMember member in _items)
            {
                if (member.Id == memberid)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 检查是否分配了指定的组员工
        /// </summary>
        /// <param name="memberid"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool AssignedToMember(string memberid, PSWorkflowMemberType type)
        {
            // A direct member with the same Id counts for either type. For a user id, each group
            // member is also checked: the id is parsed as an integer and looked for among that
            // group's users, so user 7 inside a listed group gives true. A non-numeric id throws
            // FormatException once a group member is reached.
            foreach (PSWorkflowMember member in _items)
            {
                if (member.Id == memberid)
                    return true;

                PSWorkflowGroup memberGroup = member as PSWorkflowGroup;

                if (type == PSWorkflowMemberType.User)
                {
                    if (memberGroup != null && memberGroup.Group.Users.Contains(new PSUser(int.Parse(memberid, CultureInfo.CurrentCulture))))
                        return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Builds the group names and then the user names, each list headed by its resource
            // label and each name followed by ';'. A label with no names after it is dropped. One
            // group Design and one user U1 give the Group label, 'Design;', the User label and
            // 'U1;'. Users whose User is null add nothing.
            string result = string.Empty;

            string sbGroup = DormeMex.ClientLibrary.Resources.StringInformationRes.Group;
            string sbUser = DormeMex.ClientLibrary.Resources.StringInformationRes.User;
            foreach (PSWorkflowMember item in _items)
            {
                PSWorkflowUser user = item as PSWorkflowUser;
                PSWorkflowGroup group = item as PSWorkflowGroup;

                if (user != null && user.User != null)
                {
                    sbUser += user.User.Name + ";";
                }
                else if (group != null)
                {
                    sbGroup += group.Group.Name + ";";
                }
            }

            sbGroup = sbGroup == DormeMex.ClientLibrary.Resources.StringInformationRes.Group ? string.Empty : sbGroup;
            sbUser = sbUser == DormeMex.ClientLibrary.Resources.StringInformationRes.User ? string.Empty : sbUser;
            result = sbGroup + sbUser; 

            return result;
        }

        #region IEnumerable<PSWorkflowMember> 成员

        System.Collections.Generic.IEnumerator<PSWorkflowMember> System.Collections.Generic.IEnumerable<PSWorkflowMember>.GetEnumerator()
        {
            return new PSWorkflowMemberCollectionEnumerator(this.GetEnumerator());
        }

        private class PSWorkflowMemberCollectionEnumerator : System.Collections.Generic.IEnumerator<PSWorkflowMember>
        {
            private System.Collections.IEnumerator _enumerator;
            public PSWorkflowMemberCollectionEnumerator(System.Collections.IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }

            public PSWorkflowMember Current
            {
                get { return (PSWorkflowMember)_enumerator.Current; }
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this._enumerator.Current; }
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
        #endregion
        private int _position = -1;

        public System.Collections.IEnumerator GetEnumerator()
        {
            System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)this.MemberwiseClone();
            // Reset puts the copy before the first item. The shallow copy shares _items, so
            // changing the collection during a loop changes what the copy sees.
            enumerator.Reset();
            return enumerator;
        }

        // Declare the MoveNext method required by IEnumerator:
        public bool MoveNext()
        {
            // The collection is its own enumerator; GetEnumerator gives each loop a copy with its
            // own _position.
            if (_position < _items.Count - 1)
            {
                _position++;
                return true;
            }
            else
                return false;
        }

        // Declare the Reset method required by IEnumerator:
        public void Reset()
        {
            _position = -1;
        }

        // Declare the Current property required by IEnumerator:
        public object Current
        {
            get
            {
                // Reading before the first MoveNext (position -1), or after the end, throws the
                // list's ArgumentOutOfRangeException.
                return _items[_position];
            }
        }

        public void Clear()
        {
            this._items.Clear();
        }
    }

    /// <summary>
    /// 工作流成员
    /// </summary>
    public abstract class PSWorkflowMember
    {
        private PSSite _site;
        private PSWorkflowInstance _instance;
        private XmlNode _node;
        protected string _id;
        protected string _name;

        /// <summary>
        /// 成员类型
        /// </summary>
        public abstract PSWorkflowMemberType MemberType { get; }

        protected PSSite Site
        {
            get { return _site; }
            set { _site = value; }
        }

        /// <summary>
        /// 成员所属的流程
        /// </summary>
        public PSWorkflowInstance Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }
        protected XmlNode Node
        {
            get { return _node; }
            set { _node = value; }
        }

        protected PSWorkflowMember() { }

        protected PSWorkflowMember(XmlNode node,
            PSWorkflowInstance instance, PSSite site)
        {
            _instance = instance;
            _site = site;
            Node = node;

            // The member node needs an 'id' child, or this line throws. The 'name' child is
            // optional, and Name stays null when it is missing.
            _id = Node.SelectSingleNode("id").InnerText;

            if (Node.SelectSingleNode("name") != null)
                _name = Node.SelectSingleNode("name").InnerText;
        }

        /// <summary>
        /// 成员Id
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// 成员名称
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// 确定两个成员是否相同
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two members are equal when their Ids match ignoring case, whatever their concrete
            // type, so a user and a group with the same Id compare equal. The collection's
            // Contains and Remove depend on this.
            string targetId = string.Empty;
            PSWorkflowMember target = obj as PSWorkflowMember;

            if (target == null)
            {
                return false;
            }
            else
                targetId = target.Id;

            return string.Compare(targetId, Id, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// GetHashCode 方法的默认实现。
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// 成员用户
    /// </summary>
    public class PSWorkflowUser : PSWorkflowMember
    {
        private PSUser _user;
        /// <summary>
        /// Starts as an empty collection, so members made by the other constructors have no mask
        /// groups rather than null.
        /// </summary>
        private PSWorkflowMemberCollection _maskGroups = new PSWorkflowMemberCollection(); //组掩码

        //工作流调用
        internal PSWorkflowUser(XmlNode node,
            PSWorkflowInstance instance, PSSite site)
            : base(node, instance, site)
        {
            // The base constructor has already read Id from the node, and GetUser needs it. Mask
            // groups are read from the same node afterward.
            _user = GetUser();
            _maskGroups = GetMaskGroups();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PSWorkflowUser() { }

        /// <summary>
        /// 从PSUser构造PSWorkflowUser
        /// </summary>
        /// <param name="user"></param>
        /// <param name="site"></param>
        public PSWorkflowUser(PSUser user, PSSite site)
        {
            initial(user, site);
        }

        /// <summary>
        /// Members built from a PSUser take their Id from user.Id and keep no XML node and no
        /// Instance. Their User and Id are set, but MaskGroups stays the empty default.
        /// </summary>
        private void initial(PSUser user, PSSite site)
        {
            _user = user;
            Site = site;
            _id = user.Id.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 用户
        /// </summary>
        public PSUser User
        {
            get { return _user; }
            set { _user = value; }
        }

        private PSUser GetUser()
        {
            PSUser user = null;

            // Looks the user up in the task's parent project when there is one, and otherwise in
            // the site's root project. Instance must not be null here.
            if (Instance.Task != null && Instance.Task.ParentProject != null)
            {
                user = Instance.Task.ParentProject.Users.GetById(this.Id);
            }
            else
                user = Instance.Site.RootProject.Users.GetById(this.Id);

            return user;
        }

        /// <summary>
        /// 掩码成员
        /// </summary>
        public PSWorkflowMemberCollection MaskGroups
        {
            get { return _maskGroups; }
            set { _maskGroups = value; }
        }

        private PSWorkflowMemberCollection GetMaskGroups()
        {
            PSWorkflowMemberCollection maskgroups = new PSWorkflowMemberCollection();
            // Each 'masks' child gives one entry. Empty text stands for the user itself; any other
            // text is taken as a group id and wrapped in a new PSWorkflowGroup. Masks with the ids
            // '' and '12' give this user followed by group 12.
            XmlNodeList maskNodeList = Node.SelectNodes("masks");

            if (maskNodeList == null || maskNodeList.Count == 0) return maskgroups;

            foreach (XmlNode node in maskNodeList)
            {
                string groupID = node.InnerText;

                PSWorkflowMember maskMember = null;
                if (string.IsNullOrEmpty(groupID))
                {
                    maskMember = this;
                }
                else
                    maskMember = this.GetMaskGroup(groupID);

                maskgroups.Add(maskMember);

            }

            return maskgroups;
        }

        private PSWorkflowGroup GetMaskGroup(string groupID)
        {
            return new PSWorkflowGroup(groupID, this.Instance, this.Site);
        }


        /// <summary>
        /// 成员类型
        /// </summary>
        public override PSWorkflowMemberType MemberType
        {
            get { return PSWorkflowMemberType.User; }
        }

        /// <summary>
        /// 以字符方式显示该对象
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the user name followed by its masks in parentheses. Group masks add their
            // group name and ';', and other masks add the Self label. With masks for self and a
            // group named Design, the result is the name, '(', the Self label, 'Design;' and ')'.
            // If no mask adds any text, the empty '()' is removed.
            string result = string.Empty;

            if (User != null)
                result += User.Name;

            if (this.MaskGroups != null && MaskGroups.Count > 0)
            {
                result += "(";
                foreach (PSWorkflowMember i in MaskGroups)
                {
                    PSWorkflowGroup maskGroup = i as PSWorkflowGroup;

                    if (maskGroup != null)
                    {
                        if (maskGroup.Group != null)
                            result += maskGroup.Group.Name + ";";
                    }

                    else
                        result += DormeMex.ClientLibrary.Resources.StringInformationRes.Self;
                }
                result += ")";
                result = result.Replace("()", "");
            }
            
            return result;
        }
    }
}
