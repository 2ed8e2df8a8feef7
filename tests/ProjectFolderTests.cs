/*
 * Exercises the client library's project and folder operations against the test server: browsing
 * and URL lookup, creating projects from templates, rename, copy, move and delete, extended
 * properties, and the clipboard commands. Each test works on objects reached from the site's root
 * project and checks the outcome through fresh lookups or a second logged-on site. The fixture
 * keeps one server and its data for the whole class, while xUnit builds a new instance, and so a
 * new logon, for every test. Tests therefore create their projects under distinct names so they
 * don't collide.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class ProjectFolderTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;
        private readonly PSSite _site;

        /// <summary>
        /// Each test instance logs on again to the class's shared server, so objects read by one
        /// test are never reused by another.
        /// </summary>
        public ProjectFolderTests(ServerFixture server)
        {
            _server = server;
            _site = server.LogOn();
        }

        private PSProject Root
        {
            get { return _site.RootProject; }
        }

        /// <summary>
        /// Callers rely on Add returning the project it added, for example to read its ProjectUrl
        /// straight away.
        /// </summary>
        private PSProject NewProject(string name)
        {
            return Root.SubProjects.Add(new PSProject(null, name));
        }

        /// <summary>
        /// Runs the action and returns the type carried by the PSException it must throw. xUnit's
        /// Assert.Throws fails the test if nothing is thrown or if the exception's type is not
        /// exactly PSException, so a derived exception would not count.
        /// </summary>
        private static PSExceptionType Refused(Action action)
        {
            return Assert.Throws<PSException>(action).ExceptionType;
        }

        [Fact]
        public void BrowseAndResolveUrls()
        {
            PSProject a = Root.SubProjects["ProjectA"];
            a.Expand();
            // After Expand, the combined Children list holds exactly the subprojects, subfolders
            // and files.
            Assert.Equal(a.SubProjects.Count + a.SubFolders.Count + a.Files.Count, a.Children.Count);
            PSProjectCollection projects = Root.SubProjects;
            PSFolderCollection folders = a.SubFolders;
            // Enumerating a collection inside its own enumeration must yield every pair. With n
            // root subprojects the inner loop runs n times per outer item, giving n*n. The literal
            // 4 therefore means ProjectA has two subfolders, counted 2*2.
            Assert.Equal(new[] { projects.Count * projects.Count, 4 }, new[] { projects.OfType<PSProject>().SelectMany(p => projects.OfType<PSProject>()).Count(), folders.SelectMany(f => folders).Count() });
            Assert.Equal("SubA", a.SubProjects[0].Name);
            Assert.Equal(PSNodeType.Folder, a.SubFolders["Drawings"].NodeType);
            Assert.Equal("DocLib/plan.txt", a.Files["plan.txt"].RelatedUrl);
            // GetObject hands back the very instance already reached by browsing, not a new one.
            Assert.Same(a, _site.GetObject(_server.Url + "/ProjectA"));
            // The lookup ignores case in the path, while ProjectUrl comes back in its stored
            // casing.
            Assert.Equal(_server.Url + "/ProjectA/SubA", ((PSProject)_site.GetObject(_server.Url + "/projecta/suba")).ProjectUrl);
            Assert.Equal("DocLib/Drawings", ((PSFolder)_site.GetObject(_server.Url + "/ProjectA/DocLib/Drawings")).RelatedUrl);
            Assert.Equal("SubA", _site.BuildProject(_server.Url + "/ProjectA/SubA").Name);
            Assert.Equal("Docs", _site.BuildFolder(_server.Url, "DocLib/Docs").Name);
            PSFile readme = _site.BuildFile(_server.Url, "DocLib/Docs/readme.txt");
            Assert.Equal("DocLib/Docs/readme.txt", readme.RelatedUrl);
            // A file that does not exist yields null rather than an exception.
            Assert.Null(_site.BuildFile(_server.Url, "DocLib/Docs/missing.txt"));
        }

        [Fact]
        public void CreateProjectDirectlyAndFromTemplate()
        {
            Assert.Equal(_server.Url + "/Created", NewProject("Created").ProjectUrl);
            PSProject template = Root.SubProjects["Templates"].SubProjects["Standard"];
            // The task folder is added to the template before the project is created from it. That
            // lets the asserts below see that creation copies the template's task folders as well
            // as its document folders.
            template.RootTaskFolder.SubFolders.Add("Plan");
            // Arguments are the template, the new name and the project type; the type reappears
            // below as the Type property.
            Root.ExecuteCommand("NewProject", new object[] { template, "FromTemplate", "Design" });
            PSProject copy = Root.SubProjects["FromTemplate"];
            Assert.NotNull(copy.SubFolders["Specifications"]);
            Assert.NotNull(copy.RootTaskFolder.SubFolders["Plan"]);
            // A plain copy of ProjectA, made with false, is checked to have no task folder named
            // after the type given to the template-made project.
            Root.SubProjects["ProjectA"].CopyTo(Root, "PlainCopy", false);
            Assert.Null(Root.SubProjects["PlainCopy"].RootTaskFolder.SubFolders["Design"]);
            // Reads the new project's extended properties as the current user sees them. StartTime
            // is held as a string, so only its date part is compared with today.
            PSObjectProperty props = new PSObjectProperty(copy, copy.CurrentUserPermission);
            Assert.Equal("Design", props["Type"]);
            Assert.Equal("Active", props["Status"]);
            Assert.Equal(DateTime.Today, DateTime.Parse((string)props["StartTime"]).Date);
        }

        [Fact]
        public void RenameCopyMoveAndDeleteProjects()
        {
            PSProject p = NewProject("Before");
            p.SubProjects.Add(new PSProject(null, "Child"));
            // EndRename completes a rename, and the project's URL follows the new name.
            p.ExecuteCommand("EndRename", new object[] { "After" });
            Assert.Equal(_server.Url + "/After", p.ProjectUrl);
            PSProject templates = Root.SubProjects["Templates"];
            // The copy keeps its name and brings its child project along.
            p.CopyTo(templates, false);
            Assert.Equal("Child", templates.SubProjects["After"].SubProjects[0].Name);
            PSProject dest = NewProject("Dest");
            // Moving takes the project out of the root and carries its child under the
            // destination.
            p.MoveTo(dest, false);
            Assert.Null(Root.SubProjects["After"]);
            Assert.NotNull(dest.SubProjects["After"].SubProjects["Child"]);
            // Removing through the collection deletes on the server, so a fresh BuildProject finds
            // nothing.
            Root.SubProjects.Remove(Root.SubProjects["Dest"]);
            Assert.Null(_site.BuildProject(_server.Url + "/Dest"));
        }

        [Fact]
        public void ProjectNameClashesAndUnseenChildrenAreRefused()
        {
            // Creating a project under a name that already exists is refused with ExistingData.
            Assert.Equal(PSExceptionType.ExistingData, Refused(() => Root.ExecuteCommand("NewProject", new object[] { null, "ProjectA", "x" })));
            PSProject clash = NewProject("Clash");
            // This session reads the child list while it is still empty, before another session
            // adds a child. Its own objects never show that child, so the refusal on Delete has to
            // come from the server's state.
            Assert.Equal(0, clash.SubProjects.Count);
            _server.LogOn().BuildProject(_server.Url + "/Clash").SubProjects.Add(new PSProject(null, "Unseen"));
            Assert.Equal(PSExceptionType.ExistingData, Refused(() => clash.Delete()));
        }

        [Fact]
        public void ProjectFactsAreCountedByTheServer()
        {
            PSProject a = Root.SubProjects["ProjectA"];
            // Count walks the folders recursively, and the server's FileCount and FolderCount must
            // agree with it.
            int[] counted = Count(a);
            Assert.Equal(counted[0], a.FileCount);
            Assert.Equal(counted[1], a.FolderCount);
            Assert.Equal(a.SubProjects.Count, a.SubProjectCount);
            Guid id = a.ProjectID;
            // Assigning an empty GUID leaves ProjectID unchanged, and a subproject has an ID of
            // its own.
            a.ProjectID = Guid.Empty;
            Assert.Equal(id, a.ProjectID);
            Assert.NotEqual(id, a.SubProjects[0].ProjectID);
        }

        [Fact]
        public void FolderLifecycle()
        {
            // The user setting is static, so this assignment sets the current user for the whole
            // process.
            UserSetting.CurrentUserSetting = new UserSetting(new LogOnUser(_server.Url, "admin", "admin", 1));
            PSProject p = NewProject("Folders");
            p.ExecuteCommand("NewFolder", new object[] { "One" });
            PSFolder one = p.SubFolders["One"];
            one.ExecuteCommand("NewFolder", new object[] { "Two" });
            PSFolder two = one.SubFolders["Two"];
            two.ExecuteCommand("EndRename", new object[] { "Renamed" });
            Assert.Equal("DocLib/One/Renamed", two.RelatedUrl);
            // FromIsToParent holds for a folder and a new folder two levels below it: One, then
            // Renamed, then Deep.
            Assert.True(StorageHelper.FromIsToParent(one, two.SubFolders.Add(new PSFolder("Deep"))));

            PSFolder three = one.SubFolders.Add(new PSFolder("Three"));
            three.ExtendProperties["SyncConfig"] = "sync";
            three.ExtendProperties["Description"] = "kept";
            three.ExtendProperties.Update();
            // The copy drops the SyncConfig extended property but keeps Description, while the
            // source keeps both.
            three.CopyTo(p, false);
            PSObjectProperty copied = new PSObjectProperty(p.SubFolders["Three"], p.CurrentUserPermission);
            Assert.Null(copied["SyncConfig"]);
            Assert.Equal("kept", copied["Description"]);
            Assert.Equal("sync", three.ExtendProperties["SyncConfig"]);
            // A second copy onto the now existing name, made with true, must not throw; its
            // outcome is not checked further.
            three.CopyTo(p, true);

            two.MoveTo(p, false);
            Assert.NotNull(p.SubFolders["Renamed"]);
            Assert.Null(one.SubFolders["Renamed"]);
            three.Delete();
            Assert.Null(one.SubFolders["Three"]);
            // Deleting through the command sends the folder to the recycle bin, whose content then
            // lists it by Title.
            p.SubFolders["One"].ExecuteCommand("Delete", new object[0]);
            Assert.Contains("Title=\"One\"", _site.RecycleBin.Content);
            // After Refresh the project holds the copy of Three and the moved Renamed folder, in
            // that order, and One is gone.
            p.Refresh();
            Assert.Equal(new[] { "Three", "Renamed" }, p.SubFolders.Cast<PSFolder>().Select(f => f.Name));
        }

        [Fact]
        public void ExtendedPropertiesReadSaveAndRefuseBadValues()
        {
            PSObjectProperty props = NewProject("Props").ExtendProperties;
            // A new project starts with Status Planning.
            Assert.Equal("Planning", props["Status"]);
            // The apostrophe checks that values containing quote characters are saved and read
            // back intact.
            props["Type"] = "Civil's";
            Assert.True(props.Update());
            props["Status"] = "Closed";
            Assert.True(props.Update());
            props.Refresh();
            Assert.Equal("Closed", props["Status"]);
            Assert.Equal("Civil's", props["Type"]);
            // Status is constrained. A value outside its constraint is refused, and the stored
            // value stays as it was.
            Assert.Equal(PSExceptionType.IllegalPropertyValue, Refused(() => props["Status"] = "Lost"));
            Assert.Equal("Closed", props["Status"]);
            // Type takes at most 50 characters, so 51 is refused.
            Assert.Equal(PSExceptionType.IllegalPropertyValue, Refused(() => props["Type"] = new string('x', 51)));
            PSProject sub = Root.SubProjects["ProjectA"].SubProjects["SubA"];
            // Clone targets another project, and after Update that project reads the same Status.
            Assert.True(props.Clone(sub).Update());
            Assert.Equal("Closed", sub.ExtendProperties["Status"]);
            // With the constraint cleared the assignment is no longer refused, and the value then
            // reads back as null.
            props.Properties["Status"].Constrain = null;
            props["Status"] = "Lost";
            Assert.Null(props["Status"]);

            PSFolder docs = _site.BuildFolder(_server.Url, "DocLib/Docs");
            // SetPropertyXml replaces the folder's property set from XML. The XML read back
            // carries a PropertiesID that the input did not have.
            Assert.True(PSObjectProperty.SetPropertyXml(docs, "<ExtendProperties><Properties><Property Name=\"Description\" Value=\"Manuals\" Type=\"String\"/></Properties></ExtendProperties>"));
            Assert.Contains("PropertiesID", PSObjectProperty.GetPropertyXml(docs));
            Assert.Equal("Manuals", docs.ExtendProperties["Description"]);

            PSObjectProperty file = _site.BuildFile(_server.Url, "DocLib/notes.txt").ExtendProperties;
            // A text file's template gives Encoding a default and checks the format of DocumentNo.
            // It has no Scale property, so writing Scale is refused as unknown.
            Assert.Equal("UTF-8", file["Encoding"]);
            file["DocumentNo"] = "AB-1234";
            Assert.Equal(PSExceptionType.IllegalPropertyValue, Refused(() => file["DocumentNo"] = "12"));
            Assert.Equal(PSExceptionType.PropertyNotExists, Refused(() => file["Scale"] = "1"));
        }

        [Fact]
        public void ClipboardCopyCutPasteAndCopyUrl()
        {
            // Windows Forms clipboard access needs a single-threaded apartment thread, which is
            // why the body runs through RunSta.
            RunSta(delegate
            {
                PSProject p = NewProject("Clip");
                PSFolder src = p.SubFolders.Add(new PSFolder("Src"));
                PSFolder dst = p.SubFolders.Add(new PSFolder("Dst"));
                // StorageHelper's clipboard state is static. It is emptied before each operation
                // so that sources left by earlier tests stay out.
                StorageHelper.SourObjects.Clear();
                src.ExecuteCommand("Copy", new object[0]);
                Assert.Equal(ClipBoardOpType.Copy, StorageHelper.ClipOPType);
                dst.ExecuteCommand("Paste", new object[] { false });
                Assert.NotNull(dst.SubFolders["Src"]);

                StorageHelper.SourObjects.Clear();
                PSProject target = NewProject("ClipTarget");
                // Two sources are cut and pasted together into one target: a folder, and the
                // project that holds it.
                src.ExecuteCommand("Cut", new object[0]);
                p.ExecuteCommand("Cut", new object[0]);
                target.ExecuteCommand("Paste", new object[] { false });
                // A paste after Cut clears both the clipboard operation and the source list.
                Assert.Equal(ClipBoardOpType.None, StorageHelper.ClipOPType);
                Assert.Empty(StorageHelper.SourObjects);
                Assert.NotNull(target.SubFolders["Src"]);
                Assert.NotNull(target.SubProjects["Clip"].SubFolders["Dst"]);
                Assert.Null(Root.SubProjects["Clip"]);

                // CopyURL puts the object's URL on the system clipboard. For a project this is its
                // URL; for a folder it is that URL plus the folder's library-relative path.
                target.ExecuteCommand("CopyURL", new object[0]);
                Assert.Equal(target.ProjectUrl, Clipboard.GetText());
                target.SubFolders["Src"].ExecuteCommand("CopyURL", new object[0]);
                Assert.Equal(target.ProjectUrl + "/DocLib/Src", Clipboard.GetText());
            });
        }

        /// <summary>The files and folders below a node, found by expanding it.</summary>
        private static int[] Count(PSObject node)
        {
            // Returns {files, folders} for everything below the node, where each subfolder adds
            // itself plus its own counts. A node with 1 file and one folder holding 2 files gives
            // {3, 1}.
            int[] counted = { node.Files.Count, 0 };
            foreach (PSFolder folder in node.SubFolders.Cast<PSFolder>().ToList())
            {
                int[] sub = Count(folder);
                counted[0] += sub[0];
                counted[1] += sub[1] + 1;
            }
            return counted;
        }

        /// <summary>
        /// Runs the body on a fresh STA thread and waits for it. Any exception, a failed assertion
        /// included, is caught on that thread and rethrown on the test thread through
        /// ExceptionDispatchInfo, which keeps the original stack trace. Left uncaught on a worker
        /// thread, it would end the process instead of failing the test.
        /// </summary>
        private static void RunSta(ThreadStart body)
        {
            Exception error = null;
            Thread thread = new Thread(delegate()
            {
                try { body(); }
                catch (Exception e) { error = e; }
            });
            // The apartment state has to be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join comes before error is read, so the assignment made on the worker thread is
            // seen.
            thread.Join();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
