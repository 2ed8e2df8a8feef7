/*
 * Base for the nodes of a project's task tree, which rebuild themselves from the XML task
 * structure that the project's web service returns. Refresh and Expand both reload the whole
 * structure and pick out this node's folder element. From that element they reset the parent,
 * identity, paths and child folders and items.
 */
using System.Xml;

namespace DormeMex.ClientLibrary
{
    public abstract class PSTaskObject : PSNode
    {
        private string _parentId;

        protected PSProject _parentProject;

        protected string ParentId
        {
            get { return _parentId; }
            set
            {
                _parentId = value;
            }
        }

        public override PSSite Site
        {
            get
            {
                // A node without its own site uses its project's site, so it needs at least one of
                // the two.
                if (this._site == null)
                    return ParentProject.Site;
                return this._site;
            }
        }

        public override PSProject ParentProject
        {
            get { return _parentProject; }
        }


        public override void Refresh()
        {
            Expand();
        }

        public override void Expand()
        {
            InitChildren();
        }

        public void InitChildren()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            string returnstr = helper.PSStorageHelper.GetTaskStructure(true);
            WebServiceHelper.HandleResult(returnstr);
            // The reply is the project's whole tree: a loaded sub-folder reads its own node of it.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(returnstr);
            // A node with no ID, or whose ID is not found, falls back to the root element and
            // takes the root's ID and name.
            XmlNode node = this._id == null ? null : xmlDoc.SelectSingleNode("//PSTaskFolder[@ID='" + this._id + "']");
            this.Init(node ?? xmlDoc.DocumentElement, this.Parent);
        }

        protected virtual void Init(string strStructure, IPSNode parent)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strStructure);
            XmlNode strucNode = xmlDoc.DocumentElement;
            this.Init(strucNode, parent);
        }

        protected virtual void Init(XmlNode node, IPSNode parent)
        {
            Parent = parent;
            if (parent != null)
                _parentProject = parent.ParentProject;
            this._id = node.Attributes["ID"].Value;
            this._name = node.Attributes["Name"].Value;
            this._projectUrl = ParentProject.ProjectUrl;
            // The related path joins names with slashes: a folder Drawings under a parent with
            // path Tasks/Phase1 gets Tasks/Phase1/Drawings.
            if (parent == null)
                this._relatedUrl = this._name;
            else
                this._relatedUrl = parent.RelatedUrl + "/" + this._name;

            #region init Child Nodes

            // The old children are dropped and new ones are created from the direct child elements
            // only, folders first and then items, each with this node as its parent.
            Children.Clear();
            foreach (XmlNode folderNode in node.SelectNodes("./PSTaskFolder"))
            {
                PSTaskFolder subFolder = new PSTaskFolder(folderNode, this);
                this.Children.Add(subFolder);
            }
            foreach (XmlNode fileNode in node.SelectNodes("./PSTaskItem"))
            {
                PSTaskItem subFile = new PSTaskItem(fileNode, this);
                this.Children.Add(subFile);
            }
            #endregion
        }
    }
}
