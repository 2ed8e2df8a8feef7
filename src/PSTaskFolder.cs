/*
 * Represents a task folder (plan) node and its subfolders and task items. It is built from a
 * PSTaskFolder XML element or from a parent project as the root. Rename, delete and existence
 * checks go to the server through WebServiceHelper. Local state such as the related URL, the
 * parent's Children list and the events changes only after the server reports success.
 * ExecuteCommand maps UI command names onto these operations.
 */
using System;
using System.Xml;
using DormeMex.ClientLibrary.Resources;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 计划内部表示类
    /// </summary>
    public class PSTaskFolder : PSTaskObject
    {
        #region Field
        /// <summary>
        /// Both child collections are created lazily on first access and then reused.
        /// </summary>
        private PSTaskFolderCollection _subFolders = null;
        private PSTaskItemCollection _taskItems = null;
        #endregion

        #region Constructor
        /// <summary>
        /// The root folder of a project has an empty related URL, so its children's paths start
        /// from the project itself.
        /// </summary>
        internal PSTaskFolder(PSProject parentProject)
        {
            this._parentProject = parentProject;
            this._projectUrl = parentProject.ProjectUrl;
            this._relatedUrl = string.Empty;
        }

        internal PSTaskFolder(XmlNode node, IPSNode parent)
        {
            this.Init(node, parent);
        }

        public PSTaskFolder(string strStructure, IPSNode parent)
        {
            this.Init(strStructure, parent);
        }

        /// <summary>
        /// 使用Xml构造
        /// </summary>
        /// <param name="strStructure">内容</param>
        /// <param name="parent">父文件夹</param>
        protected override void Init(string strStructure, IPSNode parent)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(strStructure);
            this.Init(xdoc.DocumentElement, parent);
        }

        /// <summary>
        /// 使用Xml节点构造
        /// </summary>
        /// <param name="node">Xml节点</param>
        /// <param name="parent">父文件夹</param>
        protected override void Init(XmlNode node, IPSNode parent)
        {
            // Only an element named exactly PSTaskFolder is accepted. Base initialization runs
            // only after this check passes.
            if (node.Name != "PSTaskFolder")
            {
                throw new ArgumentException(StringInformationRes.XmlDataSourceElementTypeIsNotCorrect);
            }
            base.Init(node, parent);
        }
        #endregion

        #region Public Property
        /// <summary>
        /// 名称
        /// </summary>
        public new string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Setting the current name again returns early, so the length and duplicate checks
                // run only for a real change.
                if (this._name == value )
                    return;

                // A name of 51 characters or more throws OutOfLengthLimit. A name of exactly 50 is
                // allowed.
                if (value.Length > 50)
                {
                    throw new PSException(PSExceptionType.OutOfLengthLimit, StringInformationRes.ProjectNameLengthMustLimChar);
                }

                // The parent's SubFolders lookup by name is case-insensitive, so renaming to
                // "plan" fails when a sibling "Plan" exists. The setter changes only the local
                // name, and Update sends it to the server.
                if (this._parent != null  && ((PSTaskFolder)this._parent).SubFolders[value] != null)
                {
                    throw new PSException(PSExceptionType.SameNamePlanExist, StringInformationRes.SameNamePlanAlreadyExistsInParentPlan);
                }
                this._name = value;
            }
        }

        /// <summary>
        /// 是否是根任务文件夹
        /// </summary>
        public bool IsRoot
        {
            get
            {
                if (this.Parent == null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 子任务文件夹集合
        /// </summary>
        public PSTaskFolderCollection SubFolders
        {
            get
            {
                // The collection is built once and shares the node's Children list, so folders
                // added through it appear among the children.
                if (this._subFolders == null)
                {
                    this._subFolders = new PSTaskFolderCollection(this);
                }
                return this._subFolders;
            }
        }

        /// <summary>
        /// 任务集合
        /// </summary>
        public PSTaskItemCollection TaskItems
        {
            get
            {
                if (this._taskItems == null)
                {
                    this._taskItems = new PSTaskItemCollection(this);
                }
                return this._taskItems;
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 删除计划文件夹
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Delete()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            string result = helper.PSStorageHelper.DeleteTaskFolder(this.RelatedUrl);

            // bool.Parse accepts only "True" or "False" in any letter case. Any other reply text
            // throws FormatException.
            bool deleted = bool.Parse(result);
            if (deleted)
            {
                // The node leaves the parent's Children and the Deleted event fires only when the
                // server reports success.
                this.Parent.Children.Remove(this);
                this.Events.FireDeleted(this);
            }
            return deleted;
        }

        /// <summary>
        /// 判断文件夹是否存在
        /// </summary>
        public bool Exist
        {
            // Each read of this property makes a new server request.
            get
            {
                return this.CheckExist();
            }
        }

        private bool CheckExist()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ParentProject.ProjectUrl);
            string result = helper.PSStorageHelper.GetTaskFolder(this.RelatedUrl);
            WebServiceHelper.HandleResult(result);

            // The folder counts as present when the server returns any non-empty text that passes
            // HandleResult.
            if (!string.IsNullOrEmpty(result))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        public void Paste()
        {
            // If the clipboard holds nothing, pasting does nothing.
            if (StorageHelper.ClipBoard.OPType == ClipBoardOpType.Null)
                return;

            //复制
            if (StorageHelper.ClipBoard.OPType == ClipBoardOpType.Copy)
            {
                foreach (PSTaskItem task in StorageHelper.ClipBoard.Source)
                {
                    // Copy leaves the clipboard as it is, so the same items can be pasted again
                    // elsewhere.
                    task.CopyTo(this, true);
                }
            }

            //剪切
            if (StorageHelper.ClipBoard.OPType == ClipBoardOpType.Cut)
            {
                foreach (PSTaskItem task in StorageHelper.ClipBoard.Source)
                {
                    task.MoveTo(this, true);
                }
                // Cut clears the clipboard after moving, so a second paste does nothing.
                StorageHelper.ClipBoard.Clear();
            }
        }

        /// <summary>
        /// 更新计划文件夹
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Update()
        {
            WebServiceHelper helper = new WebServiceHelper(this.ProjectUrl);
            // The server finds the folder by its old RelatedUrl and receives the new Name that the
            // setter already holds.
            string result = helper.PSStorageHelper.UpdateTaskFolderName(RelatedUrl, Name);

            bool updated = bool.Parse(result);
            if (updated)
            {
                // The path is rebuilt from the parent. For example, parent "Plans" and name "Q3"
                // give "Plans/Q3".
                this._relatedUrl = this._parent.RelatedUrl + "/" + this.Name;

                // 递归刷新子文件夹路径
                RefreshChildrenUrl(this);
                this.Events.FireRefreshed(this);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 递归刷新文件夹中的子文件和文件夹的路径
        /// </summary>
        /// <param name="folder">要刷新的文件夹</param>
        private void RefreshChildrenUrl(PSTaskFolder folder)
        {
            // A folder with no loaded children ends the recursion.
            if (folder == null || folder.Children == null || folder.Children.Count == 0)
            {
                return;
            }

            foreach (IPSNode child in folder.Children)
            {
                if (child is PSTaskFolder)
                {
                    PSTaskFolder childTaskFolder = (PSTaskFolder)child;
                    // Each child's path is its folder's new path plus its own name. For example,
                    // after renaming to "B" under "A", child "x" becomes "A/B/x". Subfolders
                    // recurse so that deeper paths follow too.
                    childTaskFolder._relatedUrl = folder.RelatedUrl + "/" + child.Name;
                    RefreshChildrenUrl(childTaskFolder);
                }
                else
                    ((PSNode)child)._relatedUrl = folder.RelatedUrl + "/" + child.Name;
            }
        }
        #endregion

        #region Override
        /// <summary>
        /// 节点类型
        /// </summary>
        public override PSNodeType NodeType
        {
            get { return PSNodeType.TaskFolder; }
        }

        /// <summary>
        /// 刷新文件夹
        /// </summary>
        public override void Refresh()
        {
            // Children are reloaded first, so Refreshed handlers see the new list.
            this.InitChildren();
            this.Events.FireRefreshed(this);
        }

        public override void ExecuteCommand(string cmd, object[] args)
        {
            switch (cmd)
            {
                case "NewTaskFolder":
                    // args[0] must be the new folder name. A duplicate name throws from
                    // SubFolders.Add.
                    string name = (string)args[0];
                    this.SubFolders.Add(name);
                    break;
                case "NewTaskItem":
                    // args[0] supplies the item's values and args[1] the workflow template. Only
                    // the listed properties are copied into the new item.
                    PSTaskItem ti = (PSTaskItem)args[0];
                    PSWorkflowTemplate template = (PSWorkflowTemplate)args[1];
                    this.TaskItems.Add(
                        ti.Name,
                        0,
                        (int)ti.State,
                        (float)ti.Persent,
                        (int)ti.Priority,
                        ti.StartTime,
                        ti.EndTime,
                        ti.Description,
                        ti.AssignedUsers,
                        template);
                    break;
                case "DeleteTaskFolder":
                    this.Delete();
                    break;
                case "StartRenameTaskFolder":
                    this.Events.FireStartRename(this);
                    break;
                case "EndRenameTaskFolder":
                    // Name is set before Update so that the duplicate and length checks run before
                    // any server call. If the server keeps the old name, the old name is restored.
                    string oldName = this.Name;
                    this.Name = (string)args[0];
                    if (!this.Update())
                    {
                        this._name = oldName;
                    }
                    break;
                case "PasteTaskItem":
                    this.Paste();
                    break;
                // Unknown command names are ignored.
                default:
                    break;
            }
        }
        #endregion
    }
}
