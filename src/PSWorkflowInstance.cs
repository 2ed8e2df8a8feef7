/*
 * Wraps one workflow instance read from an "instance" XML element and fetches its steps, template
 * and task on demand through a WebServiceHelper built from the site URL. RefreshAllSteps loads the
 * step list and also fills the allowed members of each current-state action from the reply's
 * "actionsenable" section, so it resolves CurrentState and with it InstanceTemplate. Launched is
 * true once Steps holds at least one step. That flag decides whether a user's identities are the
 * user plus all of its groups, or only those of its groups that the latest step was sent to.
 * AutoRun submits the instance with a first step and updates the linked task's state, while
 * RequestInitialStep asks the service for a new step for an action by the current user.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using DormeMex.Common;
using System.ComponentModel;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowInstance : PSNode, IDisposable
    {
        #region member variants

        /// <summary>
        /// The element this instance was parsed from.
        /// </summary>
        private XmlNode _node;

        /// <summary>
        /// Raw values copied from the instance element. GetXml writes them back under the same
        /// element names, so a new field must be handled in both InitWorkflowInstance and GetXml.
        /// </summary>
        private string _instancetemplateid;
        private string _taskID;
        private string _currentStateStr;
        /// <summary>
        /// Numeric code that ParseInstanceState maps to PSWorkflowInstanceState.
        /// </summary>
        private int _instanceState;
        /// <summary>
        /// Step numbers that ParseStep resolves against Steps on every read of StateOperation and
        /// LatestOperation.
        /// </summary>
        private int _stateStepNumber;
        private int _latestStepNumber;

        /// <summary>
        /// Created in InitWorkflowInstance and released in Dispose.
        /// </summary>
        private WebServiceHelper _helper;

        private PSTaskItem _task;

        private PSWorkflowState _currentState;
        /// <summary>
        /// These two only hold the last value computed by their getters; they are not a cache.
        /// </summary>
        private PSWorkflowInstanceStep _stateOperation;
        private PSWorkflowInstanceStep _latestOperation;

        private DateTime _createDate;
        private DateTime _modifyDate;
        private string _description;

        /// <summary>
        /// Kept as a node and may be null when the element is absent. GetXml writes an empty
        /// metadata element instead of this content.
        /// </summary>
        private XmlNode _metaData;

        /// <summary>
        /// Stays null until Steps is first read, and also stays null when the service returns an
        /// empty reply.
        /// </summary>
        private PSWorkflowInstanceStepCollection _steps = null;
        
        private PSWorkflowInstanceTemplate _instanceTemplate;

        #endregion

        #region constructor
        public PSWorkflowInstance() { }
        /// <summary>
        /// LoadXml throws XmlException for malformed text before any field is set.
        /// </summary>
        internal PSWorkflowInstance(string xml, PSSite site)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode node = doc.DocumentElement;
            InitWorkflowInstance(node, site);
        }
        public PSWorkflowInstance(XmlNode node, PSSite site)
        {
            InitWorkflowInstance(node, site);
        }
        /// <summary>
        /// Each of the listed children must exist: a missing one makes SelectSingleNode return null
        /// and the InnerText access throw NullReferenceException. Numbers and dates are parsed with
        /// the current culture, so the text has to match that culture's format.
        /// </summary>
        private void InitWorkflowInstance(XmlNode node, PSSite site)
        {
            _node = node;
            Site = site;

            _helper = new WebServiceHelper(site.Url);

            // The helper has already been created from site.Url when this check throws.
            if (node.Name != "instance")
                throw new ArgumentException(Resources.StringInformationRes.WorkflowInsXmlElemIllegal);

            _id = _node.SelectSingleNode("id").InnerText;
            _instancetemplateid = _node.SelectSingleNode("instancetemplateid").InnerText;
            _taskID = _node.SelectSingleNode("taskid").InnerText;
            _currentStateStr = _node.SelectSingleNode("currentstate").InnerText;

            // int.Parse throws FormatException for text that is not an integer.
            _instanceState = int.Parse(_node.SelectSingleNode("instancestate").InnerText, CultureInfo.CurrentCulture);
            _stateStepNumber = int.Parse(_node.SelectSingleNode("stateoperation").InnerText, CultureInfo.CurrentCulture);
            _latestStepNumber = int.Parse(_node.SelectSingleNode("latestoperation").InnerText, CultureInfo.CurrentCulture);

            _name = _node.SelectSingleNode("title").InnerText;
            _modifyDate = DateTime.Parse(_node.SelectSingleNode("modifytime").InnerText, CultureInfo.CurrentCulture);
            _createDate = DateTime.Parse(_node.SelectSingleNode("createdate").InnerText, CultureInfo.CurrentCulture);
            _description = _node.SelectSingleNode("description").InnerText;
            // No InnerText access here, so a missing metadata element only leaves the field null.
            _metaData = _node.SelectSingleNode("metadata");
        }

        #endregion

        #region properties
        /// <summary>
        /// Gives null once the instance is launched. Before that it returns the first action
        /// flagged IsDefault, in the order of the Actions values, or null if none is flagged.
        /// Reading Launched may call the service to load Steps.
        /// </summary>
        public PSWorkflowStateAction DefaultAction
        {
            get
            {
                if (Launched)
                    return null;

                foreach (PSWorkflowStateAction act in this.CurrentState.Actions.Values)
                {
                    if (act.IsDefault)
                        return act;
                }
                return null;
                
            }
        }
        /// <summary>
        /// Maps 1 to Completed, -1 to Rejected and 2 to Suspended; every other value, such as 0 or
        /// 3, maps to OnGoing.
        /// </summary>
        private PSWorkflowInstanceState ParseInstanceState(Int32 instanceState)
        {
            PSWorkflowInstanceState state = PSWorkflowInstanceState.OnGoing;
            switch (instanceState)
            {
                case 1:
                    state = PSWorkflowInstanceState.Completed;
                    break;
                case -1:
                    state = PSWorkflowInstanceState.Rejected;
                    break;
                case 2:
                    state = PSWorkflowInstanceState.Suspended;
                    break;
            }
            return state;
        }

        /// <summary>
        /// The user-id check comes first: with the user as the only identity the result is
        /// OwnedByUser, and with more identities it is AssignedToUser. Example: the user plus two
        /// groups gives Count 3 and so AssignedToUser. Only when the user id is not contained does
        /// AssignedToMember decide between the individual and collective group cases, again by
        /// whether Count is 1.
        /// </summary>
        public PSWorkflowAssignType GetIdentityType(PSWorkflowUser user)
        {
            PSWorkflowMemberCollection identities = GetIdentities(user);
            if (identities.Contains(user.Id))
                if (identities.Count == 1) 
                    return PSWorkflowAssignType.OwnedByUser;
                else
                    return PSWorkflowAssignType.AssignedToUser;
            if (identities.AssignedToMember(user.Id, PSWorkflowMemberType.User))
                if (identities.Count == 1)
                    return PSWorkflowAssignType.AssignedToUserGroupsIndividually;
                else
                    return PSWorkflowAssignType.AssignedToUserGroupsCollectively;
            return PSWorkflowAssignType.Unassigned;
        }

        /// <summary>
        /// The collection created first is replaced in both branches. Which parser runs depends on
        /// Launched, which may load Steps.
        /// </summary>
        public PSWorkflowMemberCollection GetIdentities(PSWorkflowUser user)
        {
            PSWorkflowMemberCollection members = new PSWorkflowMemberCollection();
            if (!Launched)
            {
                members = ParseSelfIdentities(user);
            }
            else
            {
                members = ParseSubIdentities(user);
            }

            return members;
        }
        /// <summary>
        /// Puts the user first, then adds one PSWorkflowGroup per space-separated id in StrGroups,
        /// with empty entries dropped. Each id is resolved in the task's parent project when both
        /// the task and its project are present, and in the site's root project otherwise. Ids that
        /// do not resolve are skipped. Example: "3 7" gives the user, then group 3 and group 7 when
        /// both are found.
        /// </summary>
        private PSWorkflowMemberCollection ParseSelfIdentities(PSWorkflowUser user)
        {
            PSWorkflowMemberCollection members = new PSWorkflowMemberCollection();
            members.Add(user);
            string userGroups = user.User.StrGroups;
            string[] userGroupArray = userGroups.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (userGroupArray.Length == 0) 
                return members;
            foreach (string groupId in userGroupArray)
            {
                PSGroup g = null ;
                if (Task != null && Task.ParentProject != null)
                {
                    g = Task.ParentProject.Groups.GetById(groupId);
                }
                else
                {
                    g = Site.RootProject.Groups.GetById(groupId);
                }
                if (g != null)
                {
                    PSWorkflowGroup pswfg = new PSWorkflowGroup(g, Site);
                    members.Add(pswfg);
                }
            }
            return members;
        }
        /// <summary>
        /// Keeps only those of the user's group ids that appear among the recipients of
        /// LatestOperation, then appends the user last. This reads LatestOperation.To, so
        /// LatestOperation must resolve to a step.
        /// </summary>
        private PSWorkflowMemberCollection ParseSubIdentities(PSWorkflowUser user)
        {
            PSWorkflowMemberCollection members = new PSWorkflowMemberCollection();
            List<string> userGroupArray = GetUserGroupArray(user);
            PSWorkflowMemberCollection wfGroups = GetWorkflowGroups(LatestOperation);
            members = GetIdentities(userGroupArray, wfGroups);
            members.Add(user);

            return members;
        }
        /// <summary>
        /// Goes through userGroups in order and adds the first member of workflowMembers whose Id
        /// equals the current id. A repeated id in userGroups triggers another Add, and an id with
        /// no match adds nothing.
        /// </summary>
        private PSWorkflowMemberCollection GetIdentities(List<string> userGroups, PSWorkflowMemberCollection workflowMembers)
        {
            PSWorkflowMemberCollection ids = new PSWorkflowMemberCollection();
            foreach (string id in userGroups)
            {
                foreach (PSWorkflowMember wfMember in workflowMembers)
                {
                    if (id == wfMember.Id)
                    {
                        ids.Add(wfMember);
                        break;
                    }
                }
            }
            return ids;
        }
        private PSWorkflowMemberCollection GetWorkflowGroups(PSWorkflowInstanceStep step)
        {
            return step.To ;
        }
        /// <summary>
        /// Unlike ParseSelfIdentities, this split keeps empty entries. Example: "3  7" gives "3",
        /// "" and "7".
        /// </summary>
        private List<string> GetUserGroupArray(PSWorkflowUser user)
        {
            List<string> Groups = new List<string>();
            string userGroups = user.User.StrGroups;
            string[] userGroupArray = userGroups.Split(' ');
            foreach (string groupId in userGroupArray)
            {
                Groups.Add(groupId);
            }
            return Groups;
        }

        /// <summary>
        /// Linear search on StepNumber that returns null when Steps is null or no step matches.
        /// Reading Steps may trigger a service call.
        /// </summary>
        private PSWorkflowInstanceStep ParseStep(Int32 stepNum)
        {
            PSWorkflowInstanceStepCollection steps = Steps;
            if (steps == null) return null;
            foreach (PSWorkflowInstanceStep s in steps)
            {
                if (s.StepNumber == stepNum)
                    return s;
            }
            return null;
        }



        #endregion

        /// <summary>
        /// A task id equal to the string form of Guid.Empty yields null without caching, so that
        /// check repeats on every read. The internal setter lets a collection owner supply the task
        /// so no lookup by id is made.
        /// </summary>
        public PSTaskItem Task
        {
            get
            {
                if (_task == null)
                {
                    Guid g = Guid.Empty;
                    if (_taskID == g.ToString())
                        return null;
                    _task = Site.GetTaskItemById(_taskID);
                }
                return _task;
            }
            internal set
            {
                _task = value;
            }
        }

        /// <summary>
        /// The first read loads steps through RefreshAllSteps. If the service reply is empty,
        /// _steps stays null and every later read calls the service again.
        /// </summary>
        public bool Launched
        {
            get { return Steps != null && Steps.Count > 0; }
        }

        /// <summary>
        /// Resolved once by state name from InstanceTemplate, which must load to a non-null
        /// template here. The setter replaces the cached state, and later reads do not look it up
        /// again.
        /// </summary>
        public PSWorkflowState CurrentState
        {
            get 
            {
                if (_currentState == null)
                {
                    _currentState = InstanceTemplate.GetState(_currentStateStr);
                }
                return _currentState;
            }
            set { _currentState = value; }
        }
        public PSWorkflowInstanceState InstanceState
        {
            get 
            {
                return ParseInstanceState(_instanceState);
            }
        }

        /// <summary>
        /// Looked up again on each read, so it follows any change to Steps.
        /// </summary>
        public PSWorkflowInstanceStep StateOperation
        {
            get { 
                _stateOperation = ParseStep(_stateStepNumber);
                return _stateOperation;
            }
        }
        public PSWorkflowInstanceStep LatestOperation
        {
            get 
            {
                _latestOperation = ParseStep(_latestStepNumber);
                return _latestOperation;
            }
            
        }
        public DateTime CreateDate
        {
            get { return _createDate; }
        }
        public DateTime ModifyDate
        {
            get { return _modifyDate; }
        }
        public string Description
        {
            get { return _description; }
        }
        public XmlNode MetaData
        {
            get { return _metaData; }
        }
		/// <summary>
		/// Loaded lazily; RefreshAllSteps replaces it only when the reply is non-empty.
		/// </summary>
		[Browsable(false)]
        public PSWorkflowInstanceStepCollection Steps
        {
            get
            {
                if (_steps == null)
                {
                    RefreshAllSteps();
                }
                return _steps;
            }
        }

        /// <summary>
        /// Fetches every step of this instance by Id, and HandleResult sees the reply before the
        /// empty check. On an empty reply the previous _steps is left in place. Otherwise the same
        /// XML is parsed a second time to find instancesteplist/actionsenable, and the allowed
        /// members of the current state's actions are filled from it.
        /// </summary>
        public void RefreshAllSteps()
        {
            string xml = _helper.PSExtentionHelper.GetAllWorkflowInstanceStep(Id);
            WebServiceHelper.HandleResult(xml);
            if (string.IsNullOrEmpty(xml))
                return;
            _steps = new PSWorkflowInstanceStepCollection(xml, this);

            //sets the enableactions list for current state

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode enableActions = doc.SelectSingleNode("instancesteplist/actionsenable");
            InitialCurrentStateActions(enableActions);
        }

        /// <summary>
        /// For each action of the current state, finds the child whose name attribute equals the
        /// action name and turns each of its children into a member. A member is added only when
        /// its Id is not yet present, so repeated refreshes do not add duplicates.
        /// </summary>
        private void InitialCurrentStateActions(XmlNode actionsEnableNode)
        {
            foreach (PSWorkflowStateAction action in CurrentState.Actions.Values)
            {
                string xpath = string.Format(CultureInfo.CurrentCulture, "action[@name='{0}']", action.Name);
                XmlNode actionNode = actionsEnableNode.SelectSingleNode(xpath);
                if (actionNode != null && actionNode.ChildNodes != null)
                {
                    foreach (XmlNode userNode in actionNode.ChildNodes)
                    {
                        PSWorkflowMember member = ParseWorkflowMember(userNode);
                        if (member != null && !action.AllowedMembers.Contains(member.Id))
                            action.AllowedMembers.Add(member);
                    }
                }
            }
        }

        #region action handling
        /// <summary>
        /// The "type" child must exist. A value of "user" or "group" picks the member class, and
        /// any other value gives null, which the caller skips.
        /// </summary>
        private PSWorkflowMember ParseWorkflowMember(XmlNode userNode)
        {
            PSWorkflowMember user = null;
            string type = userNode.SelectSingleNode("type").InnerText;
            if (type == "user")
                user = new PSWorkflowUser(userNode, this, Site);
            else if (type == "group")
                user = new PSWorkflowGroup(userNode, this, Site);
            return user;
        }
        #endregion

        #region IBindableObject implementation

        public override PSNodeType NodeType
        {
            get { return PSNodeType.WorkflowInstance; }
        }

        public override void Refresh()
        {
            throw new NotImplementedException();
        }

        public override void ExecuteCommand(string cmd, object[] args)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Fetched from the service on the first read. A null result is not cached, so the next
        /// read asks again.
        /// </summary>
        [Browsable(false)]
        public PSWorkflowInstanceTemplate InstanceTemplate
        {
            get 
            {
                if (_instanceTemplate == null)
                {
                    _instanceTemplate = GetInstanceTemplate();
                }
                return _instanceTemplate;
            }
            internal set { _instanceTemplate = value; }
        }

        /// <summary>
        /// Sends the request built by GetStepRequestParamData and returns the step parsed from the
        /// reply, or null when the reply is empty. The new step is not added to Steps.
        /// </summary>
        public PSWorkflowInstanceStep RequestInitialStep(PSWorkflowStateAction action)
        {
            string paramData = GetStepRequestParamData(action);
            string xml = _helper.PSExtentionHelper.NewWorkflowInstanceStep(paramData);
            WebServiceHelper.HandleResult(xml);
            if (string.IsNullOrEmpty(xml))
                return null;
            else
                return new PSWorkflowInstanceStep(xml ,this);
        }
        /// <summary>
        /// Example: Id "12", action "approve" and current user 5 give
        /// &lt;instancestep&gt;&lt;instanceid&gt;12&lt;/instanceid&gt;&lt;action&gt;approve&lt;/action&gt;&lt;from&gt;&lt;member&gt;&lt;id&gt;5&lt;/id&gt;&lt;type&gt;user&lt;/type&gt;&lt;/member&gt;&lt;/from&gt;&lt;/instancestep&gt;.
        /// </summary>
        private string GetStepRequestParamData(PSWorkflowStateAction action)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<instancestep>");
            xml.Append("<instanceid>");
            xml.Append(Id);
            xml.Append("</instanceid>");
            xml.Append("<action>");
            xml.Append(action.Name);
            xml.Append("</action>");
            xml.Append("<from>");
            xml.Append("<member>");
            xml.Append("<id>");
            xml.Append(Site.CurrentUser.Id.ToString(CultureInfo.CurrentCulture));
            xml.Append("</id>");
            xml.Append("<type>");
            xml.Append("user");
            xml.Append("</type>");
            xml.Append("</member>");
            xml.Append("</from>");
            xml.Append("</instancestep>");
            return xml.ToString();
        }

        private PSWorkflowInstanceTemplate GetInstanceTemplate()
        {
            string result = _helper.PSExtentionHelper.GetWorkflowInstanceTemplateFromInstance(Id.ToString());
            WebServiceHelper.HandleResult(result);
            if (string.IsNullOrEmpty(result))
                return null;
            return new PSWorkflowInstanceTemplate(result, Site);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Sends GenerateAutoRunData together with the current user id. The reply is loaded without
        /// an empty check, so an empty reply makes LoadXml throw. Returns the instance/instancestep
        /// from the reply, or null when that element is absent. A Not_Started task moves to
        /// Scheduled_Start, and UpdateTaskState is called for any task whatever its state. Steps is
        /// not updated.
        /// </summary>
        public PSWorkflowInstanceStep AutoRun(PSWorkflowInstanceStep step)
        {
            string xml = GenerateAutoRunData(step);
            string result = _helper.PSExtentionHelper.AddWorkflowInstance(
                    xml, Site.CurrentUser.Id.ToString(CultureInfo.CurrentCulture));
            WebServiceHelper.HandleResult(result);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(result);
            XmlNode stepNode = doc.SelectSingleNode("instance/instancestep");
            PSWorkflowInstanceStep instanceStep = null;
            if (stepNode != null)
            {
                instanceStep = new PSWorkflowInstanceStep(stepNode, this);
            }

            if (Task != null)
            {
                if (Task.State == PSTaskState.Not_Started)
                {
                    Task.State = PSTaskState.Scheduled_Start;
                }
                Task.UpdateTaskState();
            }
            return instanceStep;
        }
        /// <summary>
        /// Wraps the GetXml fragment and the step XML in one &lt;instance&gt; element, giving the
        /// same child layout that InitWorkflowInstance reads, plus the step.
        /// </summary>
        private string GenerateAutoRunData(PSWorkflowInstanceStep firststep)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<instance>");
            string instanceData = GetXml();
            xml.Append(instanceData);
            string stepData = firststep.Xml;
            xml.Append(stepData);
            xml.Append("</instance>");
            
            return xml.ToString();
        }

        /// <summary>
        /// Requires Steps to have loaded; the returned step is whatever the collection's Add gives
        /// back.
        /// </summary>
        public PSWorkflowInstanceStep RunWorkflow(PSWorkflowInstanceStep step)
        {
            return Steps.Add(step);
        }

        /// <summary>
        /// Writes sibling elements with no root, so the result is a fragment that callers wrap, as
        /// GenerateAutoRunData does. WriteElementString escapes the text. Numbers and dates use the
        /// current culture, so the output parses back in InitWorkflowInstance only under a culture
        /// that reads that format.
        /// </summary>
        internal string GetXml()
        {
            StringBuilder builder = new StringBuilder();
            XmlTextWriter xmlwriter = new XmlTextWriter(new System.IO.StringWriter(builder, CultureInfo.CurrentCulture));
            xmlwriter.WriteElementString("id", _id);            
            xmlwriter.WriteElementString("instancetemplateid" , _instancetemplateid);
            xmlwriter.WriteElementString("taskid" , _taskID);
            xmlwriter.WriteElementString("currentstate" , _currentStateStr);
            xmlwriter.WriteElementString("instancestate" , _instanceState.ToString(CultureInfo.CurrentCulture));
            xmlwriter.WriteElementString("stateoperation", _stateStepNumber.ToString(CultureInfo.CurrentCulture));
            xmlwriter.WriteElementString("latestoperation", _latestStepNumber.ToString(CultureInfo.CurrentCulture));
            xmlwriter.WriteElementString("title" , _name);
            xmlwriter.WriteElementString("modifytime", _modifyDate.ToString(CultureInfo.CurrentCulture));
            xmlwriter.WriteElementString("createdate", _createDate.ToString(CultureInfo.CurrentCulture));
            xmlwriter.WriteElementString("description", _description);
            xmlwriter.WriteElementString("metadata" , "");
            return builder.ToString();
        }

        /// <summary>
        /// The local list named Steps hides the property, which is why the loop uses this.Steps.
        /// Action names are compared ordinal and case-insensitive, and the result is an empty list
        /// when nothing matches.
        /// </summary>
        public List<PSWorkflowInstanceStep> GetStep(string action)
        {
            List<PSWorkflowInstanceStep> Steps = new List<PSWorkflowInstanceStep>();
            foreach (PSWorkflowInstanceStep step in this.Steps)
            {
                if (System.String.Equals(step.Action.Name, action, System.StringComparison.OrdinalIgnoreCase))
                    Steps.Add(step);
            }
            return Steps;
        }

        /// <summary>
        /// True only when the latest step came from this user and used an action of the same name.
        /// The name comparison here is case-sensitive, unlike GetStep. LatestOperation must resolve
        /// to a step.
        /// </summary>
        public bool RepeatActionOfLatestStep(PSUser pSUser , PSWorkflowStateAction action)
        {
            if (LatestOperation.From.Id.Equals(pSUser.Id.ToString(CultureInfo.CurrentCulture)) 
                && LatestOperation.Action.Name ==action.Name)
                return true ;
            return false ;
        }
        #endregion

        #region IDisposable Members

        private bool _disposed;

        /// <summary>
        /// Resources are released only on the disposing path, and steps only if they were loaded.
        /// The flag is set on every call, so a second call releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_helper != null)
                        _helper.Dispose();
                    if (_steps != null)
                        _steps.Dispose();
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }


}
