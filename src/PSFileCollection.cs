/*
 * Presents the PSFile children of a PSObject as an indexed, enumerable collection and puts local
 * files into that parent. The constructor expands the parent and keeps its child list. Count, the
 * int indexer, Remove and enumeration walk that list and skip any node that is not a PSFile, while
 * name lookup reads the parent's current Children. The public Add and InitUpload validate with
 * checkFile first. Add then either overwrites an existing file's content or uploads a new file
 * through the web service and appends it. Enumerators are shallow clones that share the list but
 * keep their own position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using FileTransferClientLib;
using System.Threading;
using DormeMex.Common;
using DormeMex.ClientLibrary;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// The collection is its own enumerator. GetEnumerator returns a copy with its own position, so
    /// two enumerations running at once do not disturb each other. Only PSFile nodes of the parent's children
    /// are visible; other node types are skipped.
    /// </summary>
    public class PSFileCollection : IPSFileCollection, System.Collections.IEnumerator, System.Collections.Generic.IEnumerable<PSFile>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Node whose children are exposed; it also supplies ProjectUrl, RelatedUrl and Site for
        /// uploads and error messages.
        /// </summary>
        PSObject _parent;
        /// <summary>
        /// Child list taken from the parent at construction; Count, the int indexer, Remove and
        /// enumeration read it, and new uploads are appended to it.
        /// </summary>
        System.Collections.Generic.List<IPSNode> _items;

        #region constructor
        internal PSFileCollection(PSObject parent)
        {
            _parent = parent;
            // Expand is called before Children is read, so the list kept is whatever the parent
            // holds after expanding.
            _parent.Expand();
            _items = _parent.Children;
        }
        #endregion

        #region add
        /// <summary>
        /// Overwrites or creates the file named name under Parent from the local file at path, and
        /// returns the collection's node for it; no validation happens here.
        /// </summary>
        internal PSFile Add(string name, string path)
        {

            PSFile file = null;
            // Only a child whose NodeType is File is reused; a node of another type with the same
            // name leads to a new upload.
            IPSNode node = Parent.GetChildByName(name);
            if (node != null && node.NodeType == PSNodeType.File)
            {
                file = (PSFile)node;
            }
            if (file == null)
            {
                WebServiceHelper ws = new WebServiceHelper(Parent.ProjectUrl);
                string remoteUrl = string.Empty;
                // Under a folder the server path is RelatedUrl plus "/" plus name, so "docs" and
                // "a.txt" give "docs/a.txt"; under a project it is the bare name; for any other
                // parent it stays empty.
                if (Parent is PSFolder)
                {
                    remoteUrl = Parent.RelatedUrl + "/" + name;
                }
                else if (Parent is PSProject)
                {
                    remoteUrl = name;
                }
                string result;
                using (ws)
                {
                    // The whole local file is loaded into memory and sent in one call, and the
                    // helper is disposed before the result is checked.
                    result = ws.PSStorageHelper.UploadFile(remoteUrl, StorageHelper.LoadContent(path));
                }
                // The service reply goes through HandleResult before it is used to build the
                // PSFile node.
                WebServiceHelper.HandleResult(result);
                file = PSFile.FactoryCreate(result, Parent);
            }
            else
            {
                // For an existing file the content is replaced in place and Refresh runs, and the
                // early return leaves _items untouched, so no duplicate node is added.
                byte[] content = StorageHelper.LoadContent(path);
                file.SaveBinary(content);
                file.Refresh();
                return file;
            }
            // Only newly created files are appended, keeping one node per uploaded name.
            _items.Add(file);
            return file;
        }


        #endregion

        #region IEnumerator 成员
        public IEnumerator GetEnumerator()
        {
            // MemberwiseClone is a shallow copy: the clone shares _parent and _items but has its
            // own position field, which Reset sets to -1 before the clone is returned.
            IEnumerator enumerator = (IEnumerator)this.MemberwiseClone();
            enumerator.Reset();
            return enumerator;
        }
        #region 异步同步操作

        /// <summary>
        /// 初始化上传File
        /// </summary>
        /// <param name="file">要上传的文件</param>
        /// <returns>上传实例</returns>
        public FileUpload InitUpload(PSFile file)
        {
            // Validation runs before any upload object is built, so a rejected file throws
            // PSException and nothing is created.
            checkFile(file);
            // The event starts unsignalled and is handed only to the FileUpload; this method keeps
            // no reference to it.
            ManualResetEvent finish = new ManualResetEvent(false);
            FileUpload upload = new FileUpload(new Uri(_parent.ProjectUrl + "/_vti_bin/FileUpload.ashx"), finish);
            upload.CompressMode = FileCompressMode.None;
            // Chunks are 512 * 1024 = 524,288 bytes, sent without compression.
            upload.ChunkSize = 512 * 1024;

            upload.File = new FileInfo(file.LocalPath);
            upload.Credentials = WebServiceHelper.DefaultCredentials;
            if (Parent is PSFolder)
            {
                // ServerFilePath is set after File is assigned, from upload.Name. Under a folder,
                // Path.Combine joins RelatedUrl and the name with the platform's directory
                // separator; a project parent gets the bare name, and any other parent leaves it
                // unset.
                upload.ServerFilePath = Path.Combine(_parent.RelatedUrl, upload.Name);
            }
            else if (Parent is PSProject)
            {
                upload.ServerFilePath = upload.Name;
            }
            // Nothing in this method starts the transfer; the caller receives the configured
            // instance.
            return upload;
        }
        #endregion

        /// <summary>
        /// 添加一个文件
        /// </summary>
        /// <param name="value">添加文件</param>
        /// <returns></returns>
        public virtual PSFile Add(PSFile value)
        {
            // Validation lives here, not in the internal Add(name, path), so callers of that
            // overload skip these checks.
            checkFile(value);
            PSFile file = Add(value.Name, value.LocalPath);
            if (file == null)
            {
                return null;
            }
            // The result is the collection's own node, either the overwritten existing file or the
            // new one, and may be a different object from the argument; reassigning value does not
            // change the caller's reference.
            value = file;
            return value;
        }
        /// <summary>
        /// 检测 FILE 是否符合上传要求
        /// check file is alow to upload
        /// </summary>
        /// <param name="file">file to upload 要上传的文件</param>
        private void checkFile(PSFile file)
        {
            // Checks run in the order size, extension, name characters, and the first failure
            // throws. CheckFileSize returns true when the size is acceptable, whereas
            // CheckFileExtension returns true when the type is banned.
            if (!file.CheckFileSize(file.LocalPath))
            {
                string message = string.Format(CultureInfo.CurrentCulture, StringInformationRes.FileContentIllegal,
                    _parent.Site.SiteConfig.AllowMaxFileSize);
                throw new PSException(PSExceptionType.LimitedFileUploadSize, message);
            }
            if (file.CheckFileExtension(file.LocalPath))
            {
                string message = string.Format(CultureInfo.CurrentCulture, StringInformationRes.FileTypeIsServerBanType, file.Name);
                throw new PSException(PSExceptionType.FileTypeIsServerBanType, message);
            }
            // Only the name without its extension is scanned, and any characters the helper
            // reports are quoted in the message together with the local path.
            string shouldRemoveChar = StorageHelper.GetInvalidChar(Path.GetFileNameWithoutExtension(file.Name), 256, false);
            if (!string.IsNullOrEmpty(shouldRemoveChar))
            {
                string message = string.Format(CultureInfo.CurrentCulture, StringInformationRes.FileNameContainIllegalChar, file.LocalPath, shouldRemoveChar);
                throw new PSException(PSExceptionType.IllegalCharInFileName, message);
            }
        }
        /// <summary>
        /// 指示文档库是否包含名称为指定名称的文档
        /// </summary>
        /// <param name="name">要查找的名称</param>
        /// <returns>如果容器包含带其名称指定的文档，则为 true；否则为 false。</returns>
        public bool Contains(string name)
        {
            // Uses the same case-insensitive, files-only search as the string indexer, so a folder
            // with that name does not count.
            if (GetFileByName(name) != null)
            {
                return true;
            }
            return false;
        }

        #region properties

        /// <summary>
        /// Recounted by a full scan on every call, and only PSFile nodes count; a list of two
        /// folders and three files gives 3.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (IPSNode item in _items)
                {
                    if (item is PSFile)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Assigning a new Parent changes what GetFileByName, Add and InitUpload use, but _items
        /// keeps the list taken at construction.
        /// </summary>
        public PSObject Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        #endregion

        #region remove
        /// <summary>
        /// 删除指定的元素
        /// </summary>
        /// <param name="value">要删除的文件</param>
        public virtual void Remove(PSFile value)
        {
            // A file not found in _items throws IndexOutOfRangeException carrying the file's
            // ToString text.
            int index = _items.IndexOf(value);
            if (index < 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, StringInformationRes.FileNotExist, value.ToString());
                throw new IndexOutOfRangeException(message);
            }
            // The server delete runs first; if Delete throws, the node stays in _items.
            value.Delete();
            _items.Remove(value);
        }
        #endregion

        #region index
        public PSFile this[int index]
        {
            get
            {
                // count starts at -1 and rises on each PSFile, and the file where it equals index
                // is returned. For [Folder, File A, Folder, File B] and index 1, count is 0 at A
                // and 1 at B, so B is returned; index 2 or a negative index throws
                // IndexOutOfRangeException.
                int count = -1;
                if (index < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                else
                {
                    for (int i = 0; i < _items.Count; i++)
                    {
                        if (_items[i] is PSFile)
                        {
                            count++;
                        }
                        if (count == index)
                        {
                            return _items[i] as PSFile;
                        }
                    }
                    throw new IndexOutOfRangeException();
                }
            }
        }
        public PSFile this[string name]
        {
            get
            {
                // Unlike the int indexer, a missing name yields null rather than an exception.
                return GetFileByName(name);
            }
        }
        #endregion

        /// <summary>
        /// Walks Parent.Children rather than _items and returns the first PSFile whose name matches
        /// with an ordinal, case-insensitive comparison, so "Report.DOC" finds "report.doc";
        /// returns null when none match.
        /// </summary>
        private PSFile GetFileByName(string name)
        {
            foreach (IPSNode node in Parent.Children)
            {
                PSFile file = node as PSFile;
                if (file != null)
                {
                    if (node.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return null;
        }


        #endregion

        #region IEnumerator 成员
        public object Current
        {
            get
            {
                try
                {
                    // Before the first MoveNext the position is -1, so the list access throws, and
                    // any such failure is reported as InvalidCastException.
                    return _items[position] as PSFile;
                }
                catch
                {
                    throw new InvalidCastException();
                }
            }

        }
        int position = -1;
        public bool MoveNext()
        {
            // Skips non-file nodes and stops on the next PSFile. For [Folder, File] from -1 it
            // skips index 0 and returns true at index 1; the next call finds position equal to
            // Count - 1 and returns false, as do all later calls, without moving.
            while (position < _items.Count - 1)
            {
                position++;
                if (_items[position] is PSFile)
                {
                    return true;
                }
            }
            return false;
        }

        public void Reset()
        {
            position = -1;
        }

        #endregion

        #region IEnumerable<PSFile> 成员
        /// <summary>
        /// Wraps a copy of the collection's enumerator, so Reset and MoveNext move its own position.
        /// </summary>
        class PSFileCollectionEnumerator : IEnumerator<PSFile>
        {
            /// <summary>
            /// The wrapped enumerator is a clone from GetEnumerator that holds the position; this
            /// wrapper only adds the PSFile-typed Current.
            /// </summary>
            private IEnumerator _enumerator;

            public PSFileCollectionEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }
            #region IEnumerator<PSFile> 成员

            public PSFile Current
            {
                // The cast holds because MoveNext stops only on PSFile nodes.
                get { return (PSFile)_enumerator.Current; }
            }

            #endregion

            #region IDisposable 成员

            public void Dispose()
            {
                // No resources are held; disposing neither resets nor releases the wrapped clone.
                GC.SuppressFinalize(this);
            }

            #endregion

            #region IEnumerator 成员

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

            #endregion
        }

        IEnumerator<PSFile> System.Collections.Generic.IEnumerable<PSFile>.GetEnumerator()
        {
            // Each generic enumeration wraps a fresh clone, so foreach over IEnumerable<PSFile>
            // gets typed items and an independent position.
            return new PSFileCollectionEnumerator(GetEnumerator());
        }
        #endregion
    }
    /// <summary>
    /// The public Add and Remove overrides always throw InvalidOperationException. The base
    /// constructor still expands the owner, and reading, indexing, enumeration, InitUpload and the
    /// internal Add(name, path) keep the base behaviour.
    /// </summary>
    public class EmptyPSFileCollection : PSFileCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyPSFileCollection"/> class.
        /// </summary>
        /// <param name="owner">The owner.<see cref="PSSite"/></param>
        public EmptyPSFileCollection(PSObject owner) : base(owner) { }
        /// <summary>
        /// 抛出异常
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>不返回</returns>
        public override PSFile Add(PSFile value)
        {
            throw new System.InvalidOperationException(StringInformationRes.NonFileContainersCanNotAddSubfolders);
        }

        /// <summary>
        /// 抛出异常
        /// </summary>
        /// <param name="value">值</param>
        public override void Remove(PSFile value)
        {
            throw new System.InvalidOperationException(StringInformationRes.NonFileContainersCanNotDeleteSubfile);
        }
    }
}
