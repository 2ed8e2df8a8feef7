/*
 * Represents a folder node in a server-side project tree. ExecuteCommand maps UI command strings
 * onto local file work or web-service calls, then fires Events so views can refresh, delete or
 * start a rename. Copy and Cut only record this folder in StorageHelper's shared source list and
 * operation type. A later Paste on the target folder does the real CopyTo or MoveTo for each
 * recorded source. Server calls go through a WebServiceHelper built from ProjectUrl, and each
 * result string passes WebServiceHelper.HandleResult before the local tree or sync settings
 * change.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using DormeMex.ClientLibrary.Property;
using DormeMex.ClientLibrary.Resources;
using DormeMex.Common;
using System.Windows.Forms;
using DormeMex.ClientLibrary.Sync;


namespace DormeMex.ClientLibrary
{
    [Serializable]
    public class PSFolder : PSObject
    {
        /// <summary>
        /// 操作
        /// </summary>
        #region 

        public override void ExecuteCommand(string cmd, object[] args)
        {
            // args is untyped and read by position. NewFolder and DownLoad take a string at index
            // 0, NewFile takes a file name then a local directory, Paste takes a bool cover flag,
            // EndRename takes the new name, and Move takes the destination node then the overwrite
            // flag. A wrong type throws InvalidCastException. SetLocalWorkaround and any other
            // unlisted command fall through and do nothing.
            switch (cmd)
            {
                case Command.NewFolder:
                    Expand();
                    this.SubFolders.Add((string)args[0]);
                    Events.FireRefreshed(this);
                    break;
                case Command.NewFile:
                    CreateNewFile((string)args[0], (string)args[1]);
                    Events.FireRefreshed(this);
                    break;
                case Command.Copy:
                    Copy();
                    break;
                case Command.Cut:
                    Cut();
                    break;
                case Command.Paste:
                    bool cover = (bool)args[0];
                    Paste(cover);
                    Events.FireRefreshed(this);
                    break;
                case Command.CopyURL:
                    CopyUrl();
                    break;
                case Command.Delete:
                    // The Delete command runs Recycle rather than Delete. The Deleted event fires
                    // only after Recycle returns, so an exception from the server call leaves it
                    // unfired.
                    Recycle();
                    Events.FireDeleted(this);
                    break;
                case Command.Refresh:
                    Refresh();
                    break;
                case Command.StartRename:
                    Events.FireStartRename(this);
                    break;
                case Command.EndRename:
                    // The new name is set locally first. Update then sends Id and Name to the
                    // server and rebuilds this object from the XML it returns.
                    this.Name = (string)args[0];
                    this.Update();
                    break;
                case Command.DownLoad:
                    DownLoad((string)args[0]);
                    break;
                case Command.ViewProperty:
                    Events.FireViewProperty(this);
                    break;
                case Command.Move:
                    bool overWrite = (bool)args[1];
                    MoveTo((PSObject)args[0], overWrite);
                    break;
            }
        }

        #endregion

        #region constructor
        public PSFolder()
        {
            _name=string.Empty;
            _id=string.Empty;
        }

        public PSFolder(string name)
        {
            _name = name;

        }

        /// <summary>
        /// 初始化PSFolder实例。
        /// </summary>
        /// <param name="xml">包含PSFolder对象结构的XML字符串</param>
        internal PSFolder(IPSNode parent, string xml)
        {
           
                // Name and ID are read from the root element before the raw XML string goes to
                // base.Init. If either attribute is missing, this throws NullReferenceException.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                XmlNode node = doc.DocumentElement;
                _name = node.Attributes["Name"].Value;
                _id = node.Attributes["ID"].Value;
                base.Init(xml, parent);
        }

        /// <summary>
        /// 初始化PSFolder实例。
        /// </summary>
        /// <param name="strStructure">包含PSFolder对象结构的XML字符串</param>
        internal PSFolder(string strStructure, IPSNode parent)
        {
            InitField(strStructure, parent);
        }

        /// <summary>
        /// Update also calls this to reload the instance from the folder XML returned by the rename
        /// call.
        /// </summary>
        private void InitField(string strStructure, IPSNode parent)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strStructure);
            Init(doc.DocumentElement, parent);
        }

        /// <summary>
        /// 初始化PSFolder实例。
        /// </summary>
        /// <param name="node">PSFolder对象XML</param>
        internal PSFolder(XmlNode node, IPSNode parent)
        {
            Init(node, parent);
        }

        protected override void Init(XmlNode node, IPSNode parent)
        {
            // Any root element not named exactly "PSFolder" (case-sensitive) is rejected before
            // the base class reads it.
            if (!node.Name.Equals("PSFolder"))
            {
                throw new ArgumentException(StringInformationRes.XmlDataSourceElementTypeIsNotCorrect);
            }
            base.Init(node, parent);
        }
        #endregion


        #region 过程方法
        /// <summary>
        /// 本地创建新文件
        /// </summary>
        /// <param name="fileName">名称</param>
        /// <param name="localPath">路径</param>
        /// <returns></returns>
        private IPSNode CreateNewFile(string fileName, string localPath)
        {
            // Path.Combine joins the two parts, so "a.txt" and C:\work give C:\work\a.txt. If
            // fileName is itself rooted, Path.Combine uses fileName alone.
            string path = Path.Combine(localPath, fileName);
            FileInfo fileInfo = new FileInfo(path);
            PSFile psFile=null;
            // A file that already exists on disk is registered as it is and not truncated. The
            // branch below first creates an empty file, then registers it the same way.
            if (fileInfo.Exists)
            {
                psFile = PSFile.FactoryCreate(fileName, path);
                psFile.Site = this.Site;//PSFile.FactoryCreate中Site丢失
                // The object returned by Files.Add replaces psFile, so the caller gets whatever
                // the collection returns, not necessarily the instance created above.
                psFile = Files.Add(psFile);

                Refresh();
                return psFile;
            }
            FileStream fs = null;
            try
            {
                // The file is known not to exist at this point, so Create makes it zero-length.
                // The stream is closed straight away, so no handle stays open.
                fs = fileInfo.Create();
            }
            finally
            {
                // If Create throws, fs is still null here, and the original error goes on.
                if (fs != null)
                    fs.Close();
            }
            psFile = PSFile.FactoryCreate(fileName, path);
            psFile.Site = this.Site;
            psFile = Files.Add(psFile);
            Refresh();
            return psFile;

        }

        /// <summary>
        /// Mirrors sourceNode recursively into toDirName. An existing directory is deleted with
        /// everything in it and then recreated, so local content there is lost. Children are split
        /// by NodeType, files are downloaded first, and then each subfolder recurses into a
        /// directory with its own name. For example, Docs holding a.txt and Sub/b.txt, downloaded
        /// to C:\out, gives C:\out\a.txt and C:\out\Sub\b.txt.
        /// </summary>
        private void Download(IPSNode sourceNode, string toDirName)
        {
            DirectoryInfo dirinfo = new DirectoryInfo(toDirName);
            if (dirinfo.Exists)
            {
                Directory.Delete(dirinfo.FullName, true);
            }
            dirinfo.Create();


            List<PSFile> lfiles = new List<PSFile>();
            List<IPSNode> lfolders = new List<IPSNode>();
            sourceNode.Expand();
            foreach (IPSNode child in sourceNode.Children)
            {
                switch (child.NodeType)
                {
                    case PSNodeType.Folder:
                        lfolders.Add(child);
                        break;
                    case PSNodeType.File:
                        lfiles.Add((PSFile)child);
                        break;
                    // Children that are neither folders nor files are skipped.
                    default:
                        break;
                }
            }

            if (lfiles.Count > 0)
            {
                foreach (PSFile f in lfiles)
                {
                    string path = Path.Combine(toDirName, f.Name) ;

                    FileInfo fileInfo = new FileInfo(path);
                    // The directory was just recreated empty, so a file can exist here only if an
                    // earlier child in this loop wrote the same name. That file is replaced.
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                    f.DownLoad(path);
                }
            }

            
            if (lfolders.Count > 0)
            {
                foreach (IPSNode child in lfolders)
                {
                    child.Expand();
                    string subdir = Path.Combine(toDirName, child.Name);
                    // The cast requires every Folder-typed child to be a PSFolder. Any other type
                    // throws InvalidCastException.
                    Download((PSFolder)child, subdir);
                }
            }
        }
        
        /// <summary>
        /// The Contains check adds this folder to the shared source list only once, however many
        /// times Copy or Cut is run on it.
        /// </summary>
        private void Copy()
        {
            StorageHelper.SetClipBoard(ClipBoardOpType.Copy);
            if (!StorageHelper.SourObjects.Contains(this))
            {
                StorageHelper.SourObjects.Add(this);
            }
        }

        private void Cut()
        {
            StorageHelper.SetClipBoard(ClipBoardOpType.Cut);
            if (!StorageHelper.SourObjects.Contains(this))
            {
                StorageHelper.SourObjects.Add(this);
            }
        }

        /// <summary>
        /// Walks the shared source list in order. A PSProject source, or a source already among
        /// this folder's children, ends the whole paste at that point: earlier items are already
        /// pasted and later ones are skipped. The clipboard clearing after a Cut happens only when
        /// the loop finishes without such an early return. After a Copy the list is kept, so it can
        /// be pasted again.
        /// </summary>
        private void Paste(bool cover)
        {
            List<PSObject> sourObjects = StorageHelper.SourObjects;//复制或剪切对象列表
            if (sourObjects != null)
            {
                for (int i = 0; i < sourObjects.Count; i++)
                {
                    if (sourObjects[i] is PSProject)
                    {
                        return;
                    }
                    if (Children.Contains(sourObjects[i]))
                    {
                        return;
                    }
                    if (StorageHelper.ClipOPType == ClipBoardOpType.Copy)
                    {
                        sourObjects[i].CopyTo(this, cover);
                    }
                    else if (StorageHelper.ClipOPType == ClipBoardOpType.Cut)
                    {
                        sourObjects[i].MoveTo(this, cover);
                    }
                }

                if (StorageHelper.ClipOPType == ClipBoardOpType.Cut)
                {
                    Clipboard.Clear();
                    StorageHelper.SourObjects.Clear();
                }
            }
        }

        /// <summary>
        /// 拷贝Url到剪切板
        /// </summary>
        private void CopyUrl()
        {
            // The system clipboard is emptied and then given Url. SetDataObject without the copy
            // flag does not keep the data after the application exits.
            Clipboard.Clear();
            IDataObject iData = new DataObject(Url);
            Clipboard.SetDataObject(iData);
        }

        /// <summary>
        /// Recycles the folder on the server. It then rebuilds the user's sync configuration from
        /// the current settings and removes any sync item matching this folder's project and
        /// related URL. Last, it removes the folder from its parent's children.
        /// </summary>
        public void Recycle()
        {
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            string strResult = helper.PSStorageHelper.RecyleFolder(RelatedUrl);
            WebServiceHelper.HandleResult(strResult);
            SyncModel.Instance.CurrentUserConfig = new SyncConfig(UserSetting.CurrentUserSetting);
            SyncConfigDetector detector = new SyncConfigDetector();
            SyncConfigItem item = detector.GetCorrespondingItemByServer(this.ProjectUrl, this.RelatedUrl);
            if (item != null )
            {
                SyncModel.Instance.CurrentUserConfig.RemoveItem(item);
            }
            this.Parent.Children.Remove(this);

        }

        /// <summary>
        /// Calls DeleteFolder on the server and removes the folder locally. Unlike Recycle, it
        /// leaves the sync configuration untouched, and MoveTo uses this path.
        /// </summary>
        public void Delete()
        {
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            string strResult = helper.PSStorageHelper.DeleteFolder(RelatedUrl);
            WebServiceHelper.HandleResult(strResult);
            this.Parent.Children.Remove(this);
            
        }

        public override void DownLoad(string localPath)
        {
            this.Download(this, localPath);
        }

        public override void CopyTo(PSObject destNode, bool overWrite)
        {
            // Path.Combine adds the platform separator unless ProjectUrl already ends with one. A
            // rooted RelatedUrl replaces ProjectUrl entirely.
            string newUrl = Path.Combine(destNode.ProjectUrl, destNode.RelatedUrl);
            this.CopyTo(newUrl, overWrite);
            destNode.Refresh();
            // The new copy is found by name after the destination refreshes. If no child has that
            // name, this is null and the next line throws. The copy's SyncConfig extended property
            // is then set empty and saved.
            PSObject currentObject = (PSObject)destNode.GetChildByName(this.Name);
            currentObject.ExtendProperties["SyncConfig"] = "";
            currentObject.ExtendProperties.Update();
        }

        /// <summary>
        /// A move is a copy followed by a delete. When the destination is this folder or lies below
        /// it, it stops after the copy and the source is not deleted.
        /// </summary>
        public override void MoveTo(PSObject destNode, bool overWrite)
        {
            CopyTo(destNode, overWrite);
            if (StorageHelper.FromIsToParent(this, destNode))
            {
                return;
            }
            // Delete runs only when the destination is outside this folder. The destination is
            // refreshed again before the Moved event, because removing the source changes the
            // server tree.
            Delete();
            destNode.Refresh();

            Events.FireMoved(this, destNode);
        }

        public void CopyTo(string newUrl, bool replace)
        {
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            // The replace flag is sent as text, "True" or "False".
            string strResult = helper.PSStorageHelper.CopyFolder(RelatedUrl, newUrl, replace.ToString());
            WebServiceHelper.HandleResult(strResult);
        }

        public void MoveTo(string newUrl, bool replace)
        {
            // Url is compared as an exact string, so only an identical URL skips the move.
            // Otherwise it copies and then deletes, with no refresh and no events.
            if (this.Url == newUrl)
            {
                return;
            }
            CopyTo(newUrl, replace);
            Delete();
        }

        public void Update()
        {
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            string strResult = helper.PSStorageHelper.RenameFolder(Id, Name);
            WebServiceHelper.HandleResult(strResult);
            // The rename result must be a PSFolder element, because InitField goes through Init's
            // name check.
            InitField(strResult, Parent);
            ExtendProperties = ExtendProperties;//初始化ExtendProperites.其对ExtendProperties内容无实质影响
            ExtendProperties.Update();
            Refresh();

        }
        #endregion

        protected override PSFileCollection CreateFileCollection()
        {
            return new PSFileCollection(this);
        }

        protected override PSFolderCollection CreateFolderCollection()
        {
            return new PSFolderCollection(this);
        }

        /// <summary>
        /// Folders hold files and subfolders, and their project collection is always the empty
        /// variant.
        /// </summary>
        protected override PSProjectCollection CreateProjectCollection()
        {
            return new EmptyPSProjectCollection(this);
        }
        public override PSNodeType NodeType
        {
            get { return PSNodeType.Folder; }
        }

        #region 元数据枚举类
        internal class Command
        {
            public const string NewFolder = "NewFolder";
            public const string NewFile = "NewFile";
            public const string Copy = "Copy";
            public const string Cut = "Cut";
            public const string Paste = "Paste";
            public const string CopyURL = "CopyURL";
            public const string Delete = "Delete";
            public const string Refresh = "Refresh";
            public const string StartRename = "StartRename";
            public const string EndRename = "EndRename";
            public const string SetLocalWorkaround = "SetLocalWorkaround";
            /// <summary>
            /// The value is "Download" while the field is named DownLoad. Switch matching is
            /// case-sensitive, so callers must pass exactly "Download".
            /// </summary>
            public const string DownLoad = "Download";
            public const string ViewProperty = "ViewProperty";

            public const string Move = "Move";
        }
        #endregion
    }

}
