/*
 * Represents a project node of a remote storage site on the client. It builds itself from a
 * PSProject XML element, and most operations call the server through a WebServiceHelper bound to
 * the project's URL. Copy, Cut and Paste share static clipboard state in StorageHelper, so Copy or
 * Cut must run before Paste on the target project, and a move is a copy followed by a delete.
 * ExecuteCommand takes string command names, runs the matching operation and raises the matching
 * event. When a server call fails, Site.GetObject checks whether the project still exists, so a
 * vanished project surfaces as a PSException rather than as the raw failure.
 */
namespace DormeMex.ClientLibrary
{
    using DormeMex.Common;
    using DormeMex.ClientLibrary.Resources;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Provides functionality to work with projects.
    /// </summary>
    public class PSProject : PSObject
    {
        #region Fields

        /// <summary>
        /// Guid.Empty means the ID is not yet known, and ProjectID then fetches it from the server
        /// on first read.
        /// </summary>
        private Guid _projectId;
        private int _maxUsers;
        /// <summary>
        /// Overwritten on every read of RootTaskFolder, so it only holds the most recently built
        /// folder.
        /// </summary>
        private PSTaskFolder _rootTaskFolder;
        /// <summary>
        /// Users and Groups build these lazily, and RefreshMember resets both to null so they are
        /// rebuilt.
        /// </summary>
        private PSUserCollection _users;
        private PSGroupCollection _groups;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Number of users in the project.
        /// </summary>
        public int MaxUsers
        {
            get { return _maxUsers; }
            set { _maxUsers = value; }
        }

        /// <summary>
        /// Root of the task folders.
        /// </summary>
        public PSTaskFolder RootTaskFolder
        {
            get
            {
                // Each read builds and expands a fresh folder instead of returning the one stored
                // by an earlier read.
                _rootTaskFolder = new PSTaskFolder(this);
                _rootTaskFolder.Expand();
                return _rootTaskFolder;
            }
        }

        /// <summary>
        /// User collection of the project.
        /// </summary>
        public PSUserCollection Users
        {
            get
            {
                // The first access creates the collection bound to this project, and later
                // accesses return that same instance until RefreshMember clears it.
                if (_users == null)
                    _users = new PSUserCollection(this);
                return _users;
            }
        }

        /// <summary>
        /// Group collection of the project.
        /// </summary>
        public PSGroupCollection Groups
        {
            get
            {
                if (_groups == null)
                    _groups = new PSGroupCollection(this);
                return _groups;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Refresh the members of the project.
        /// </summary>
        public void RefreshMember()
        {
            // Nothing is fetched here; the next read of Users or Groups creates new collections.
            _users = null;
            _groups = null;
        }

        /// <summary>
        /// Initializes a new instance of the PSProject class.
        /// </summary>
        /// <param name="property">Extended properties of the project.</param>
        /// <param name="name">Name of the project.</param>
        public PSProject(PSObjectProperty property, string name)
        {
            // A null property bag leaves the inherited ExtendProperties untouched.
            if (property != null)
                ExtendProperties = property;
            _name = name;
        }

        /// <summary>
        /// Initializes a new instance of the PSProject class.
        /// </summary>
        /// <param name="url">Url of the project.</param>
        internal PSProject(string url)
        {
            // Only the location is set here; name, ID and other fields are not read from any
            // structure.
            _projectUrl = url;
            _relatedUrl = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the PSProject class.
        /// </summary>
        /// <param name="strStructure">A valid object representation.</param>
        /// <param name="parent">Parent node of current instance.</param>
        internal PSProject(string strStructure, IPSNode parent)
        {
            InitField(strStructure, parent);
        }

        private void InitField(string strStructure, IPSNode parent)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException on malformed text before Init ever runs.
            doc.LoadXml(strStructure);
            // Init receives the root element, so the text must have a PSProject root element.
            Init(doc.DocumentElement, parent);
        }

        /// <summary>
        /// Initializes a new instance of the PSProject class.
        /// </summary>
        /// <param name="node">A valid object representation.</param>
        /// <param name="parent">Parent node of current instance.</param>
        public PSProject(XmlNode node, IPSNode parent)
        {
            Init(node, parent);
        }

        /// <summary>
        /// Initializes current instance.
        /// </summary>
        /// <param name="node">A valid object representation.</param>
        /// <param name="parent">Parent node of current instance.</param>
        protected override void Init(XmlNode node, IPSNode parent)
        {
            // Only an element named PSProject is accepted. This also applies to PSProjectTemplate,
            // whose constructors pass through this check.
            if (!node.Name.Equals("PSProject"))
                throw new ArgumentException(StringInformationRes.XmlElementDataTypeIsIncorrect);
            // Base fields are read before the ID. The ProjectID attribute is optional; when it is
            // absent, ProjectID fetches the ID lazily, and a malformed value makes the Guid
            // constructor throw FormatException.
            base.Init(node, parent);
            if (node.Attributes["ProjectID"] != null)
                ProjectID = new Guid(node.Attributes["ProjectID"].Value);
        }
        #region Private Methods

        private int GetFileCount()
        {
            int result = 0;
            try
            {
                string content = string.Empty;
                WebServiceHelper fsh = new WebServiceHelper(ProjectUrl);
                // The count arrives as text and is parsed with the current culture, so a
                // non-numeric reply throws FormatException and falls into the catch below.
                content = fsh.PSStorageHelper.GetFileCount();
                result = int.Parse(content, CultureInfo.CurrentCulture);
            }
            catch
            {
                // Any failure is checked again: if no project is found at the URL any more, a
                // Storage PSException replaces the error; otherwise the original exception is
                // rethrown unchanged.
                IPSNode projectNode = Site.GetObject(ProjectUrl);
                if (projectNode == null)
                    throw new PSException(PSExceptionType.Storage, StringInformationRes.ProjectNotFound);
                throw;
            }
            return result;
        }

        private Guid GetProjectID()
        {
            // Unlike the count calls, this asks the site-level service and identifies the project
            // by its Id; the reply must be a Guid string or the Guid constructor throws.
            WebServiceHelper fsh = new WebServiceHelper(Site.Url);
            string content = fsh.PSStorageHelper.GetProjectID(Id);
            return new Guid(content);
        }

        private int GetFolderCount()
        {
            int result = 0;
            try
            {
                WebServiceHelper fsh = new WebServiceHelper(ProjectUrl);
                string content = fsh.PSStorageHelper.GetFolderCount();
                result = int.Parse(content, CultureInfo.CurrentCulture);
            }
            catch
            {
                IPSNode projectNode = Site.GetObject(ProjectUrl);
                if (projectNode == null)
                    throw new PSException(PSExceptionType.Storage, StringInformationRes.ProjectNotFound);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns one page of audit log entries. step is the page size; the filters, index and
        /// sort go to GetLogs unchanged, and GetLogs reports the total count through the out
        /// parameter.
        /// </summary>
        public PSAuditEntry[] GetPSAuditEntrys(DateTime start,
                                               DateTime end,
                                               string[] eventCollection,
                                               string user,
                                               int step,
                                               int index,
                                               string sort,
                                               out int count)
        {
            // A page size below 1 returns null without calling the server and reports a count of
            // zero.
            if (step < 1)
            {
                count = 0;
                return null;
            }
            WebServiceHelper fsh = new WebServiceHelper(ProjectUrl);
            string arrStructure = fsh.PSPermissionHelper.GetLogs(start, end, eventCollection, user,
                                                                step, index, sort, out count);
            XmlDocument document = new XmlDocument();
            document.LoadXml(arrStructure);
            // No matching entries also yields null, after the reply has been parsed.
            if (count == 0)
                return null;
            // The array always has step slots. When the reply holds fewer entries, XmlNodeList's
            // indexer returns null past the end and those slots stay null; for example, step 10
            // with 3 entries gives 3 filled slots and 7 nulls.
            PSAuditEntry[] auditEntryList = new PSAuditEntry[step];
            for (int i = 0; i < step; i++)
            {
                // Entries are the children of the document's second top-level node (index 1), and
                // each is rebuilt from its own outer XML.
                if (document.ChildNodes[1].ChildNodes[i] != null)
                    auditEntryList[i] = new PSAuditEntry(document.ChildNodes[1].ChildNodes[i].OuterXml);
            }
            return auditEntryList;
        }

        /// <summary>
        /// Delete project from database.
        /// </summary>
        private void InternalDelete(PSProject project)
        {
            // Recursion is depth first: every sub-project is deleted before its parent, so a
            // failure in a child stops the delete before the parent is touched.
            foreach (PSProject sub in project.SubProjects)
            {
                InternalDelete(sub);
            }
            {
                {
                    {
                        try
                        {
                            WebServiceHelper fsh = new WebServiceHelper(project.ProjectUrl);
                            // DeleteProject is sent to the URL of the project being deleted, and
                            // HandleResult turns an error reply into an exception.
                            string result = fsh.PSStorageHelper.DeleteProject(string.Empty);
                            WebServiceHelper.HandleResult(result);
                        }
                        catch
                        {
                            // The lookup uses the URL of the project being deleted.
                            IPSNode projectNode = Site.GetObject(project.ProjectUrl);
                            // A missing project becomes a Storage PSException, and any other
                            // failure is rethrown as is.
                            if (projectNode == null)
                                throw new PSException(PSExceptionType.Storage,
                                                      StringInformationRes.ProjectNotFound);
                            else
                                throw;
                        }
                        // Runs only after the server delete succeeded, so the local tree changes
                        // only when the server has changed.
                        Parent.Children.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Download an project.
        /// </summary>
        /// <param name="localPath">The local path that content download to.</param>
        /// <param name="node">The project node to download.</param>
        private void DownLoad(string localPath, IPSNode node)
        {
            // The target directory is deleted recursively and then recreated, so any content
            // already at localPath is lost.
            DirectoryInfo di = new DirectoryInfo(localPath);
            if (di.Exists)
                di.Delete(true);
            di.Create();

            // Children are loaded before the loop, and each child is downloaded to an entry named
            // after it under localPath.
            node.Expand();
            if (node.Children.Count > 0)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    IPSNode child = node.Children[i];
                    string childPath = Path.Combine(localPath, child.Name);
                    // Projects recurse through this method, while folders and files use their own
                    // DownLoad. Children of any other node type, such as a PSProjectTemplate,
                    // which reports Template, are skipped.
                    switch (child.NodeType)
                    {
                        case PSNodeType.Folder:
                            ((PSFolder)child).DownLoad(childPath);
                            break;
                        case PSNodeType.Project:
                            ((PSProject)child).DownLoad(childPath, child);
                            break;
                        case PSNodeType.File:
                            ((PSFile)child).DownLoad(childPath);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copy a project.
        /// </summary>
        private void Copy()
        {
            // The mode and the source list are static in StorageHelper, so Copy and Cut on
            // different objects add to the same list; the Contains check keeps this project from
            // being added twice.
            StorageHelper.SetClipBoard(ClipBoardOpType.Copy);
            if (!StorageHelper.SourObjects.Contains(this))
                StorageHelper.SourObjects.Add(this);
        }

        /// <summary>
        /// Cut a project.
        /// </summary>
        private void Cut()
        {
            StorageHelper.SetClipBoard(ClipBoardOpType.Cut);
            if (!StorageHelper.SourObjects.Contains(this))
                StorageHelper.SourObjects.Add(this);
        }

        /// <summary>
        /// Copy url of the current project.
        /// </summary>
        private void CopyUrl()
        {
            // Places the project URL on the Windows Forms clipboard as text data; as with any
            // Clipboard call, this needs an STA thread.
            Clipboard.Clear();
            IDataObject dataObject = new DataObject(this.ProjectUrl);
            Clipboard.SetDataObject(dataObject);
        }

        /// <summary>
        /// Paste current project.
        /// </summary>
        /// <param name="cover">Whether cover child files.</param>
        private void Paste(bool cover)
        {
            // Reads the sources collected by earlier Copy or Cut calls.
            List<PSObject> sourObjects = StorageHelper.SourObjects;
            if (sourObjects != null)
            {
                foreach (PSObject obj in sourObjects)
                {
                    // If any source is already a child of this project, the whole paste stops
                    // there: earlier sources have been copied or moved, later ones are not, and
                    // the clipboard is not cleared.
                    if (Children.Contains(obj))
                        return;
                    if (StorageHelper.ClipOPType == ClipBoardOpType.Copy)
                        obj.CopyTo(this, cover);
                    else if (StorageHelper.ClipOPType == ClipBoardOpType.Cut)
                        obj.MoveTo(this, cover);
                }
                // After a cut the sources have moved away, so both clipboards are cleared; after a
                // copy they stay, so the same sources can be pasted again.
                if (StorageHelper.ClipOPType == ClipBoardOpType.Cut)
                {
                    Clipboard.Clear();
                    StorageHelper.SourObjects.Clear();
                }
            }
        }

        /// <summary>
        /// Download an project.
        /// </summary>
        /// <param name="localPath">The local path that content download to.</param>
        public override void DownLoad(string localPath)
        {
            // A null or empty path is rejected before any directory is deleted; the resource text
            // is passed as the parameter name of ArgumentNullException.
            if (string.IsNullOrEmpty(localPath))
            {
                throw new ArgumentNullException(StringInformationRes.ParameterLocalPathCanNotBeEmpty);
            }
            else
            {
                DownLoad(localPath, this);
            }
        }

        /// <summary>
        /// Delete the project.
        /// </summary>
        /// <returns>True if success, otherwise false.</returns>
        public bool Delete()
        {
            try
            {
                // Delete returns true whenever it returns at all, because every failure surfaces
                // as an exception.
                InternalDelete(this);
            }
            catch (Exception ex)
            {
                // Server errors are recognised by their message text: a message containing the
                // child-sites resource text becomes an ExistingData PSException that names this
                // project.
                if (ex.Message.Contains(StringInformationRes.NotDeleteWebSitesContainingChild))
                {
                    string error = string.Format(CultureInfo.CurrentCulture,
                                                        StringInformationRes.ContainsNoRightToViewYourProjectCanNotBeRemoved,
                                                        Name);
                    throw new PSException(PSExceptionType.ExistingData, error);
                }
                else
                    throw;
            }
            return true;
        }

        /// <summary>
        /// Copies first, then deletes the source unless the destination is this project or lies
        /// below it. The copy stays in place if the delete throws.
        /// </summary>
        public override void MoveTo(PSObject destNode, bool overWrite)
        {
            // The cast means the destination must be a PSProject; any other PSObject throws
            // InvalidCastException before anything is copied.
            CopyTo((PSProject)destNode, overWrite);
            if (StorageHelper.FromIsToParent(this, destNode))
                return;
            // Refresh and the Moved event happen only after the source has been deleted.
            if (Delete())
            {
                destNode.Refresh();
                Events.FireMoved(this, destNode);
            }
        }

        /// <summary>
        /// Copy project to a site.
        /// </summary>
        /// <param name="destNode">Destination project.</param>
        /// <param name="overWrite">Whether to overwrite existing file.</param>
        public override void CopyTo(PSObject destNode, bool overWrite)
        {
            // The copy keeps this project's own name; the overload below takes a new name.
            string destUrl = destNode.ProjectUrl;
            CopyTo(destUrl, Name, overWrite);
            // Refreshing the destination makes the new sub-project appear in its children.
            destNode.Refresh();
        }

        public void CopyTo(PSObject toProject, string newName, bool overWrite)
        {
            string destUrl = toProject.ProjectUrl;
            CopyTo(destUrl, newName, overWrite);
            toProject.Refresh();
        }

        /// <summary>
        /// Get a value indicating whether the project is a template.
        /// </summary>
        public bool IsTemplate
        {
            get
            {
                bool result = false;
                // A project without a parent is never treated as a template.
                if ((PSProject)Parent == null)
                    return false;

                // A project counts as a template when its parent's name equals the site setting
                // ProjectTemplateName, ignoring case.
                result = ((PSProject)Parent).Name.Equals(Site.SiteConfig["ProjectTemplateName"], StringComparison.OrdinalIgnoreCase);

                return result;
            }
        }

        /// <summary>
        /// Copy project to a new site.
        /// </summary>
        /// <param name="toUrl">Destination url.</param>
        /// <param name="newName">New name of the project copied.</param>
        /// <param name="overWrite">Whether to overwrite existing file.</param>
        public void CopyTo(string toUrl, string newName, bool overWrite)
        {
            // The helper is bound to the source project, and the server copies from there to
            // toUrl.
            WebServiceHelper fsh = new WebServiceHelper(ProjectUrl);
            try
            {
                string result = string.Empty;
                // Templates are copied together with their tasks, ordinary projects without them.
                // overWrite is sent as the text True or False.
                if (IsTemplate)
                    result = fsh.PSStorageHelper.CopyProjectWithTask(toUrl, newName, overWrite.ToString());
                else
                    result = fsh.PSStorageHelper.CopyProjectWithOutTask(toUrl, newName, overWrite.ToString());
                WebServiceHelper.HandleResult(result);
            }
            catch
            {
                // If the source project can no longer be found, a NotFound PSException replaces
                // the error; otherwise the original failure is rethrown.
                IPSNode projectNode = Site.GetObject(ProjectUrl);
                if (projectNode == null)
                    throw new PSException(PSExceptionType.NotFound, StringInformationRes.SourceProjectNotFound);
                throw;
            }
        }

        /// <summary>
        /// Update the current project.
        /// </summary>
        public void Update()
        {
            string result = string.Empty;
            try
            {
                WebServiceHelper fsh = new WebServiceHelper(ProjectUrl);
                // The rename sends the current Name. HandleResult checks the reply, and the reply
                // is also used as the new XML structure of this instance.
                result = fsh.PSStorageHelper.RenameProject(Name);
                WebServiceHelper.HandleResult(result);
                // Re-initialising from the reply reloads the fields from the server while keeping
                // the same parent; the reply must be a PSProject element.
                InitField(result, Parent);
                ExtendProperties = ExtendProperties;
                // The extended properties are saved in a call of their own, separate from the
                // rename.
                ExtendProperties.Update();

                Refresh();
            }
            catch { throw; }
        }

        /// <summary>
        /// Determine whether the instance is root.
        /// </summary>
        /// <returns>True if is root, otherwise false.</returns>
        public bool IsRoot()
        {
            // Compares the site URL with this project's URL by exact, case-sensitive string
            // equality.
            if (Site.Url.Equals(ProjectUrl))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Finds the project with the given ID in the node or its sub-projects.
        /// </summary>
        /// <param name="node">The project node to search from.</param>
        /// <param name="projectId">The ID of the project to find.</param>
        /// <returns>The project found, otherwise null.</returns>
        public PSProject GetSubExpectProject(IPSNode node, string projectId)
        {
            // node must be a PSProject. The search checks node itself first, then descends depth
            // first into its children.
            PSProject project = node as PSProject;
            if (project.Id == projectId)
                return project;
            foreach (IPSNode sub in node.Children)
            {
                // Only children whose runtime type is exactly PSProject are searched, so
                // PSProjectTemplate children and everything below them are skipped.
                if (sub.GetType() == typeof(PSProject))
                {
                    PSProject found = GetSubExpectProject(sub, projectId);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public override PSNodeType NodeType
        {
            get { return PSNodeType.Project; }
        }

        /// <summary>
        /// Refresh nodes of this instance and sub-nodes.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
        }

        /// <summary>
        /// Unknown command names are ignored. Arguments are read by position and cast without
        /// checks, so a wrong count or type throws IndexOutOfRangeException or
        /// InvalidCastException.
        /// </summary>
        public override void ExecuteCommand(string cmd, params object[] args)
        {
            switch (cmd)
            {
                case "NewProject":
                    {
                        // args are the source template (null for a blank project), the new name
                        // and the project type.
                        AddProjectFromTemplate((PSProject)args[0], (string)args[1], (string)args[2]);
                        Events.FireRefreshed(this);
                    }
                    break;
                case "NewFolder":
                    {
                        // Expand loads the existing subfolders before the named folder is added.
                        Expand();
                        SubFolders.Add((string)args[0]);
                        Events.FireRefreshed(this);
                    }
                    break;
                case "NewFile":
                    {
                        // args are the file name, then the local directory the file is created in.
                        CreateNewFile((string)args[0], (string)args[1]);
                        Events.FireRefreshed(this);
                    }
                    break;
                case "Copy":
                    {
                        Copy();
                    }
                    break;
                case "Cut":
                    {
                        Cut();
                    }
                    break;
                case "Paste":
                    {
                        // args[0] is the overwrite flag for the pasted items.
                        bool overWrite = (bool)args[0];
                        Paste(overWrite);
                        Events.FireRefreshed(this);
                    }
                    break;
                case "CopyURL":
                    {
                        CopyUrl();
                    }
                    break;
                case "Delete":
                    {
                        // A project without a parent is never deleted through a command, and
                        // Deleted fires only after a successful delete.
                        if (Parent == null)
                            break;
                        {
                            if (Delete())
                            {
                                Events.FireDeleted(this);
                            }
                        }
                    }
                    break;
                case "Refresh":
                    Refresh();
                    break;
                case "StartRename":
                    {
                        Events.FireStartRename(this);
                    }
                    break;
                case "EndRename":
                    {
                        // The new name is set locally first, and Update then sends it to the
                        // server.
                        Name = (string)args[0];
                        Update();
                    }
                    break;
                case "Download":
                    {
                        // args[0] is the local target directory; it is emptied and recreated
                        // before the download.
                        DownLoad((string)args[0], this);
                    }
                    break;
                case "ViewProperty":
                    {
                        Events.FireViewProperty(this);
                    }
                    break;
                case "Move":
                    {
                        // args[0] is the destination project and args[1] the overwrite flag.
                        bool overWrite = (bool)args[1];
                        MoveTo((PSProject)args[0], overWrite);
                    }
                    break;
            }
        }

        private IPSNode CreateNewFile(string fileName, string localPath)
        {
            // The file sits on disk at localPath plus fileName. An existing file is registered as
            // it is; otherwise an empty file is created first.
            string newPath = Path.Combine(localPath, fileName);
            FileInfo fi = new FileInfo(newPath);
            PSFile file = null;

            if (fi.Exists)
            {
                file = PSFile.FactoryCreate(fileName, newPath);
                file.Site = Site;
                // Files.Add returns the instance kept by the collection, and that instance is what
                // the caller receives.
                file = Files.Add(file);
                Refresh();
                return file;
            }

            FileStream fs = null;
            try
            {
                // Creating the file leaves it empty on disk, and closing the stream in finally
                // keeps it from staying locked.
                fs = fi.Create();
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            file = PSFile.FactoryCreate(fileName, newPath);
            file.Site = Site;
            file = Files.Add(file);
            Refresh();
            return file;
        }

        /// <summary>
        /// Create a new project.
        /// </summary>
        /// <param name="sourTemplate">Source template.</param>
        /// <param name="name">New project name.</param>
        /// <param name="projectType">New project type.</param>
        private void AddProjectFromTemplate(PSProject sourTemplate, string name, string projectType)
        {
            // Using this project as its own template does nothing.
            if (object.ReferenceEquals(sourTemplate, this))
                return;
            Expand();
            PSProject project = null;
            try
            {
                // With a template, the server copies it under the new name with overwrite on,
                // including tasks when the template's IsTemplate holds, and the copy is then
                // looked up by name after a refresh. Without a template, an empty sub-project is
                // added.
                if (sourTemplate != null)
                {
                    sourTemplate.Expand();
                    sourTemplate.CopyTo(this, name, true);
                    Refresh();
                    project = (PSProject)SubProjects[name];
                    project.Expand();
                }
                else
                {
                    project = SubProjects.Add(name);
                }
                if (project != null)
                {
                    // Each new project gets its Type, the status Active and a start time formatted
                    // in the current culture, all saved by one Update.
                    project.ExtendProperties["Type"] = projectType;
                    project.ExtendProperties["Status"] = "Active";
                    project.ExtendProperties["StartTime"] = DateTime.Now.ToString();
                    project.ExtendProperties.Update();
                }
            }
            catch (Exception ex)
            {
                // A name clash, recognised by the message text, becomes an ExistingData
                // PSException that names the requested project.
                if (ex.Message.Contains(StringInformationRes.AlreadyExists))
                {
                    string error = string.Format(CultureInfo.CurrentCulture,
                                                StringInformationRes.DestinationExistSameNameProject,
                                                name);
                    throw new PSException(PSExceptionType.ExistingData, error);
                }
                else
                    throw;
            }
            finally
            {
                // Refresh runs on success and on failure, so the tree shows whatever the server
                // now holds.
                Refresh();
            }
        }

        /// <summary>
        /// Create a new file collection object.
        /// </summary>
        /// <returns>A new file collection object.</returns>
        protected override PSFileCollection CreateFileCollection()
        {
            return new PSFileCollection(this);
        }

        /// <summary>
        /// Create a new folder collection object.
        /// </summary>
        /// <returns>A new folder collection object.</returns>
        protected override PSFolderCollection CreateFolderCollection()
        {
            return new PSFolderCollection(this);
        }

        /// <summary>
        /// Create a new project collection object.
        /// </summary>
        /// <returns>A new project collection object.</returns>
        protected override PSProjectCollection CreateProjectCollection()
        {
            return new PSProjectCollection(this);
        }

        #endregion Private Methods
        #endregion Methods

        /// <summary>
        /// Fetched from the server when unset; assigning Guid.Empty makes the next read query the
        /// server again.
        /// </summary>
        public Guid ProjectID
        {
            get
            {
                if (_projectId == Guid.Empty)
                {
                    _projectId = GetProjectID();
                }
                return _projectId;
            }
            set
            {
                _projectId = value;
            }
        }

        /// <summary>
        /// Each read calls the server and nothing is cached, so reading FileCount twice makes two
        /// requests.
        /// </summary>
        public int FileCount
        {
            get { return GetFileCount(); }
        }

        private int GetSubProjectCount()
        {
            int result = 0;
            try
            {
                WebServiceHelper fsh = new WebServiceHelper(ProjectUrl);
                string content = fsh.PSStorageHelper.GetSubProjectCount();
                result = int.Parse(content, CultureInfo.CurrentCulture);
            }
            catch
            {
                IPSNode projectNode = Site.GetObject(ProjectUrl);
                if (projectNode == null)
                    throw new PSException(PSExceptionType.Storage, StringInformationRes.ProjectNotFound);
                else
                    throw;
            }
            return result;
        }

        /// <summary>
        /// Like FileCount, each read makes its own server request.
        /// </summary>
        public int FolderCount
        {
            get { return GetFolderCount(); }
        }

        /// <summary>
        /// Each read asks the server and is parsed like the other counts, with the same not-found
        /// check on failure.
        /// </summary>
        public int SubProjectCount
        {
            get { return GetSubProjectCount(); }
        }
    }
}
