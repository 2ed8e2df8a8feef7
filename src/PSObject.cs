/*
 * Builds project, folder and file nodes from the server's node xml and reloads them on demand.
 * Init copies the attributes into fields and, when the reply holds child elements, refills
 * Children with new PSProject, PSFolder or file nodes whose parent is this node. Expand loads from
 * the server once and Refresh loads every time; both go through Load, which asks the project's
 * storage service for the structure at RelatedUrl. Permission, extended properties and the typed
 * child collections are created on first access and are not serialized.
 */
using System;
using System.Globalization;
using System.Xml;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 项目、文件夹、文件的基类。
    /// 服务器用同一种节点 xml 描述它们（GetStructure、CreateProject、CreateFolder、UploadFile 等的回复）：
    /// &lt;PSProject|PSFolder|PSFile ID=".." Name=".." Url="绝对地址" ProjectUrl="所在项目的地址"
    ///   RelatedUrl="项目内的相对地址，如 DocLib/A/b.txt，项目为空" Author=".." CurrentUserPermission="PSPermissionType"&gt;
    ///   [&lt;Permission .../&gt;] [子节点 &lt;PSProject/&gt; &lt;PSFolder/&gt; &lt;PSFile/&gt;，只在展开的回复中]
    /// &lt;/...&gt;
    /// 项目的子节点是它的子项目和默认文档库里的文件夹、文件。
    /// </summary>
    [Serializable]
    public abstract class PSObject : PSNode
    {
        protected string _author;
        private string _url;
        private DateTime _modifiedTime;
        /// <summary>
        /// Non-serialized fields come back null after deserialization and are rebuilt where a
        /// getter does so; Permission stays null because its source node is gone too.
        /// </summary>
        [NonSerialized]
        private XmlNode _permissionNode;
        [NonSerialized]
        private PSPermission _permission;
        [NonSerialized]
        private PSObjectProperty _extendProperties;
        [NonSerialized]
        private PSFileCollection _files;
        [NonSerialized]
        private PSFolderCollection _subFolders;
        [NonSerialized]
        private PSProjectCollection _subProjects;

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        public string Url
        {
            // Falls back to ProjectUrl when the node xml had no Url attribute or an empty one.
            get { return string.IsNullOrEmpty(_url) ? _projectUrl : _url; }
        }

        public string Author
        {
            get { return _author; }
        }

        /// <summary>
        /// 服务器上最后修改的时间（节点 xml 的 Modified 属性，ISO 8601）。
        /// </summary>
        public DateTime ModifiedTime
        {
            get { return _modifiedTime; }
        }

        /// <summary>
        /// 对象的权限，取自服务器节点 xml 中的 Permission；本地修改保留到 Update。
        /// </summary>
        public PSPermission Permission
        {
            get
            {
                // Parsed from the stored node only once; Init resets it so that a reload rebuilds
                // it from the new xml.
                if (_permission == null && _permissionNode != null)
                    _permission = new PSPermission(_permissionNode);
                return _permission;
            }
        }

        public PSObjectProperty ExtendProperties
        {
            get
            {
                if (_extendProperties == null)
                    _extendProperties = new PSObjectProperty(this, CurrentUserPermission);
                return _extendProperties;
            }
            set
            {
                _extendProperties = value;
                // Properties given to this object (from a new project, an upload item) are saved for it.
                if (value != null && Site != null)
                    _extendProperties.Owner = new PropertyOwner(this);
            }
        }

        public PSFileCollection Files
        {
            get
            {
                // Subclasses decide the collection type; the same instance is returned on later
                // reads.
                if (_files == null)
                    _files = CreateFileCollection();
                return _files;
            }
        }

        public PSFolderCollection SubFolders
        {
            get
            {
                if (_subFolders == null)
                    _subFolders = CreateFolderCollection();
                return _subFolders;
            }
        }

        public PSProjectCollection SubProjects
        {
            get
            {
                if (_subProjects == null)
                    _subProjects = CreateProjectCollection();
                return _subProjects;
            }
        }

        protected abstract PSFileCollection CreateFileCollection();

        protected abstract PSFolderCollection CreateFolderCollection();

        protected abstract PSProjectCollection CreateProjectCollection();

        protected void Init(string strStructure, IPSNode parent)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strStructure);
            Init(doc.DocumentElement, parent);
        }

        protected virtual void Init(XmlNode node, IPSNode parent)
        {
            Parent = parent;
            // Missing attributes read as empty strings, while Author keeps its old value when the
            // attribute is absent.
            _id = GetAttribute(node, "ID");
            _name = GetAttribute(node, "Name");
            _url = GetAttribute(node, "Url");
            _projectUrl = GetAttribute(node, "ProjectUrl");
            _relatedUrl = GetAttribute(node, "RelatedUrl");
            if (node.Attributes["Author"] != null)
                _author = node.Attributes["Author"].Value;
            if (node.Attributes["Modified"] != null)
                _modifiedTime = DateTime.Parse(node.Attributes["Modified"].Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (node.Attributes["CurrentUserPermission"] != null)
                _currentUserPermission = (PSPermissionType)Enum.Parse(typeof(PSPermissionType), node.Attributes["CurrentUserPermission"].Value);
            _permissionNode = node.SelectSingleNode("Permission");
            _permission = null;

            XmlNodeList children = node.SelectNodes("PSProject|PSFolder|PSFile");
            // A reply without child elements leaves the current children alone unless this node
            // was already expanded, in which case the node has really become empty and the list is
            // cleared.
            if (children.Count == 0 && !_expanded)
                return;
            Children.Clear();
            foreach (XmlNode child in children)
            {
                switch (child.Name)
                {
                    case "PSProject":
                        Children.Add(new PSProject(child, this));
                        break;
                    case "PSFolder":
                        Children.Add(new PSFolder(child, this));
                        break;
                    default:
                        // Any other element, which the XPath above limits to PSFile, goes through
                        // PSFile.FactoryCreate.
                        Children.Add(PSFile.FactoryCreate(child, this));
                        break;
                }
            }
            // Having parsed children, the node counts as expanded, so a later Expand makes no
            // server call.
            _expanded = true;
        }

        private static string GetAttribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? string.Empty : attribute.Value;
        }

        /// <summary>
        /// 第一次展开时从服务器读取子节点。
        /// </summary>
        public override void Expand()
        {
            if (!_expanded)
                Load();
        }

        /// <summary>
        /// 重新读取本节点与子节点。
        /// </summary>
        public override void Refresh()
        {
            Load();
        }

        private void Load()
        {
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            // The reply is checked by HandleResult before it is parsed as node xml.
            string result = helper.PSStorageHelper.GetStructure(RelatedUrl);
            WebServiceHelper.HandleResult(result);
            // Set before Init so that an empty reply clears the old children instead of keeping
            // them.
            _expanded = true;
            // Reloading keeps the current parent and rereads this node's own attributes as well as
            // its children.
            Init(result, Parent);
        }

        public abstract void DownLoad(string localPath);

        public abstract void CopyTo(PSObject destNode, bool overWrite);

        public abstract void MoveTo(PSObject destNode, bool overWrite);
    }
}
