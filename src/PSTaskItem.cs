using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// <para>The PSTaskItem class represents a task item on DormeMex server. </para>
    /// <para>A PSTaskItem object is able to be assigned to some users or groups</para>
    /// </summary>
    public class PSTaskItem : PSTaskObject
    {
        /// <summary>
        /// Binds with the State Property, equals to state of the task item
        /// </summary>
        private PSTaskState _state;
        /// <summary>
        /// Binds with the Persent Property, equals to the percentile of completion of the task item
        /// </summary>
        private int _percent;
        /// <summary>
        /// Binds with the Priority Property, equals to the priority of the PSTaskItem object
        /// </summary>
        private PSTaskPriority _priority;

        /// <summary>
        /// Users or groups assigned to the task; replaced wholesale whenever the item is re-read
        /// from XML, so references held elsewhere go stale after Init.
        /// </summary>
        private List<IPSMember> _assignedUsers = new List<IPSMember>();
        /// <summary>
        /// Binds with the StartTime Property, equals to the starttime of the task item
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Binds with the EndTime Property, equals to the endtime of the task item
        /// </summary>
        private DateTime _endTime;
        /// <summary>
        /// Binds with the Description Property, equals to the description of the task item
        /// </summary>
        private string _description;

        /// <summary>
        /// Cached workflow instance template; null means not yet fetched, so the InstanceTemplate
        /// getter asks the server again.
        /// </summary>
        private PSWorkflowInstanceTemplate _instanceTemplate;

        #region Constructors

        /// <summary>
        /// This constructor will create an new instance of PSTaskItem.
        /// </summary>
        public PSTaskItem()
            : base()
        {
        }

        /// <summary>
        /// Create a new instance of PSTaskItem within the specificed xmlnode and parent
        /// </summary>
        /// <param name="node">XmlNode that contains the Related XML of the PSTaskItem</param>
        /// <param name="parent">The parent object of PSTaskItem</param>
        public PSTaskItem(XmlNode node, IPSNode parent)
            : base()
        {
            // Init ignores any node not named PSTaskItem, leaving the object with default field
            // values.
            Init(node, parent);
        }

        /// <summary>
        /// Create new instance of PSTaskItem within the specified xmlnode and site
        /// </summary>
        /// <param name="node">XmlNode that contains the Related XML of the PSTaskItem</param>
        /// <param name="site">The site belongs to</param>
        public PSTaskItem(XmlNode node, PSSite site)
            : base()
        {
            // This path reads a task from a site-wide listing: the project is resolved from the
            // site, and the parent folder is found by searching its task tree by the ParentID
            // attribute.
            _site = site;
            _projectUrl = site.Domain + "/" + node.Attributes["ProjectUrl"].Value;
            // Null when the site has no project at that URL, in which case GetMembers fails on
            // groups and GetParentObject returns null.
            _parentProject = Site.GetObject(_projectUrl) as PSProject;
            _id = node.Attributes["ID"].Value;
            _name = node.Attributes["Name"].Value;
            _state = (PSTaskState)Enum.Parse(typeof(PSTaskState), node.Attributes["State"].Value);
            // Numbers and dates are parsed with the current culture, so the server must write them
            // in the same culture the client runs under.
            _percent = int.Parse(node.Attributes["Percent"].Value, CultureInfo.CurrentCulture);
            _priority = (PSTaskPriority)Enum.Parse(typeof(PSTaskPriority), node.Attributes["Priority"].Value);
            _startTime = DateTime.Parse(node.Attributes["StartTime"].Value, CultureInfo.CurrentCulture);
            _endTime = DateTime.Parse(node.Attributes["EndTime"].Value, CultureInfo.CurrentCulture);
            _description = node.Attributes["Description"].Value;
            // Must run after _parentProject is set, because group members are looked up in that
            // project.
            _assignedUsers = GetMembers(node.SelectSingleNode("PSObjectMembers"));
            // Needs ParentID in the node and can return null when no folder in the project matches
            // it.
            _parent = GetParentObject(node);
            _relatedUrl = _parent == null ? _name : _parent.RelatedUrl + "/" + _name;
        }

        /// <summary>
        /// Create a new instance of PSTaskItem within the specificed parent and specified xml structure
        /// </summary>
        /// <param name="strStructure">xml structure that contains the related xml of the PSTaskItem</param>
        /// <param name="parent">The parent object of PSTaskItem</param>
        public PSTaskItem(string strStructure, IPSNode parent)
            : base()
        {
            Init(strStructure, parent);
        }

        /// <summary>
        /// Parses a full XML document string, such as a server reply, and reads its root element as
        /// the task.
        /// </summary>
        protected override void Init(string strStructure, IPSNode parent)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strStructure);
            // A root element with another name is silently ignored by the node overload.
            Init(xmlDoc.DocumentElement, parent);
        }

        /// <summary>
        /// Fills this item from a PSTaskItem element; every listed attribute must be present, or a
        /// null reference is thrown.
        /// </summary>
        protected override  void Init(XmlNode node, IPSNode parent)
        {
            if (node.Name != "PSTaskItem")
            {
                return;
            }

            base.Init(node, parent);

            // The project URL and ParentId come from the parent object, not from the XML, so a
            // null parent leaves the previous values in place.
            if (parent != null) 
            {
                if (parent.ParentProject != null)
                {
                    _projectUrl = parent.ParentProject.ProjectUrl;
                }
                ParentId = parent.Id;
            }
            _state = (PSTaskState)Enum.Parse(typeof(PSTaskState), node.Attributes["State"].Value);
            _percent = int.Parse(node.Attributes["Percent"].Value, CultureInfo.CurrentCulture);
            _priority = (PSTaskPriority)Enum.Parse(typeof(PSTaskPriority), node.Attributes["Priority"].Value);
            _startTime = DateTime.Parse(node.Attributes["StartTime"].Value, CultureInfo.CurrentCulture);
            _endTime = DateTime.Parse(node.Attributes["EndTime"].Value, CultureInfo.CurrentCulture);
            _description = node.Attributes["Description"].Value;
            // GetMembers reads _parentProject for groups, so a group member with no project set
            // throws here.
            _assignedUsers = GetMembers(node.SelectSingleNode("PSObjectMembers"));
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name of current task item.
        /// </summary>
        new public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Setting the same value skips the sibling check, which would otherwise find this
                // item itself and throw.
                if (_name == value)
                {
                    return;
                }
                // The parent is assumed to be a task folder; any other parent type throws
                // InvalidCastException. The name lookup ignores case, so a rename that differs
                // only in case still throws unless the old and new names are equal.
                if (_parent != null && ((PSTaskFolder)_parent).TaskItems[value] != null) 
                {
                    throw new PSException(PSExceptionType.SameNameItemAlreadyExist, 
                        DormeMex.ClientLibrary.Resources.StringInformationRes.SameNameTaskAlreadyExistsInParentPlan);
                }
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of current task item.
        /// </summary>
        public PSTaskState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Gets or sets the percentage of accomplishment of current task item.
        /// </summary>
        public int Persent
        {
            get
            {
                return _percent;
            }
            set
            {
                _percent = value;
            }
        }

        /// <summary>
        /// Gets or sets the priority of current task item.
        /// </summary>
        public PSTaskPriority Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }

        /// <summary>
        /// Gets the assigned user list of current task item.
        /// </summary>
        public List<IPSMember> AssignedUsers
        {
            get
            {
                return _assignedUsers;
            }
        }

        /// <summary>
        /// Gets or sets the start time of current task item.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the end time of current task item.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }
    
        /// <summary>
        /// Gets or sets the description of current task item.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Computed on every read; true when the current user is assigned directly or through a
        /// group.
        /// </summary>
        public bool AssignedToCurrentUser
        {
            get
            {
                return IsAssignedToCurrentUser();
            }
        }

        private bool IsAssignedToCurrentUser()
        {
            bool isAssigned = false;
            // Contains uses the members' own equality, so the current user must compare equal to
            // the instance held in the list.
            List<IPSMember> assignees=AssignedUsers;
            PSUser currentUser = Site.CurrentUser;
            if (assignees.Contains(currentUser))
            {
                isAssigned = true;
            }
            else
            {
                PSGroup g;
                foreach (IPSMember ie in assignees)
                {
                    g = ie as PSGroup;
                    if (g != null && g.Users.Contains(currentUser)) 
                    {
                        isAssigned = true;
                        break;
                    }
                }
            }
            return isAssigned;
        }

        public override PSNodeType NodeType
        {
            get { return PSNodeType.TaskItem; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get the saved string of the member list
        /// </summary>
        internal static string GetMembersString(List<IPSMember> assignedUsers)
        {
            StringBuilder str = new StringBuilder();
            str.Append("<PSObjectMembers>");
            if (assignedUsers != null && assignedUsers.Count != 0)
            {
                foreach (IPSMember ie in assignedUsers)
                {
                    PSObjectMemberParse item = ParseMember(ie);
                    str.Append(item.Serialize());
                }
            }
            str.Append("</PSObjectMembers>");
            return str.ToString();
        }

        /// <summary>
        /// True when any assigned user or group is no longer in the parent project; always false
        /// when there is no parent project.
        /// </summary>
        public bool AssignedContainRemovedUserFromProject
        {
            get
            {
                return CheckRemovedUser();
            }
        }

        private bool CheckRemovedUser()
        {
            bool hasRemoved = false;
            foreach (IPSMember item in AssignedUsers)
            {
                // Any member that is not a PSUser is treated as a group.
                if (item is PSUser)
                {
                    if (ParentProject != null && !ParentProject.Users.Contains(item.Id))
                    {
                        hasRemoved = true;
                        break;
                    }
                }
                else
                {
                    if (ParentProject != null && !ParentProject.Groups.Contains(item.Id))
                    {
                        hasRemoved = true;
                        break;
                    }
                }
            }
            return hasRemoved;
        }

        /// <summary>
        /// Delete specified task item from DormeMex server and memory.
        /// </summary>
        public bool Delete()
        {
            //Delete the task item from server
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            // The local tree is changed and Deleted fires only when the server returns "true".
            string xml = helper.PSStorageHelper.DeleteTaskItem(RelatedUrl);
            if (!bool.Parse(xml))
            {
                return false;
            }
            // Parent must be set, or this throws before the event fires.
            Parent.Children.Remove(this);
            Events.FireDeleted(this);
            return true;
        }

        /// <summary>
        /// Updates the properties of current task item
        /// </summary>
        public bool Update()
        {
            //Due to the cross site reference can't update the instance of PSTaskItem, we have to use the following code here

            if (Parent != null)
            {
                // The project is re-read from the parent before each save so that ProjectUrl
                // matches the parent.
                _parentProject = Parent.ParentProject;
                _projectUrl = ParentProject.ProjectUrl;
            }
            //Update the task item in server
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);

            // A null RelatedUrl means the item has no server path yet, so one is built from the
            // parent path and the name.
            string strId = RelatedUrl;

            if (strId == null) 
            {
                if (Parent != null)
                {
                    strId = Parent.RelatedUrl + "/" + Name;
                }
                else
                {
                    strId = _parentProject.RootTaskFolder.Name + "/" + Name;
                }
            }

            // The sixth argument is always "0"; values go out as culture-formatted strings, e.g.
            // Priority and State as their integer values.
            string xml = helper.PSStorageHelper.UpdateTaskItem(strId, Name, Persent.ToString(CultureInfo.CurrentCulture), ((int)Priority).ToString(CultureInfo.CurrentCulture),
                ((int)State).ToString(CultureInfo.CurrentCulture), "0",
                StartTime.ToString(CultureInfo.CurrentCulture),
                EndTime.ToString(CultureInfo.CurrentCulture), Description, GetMembersString(AssignedUsers));
            //Check return string and do some exception handling if needed.
            WebServiceHelper.HandleResult(xml);

            // The server reply replaces every field, including the assigned members, with what the
            // server stored.
            Init(xml, Parent);
            Events.FireRefreshed(this);
            return true;
        }
        /// <summary>
        /// Only update the task state
        /// </summary>
        /// <returns>
        /// Return true when no error occurs
        /// </returns>
        public bool UpdateTaskState()
        {
            //Due to the cross site reference can't update the instance of PSTaskItem, we have to use the following code here
           
            if (Parent != null)
            {
                _parentProject = Parent.ParentProject;
                _projectUrl = ParentProject.ProjectUrl;
            }
            //Update the task item in server
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
               

            // Unlike Update, this gives up and returns false when there is no path and no parent,
            // instead of using the root task folder.
            string strId = RelatedUrl;

            if (strId == null)
            {
                if (Parent != null)
                {
                    strId = Parent.RelatedUrl + "/" + Name;
                }
                else { return false;  }
            }

            string xml = helper.PSStorageHelper.UpdateTaskItem(strId, Name, Persent.ToString(CultureInfo.CurrentCulture), ((int)Priority).ToString(CultureInfo.CurrentCulture),
                ((int)State).ToString(CultureInfo.CurrentCulture), "0",
                StartTime.ToString(CultureInfo.CurrentCulture),
                EndTime.ToString(CultureInfo.CurrentCulture), Description, GetMembersString(AssignedUsers));
            //Check return string and do some exception handling if needed.
            WebServiceHelper.HandleResult(xml);

            // No Refreshed event is fired here, unlike in Update.
            Init(xml, Parent);
            return true;
        }

        /// <summary>
        /// Refresh current instance of task item
        /// </summary>
        public override void Refresh()
        {
            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            // Items with no server path are left unchanged and fire no event.
            if (string.IsNullOrEmpty(RelatedUrl) == false) {
                //Get the latest task item from server
                string xml = helper.PSStorageHelper.GetTaskItem(RelatedUrl);
                WebServiceHelper.HandleResult(xml);
                Init(xml, Parent);
                Events.FireRefreshed(this);
            }
        }

        public void Execute()
        { }

        /// <summary>
        /// A same-name item in the target always throws, whatever overWrite says; the flag is only
        /// passed on to the server.
        /// </summary>
        public void MoveTo(PSTaskFolder target, bool overWrite)
        {
            if (target.TaskItems[Name] != null)
            {
                PSTaskItem i = target.TaskItems[Name];
                string msg = string.Format(CultureInfo.CurrentCulture, StringInformationRes.TaskNameAlreadyExists, i.RelatedUrl);
                throw new PSException(PSExceptionType.SameNameItemAlreadyExist, msg);
            }

            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            string xml = helper.PSStorageHelper.MoveTaskItem(RelatedUrl, target.RelatedUrl, overWrite.ToString());
            WebServiceHelper.HandleResult(xml);
            //Remove ourselves from parent
            Parent.Children.Remove(this);
            PSTaskItem item=new PSTaskItem(xml, target);
            target.Children.Add(item);
            Events.FireRefreshed(target);
        }

        /// <summary>
        /// Copys the current task item to target task folder
        /// </summary>
        /// <param name="target">The task folder that task item will be copied in</param>
        public void CopyTo(PSTaskFolder target, bool overWrite)
        {

            // As with MoveTo, a name clash is rejected on the client before the server sees
            // overWrite.
            if (target.TaskItems[Name] != null)
            {
                PSTaskItem taskExisted = target.TaskItems[Name];
                string msg= string.Format(CultureInfo.CurrentCulture, StringInformationRes.TaskNameAlreadyExists, taskExisted.RelatedUrl);
                throw new PSException(PSExceptionType.SameNameItemAlreadyExist, msg);
            }

            WebServiceHelper helper = new WebServiceHelper(ProjectUrl);
            string xml = helper.PSStorageHelper.CopyTaskItem(RelatedUrl, target.RelatedUrl, overWrite.ToString());
            WebServiceHelper.HandleResult(xml);
            PSTaskItem item=new PSTaskItem(xml, target);
            target.Children.Add(item);
            Events.FireRefreshed(target);
        }

        /// <summary>
        /// Execute specified command on the object
        /// </summary>
        public override void  ExecuteCommand(string cmd, object[] args)
        {
 	        // Command names are matched exactly, including the "ExcuteTaskItem" spelling; unknown
 	        // commands are ignored.
 	        switch (cmd)
	        {
                case "ViewTaskItem":
                    Events.FireViewTaskItem(this);
                    break;
                case "ExcuteTaskItem":
                    Events.FireExecuteTaskItem(this);
                    break;
                case "DeleteTaskItem":
                    this.Delete();
                    break;
                case "UpdateTaskItem":
                    this.Update();
                    break;
                case "CopyTaskItem":
                    this.Copy();
                    break;
                case "CutTaskItem":
                    this.Cut();
                    break;
                default:
                    break;
	        }
        }

        private void Cut()
        {
            // The clipboard mode is shared, so cutting after copying switches every item already
            // on the clipboard to a cut.
            StorageHelper.ClipBoard.OPType = ClipBoardOpType.Cut;
            if (!StorageHelper.ClipBoard.Source.Contains(this))
            {
                StorageHelper.ClipBoard.Source.Add(this);
            }
        }

        private void Copy()
        {
            StorageHelper.ClipBoard.OPType = ClipBoardOpType.Copy;
            if (!StorageHelper.ClipBoard.Source.Contains(this))
            {
                StorageHelper.ClipBoard.Source.Add(this);
            }
        }

        /// <summary>
        /// Matches project users and groups against a semicolon-separated ID list; e.g. "3;7"
        /// returns the members whose Id text is "3" or "7".
        /// </summary>
        private List<IPSMember> GetAssignedMembers(string usersStr)
        {
            List<IPSMember> mList = new List<IPSMember>();
            string[] aStrings = usersStr.Split(';');

            foreach (PSUser t in _parentProject.Users)
            {
                foreach (string s in aStrings)
                {
                    string tStr = t.Id.ToString(CultureInfo.CurrentCulture);
                    if (tStr == s)
                    {
                        mList.Add(t);
                    }
                }
            }

            foreach (PSGroup t in _parentProject.Groups)
            {
                foreach (string s in aStrings)
                {
                    if (t.Id.ToString(CultureInfo.CurrentCulture) == s)
                    {
                        mList.Add(t);
                    }
                }
            }

            return mList;
        }

        /// <summary>
        /// Returns site root-project members in the list that are not members of this project;
        /// mList holds the project matches only to exclude them.
        /// </summary>
        private List<IPSMember> GetInvalidMembers(string usersStr)
        {
            List<IPSMember> mList = new List<IPSMember>();
            List<IPSMember> pList = new List<IPSMember>();

            string[] aStrings = usersStr.Split(';');

            foreach (PSUser t in _parentProject.Users)
            {
                foreach (string s in aStrings)
                {
                    string tStr = t.Id.ToString(CultureInfo.CurrentCulture);
                    if (tStr == s)
                    {
                        mList.Add(t);
                    }
                }
            }

            foreach (PSUser t in _parentProject.Site.RootProject.Users)
            {
                foreach (string s in aStrings)
                {
                    string tStr = t.Id.ToString(CultureInfo.CurrentCulture);
                    if (tStr == s && !mList.Contains(t) )
                    {
                        pList.Add(t);
                    }
                }
            }

            foreach (PSGroup t in _parentProject.Groups)
            {
                foreach (string s in aStrings)
                {
                    if (t.Id.ToString(CultureInfo.CurrentCulture) == s)
                    {
                        mList.Add(t);
                    }
                }
            }

            foreach (PSGroup t in _parentProject.Site.RootProject.Groups)
            {
                foreach (string s in aStrings)
                {
                                        if (t.Id.ToString(CultureInfo.CurrentCulture) == s && !mList.Contains(t))
                    {
                        pList.Add(t);
                    }
                }
            }
            return pList;
        }

        /// <summary>
        /// MemberType 0 means a user, looked up site-wide; any other value means a group, looked up
        /// in the parent project. IDs that resolve to nothing are dropped.
        /// </summary>
        private List<IPSMember> GetMembers(XmlNode xmlNode)
        {

            List<IPSMember> mList = new List<IPSMember>();
            XmlNodeList xList = xmlNode.SelectNodes("PSObjectMember");
            if (xList == null || xList.Count == 0) 
            {
                return mList;
            }

            foreach (XmlNode node in xList)
            {
                PSObjectMemberParse parse = PSObjectMemberParse.DeSerialize(node.OuterXml);
                IPSMember member = null;
                if (parse.MemberType == 0)
                {
                    member = Site.Users.GetById(parse.MemberID);
                } else
                {
                    member = this._parentProject.Groups.GetById(parse.MemberID);
                }
                if (member != null)
                {
                    mList.Add(member);
                }
            }
            return mList;
        }

        /// <summary>
        /// Parse the member object to psobjectmemberparse
        /// </summary>
        private static PSObjectMemberParse ParseMember(IPSMember member)
        {
            PSObjectMemberParse parse = new PSObjectMemberParse();
            parse.MemberID = member.Id.ToString(CultureInfo.CurrentCulture);
            if (member is PSUser)
            {
                // Must match GetMembers, which reads 0 as a user and any other value as a group.
                parse.MemberType = 0;
            } else
            {
                parse.MemberType = 1;
            }

            return parse;
        }

        /// <summary>
        /// Get the parent object of the taskitem from a xml node
        /// </summary>
        private IPSNode GetParentObject(XmlNode node)
        {
            IPSNode child = null;
            // The ParentID attribute is required; a missing one throws a null reference.
            string ParentId = node.Attributes["ParentID"].Value;
            if (_parentProject != null && _parentProject.RootTaskFolder!=null)
            {
                if (ParentId == _parentProject.RootTaskFolder.Id)
                {
                    child = _parentProject.RootTaskFolder;
                }
                else
                {
                    child = FindChild(_parentProject.RootTaskFolder, ParentId);
                }
            }

            return child;
        }

        /// <summary>
        /// Depth-first search through the subfolders; returns the first match or null.
        /// </summary>
        private IPSNode FindChild(PSTaskFolder task, string ParentGuid)
        {
            IPSNode child = null;
            child = task.GetChildByGuid(ParentGuid);
            if (child == null)
            {
                foreach (IPSNode node in task.SubFolders)
                {
                    child = FindChild(((PSTaskFolder)node), ParentGuid);
                    if (child != null)
                    {
                        break;
                    }
                }
            }

            return child;
        }
        #endregion

        #region Workflow

        public PSWorkflowInstanceTemplate InstanceTemplate
        {
            get
            {
                // A null result is not cached, so every read asks the server again while the task
                // has no template.
                if (_instanceTemplate == null)
                {
                    _instanceTemplate = GetInstanceTemplate();
                }
                return _instanceTemplate;
            }
            set
            {
                _instanceTemplate = value;
            }
        }

        /// <summary>
        /// Add new instance for current task using specified workflow template. The WorkflowTemplate
        /// must be in the same site as the current task belongs to.
        /// </summary>
        public PSWorkflowInstanceTemplate AddWorkflowInstanceTemplate(PSWorkflowTemplate template)
        {
            // Replaces any cached template without a check; the template must belong to this
            // task's site.
            this._instanceTemplate = template.AddWorkflowInstanceTemplate(this);
            return this._instanceTemplate;
        }

        private PSWorkflowInstanceTemplate GetInstanceTemplate()
        {
            // Workflow calls go to the site URL, not to the project URL used for storage calls.
            WebServiceHelper helper = new WebServiceHelper(Site.Url);
            string xml = helper.PSExtentionHelper.GetWorkflowInstanceTemplate(Id);
            WebServiceHelper.HandleResult(xml);
            // An empty reply means no template is linked to this task.
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            else
            {
                PSWorkflowInstanceTemplate template = new PSWorkflowInstanceTemplate(xml, Site);
                template.Task = this;
                return template;
            }
        }

        public void LoadWorkflowInstance()
        {
            if (this.InstanceTemplate != null)
            {

                this.InstanceTemplate.LoadWorkflowInstance();
            }
        }

        public PSWorkflowInstanceCollection WorkflowInstances
        {
            get
            {
                if (InstanceTemplate==null)
                {
                    // A fresh empty collection is returned each time, so additions to it are lost.
                    return new PSWorkflowInstanceCollection();
                }
                else
                {
                    return InstanceTemplate.WorkflowInstances;
                }
            }
        }

        public PSWorkflowInstance LaunchWorkflow()
        {
            // Throws a null reference when the task has no instance template.
            return this.InstanceTemplate.LaunchWorkflow(this);
        }

        #endregion
    }
}
