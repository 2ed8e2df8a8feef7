/*
 * Wraps one workflow instance template read from an instancetemplate XML element. Its fields are
 * parsed once in Initial and then exposed read-only, while questions about the workflow definition
 * (states, actions, image, names, schema) are passed to a PSWorkflowTemplateContentProxy built
 * from the templatecontent child. Both constructors create a WebServiceHelper for the site URL
 * before calling Initial, which also resolves the parent PSWorkflowTemplate through the site's
 * WorkflowTemplates. LaunchWorkflow and the instance listing call the extension web service with
 * the numeric Index. The instance list is fetched lazily and cached until LoadWorkflowInstance
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using DormeMex.ClientLibrary;

namespace DormeMex.ClientLibrary 
{
 /// <summary>
    /// 实例模板类
    /// </summary>
public class PSWorkflowInstanceTemplate : IPSWorkflowInstanceOwner, IPSWorkflowTemplateContent, IDisposable
{

    #region 声明变量
    /// <summary>
    /// Long-lived helper used by GetWorkflowInstances and released in Dispose; LaunchWorkflow opens
    /// its own short-lived helper instead of using this one.
    /// </summary>
    private WebServiceHelper _helper;
    private PSSite _site;
    private PSWorkflowTemplateContentProxy _templateContent;
        
    /// <summary>
    /// Numeric value from the id element; this index, not the Guid, is what the web service calls
    /// receive.
    /// </summary>
    private int _index;
    /// <summary>
    /// Guid from instancetemplateguid, exposed as ID; unlike PSWorkflowTemplate.ID it does not come
    /// from the template content.
    /// </summary>
    private Guid _id;
    /// <summary>
    /// Stays Guid.Empty when the XML has no projectid element, since that is the only child read
    /// conditionally.
    /// </summary>
    private Guid _projectid;
    private String _description;
    private DateTime _modifyTime;
    private String _title;
    private PSTaskItem _task;
    private PSWorkflowTemplate _template;
        
    /// <summary>
    /// Null until the first WorkflowInstances read or LoadWorkflowInstance call fills it.
    /// </summary>
    private PSWorkflowInstanceCollection _workflowInstances;
    private bool _disposed;
    #endregion
    /// <summary>
    /// 标题
    /// </summary>
    public string Title
    {
        get { return _title; }
    }
    /// <summary>
    /// 描述
    /// </summary>
    public string Description
    {
        get { return _description; }
    }
    /// <summary>
    /// 更新时间
    /// </summary>
    public DateTime ModifyTime
    {
        get { return _modifyTime; }
    }
    
    /// <summary>
    /// 得到工作流动作对象
    /// </summary>
    public PSWorkflowAction GetAction(string name)
    {
        return _templateContent.GetAction(name);
    }

    /// <summary>
    /// Not read from the XML; it starts empty and changes only through the MetaData setter.
    /// </summary>
    private string _metaData = "";
    /// <summary>
    /// 构造函数
    /// </summary>
    public PSWorkflowInstanceTemplate(String content, PSSite site)
    {
        _helper = new WebServiceHelper(site.Url);
        XmlDocument doc = new XmlDocument();
        // LoadXml throws XmlException for malformed content before any field is set.
        doc.LoadXml(content);
        Initial(doc.DocumentElement, site);
    }

    internal PSWorkflowInstanceTemplate(XmlNode node, PSSite site)
    {
        _helper = new WebServiceHelper(site.Url);
        Initial(node, site);
    }

    private void Initial(XmlNode node, PSSite site) 
    {
        this._site = site;
        // The element name must be exactly instancetemplate (case-sensitive); anything else throws
        // ArgumentException before any child is read.
        if (node.Name != "instancetemplate") 
        {
            //xml的元素不合法。
            throw new ArgumentException(
              Resources.StringInformationRes.WorkflowInsTempXmlElemIllegal);
        }

        XmlNode indexNode = node.SelectSingleNode("id");
       // Int32.Parse throws on a non-numeric id. A missing id element makes indexNode null, so the
       // InnerText access throws NullReferenceException, and the same holds for every child read
       // below except projectid.
       this._index = Int32.Parse(indexNode.InnerText, 
          CultureInfo.CurrentCulture);

       this._id = new Guid(node.SelectSingleNode(
           "instancetemplateguid").InnerText);

        if (node.SelectSingleNode("projectid") != null)
        {
            this._projectid = new Guid(node.SelectSingleNode(
               "projectid").InnerText);
        }

        XmlNode contentNode = node.SelectSingleNode(
            "templatecontent");

        _templateContent = new PSWorkflowTemplateContentProxy(
            contentNode.InnerXml, site);

        this._description = node.SelectSingleNode(
            "description").InnerText;

        this._title = node.SelectSingleNode("title").InnerText;

        // Parsed with the current culture, so the text must be in a date format that culture
        // accepts.
        this._modifyTime = DateTime.Parse(node.SelectSingleNode(
            "modifytime").InnerText, CultureInfo.CurrentCulture);

        string templateGuid = node.SelectSingleNode(
            "templateguid").InnerText;

        // Must run after _site is assigned at the top, because the Site property returns that
        // field; the template is looked up by the templateguid text.
        _template = Site.WorkflowTemplates[templateGuid];
    }

    /// <summary>
    ///  工作流实例模板的索引
    /// </summary>
    public int Index { get { return _index;} }

    /// <summary>
    /// 任务
    /// </summary>
    public PSTaskItem Task
    {
        get { return this._task; }
        set { this._task = value; }
    }

    /// <summary>
    /// 工作流模板对象
    /// </summary>
    public PSWorkflowTemplate Template { get { return _template; } }

    /// <summary>
    /// 项目编号
    /// </summary>
    public Guid ProjectID
    {
        get { return _projectid; }
        set { _projectid = value; }
    }

    /// <summary>
    /// 工作流实例元数据
    /// </summary>
    public string MetaData
    {
        get { return _metaData; }
        set { _metaData = value; }
    }

    /// <summary>
    /// 启动工作流
    /// </summary>
    public PSWorkflowInstance LaunchWorkflow(PSTaskItem task)
    {
        string resultXml;
        using (WebServiceHelper helper = new WebServiceHelper(_site.Url))
        {
            // The service receives the Index and the current user's id as strings formatted with
            // the current culture.
            resultXml = helper.PSExtentionHelper.NewWorkflowInstance(
                Index.ToString(CultureInfo.CurrentCulture),
                _site.CurrentUser.Id.ToString(CultureInfo.CurrentCulture));
        }

        // HandleResult sees the reply before the empty check; an empty reply then makes the method
        // return null rather than an instance.
        WebServiceHelper.HandleResult(resultXml);

        if (String.IsNullOrEmpty(resultXml))
        {
            return null;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(resultXml);
        // The reply's root must be an instance element. The new PSWorkflowInstance is linked to
        // this template and to the given task, which is null when the parameterless overload is
        // used.
        XmlNode instanceNode = doc.SelectSingleNode("instance");

        PSWorkflowInstance instance = new PSWorkflowInstance(instanceNode, this.Site);
        instance.InstanceTemplate = this;

        instance.Task = task;
        return instance;
    }

    /// <summary>
    /// 启动工作流
    /// </summary>
    public PSWorkflowInstance LaunchWorkflow()
    {
        return LaunchWorkflow(null); 
    }
    internal String GetXml()
    {
        StringBuilder pData = new StringBuilder();

        return pData.ToString(); 
    }

    /// <summary>
    /// 加载工作流实例
    /// </summary>
    public void LoadWorkflowInstance()
    {
        // Unlike the WorkflowInstances getter, this always refetches and replaces any cached
        // collection.
        _workflowInstances = GetWorkflowInstances(); 
    }

    private PSWorkflowInstanceCollection GetWorkflowInstances()
    {
        // Queries by Index with an empty second argument and builds the collection from the raw
        // reply, with this template as its owner.
        string resultXml = _helper.PSExtentionHelper.GetWorkflowInstancesForInstanceTemplate(
            Index.ToString(CultureInfo.CurrentCulture), "");

        WebServiceHelper.HandleResult(resultXml);

        PSWorkflowInstanceCollection collection = new PSWorkflowInstanceCollection(resultXml, 
            this);
        return collection;
    }
    #region IPSWorkflowInstanceOwner 成员

    public PSSite Site
    {
        get { return this._site; }
    }

    #endregion

    #region IPSWorkflowInstanceOwner 成员


    public PSWorkflowInstanceCollection WorkflowInstances
    {
        get 
        {
            // Lazy load: the first read fetches from the service, and later reads return the
            // cached collection until LoadWorkflowInstance replaces it.
            if (_workflowInstances == null)
            {
                _workflowInstances = GetWorkflowInstances();

            }
            return _workflowInstances; 
        }
    }

    #endregion

    #region IPSWorkflowTemplateContent 成员

    public PSWorkflowImage Image
    {
        get { return _templateContent.Image; }
    }

    public CultureInfo CurrentInfo
    {
        get { return _templateContent.CurrentInfo; }
    }

    public string DisplayName
    {
        get { return _templateContent.DisplayName; }
    }

    public PSWorkflowState FirstState
    {
        get { return _templateContent.FirstState; }
    }

    public PSWorkflowState GetState(string name)
    {
        return _templateContent.GetState(name);
    }

    public Dictionary<string, PSWorkflowState> GetStates()
    {
        return _templateContent.GetStates(); 
    }

    public Guid ID
    {
        get { return this._id; }
    }

    public XmlNode MetadataSchema
    {
        get { return _templateContent.MetadataSchema; }
    }

    public string Name
    {
        get { return _templateContent.Name; }
    }

    public Dictionary<string, PSWorkflowState> States
    {
        get { return _templateContent.States; }
         
    }

    #endregion

    #region IDisposable 成员

    protected virtual void Dispose(Boolean disposing) {
        // The _disposed flag makes a repeated Dispose call skip releasing the helper again.
        if (!_disposed){
            if (disposing){
                if (_helper != null)
                {
                    _helper.Dispose();
                }
            }

        }
        _disposed = true;
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
}
