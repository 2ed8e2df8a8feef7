/*
 * Represents a connection to one server site and serves as the root node of the client object
 * tree. LogOn checks credentials, stores them and a helper in WebServiceHelper's static defaults,
 * resolves the real site URL and finds the current user. Other classes and several members here
 * rely on those static defaults, and LogOff clears them. The root project, recycle bin, search,
 * configuration, system account, personal tree, workflow templates and reports are built on first
 * use and kept in fields; Refresh drops only the root project and reports. GetObject turns a full
 * URL into a project, folder or file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web.Services;
using System.Windows.Forms;
using System.Net;
using System.Globalization;
using System.IO;
using DormeMex.Common;
using DormeMex.ClientLibrary.ProjectServices;
using DormeMex.ClientLibrary.ExtentionServices;
using DormeMex.ClientLibrary.Resources;
using DormeMex.ClientLibrary.Property;
namespace DormeMex.ClientLibrary
{
    public class PSSite : PSNode, IDisposable
    {
        #region Members-------------------------------

        private string _url;
        private EventBroker _events;
        private IPSNode _currentNode;
        private PSProject _rootProject;
        private PSRecycleBin _recycleBin;
        private PSSearch _search;
        private PSSystemConfig _siteConfig;
        private PSUser _systemAccount;
        /// <summary>
        /// Replaced by LogOn and by several query methods with a helper for the current Url. Id and
        /// GetWorkflowTemplates use it without creating one, so one of those calls must come first.
        /// </summary>
        private WebServiceHelper _helper;
        private PSUser _user;
        private PSServerSetting _serverSettings;
        /// <summary>
        /// Report cache, filled by GetReports while it is empty and cleared by Refresh.
        /// </summary>
        private List<PSReport> _reports = new List<PSReport>();
        private IPSNode _personalRoot;
        private Dictionary<string, PSWorkflowTemplate> _workflowTemplates;
        private bool _disposed = false;
       
        #endregion
       
        #region Construction---------------------------

        /// <summary>
        /// Only stores the URL; no server call happens until LogOn or a lazy member is used. LogOn
        /// may replace the URL with the one the server reports.
        /// </summary>
        public PSSite(string url)
        {
            _url = url;
            _events = new EventBroker();
        }
        #endregion
        #region Public Properties----------------------
        /// <summary>
        /// Fetched once from the server through _helper, then cached in _id.
        /// </summary>
        public override string Id
        {
            get
            {
                if (string.IsNullOrEmpty(_id))
                {
                    _id = _helper.PSStorageHelper.GetCurrentSiteID();
                }
                return _id;
            }
        }
        public string Domain
        {
            get
            {
                return this.ParseDomain();
            }
        }

        private string ParseDomain()
        {
            string domain = string.Empty;
            int tagIndex = this.Url.IndexOf("//", StringComparison.OrdinalIgnoreCase);
            string scheme = this.Url.Substring(0, tagIndex);
            string urlWithoutScheme = this.Url.Substring(tagIndex + 1, this.Url.Length - tagIndex - 1);
            foreach (string item in urlWithoutScheme.Split('/'))
            {
                if (!string.IsNullOrEmpty(item))
                {
                    domain = scheme + "//" + item;
                    break;
                }
            }
            return domain;
        }
        public override PSNodeType NodeType
        {
            get { return PSNodeType.Site; }
        }

        /// <summary>
        /// The site is its own Site; assignments are ignored.
        /// </summary>
        public override PSSite Site
        {
            get
            {
                return this;
            }
            set
            {
            }
        }

        public override EventBroker Events
        {
            get { return _events; }
        }

        public string Url
        {
            get { return _url; }
        }

        public IPSNode CurrentNode
        {
            get
            {
                return _currentNode;
            }
            // The change event fires on the root project's broker with the old and new nodes
            // before the field changes. Reading RootProject here may build and expand it.
            set
            {
                this.RootProject.Events.FireCurrentNodeChanged(_currentNode, value);
                _currentNode = value;
            }
        }

        public PSRecycleBin RecycleBin
        {
            get
            {
                if (_recycleBin == null) _recycleBin = new PSRecycleBin(this);
                return _recycleBin;
            }
        }

        public PSSearch Search
        {
            get
            {
                if (_search == null)
                    _search = new PSSearch(this);
                return _search;
            }
        }

        /// <summary>
        /// Built from the current Url on first use, bound to this site and expanded. The instance
        /// then stays until Refresh, even if LogOn later changes Url.
        /// </summary>
        public PSProject RootProject
        {
            get
            {
                if (_rootProject == null)
                {
                    _rootProject = new PSProject(this.Url);
                    _rootProject.Site = this;
                    _rootProject.Expand();
                }
                return _rootProject;
            }
        }

        /// <summary>
        /// Replaces _helper with a new helper for Url and returns the raw XML after HandleResult.
        /// </summary>
        public string GetAllProjects(string filter)
        {
            this._helper = new WebServiceHelper(this.Url);
            string retVal = this._helper.PSStorageHelper.GetAllProjects(filter);
            WebServiceHelper.HandleResult(retVal);
            return retVal;
        }

        public string GetProjectXml(string id)
        {
            this._helper = new WebServiceHelper(this.Url);
            string retVal = this._helper.PSStorageHelper.GetProjectXml(id);
            WebServiceHelper.HandleResult(retVal);
            return retVal;
        }

        /// <summary>
        /// Throws FormatException if the returned string is not a GUID; the reply is not passed to
        /// HandleResult.
        /// </summary>
        private Guid GetProjectID(string projectwebid)
        {
            WebServiceHelper helper = new WebServiceHelper(this.Url);
            string retVal = helper.PSStorageHelper.GetProjectID(projectwebid);
            return new Guid(retVal);
        }
        /// <summary>
        /// Parses the reply straight into a PSGroup from its root element, without HandleResult.
        /// </summary>
        public PSGroup GetGroupByName(string projectwebid, string name)
        {
            WebServiceHelper helper = new WebServiceHelper(this.Url);
            string result = helper.PSPermissionHelper.GetGroupByName(projectwebid, name);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(result);
            return new PSGroup(doc.DocumentElement);
        }
        
        /// <summary>
        /// Reads the attachment of the "Company" configuration item and returns the text of
        /// Company/projectmanagergroup under its root element. Returns an empty string when the
        /// content is empty or the element is missing. Any parsing exception is also swallowed and
        /// gives an empty string.
        /// </summary>
        public string GetProjectMamageGroupName()
        {
            string retVal = "";
            PSSystemConfig config = new PSSystemConfig(this);
            string content = config.GetConfigItemAttachmentContent("Company");
            if (content != "")
            {
                try
                {
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(content);
                    XmlNode projectmanagergroup = xd.DocumentElement.SelectSingleNode("Company/projectmanagergroup");
                    if (projectmanagergroup != null)
                    {
                        retVal = projectmanagergroup.InnerText;
                    }
                }
                catch { }
            }
            return retVal;
        }

        public PSUserCollection Users
        {
            get
            {
                // Users and Groups both go through the root project, so they build it on first
                // use.
                return RootProject.Users;
            }
        }

        public PSGroupCollection Groups
        {
            get
            {
                return RootProject.Groups;
            }
        }

        public PSUser CurrentUser
        {
            get
            {
                return _user;
            }
        }
        public PSUser SystemAccount
        {
            get
            {
                // Fetched once through the static DefaultHelper, so it needs a prior LogOn. The
                // first PSUser element anywhere in the reply is used.
                if (_systemAccount == null)
                {
                    XmlDocument doc = new XmlDocument();
                    string retValue = WebServiceHelper.DefaultHelper.PSPermissionHelper.GetSystemAccount();
                    doc.LoadXml(retValue);
                    this._systemAccount = new PSUser(doc.SelectNodes("//PSUser")[0]);
                }
                return this._systemAccount;
            }
        }
        public PSSystemConfig SiteConfig
        {
            get
            {
                if (_siteConfig == null)
                {
                    _siteConfig = new PSSystemConfig(this);
                }
                return _siteConfig;
            }
        }

        public PSServerSetting ServerSettings
        {
            get
            {
                if (_serverSettings == null)
                {
                    _serverSettings = new PSServerSetting(this);
                }
                return _serverSettings;
            }
        }

        public IPSNode PersonalRoot
        {
            get
            {
                // Builds a fixed local tree without asking the server. It is a container holding
                // message, task, workflow, workspace and project management nodes, each named from
                // localized resources and parented to the root project. Throws
                // ArgumentNullException when no user is logged on; after the first build the tree
                // is cached.
                if (_personalRoot == null)
                {
                    if (this.CurrentUser == null)
                    {
                        throw new ArgumentNullException("CurrentUser");
                    }

                    CultureInfo culture = CultureInfo.CurrentCulture;
                    string personalXml = @"<PSContainer name='{0}' id='MyDesktop'>
                                                <PSMessage name='{1}' id='MyMessage'></PSMessage>
                                                <PSTask name='{2}' id='MyTask'></PSTask>
                                                <PSWorkflow name='{3}' id='MyWorkflow'/>
                                                <PSWorkspace name='{4}' id='MyWorkspace'/>
                                                <PSProjectManagement name='{5}' id='ProjectManagement'/>
                                            </PSContainer> ";
                    personalXml = string.Format(culture, personalXml,
                        StringInformationRes.MyDesktop,
                        StringInformationRes.MyMessage,
                        StringInformationRes.MyTask,
                        StringInformationRes.MyWorkflow,
                        StringInformationRes.MyWorkspace,
                        StringInformationRes.ProjectManagement);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(personalXml);
                    this._personalRoot = this.createChild(this.RootProject, doc.DocumentElement);
                }
                return this._personalRoot;
            }
        }

        public Dictionary<string, PSWorkflowTemplate> WorkflowTemplates
        {
            get
            {
                if (this._workflowTemplates == null)
                {
                    // Loaded once; later reads return the same dictionary.
                    _workflowTemplates = GetWorkflowTemplates();
                }

                return this._workflowTemplates;
            }
        }

        /// <summary>
        /// 该函数为帮助函数。
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, PSWorkflowTemplate> GetWorkflowTemplates()
        {
            // Uses _helper, so LogOn or another method that sets it must run first. An empty
            // reply, or a list without templates, gives an empty dictionary; a root other than
            // workflowtemplatelist throws. Templates are keyed by their ID text, and the first one
            // with a given ID wins.
            Dictionary<string, PSWorkflowTemplate> templates = new Dictionary<string, PSWorkflowTemplate>();
            string xml = this._helper.PSExtentionHelper.GetWorkflowTemplates();
            WebServiceHelper.HandleResult(xml);

            if (string.IsNullOrEmpty(xml))
            {
                return templates;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            XmlNode wftl = doc.DocumentElement;
            if (wftl.Name != "workflowtemplatelist")
            {
                throw new Exception(StringInformationRes.WorkflowTemplateDataIllegal);
            }

            XmlNodeList wftNodes = doc.SelectNodes("workflowtemplatelist/workflowtemplate");
            if (wftNodes == null || wftNodes.Count == 0)
            {
                return templates;
            }
            else
            {
                foreach (XmlNode node in wftNodes)
                {
                    PSWorkflowTemplate template = new PSWorkflowTemplate(node, this);
                    if (!templates.ContainsKey(template.ID.ToString()))
                    {
                        templates.Add(template.ID.ToString(), template);
                    }
                }
            }
           
            return templates;
        }

        #endregion
        #region Public Methods-------------------------
        public override void Refresh()
        {
            // The next access reloads the root project and reports; other cached members stay.
            this._rootProject = null;
            this._reports.Clear();
        }
        public override void ExecuteCommand(string cmd, object[] args)
        {
        }
        /// <summary>
        /// Login DormeMex.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        /// <returns>return true in successful operation,otherwise return false.</returns>
        public bool LogOn(string userName, string password, string domain)
        {
            // Domain, user name and password become one NetworkCredential for the other overload.
            NetworkCredential nc = new NetworkCredential(userName, password, domain);
            return this.LogOn(nc);
        }
        /// <summary>
        /// Login DormeMex.
        /// </summary>
        /// <param name="nc"></param>
        /// <returns>return true in successful operation, otherwise return false.</returns>
        public bool LogOn(NetworkCredential nc)
        {
            // Every failure handled here throws PSException instead of returning false. The method
            // returns true only after the user has been found.
            try
            {
                this._helper = new WebServiceHelper(this._url, nc);
                if (_helper.CheckCredentials())
                {
                    // These static defaults are shared with other classes and with members here
                    // that use DefaultHelper, such as SystemAccount and GetReports.
                    WebServiceHelper.DefaultCredentials = nc;
                    WebServiceHelper.DefaultHelper = _helper;

                    // The server returns the site URL for the one given. The helper is then
                    // rebuilt with it, and later calls use that URL.
                    this._url = WebServiceHelper.DefaultHelper.PSPermissionHelper.GetSiteUrl(this.Url);
                    if (string.IsNullOrEmpty(_url))
                    {
                        throw new PSException(PSExceptionType.UrlIsWrong);
                    }
                    this._helper = new WebServiceHelper(this._url, nc);
                    this._user = this.RootProject.Users.GetByName(nc.Domain + @"\" + nc.UserName);

                    if (this._user == null)
                    {
                        throw new PSException(PSExceptionType.AccountIsIncorrectOrNoPermission);
                    }

                    PSPropertyTempLates.Refresh();
                    return true;
                }
                else
                {
                    throw new PSException(PSExceptionType.UserCredentialsIncorrect);
                }
            }
            catch (WebException ex)
            {
                // HTTP 401 maps to UserCredentialsIncorrect, while 404 and any other HTTP status
                // map to UrlIsWrong. A failure without an HTTP response also gives UrlIsWrong,
                // with the WebAccessFail message.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse res = null;
                    if (ex.Response is HttpWebResponse)
                    {
                        res = (HttpWebResponse)ex.Response;
                    }
                    if (res != null)
                    {
                        switch (res.StatusCode)
                        {
                            case HttpStatusCode.NotFound:
                                throw new PSException(PSExceptionType.UrlIsWrong);
                            case HttpStatusCode.Unauthorized:
                                throw new PSException(PSExceptionType.UserCredentialsIncorrect);
                            default:
                                throw new PSException(PSExceptionType.UrlIsWrong);
                        }
                    }
                }
                throw new PSException(PSExceptionType.UrlIsWrong, StringInformationRes.WebAccessFail);
            }
        }
        /// <summary>
        /// Logoff DormeMex.
        /// </summary>
        public void LogOff()
        {
            // Clears the user and the static defaults; cached objects such as the root project and
            // reports are kept.
            if (this.CurrentUser != null)
            {
                this._user = null;
            }
            WebServiceHelper.DefaultCredentials = null;
            WebServiceHelper.DefaultHelper = null;
            _helper = null;
        }
        /// <summary>
        /// Build the instance of PSFolder.
        /// </summary>
        /// <param name="projectUrl">The project url.</param>
        /// <param name="relateUrl">The relative url of folder.</param>
        /// <returns>Return PSFolder, if doesn't exist return null.</returns>
        public PSFolder BuildFolder(string projectUrl, string relateUrl)
        {
            // Any exception while resolving gives null, and so does a node of another type.
            try
            {
                // Path.Combine may join the parts with a backslash; GetObject turns backslashes
                // into slashes.
                string url = Path.Combine(projectUrl, relateUrl);
                return this.GetObject(url) as PSFolder;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Build the instance of PSProject.
        /// </summary>
        /// <param name="projectUrl">The project url.</param>
        /// <returns>Return PSProject, if doesn't exist return null.</returns>
        public PSProject BuildProject(string projectUrl)
        {
            try
            {
                return this.GetObject(projectUrl) as PSProject;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Build the instance of PSFile.
        /// </summary>
        /// <param name="projectUrl">The project url.</param>
        /// <param name="relateUrl">The relative url of file.</param>
        /// <returns>Return PSFile, if doesn't exist return null.</returns>
        public PSFile BuildFile(string projectUrl, string relateUrl)
        {
            try
            {
                string url = Path.Combine(projectUrl, relateUrl);
                return this.GetObject(url) as PSFile;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get NodeObject by url arguement.
        /// </summary>
        /// <param name="url">http://www.***.com/DormeMex/Projects/ProjectA/DocLib1/File1.txt or
        /// http://www.***.com/DormeMex/Projects/ProjectA</param>
        /// <returns></returns>
        public IPSNode GetObject(string url)
        {
            url = url.Replace("\\", "/");
            string relatedUrl = url.ToLower(CultureInfo.CurrentCulture).Replace(this.Url.ToLower(CultureInfo.CurrentCulture), "");
            string projectRelateUrl = string.Empty;
            string effectivelyRelateUrl = string.Empty;
            if (!string.IsNullOrEmpty(relatedUrl))
            {
                string tag = "DocLib".ToLower(CultureInfo.CurrentCulture);
                if (relatedUrl.Contains(tag))
                {
                    int sIndex = relatedUrl.IndexOf(tag, StringComparison.OrdinalIgnoreCase);
                    // At index 2 or less the project part stays empty, which selects the root
                    // project.
                    if (sIndex > 2)
                    {
                        projectRelateUrl = relatedUrl.Substring(1, sIndex - 2);
                    }
                    effectivelyRelateUrl = relatedUrl.Substring(sIndex, relatedUrl.Length - sIndex);
                }
                else
                {
                    // Without a library segment, the whole path minus its leading slash names a
                    // project, and that project is the result.
                    projectRelateUrl = relatedUrl.Substring(1, relatedUrl.Length - 1);
                }
            }
            return this.GetObject(projectRelateUrl, effectivelyRelateUrl);
        }

        private IPSNode GetObject(string projectRelateUrl, string relateUrl)
        {
            PSProject project = this.GetProject(projectRelateUrl);
            // An empty library part means the project itself was requested.
            if (string.IsNullOrEmpty(relateUrl))
            {
                return project;
            }
            return this.GetFileOrFolder(relateUrl, project);
        }
        private IPSNode GetFileOrFolder(string relateUrl, PSProject project)
        {
            // pathArray[0] is the library segment and is not looked up; the search starts with
            // pathArray[1] in the project's subfolders, then its files. Each later segment is
            // found among the children of the previous node after expanding it, and any missing
            // step returns null. The path needs a slash after the library name.
            string[] pathArray = relateUrl.Split('/');
            if (pathArray.Length == 0)
            {
                return null;
            }
            project.Site = this;
            project.Expand();
            string orgName = pathArray[1]; 
            IPSNode node = project.SubFolders[orgName];
            if (node == null)
            {
                node = project.Files[orgName];
            }
            if (pathArray.Length >= 3) // like:ProjectA/DocLib1/File1.txt
            {
                for (int i = 2; i < pathArray.Length; i++)
                {
                    if (node == null)
                    {
                        return null;
                    }
                    ((PSObject)node).Site = this;
                    node.Expand();
                    node = node.GetChildByName(pathArray[i]);
                    if (node == null)
                    {
                        return null;
                    }
                }
            }
            return node;
        }

        private PSProject GetProject(string projectRelateUrl)
        {
            // Empty input means the root project. Each segment selects a sub-project of the
            // previous one after expanding it; for projects/projecta that is
            // RootProject.SubProjects["projects"], then its SubProjects["projecta"]. A missing
            // segment ends the walk with null.
            if (string.IsNullOrEmpty(projectRelateUrl))
                return RootProject;
            string[] projectArray = projectRelateUrl.Split('/');
            PSProject tempProject = null;
            if (projectArray.Length == 0)
            {
                return null;
            }
            RootProject.Site = this;
            RootProject.Expand();
            tempProject = RootProject.SubProjects[projectArray[0]];
            if (tempProject != null)
            {
                if (projectArray.Length > 1) // like: ProjectA/SubProjectA
                {
                    for (int i = 1; i < projectArray.Length; i++)
                    {
                        tempProject.Site = this;
                        tempProject.Expand();
                        tempProject = tempProject.SubProjects[projectArray[i]];
                        if (tempProject == null)
                        {
                            break;
                        }
                    }
                }
            }
            return tempProject;
        }

        private IPSNode createChild(IPSNode parent, XmlNode node)
        {
            IPSNode tempNode = null;

            // Maps each element name to a node type and recurses into the child nodes. Names that
            // match no case, such as text or comment nodes, give null and are skipped. PSSearch is
            // created without the parent or XML. The new node's Children are cleared before the
            // XML children are added.
            switch (node.Name)
            {
                case "PSContainer":
                    tempNode = new PSContainer(this, parent, node);
                    break;
                case "PSTask":
                    tempNode = new PSTask(this, parent, node);
                    break;
                case "PSWorkflow":
                    tempNode = new PSWorkflow(this, parent, node);
                    break;
                case "PSSearch":
                    tempNode = new PSSearch(this);
                    break;
                case "PSReport":
                    tempNode = new PSReport(this, parent, node);
                    break;
                case "PSMessage":
                    tempNode = new PSMessage(this, parent, node);
                    break;
                case "PSWorkspace":
                    tempNode = new PSWorkspace(this, parent, node);
                    break;
                case "PSProjectManagement":
                    tempNode = new PSProjectManagement(this, parent, node);
                    break;
            }

            if (tempNode == null) return tempNode;

            tempNode.Children.Clear();
            foreach (XmlNode childXmlNode in node.ChildNodes)
            {
                IPSNode childNode = this.createChild(tempNode, childXmlNode);
                if (childNode != null)
                {
                    tempNode.Children.Add(childNode);
                }
            }
            return tempNode;
        }

        public List<PSReport> GetReports(PSReportObjectType type)
        {
            // Loads every report once through the static DefaultHelper while the cache is empty. A
            // reply with no reports leaves the cache empty, so the next call asks the server
            // again.
            if (this._reports.Count == 0)
            {
                string reportlist = WebServiceHelper.DefaultHelper.PSExtentionHelper.GetReportList();
                WebServiceHelper.HandleResult(reportlist);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(reportlist);
                XmlNodeList reports = doc.SelectNodes(".//report");
                for (int i = 0; i < reports.Count; i++)
                {
                    this._reports.Add(new PSReport(this, null, reports[i]));
                }
            }

            // Returns a new list of the cached reports whose ObjectType equals type.
            List<PSReport> list = new List<PSReport>();
            foreach (PSReport report in this._reports)
            {
                if (report.ObjectType == type) list.Add(report);
            }

            return list; 

        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Disposes the current helper, the server settings and the recycle bin only on the
            // first call made with disposing true; later calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_helper != null)
                    {
                        _helper.Dispose();
                    }
                    if (_serverSettings != null)
                    {
                        _serverSettings.Dispose();
                    }
                    if (_recycleBin != null)
                    {
                        _recycleBin.Dispose();
                    }
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 通过任务id获取任务
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PSTaskItem GetTaskItemById(string id)
        {
            this._helper = new WebServiceHelper(this.Url);
            string retVal = this._helper.PSStorageHelper.GetTaskItemByID(id);
            // An empty reply means there is no task and gives null; any other reply goes through
            // HandleResult and is parsed from its root element.
            if (retVal != string.Empty)
            {
                WebServiceHelper.HandleResult(retVal);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(retVal);
                return new PSTaskItem(doc.DocumentElement, this);
            }
            return null;
        }

        /// <summary>
        /// 获取工作流实例数据并生成WorkflowInstances对象列表
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        internal PSWorkflowInstanceCollection GetWorkflowInstances(string filter)
        {
            string xml = this.GetMyWorkflowInstancesData(filter);
            return new PSWorkflowInstanceCollection(xml, this);
        }

        /// <summary>
        ///  获取工作流实例xml数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string GetMyWorkflowInstancesData(string filter)
        {
            this._helper = new WebServiceHelper(this.Url);
            // Needs a logged-on user. Reading Id may call the server once through the helper just
            // created, and the UI culture name is sent with the request.
            string userid = this.CurrentUser.Id.ToString(CultureInfo.CurrentCulture);
            string data = this._helper.PSExtentionHelper.GetWorkflowInstance(Id, userid, filter, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            WebServiceHelper.HandleResult(data);
            return data;
        }

        public PSTaskItemCollection GetMyTaskItemList(string filter)
        {
            // Parses the XML from GetMyTaskItemListData into a collection bound to this site.
            string xml = GetMyTaskItemListData(filter);
            return new PSTaskItemCollection(xml, this);
        }

        internal string GetMyTaskItemListData(string filter)
        {
            // Uses the static DefaultHelper rather than _helper, and needs a logged-on user.
            string userid = this.CurrentUser.Id.ToString(CultureInfo.CurrentCulture);
            string retValue = WebServiceHelper.DefaultHelper.PSStorageHelper.GetTaskItemsByUser(userid, filter);
            WebServiceHelper.HandleResult(retValue);
            return retValue;
        }
        #endregion
    }
}
