/*
 * Represents a workflow template parsed from a workflowtemplate XML element. Initial reads the
 * numeric index, version and dates, and everything describing the workflow itself (states,
 * actions, name, ID, image, schema) is delegated to a PSWorkflowTemplateContentProxy built from
 * the templatecontent child. The AddWorkflowInstanceTemplate overloads all funnel into one private
 * method. That method asks the extension web service to create an instance template and wraps the
 * XML reply as a PSWorkflowInstanceTemplate. The parameterless constructor skips Initial, so such
 * an object has no content proxy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using DormeMex.ClientLibrary;

namespace DormeMex.ClientLibrary  {
    /// <summary>
    /// 工作流模板类.
    /// </summary>
    public class PSWorkflowTemplate:IPSWorkflowTemplateContent {
        #region Definitions

        private PSSite _site;

        /// <summary>
        /// Holds the parsed document only when the object is built from a string; the XmlNode
        /// constructor leaves it null.
        /// </summary>
        private XmlDocument doc;

        private int _index;

        /// <summary>
        /// Null after the parameterless constructor. Every delegating member below then throws
        /// NullReferenceException, except GetWorkflowTemplateObject, which checks for it.
        /// </summary>
        private PSWorkflowTemplateContentProxy _templateContent;

        /// <summary>
        /// This default and the two date defaults apply only to objects that never run Initial;
        /// Initial overwrites all three from the XML.
        /// </summary>
        private string _version = "";

        private DateTime _modifyDate = DateTime.Now;

        private DateTime _createDate = DateTime.Now;
        #endregion

        #region Instance Methods

        public PSWorkflowTemplate() {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public PSWorkflowTemplate(String content,PSSite site) {
            doc = new XmlDocument();
            doc.LoadXml(content);

            Initial(doc.DocumentElement, site);
        }

        internal PSWorkflowTemplate(XmlNode node, PSSite site) {
            Initial(node, site);
        }

        private void Initial(XmlNode node, PSSite site) {
            this._site = site;

            //确定该node节点是一个工作流模板节点
            if (node.Name != "workflowtemplate") {//xml元素不合法。
                    throw new ArgumentException
                        (
                        Resources.StringInformationRes.WorkflowTemplateXmlElementOfIllegal);
            }

            // After the name check, each child read assumes the element exists. A missing id,
            // templatecontent, version, modifytime or createdate makes SelectSingleNode return
            // null, and the next member access throws NullReferenceException.
            XmlNode indexNode = node.SelectSingleNode("id");
            this._index = Int32.Parse(indexNode.InnerText, 
                CultureInfo.CurrentCulture);

            XmlNode contentNode = node.SelectSingleNode("templatecontent");
            _templateContent = new PSWorkflowTemplateContentProxy(
                contentNode.InnerXml,site);

            this._version = node.SelectSingleNode("version").InnerText;
            // Both dates parse with the current culture, so their text must match a format that
            // culture accepts.
            this._modifyDate = DateTime.Parse(node.SelectSingleNode(
                "modifytime").InnerText, CultureInfo.CurrentCulture);
            this._createDate = DateTime.Parse(node.SelectSingleNode(
                "createdate").InnerText, CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// 工作流模板的索引编号
        /// </summary>
        public int Index {
            get { return _index; }
        }
        /// <summary>
        /// 版本.
        /// </summary>
        public string Version {
            get { return _version; }
        }
        public DateTime ModifyDate {
            get { return _modifyDate; }
        }
        public DateTime CreateDate {
            get { return _createDate; }
        }
        protected string Xml {
            get { return GetXml(); }
        }
        private string GetXml() {
            StringBuilder strb = new StringBuilder();
            // Builds sibling elements with no enclosing root; id and templateguid both receive the
            // ID Guid, and the content is whatever the proxy's ToString returns.
            strb.AppendFormat("<id>{0}</id>", ID);
            strb.AppendFormat("<templateguid>{0}</templateguid>",ID.ToString());
            strb.AppendFormat("<templatecontent>{0}</templatecontent>",_templateContent.ToString());
            strb.AppendFormat("<version>{0}</version>", Version);
            // ToString with no format uses the current culture's default date and time pattern.
            strb.AppendFormat("<modifytime>{0}</modifytime>", ModifyDate.ToString());
            strb.AppendFormat("<createdate>{0}</createdate>", CreateDate.ToString());
            return strb.ToString();
        }
        /// <summary>
        /// 添加工作流实例模板到任务
        /// </summary>
        public PSWorkflowInstanceTemplate AddWorkflowInstanceTemplate(PSTaskItem task) {
            // A null task is rejected with ArgumentException; otherwise the task's id and its
            // parent project's id are passed on, and a task without a parent project throws when
            // ParentProject.Id is read.
            if (task == null)
            {//任务为空
                throw new ArgumentException(
                    Resources.StringInformationRes.ParameterTaskCanNotBeEmpty);
            }
            return AddWorkflowInstanceTemplate(task.Id, task.ParentProject.Id);
        }

        private PSWorkflowInstanceTemplate AddWorkflowInstanceTemplate(string taskid, string parentProjectID) {
            PSWorkflowInstanceTemplate template = null;
            // A new helper is created for each call; the service receives the task id, this
            // template's ID and the project id as strings.
            WebServiceHelper helper = new WebServiceHelper(_site.Url);

            string resultXml = helper.PSExtentionHelper.AddWorkflowInstanceTemplateForTask(
                taskid, this.ID.ToString(),parentProjectID);

            WebServiceHelper.HandleResult(resultXml);

            // An empty reply yields null. Otherwise the reply must have an instancetemplate root
            // for the public PSWorkflowInstanceTemplate constructor to accept it.
            if (String.IsNullOrEmpty(resultXml))
            {
                return template;
            }

            template = new PSWorkflowInstanceTemplate(resultXml, _site);
            return template;
        }
        /// <summary>
        /// 添加工作流实例模板
        /// </summary>
        public PSWorkflowInstanceTemplate AddWorkflowInstanceTemplate() {
            // Passes Guid.Empty's string form for both the task id and the project id.
            return AddWorkflowInstanceTemplate(Guid.Empty.ToString(),Guid.Empty.ToString());
        }
        /// <summary>
        /// 添加工作流实例模板
        /// </summary>
        public PSWorkflowInstanceTemplate AddWorkflowInstanceTemplate(string projectid)
        {
            // Only the task id is fixed to Guid.Empty's string form; the project id is passed
            // through exactly as given.
            return AddWorkflowInstanceTemplate(Guid.Empty.ToString(),projectid);
        }


        /// <summary>
        /// 得到工作流程对象
        /// </summary>
        public string GetWorkflowTemplateObject()
        {
            // Returns an empty string instead of throwing when there is no content proxy, as after
            // the parameterless constructor.
            if (_templateContent != null)
            {
                return _templateContent.GetWorkflowTemplateObject();
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region IPSWorkflowTemplateContent 成员

        /// <summary>
        /// 得到工作流图片对象
        /// </summary>
        public PSWorkflowImage Image
        {
            get { return _templateContent.Image;}
        }
        /// <summary>
        /// 得到CultureInfo对象
        /// </summary>
        public CultureInfo CurrentInfo
        {
            get { return _templateContent.CurrentInfo;}
        }
        /// <summary>
        /// 得到工作流显示名称
        /// </summary>
        public string DisplayName
        {
            get { return _templateContent.DisplayName;}
        }
        /// <summary>
        /// 得到工作流第一个工作流状态
        /// </summary>
        public PSWorkflowState FirstState
        {
            get { return _templateContent.FirstState;}
        }
        /// <summary>
        /// 得到工作流状态对象
        /// </summary>
        public PSWorkflowState GetState(string name)
        {
            return _templateContent.GetState(name); 
        }
        /// <summary>
        /// 得到工作流状态集合
        /// </summary>
        public Dictionary<string, PSWorkflowState> GetStates()
        {
            return _templateContent.GetStates();
        }
        /// <summary>
        /// 得到动作对象
        /// </summary>
        public PSWorkflowAction GetAction(string name)
        {
            return _templateContent.GetAction(name);
        }
        /// <summary>
        /// 工作流模板编号
        /// </summary>
        public Guid ID
        {
            // Taken from the template content, not from the numeric id element that Index holds.
            get { return _templateContent.ID; }
        }
        /// <summary>
        /// 得到元数据schema
        /// </summary>
        public XmlNode MetadataSchema
        {
            get { return _templateContent.MetadataSchema; }
        }
        /// <summary>
        /// 得到Name
        /// </summary>
        public string Name
        {
            get { return _templateContent.Name; }
        }
        /// <summary>
        /// 得到状态集合
        /// </summary>
        public Dictionary<string, PSWorkflowState> States
        {
            get { return _templateContent.States; }
        }
        #endregion
    }
}
