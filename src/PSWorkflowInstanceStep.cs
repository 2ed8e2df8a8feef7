/*
 * Represents one step of a workflow instance: the action taken, the move from one template state
 * to another, the progress percent, the submit time and the members and attachments involved. A
 * step is either built from arguments, which gives it a fresh GUID id and the local clock time, or
 * parsed from an "instancestep" element by InitialStep, which resolves state and action names
 * against the instance's template. The Xml property turns the step back into an "instancestep"
 * fragment that the step collection wraps with the instance XML and sends to the web service.
 * Parsing has an order: the instance must be set before members and files are read, and FromState
 * must be resolved before the action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;
using DormeMex.Common;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流实例步骤
    /// the step of in the WorkflowInstance
    /// </summary>
    public class PSWorkflowInstanceStep
    {

        /// <summary>
        /// Link to the earlier step; neither constructor sets it, so it stays null until the
        /// internal setter is called, as the step collection does while loading its list.
        /// </summary>
        private PSWorkflowInstanceStep _previousStep;
        private string _id;
        private PSWorkflowInstance _workflowInstance;
        private int _stepNumber;
        private PSWorkflowStateAction _action;
        private int _percent;
        private PSWorkflowState _fromState;
        private PSWorkflowState _toState;
        private DateTime _submitTime;
        private PSWorkflowMember _owner;
        private PSWorkflowMember _from;
        /// <summary>
        /// These three collections start empty, but the public constructor replaces To and CC with
        /// whatever the caller passes, including null, and InitialStep replaces all three with
        /// parsed collections; WriteMembers writes nothing for a null collection.
        /// </summary>
        private PSWorkflowMemberCollection _to = new PSWorkflowMemberCollection();
        private PSWorkflowMemberCollection _cc = new PSWorkflowMemberCollection();
        private PSWorkflowMemberCollection _bcc = new PSWorkflowMemberCollection();
        /// <summary>
        /// Replaced by the constructor argument or by ParseFiles; WriteFiles writes nothing for a
        /// null list.
        /// </summary>
        private System.Collections.Generic.List<PSAttachement> _files = new System.Collections.Generic.List<PSAttachement>();
        private string _description;

        /// <summary>
        /// Only the MetaData setter assigns this; GetXml always writes an empty metadata element
        /// and never reads it.
        /// </summary>
        private XmlNode _metaData;

        /// <summary>
        /// The linked previousstep
        /// </summary>
        public PSWorkflowInstanceStep PreviousStep
        {
            get { return _previousStep; }
            internal set { _previousStep = value; }
        }

        /// <summary>
        /// 构造函数
        /// Constructor Function for a new step
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="stepnum"></param>
        /// <param name="owner"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="files"></param>
        /// <param name="action"></param>
        /// <param name="percent"></param>
        /// <param name="fromstate"></param>
        /// <param name="toState"></param>
        /// <param name="description"></param>
        public PSWorkflowInstanceStep(PSWorkflowInstance instance, int stepnum, PSWorkflowMember owner, PSWorkflowMember from, PSWorkflowMemberCollection to, PSWorkflowMemberCollection cc, List<PSAttachement> files, PSWorkflowStateAction action, int percent, PSWorkflowState fromstate, PSWorkflowState toState, string description)
        {
            // A new step gets a random GUID string, while a parsed step keeps the stored id; the
            // collection's Contains compares steps by this id, so two steps with the same id count
            // as one.
            _id = System.Guid.NewGuid().ToString();
            _workflowInstance = instance;
            _stepNumber = stepnum;
            _owner = owner;
            _from = from;
            _to = to;
            _cc = cc;
            _files = files;
            _action = action;
            _percent = percent;
            _fromState = fromstate;
            _toState = toState;
            // Local time from DateTime.Now, not UTC; GetXml later writes it in the current
            // culture's format.
            _submitTime = DateTime.Now;
            _description = description;
        }

        /// <summary>
        /// 构造函数
        /// Constructor function for creating  a step from the xml inside the Collection
        /// </summary>
        /// <param name="node"></param>
        /// <param name="workflowInstance"></param>
        internal PSWorkflowInstanceStep(string node, PSWorkflowInstance workflowInstance)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(node);
            // The root element itself is passed on, so it must be named "instancestep" or
            // InitialStep throws.
            InitialStep(doc.DocumentElement, workflowInstance);
        }

        public PSWorkflowInstanceStep(XmlNode node, PSWorkflowInstance workflowInstance)
        {
            InitialStep(node, workflowInstance);
        }

        /// <summary>
        /// Fills every field from an "instancestep" element; any required child that is missing
        /// (fromstate, tostate, id, step, percent, action, submittime, description) makes
        /// SelectSingleNode return null and the InnerText access throw.
        /// </summary>
        private void InitialStep(XmlNode node, PSWorkflowInstance workflowInstance)
        {
            // Set first because GetMember, the member collections and ParseFile all read
            // _workflowInstance and its Site.
            _workflowInstance = workflowInstance;

            // Only the element name is checked here; the content is checked as each child is read.
            if (node.Name != "instancestep")
            {
                throw new ArgumentException(StringInformationRes.WorkflowInsStepXmlElemIllegal);
            }

            // Numbers and the submit time below are parsed with the current culture, matching
            // GetXml, which writes them with the current culture; text written under one culture
            // may fail to parse under another.
            string fromstate = node.SelectSingleNode("fromstate").InnerText;
            string tostate = node.SelectSingleNode("tostate").InnerText;

            // States are looked up by name in the template; an unknown name raises PSException
            // WorkflowTemplateIllegal with the template's display name and the missing state name.
            if (!workflowInstance.InstanceTemplate.States.ContainsKey(fromstate))
            {
                throw new PSException(PSExceptionType.WorkflowTemplateIllegal, string.Format(CultureInfo.CurrentCulture, StringInformationRes.NotFoundStateInWorkflowTemplate, workflowInstance.InstanceTemplate.DisplayName, fromstate));
            }
            if (!workflowInstance.InstanceTemplate.States.ContainsKey(tostate))
            {
                throw new PSException(PSExceptionType.WorkflowTemplateIllegal, string.Format(CultureInfo.CurrentCulture, StringInformationRes.NotFoundStateInWorkflowTemplate, workflowInstance.InstanceTemplate.DisplayName, tostate));
            }


            // Must be assigned before ParseAction runs, because the action is looked up in
            // FromState's actions.
            _fromState = workflowInstance.InstanceTemplate.States[fromstate];
            _toState = workflowInstance.InstanceTemplate.States[tostate];




            //id
            _id = node.SelectSingleNode("id").InnerText;
            //step
            _stepNumber = int.Parse(node.SelectSingleNode("step").InnerText, CultureInfo.CurrentCulture);

            //percent
            _percent = int.Parse(node.SelectSingleNode("percent").InnerText, CultureInfo.CurrentCulture);

            //action
            _action = ParseAction(node.SelectSingleNode("action").InnerText);

            //submit time

            _submitTime = DateTime.Parse(node.SelectSingleNode("submittime").InnerText, CultureInfo.CurrentCulture);

            //owner
            _owner = GetMember(node.SelectSingleNode("owner/member"));

            //from
            _from = GetMember(node.SelectSingleNode("from/member"));

            // Each list is built from its own child element with the instance and its site; the
            // collection constructor decides what happens when the element is absent.
            _to = new PSWorkflowMemberCollection(node.SelectSingleNode("to"), _workflowInstance, _workflowInstance.Site);

            _cc = new PSWorkflowMemberCollection(node.SelectSingleNode("cc"), _workflowInstance, workflowInstance.Site);

            _bcc = new PSWorkflowMemberCollection(node.SelectSingleNode("bcc"), _workflowInstance, _workflowInstance.Site);
            //files
            _files = ParseFiles(node.SelectSingleNode("files"));

            _description = node.SelectSingleNode("description").InnerText;
            // Every '#' in the stored description becomes a space, so "a#b" reads back as "a b";
            // GetXml writes the description unchanged.
            _description = _description.Replace('#', ' ');
        }

        /// <summary>
        /// Returns an empty list, never null, when the files element is absent or has no children;
        /// otherwise each child node becomes one attachment, in document order, whatever its
        /// element name.
        /// </summary>
        private List<PSAttachement> ParseFiles(XmlNode xmlNode)
        {
            List<PSAttachement> files = new List<PSAttachement>();
            if (xmlNode == null || xmlNode.ChildNodes == null || xmlNode.ChildNodes.Count == 0)
                return files;
            XmlNodeList fileList = xmlNode.ChildNodes;
            foreach (XmlNode file in fileList)
            {
                PSAttachement attachment = ParseFile(file);
                files.Add(attachment);
            }

            return files;
        }

        /// <summary>
        /// Each file node must have id, dirname, leafname, fileversion and author children, or the
        /// InnerText access throws.
        /// </summary>
        private PSAttachement ParseFile(XmlNode node)
        {
            string Id = node.SelectSingleNode("id").InnerText;


            string dirname = node.SelectSingleNode("dirname").InnerText;
            string leafname = node.SelectSingleNode("leafname").InnerText;
            string urlsuffix = Path.Combine(dirname, leafname);
            // The path is domain, dirname and leafname joined with the platform separator, then
            // every backslash becomes a slash; for example "host", "docs" and "a.txt" give
            // "host\docs\a.txt" on Windows and end as "host/docs/a.txt".
            string filePath = Path.Combine(WorkflowInstance.Site.Domain, urlsuffix).Replace("\\", "/");
            string FileVersion = node.SelectSingleNode("fileversion").InnerText;
            string Author = node.SelectSingleNode("author").InnerText;

            return new PSAttachement(Id, filePath, FileVersion, leafname, Author);
        }

        /// <summary>
        /// Returns null when the node or its type child is missing; type "user" gives a
        /// PSWorkflowUser, "group" gives a PSWorkflowGroup, and any other text also gives null.
        /// </summary>
        private PSWorkflowMember GetMember(XmlNode node)
        {
            if (node == null)
                return null;
            XmlNode typeNode = node.SelectSingleNode("type");
            if (typeNode == null)
                return null;
            PSWorkflowMember user = null;
            switch (typeNode.InnerText)
            {
                case "user":

                    user = new PSWorkflowUser(node, _workflowInstance, _workflowInstance.Site);

                    break;
                case "group":

                    user = new PSWorkflowGroup(node, _workflowInstance, _workflowInstance.Site);

                    break;
            }
            return user;

        }

        /// <summary>
        /// Looks the name up among FromState's actions, so it depends on _fromState being set; an
        /// unknown name raises PSException ActionNotFoundInTheWorkflowState with the state's
        /// display name.
        /// </summary>
        private PSWorkflowStateAction ParseAction(string actionName)
        {

            if (!FromState.Actions.ContainsKey(actionName))
            {
                throw new PSException(PSExceptionType.ActionNotFoundInTheWorkflowState, string.Format(CultureInfo.CurrentCulture, StringInformationRes.NotFoundActionFromTheWorkflowState, FromState.DisplayName, actionName));
            }

            return FromState.Actions[actionName];


        }


        /// <summary>
        /// 步骤ID
        /// the id of the step
        /// </summary>
        public string Id
        {
            get { return _id; }
            internal set { _id = value; }
        }

        /// <summary>
        /// 工作流实例
        /// the instance of the step
        /// </summary>
        public PSWorkflowInstance WorkflowInstance
        {
            get { return _workflowInstance; }
            internal set { _workflowInstance = value; }
        }

        /// <summary>
        /// 步骤的序号
        /// the number of the step
        /// </summary>
        public int StepNumber
        {
            get { return _stepNumber; }
            internal set { _stepNumber = value; }
        }

        /// <summary>
        /// 采取的动作
        /// the action for the step
        /// </summary>
        public PSWorkflowStateAction Action
        {
            get { return _action; }
            internal set { _action = value; }
        }

        /// <summary>
        /// 步骤的进度
        /// the percent of the step
        /// </summary>
        public int Percent
        {
            get { return _percent; }
            internal set { _percent = value; }
        }

        /// <summary>
        /// 所属的起始状态
        /// the previous state of the step
        /// </summary>
        public PSWorkflowState FromState
        {
            get { return _fromState; }
            internal set { _fromState = value; }
        }

        /// <summary>
        /// 采取动作后转换的状态
        /// the next state of the step will trun to
        /// </summary>
        public PSWorkflowState ToState
        {
            get { return _toState; }
            internal set { _toState = value; }
        }

        /// <summary>
        /// 步骤提交的时间.
        /// The time the step is submit
        /// </summary>
        public DateTime SubmitTime
        {
            get { return _submitTime; }
            internal set { _submitTime = value; }
        }

        /// <summary>
        /// 工作流成员-拥有者
        /// The owner of the step
        /// Our store procedure need a member to represent it
        /// </summary>
        public PSWorkflowMember Owner
        {
            get { return _owner; }
            internal set { _owner = value; }
        }

        /// <summary>
        /// 工作流成员-起始人
        /// The From, for indentify who submit the step.
        /// </summary>
        public PSWorkflowMember From
        {
            get { return _from; }
            internal set { _from = value; }
        }

        /// <summary>
        /// 步骤的目标接收人
        /// The member list in the To.
        /// </summary>
        public PSWorkflowMemberCollection To
        {
            get { return _to; }
            internal set
            {
                _to = value;
            }
        }

        /// <summary>
        /// 步骤的抄送人
        /// The member list in the cc.
        /// </summary>
        public PSWorkflowMemberCollection CC
        {
            get { return _cc; }
        }

        public PSWorkflowMemberCollection Bcc
        {
            get { return _bcc; }
        }

        /// <summary>
        /// 附件列表
        /// the id of the relevent files
        /// </summary>
        public List<PSAttachement> Files
        {
            get { return _files; }
        }

        /// <summary>
        /// 步骤描述
        /// the description of the step
        /// </summary>
        public string Description
        {
            get { return _description; }
            internal set { _description = value; }
        }

        /// <summary>
        /// 步骤标记
        /// the MetaData of the step
        /// </summary>
        public XmlNode MetaData
        {
            get { return _metaData; }
            internal set { _metaData = value; }
        }

        /// <summary>
        /// Built fresh on every read, so it reflects the current property values.
        /// </summary>
        public string Xml
        {
            get { return GetXml(); }
        }

        /// <summary>
        /// Writes the fragment in a fixed element order; Action, FromState, ToState and
        /// WorkflowInstance must be non-null or the name and id reads throw. Owner is written
        /// without masks, From with masks, and To and CC without; Bcc is not written.
        /// </summary>
        private string GetXml()
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb, CultureInfo.CurrentCulture);
            // No WriteStartDocument call, so no XML declaration is written and the fragment can be
            // placed inside the collection's "<instance>" wrapper.
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("instancestep");

            writer.WriteElementString("id", this.Id);
            writer.WriteElementString("instanceid", WorkflowInstance.Id);
            // Step, percent and submit time use the current culture, the same culture InitialStep
            // parses with.
            writer.WriteElementString("step", StepNumber.ToString(CultureInfo.CurrentCulture));
            writer.WriteElementString("action", Action.Name);
            writer.WriteElementString("percent", Percent.ToString(CultureInfo.CurrentCulture));
            writer.WriteElementString("fromstate", FromState.Name);
            writer.WriteElementString("tostate", ToState.Name);
            writer.WriteElementString("submittime", SubmitTime.ToString(CultureInfo.CurrentCulture));

            writer.WriteStartElement("owner");
            WriteMemberInfo(ref writer, Owner, false);
            writer.WriteEndElement();

            writer.WriteStartElement("from");
            WriteMemberInfo(ref writer, From, true);
            writer.WriteEndElement();

            writer.WriteStartElement("to");
            WriteMembers(ref writer, To, false);
            writer.WriteEndElement();

            writer.WriteStartElement("cc");
            WriteMembers(ref writer, CC, false);
            writer.WriteEndElement();

            writer.WriteStartElement("files");
            WriteFiles(ref writer, this.Files);
            writer.WriteEndElement();

            writer.WriteElementString("description", Description);
            // Always empty; _metaData is not serialized.
            writer.WriteElementString("metadata", "");

            writer.WriteEndElement();
            // Closing flushes the writer into sb; reading sb before this could miss buffered
            // output.
            writer.Close();
            return sb.ToString();


        }

        /// <summary>
        /// A null list writes nothing, which leaves an empty "files" element.
        /// </summary>
        private void WriteFiles(ref XmlTextWriter writer, List<PSAttachement> files)
        {
            if (files == null)
                return;
            foreach (PSAttachement file in files)
            {
                WriteFileInfo(writer, file);
            }
        }

        /// <summary>
        /// Only fileid and fileversion carry values; every other child holds a single space, and a
        /// null attachment writes nothing.
        /// </summary>
        private void WriteFileInfo(XmlTextWriter writer, PSAttachement file)
        {
            if (file == null)
                return;

            writer.WriteStartElement("file");
            writer.WriteElementString("id", " ");
            writer.WriteElementString("siteid", " ");
            writer.WriteElementString("webid", " ");
            writer.WriteElementString("dirname", " ");
            writer.WriteElementString("fileid", file.FileId);
            writer.WriteElementString("author", " ");
            writer.WriteElementString("leafname", " ");
            writer.WriteElementString("extension", " ");
            // The current version is sent as "0"; any other version sends file.Version as it is.
            writer.WriteElementString("fileversion", file.ISCurrentVersion ? "0" : file.Version);
            writer.WriteElementString("path", " ");
            writer.WriteElementString("name", " ");
            writer.WriteElementString("description", " ");
            writer.WriteEndElement();
            writer.Flush();


        }
        /// <summary>
        /// Applies the same mask flag to every member; a null collection writes nothing, leaving
        /// its enclosing element empty.
        /// </summary>
        private void WriteMembers(ref XmlTextWriter writer, PSWorkflowMemberCollection members, bool mask)
        {
            if (members == null)
                return;
            foreach (PSWorkflowMember member in members)
            {
                WriteMemberInfo(ref writer, member, mask);
            }
        }

        /// <summary>
        /// Write the workflow-member node to our request xml
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="member"></param>
        private void WriteMemberInfo(ref XmlTextWriter writer, PSWorkflowMember member, bool addMask)
        {
            // A null member writes nothing, so for example a null Owner yields an empty "owner"
            // element.
            if (member == null)
                return;
            writer.WriteStartElement("member");
            writer.WriteElementString("id", member.Id.ToString());
            //if is a user, add mask group

            PSWorkflowUser user = member as PSWorkflowUser;
            // Only PSWorkflowUser instances are written as "user"; every other member type is
            // written as "group" and never gets masks.
            if (user != null)
            {
                writer.WriteElementString("type", "user");
                //the masks for normal user.
                if (addMask)
                {

                    // The masks element is only written for users when addMask is true, which
                    // GetXml uses only for From.
                    writer.WriteStartElement("masks");
                    // With no mask groups a single empty maskid is written, so the masks element
                    // always has at least one child.
                    if (user.MaskGroups.Count == 0)
                    {
                        writer.WriteElementString("maskid", "");
                    }
                    for (int i = 0; i < user.MaskGroups.Count; i++)
                    {

                        // Null entries from GetAt are skipped and write no maskid.
                        PSWorkflowMember mask = user.MaskGroups.GetAt(i);
                        if (mask != null)
                        {
                            // A mask whose id matches the user's own id is written as an empty
                            // maskid; for user "42" with masks 42 and 7 the output is maskid ""
                            // then maskid "7".
                            if (user.Id == mask.Id.ToString())
                            {
                                writer.WriteElementString("maskid", "");
                            }
                            else
                            {
                                writer.WriteElementString("maskid", mask.Id.ToString());
                            }

                        }
                    }
                    writer.WriteEndElement();
                }


            }
            else //is a group
            {
                writer.WriteElementString("type", "group");
            }
            writer.WriteEndElement();
            // Flushes after each member so its element is pushed to the underlying StringWriter.
            writer.Flush();
        }


    }
}
