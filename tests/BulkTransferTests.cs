using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Common;
using FileTransferClientLib;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class BulkTransferTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly ServerFixture _server;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bulk-" + Guid.NewGuid().ToString("N"));
        private readonly PSSite _site;

        public BulkTransferTests(ServerFixture server)
        {
            _server = server;
            _site = server.LogOn();
            // The check-out list that the readme test fills and checks is read from this static
            // setting, which is replaced for each test instance.
            UserSetting.CurrentUserSetting = new UserSetting(new LogOnUser(server.Url, "admin", "admin", 1));
        }

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        private string Write(string relative, string text)
        {
            string path = Path.Combine(_dir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private PSFolder Docs
        {
            get { return _site.RootProject.SubFolders["Docs"]; }
        }

        /// <summary>
        /// Refreshes the site first so the file is built from the server's current state; project
        /// is appended to the server url, "" for the root project.
        /// </summary>
        private PSFile Server(string relatedUrl, string project = "")
        {
            _site.Refresh();
            return _site.BuildFile(_server.Url + project, relatedUrl);
        }

        /// <summary>
        /// Downloads to a unique path under read/ so that several reads in one test don't collide.
        /// </summary>
        private byte[] Content(PSFile file)
        {
            string path = Path.Combine(_dir, "read", Guid.NewGuid().ToString("N"));
            file.DownLoad(path);
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// Waits on each upload in a copy of the list taken now; each must end within 30 seconds.
        /// </summary>
        private static void WaitUploads()
        {
            foreach (FileUpload upload in StorageHelper.FileUploads.ToArray())
                Assert.True(upload.Finished.WaitOne(30000));
        }

        private static string[] Texts(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void ChunkedUpload_StoresTheWholeFile_OrRaisesTheRefusal()
        {
            byte[] data = new byte[1300000];
            new Random(7).NextBytes(data);
            string local = Write("big.bin", "");
            File.WriteAllBytes(local, data);
            PSFile file = PSFile.FactoryCreate("big.bin", local);
            file.Site = _site;
            FileUpload upload = Docs.Files.InitUpload(file);
            // LetCheckOut comes back in the event's arguments; the handler stores the file the
            // same way for either type.
            upload.UploadType = PSFileUploadType.LetCheckOut;
            UploadCompletedEventArgs done = null;
            // The handler runs on the worker thread; done is read only after Finished is set,
            // which DoUpload does after Uploaded has returned.
            upload.Uploaded += a => done = a;
            upload.Upload();
            Assert.True(upload.Finished.WaitOne(30000));
            Assert.Equal(local, done.LocalPath);
            Assert.Equal(PSFileUploadType.LetCheckOut, done.UploadType);
            // ExtData is the last chunk's reply, the stored file's PSFile xml.
            Assert.Equal("DocLib/Docs/big.bin", done.ExtData.DocumentElement.GetAttribute("RelatedUrl"));
            Assert.Equal(data, Content(Server("DocLib/Docs/big.bin")));

            // A file where a folder of its name is.
            PSFile clash = PSFile.FactoryCreate("Docs", Write("Docs", "x"));
            clash.Site = _site;
            // A file named Docs, sent to the root project where the folder Docs is, is refused;
            // the Error reply's Message becomes the exception's message, and Uploaded is not
            // raised.
            upload = _site.RootProject.Files.InitUpload(clash);
            ExceptionArgs failed = null;
            bool uploaded = false;
            upload.Uploaded += a => uploaded = true;
            upload.ExceptionRaised += a => failed = a;
            upload.Upload();
            Assert.True(upload.Finished.WaitOne(30000));
            Assert.False(uploaded);
            Assert.Equal("Cannot upload to Docs.", failed.Exception.Message);
        }

        [Fact]
        public void UploadTree_CreatesFolders_UploadsFiles_AppliesPropertiesDiscussionAndCheckIn()
        {
            // tree is the directory of a.txt; it also gets sub/deep/c.txt and an empty
            // sub/empty.txt, which goes as one post with a total of 0.
            string tree = Path.GetDirectoryName(Write(Path.Combine("tree", "a.txt"), "a"));
            Write(Path.Combine("tree", "sub", "deep", "c.txt"), "c");
            Write(Path.Combine("tree", "sub", "empty.txt"), "");
            string readme = Write("readme.txt", "new readme");
            PSFile seeded = Docs.Files["readme.txt"];
            // The server copy is checked out and entered in the check-out list with the local
            // readme path; the assertions below show the upload checks it in and removes that
            // entry.
            seeded.CheckOut();
            UserSetting.CurrentUserSetting.ConfigSetting.CheckOutFileList.AddCheckFile(seeded.Id, seeded.Url, readme);

            // With IsRecursion set the whole tree under the dropped folder is read, down to
            // sub/deep.
            PSUploadItem.IsRecursion = true;
            // Root.Files[0] is readme.txt and Root.Folders[0] the tree folder, whose Files[0] is
            // a.txt.
            PSUploadItem.InitRoot(new List<string> { readme, tree });
            // The discussion's content becomes the check-in comment and its title the file's first
            // discussion, as asserted below.
            PSUploadItem.Root.Files[0].Discussion = new PSFileDiscussion("Edited", "new text");
            PSUploadItem a = PSUploadItem.Root.Folders[0].Files[0];
            a.Target = Docs;
            // A property set on the upload item ends up on the stored file.
            a.ExtendProperties["Description"] = "first";
            StorageHelper.UploadPSItem(PSUploadItem.Root, Docs, PSFileUploadType.LetCheckOut);
            WaitUploads();

            PSFile updated = Server("DocLib/Docs/readme.txt");
            Assert.False(updated.IsCheckedOut);
            Assert.Equal("new text", updated.CheckInComment);
            Assert.Equal("Edited", updated.Discussions[0].Title);
            Assert.Equal("new readme", Encoding.UTF8.GetString(Content(updated)));
            Assert.False(UserSetting.CurrentUserSetting.ConfigSetting.CheckOutFileList.ContainsKey(seeded.Id));
            Assert.Equal("first", Server("DocLib/Docs/tree/a.txt").ExtendProperties["Description"]);
            Assert.Equal("c", Encoding.UTF8.GetString(Content(Server("DocLib/Docs/tree/sub/deep/c.txt"))));
            // The empty local file is stored with a length of 0.
            Assert.Equal(0, Server("DocLib/Docs/tree/sub/empty.txt").Length);
        }

        [Fact]
        public void UploadDrawing_SendsItsXrefsToTheirRelativePlaces()
        {
            string main = Write(Path.Combine("plans", "main.dwg"), "M");
            // main.dwg's reference data names ..\Refs\y.dwg, and the child entry holds the local
            // y.dwg with that relative path.
            PSDwgXref xref = new PSDwgXref { RealFile = main, RefData = Encoding.UTF8.GetBytes("<Xrefs><Reference modelID=\"..\\Refs\\y.dwg\"/></Xrefs>") };
            xref.Children.Add(new PSDwgXref
            {
                oParentNode = xref, RealFile = Write(Path.Combine("Refs", "y.dwg"), "Y"), RefPath = @"..\Refs\y.dwg",
                RefPathType = RefPathType.Relative, RefData = Encoding.UTF8.GetBytes("<Xrefs/>")
            });
            PSUploadItem.InitRoot(new List<string> { main });
            PSUploadItem.Root.Files[0].DwgXref = xref;
            // Uploaded into ProjectA's DocLib/Drawings, the relative path puts y.dwg at
            // DocLib/Refs; each drawing's reference data is attached as RefOf plus its name
            // without the extension, plus .xml.
            StorageHelper.UploadPSItem(PSUploadItem.Root, _site.RootProject.SubProjects["ProjectA"].SubFolders["Drawings"], PSFileUploadType.None);
            WaitUploads();

            PSDwgFile y = (PSDwgFile)Server("DocLib/Refs/y.dwg", "/ProjectA");
            Assert.Equal("Y", Encoding.UTF8.GetString(Content(y)));
            Assert.Equal("RefOfy.xml", y.RefXmlFiles[0].Name);
            Assert.Equal("RefOfmain.xml", ((PSDwgFile)Server("DocLib/Drawings/main.dwg", "/ProjectA")).RefXmlFiles[0].Name);

            // Two levels up from Xref/Main is the library root.
            PSDwgXref deep = new PSDwgXref { RealFile = Write(Path.Combine("plans", "deep.dwg"), "D"), RefData = Encoding.UTF8.GetBytes("<Xrefs/>") };
            deep.Children.Add(new PSDwgXref
            {
                oParentNode = deep, RealFile = Write(Path.Combine("Refs", "z.dwg"), "Z"), RefPath = @"..\..\Refs\z.dwg",
                RefPathType = RefPathType.Relative, RefData = Encoding.UTF8.GetBytes("<Xrefs/>")
            });
            // From DocLib/Xref/Main, ..\..\Refs also resolves to DocLib/Refs.
            PSUploadItem.InitRoot(new List<string> { deep.RealFile });
            PSUploadItem.Root.Files[0].DwgXref = deep;
            StorageHelper.UploadPSItem(PSUploadItem.Root, _site.RootProject.SubProjects["ProjectA"].SubFolders["Xref"].SubFolders["Main"], PSFileUploadType.None);
            WaitUploads();
            Assert.Equal("Z", Encoding.UTF8.GetString(Content(Server("DocLib/Refs/z.dwg", "/ProjectA"))));
        }

        [Fact]
        public void UpdateFileItem_UpdatesOrChecksInTheOneFile()
        {
            PSFile file = Server("DocLib/notes.txt");
            string local = Write("notes.txt", "updated");
            PSUploadItem.InitRoot(new List<string> { local, Write("other.txt", "x") });
            // With two dropped files there is no single file to update: the call answers false and
            // the version stays 0.1.
            Assert.False(StorageHelper.UpdateFileItem(file, PSUploadItem.Root, UpdateAction.Update));
            Assert.Equal("0.1", Server("DocLib/notes.txt").Version);

            PSUploadItem.InitRoot(new List<string> { local });
            // With one file the update succeeds and the same PSFile object now shows the new
            // version.
            Assert.True(StorageHelper.UpdateFileItem(file, PSUploadItem.Root, UpdateAction.Update));
            Assert.Equal("0.2", file.Version);

            file.CheckOut();
            File.WriteAllText(local, "checked in");
            PSUploadItem.InitRoot(new List<string> { local });
            PSUploadItem.Root.Files[0].Discussion = new PSFileDiscussion("Done", "final");
            // A check-in stores the content, ends the check-out, raises the version to 0.3, takes
            // the discussion's content as comment and adds the discussion.
            Assert.True(StorageHelper.UpdateFileItem(file, PSUploadItem.Root, UpdateAction.CheckIn));
            file = Server("DocLib/notes.txt");
            Assert.False(file.IsCheckedOut);
            Assert.Equal("final", file.CheckInComment);
            Assert.Equal("0.3", file.Version);
            Assert.Equal("checked in", Encoding.UTF8.GetString(Content(file)));
            Assert.Equal("Done", file.Discussions[0].Title);
        }

        [Fact]
        public void DownLoadObject_WritesEveryFileOfTheSubtree()
        {
            string to = Path.Combine(_dir, "down");
            StorageHelper.DownLoadObject(_site.RootProject.SubProjects["ProjectA"].SubFolders["Xref"], to);
            // Polls at most 300 × 100 ms, 30 seconds, for the download queue to empty.
            for (int i = 0; i < 300 && StorageHelper.FileDownloads.Count > 0; i++)
                Thread.Sleep(100);
            Assert.Empty(StorageHelper.FileDownloads);
            Assert.Equal("Main drawing.", File.ReadAllText(Path.Combine(to, "Main", "main.dwg")));
            Assert.Equal("Base drawing.", File.ReadAllText(Path.Combine(to, "Main", "base.dwg")));
            Assert.Equal("Drawing x.", File.ReadAllText(Path.Combine(to, "Sub", "x.dwg")));

            // A local file held open is left as it is, after a message that the test closes, and
            // the queue still empties.
            EventHandler close = null;
            // The delegate is declared as null first so it can name itself to unsubscribe; it
            // waits for the message form to be visible, then closes it once.
            close = delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                Application.Idle -= close;
                box.Close();
            };
            Application.Idle += close;
            // Opening x.dwg with FileShare.None keeps the download from writing over it.
            using (new FileStream(Path.Combine(to, "Sub", "x.dwg"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                StorageHelper.DownLoadObject(_site.RootProject.SubProjects["ProjectA"].SubFolders["Xref"].SubFolders["Sub"], Path.Combine(to, "Sub"));
                for (int i = 0; i < 300 && StorageHelper.FileDownloads.Count > 0; i++)
                    Thread.Sleep(100);
            }
            Assert.Empty(StorageHelper.FileDownloads);
        }

        [Fact]
        public void SelectionList_BindsEntriesWalksFoldersAndListsThem()
        {
            // sel holds a.txt and sub/b.txt; z.txt lies beside it.
            string sel = Path.GetDirectoryName(Write(Path.Combine("sel", "a.txt"), "a"));
            Write(Path.Combine("sel", "sub", "b.txt"), "b");
            string z = Write("z.txt", "z");
            PSUploadItem.IsRecursion = false;
            PSUploadItem.InitRoot(new List<string> { sel, z });
            using (ListView list = new ListView())
            {
                // Without a folder the list shows the root's entries in the order they were
                // dropped.
                PSUploadItem.BindListView(list);
                Assert.Equal(new[] { "sel", "z.txt" }, Texts(list));
                PSUploadItem folder = PSUploadItem.Root.Folders[0];
                // A folder is listed as "..", then its subfolders, then its files, and becomes the
                // list's Tag.
                PSUploadItem.BindListView(list, folder);
                Assert.Equal(new[] { "..", "sub", "a.txt" }, Texts(list));
                Assert.Same(folder, list.Tag);
                // The ".." entry is itself a PSUploadItem; binding it goes back to the root list.
                PSUploadItem.BindListView(list, (PSUploadItem)list.Items[0]);
                Assert.Equal(new[] { "sel", "z.txt" }, Texts(list));
            }
            // Without IsRecursion only the first level of a chosen folder is read.
            Assert.Equal(new[] { "sel", "z.txt", "sub", "a.txt" }, PSUploadItem.GetFileAndFolderEntityList(PSUploadItem.Root, true).Select(i => i.FileName));
            PSUploadItem.IsRecursion = true;
            PSUploadItem.InitRoot(new List<string> { sel });
            // With IsRecursion set, b.txt in sub is read as well.
            Assert.Equal(new[] { "sel", "sub", "a.txt", "b.txt" }, PSUploadItem.GetFileAndFolderEntityList(PSUploadItem.Root, true).Select(i => i.FileName));
            // Passing false lists only the root's own entries.
            Assert.Equal(new[] { "sel" }, PSUploadItem.GetFileAndFolderEntityList(PSUploadItem.Root, false).Select(i => i.FileName));
            // A dropped path that is gone is left out, and the paths after it are kept.
            PSUploadItem.InitRoot(new List<string> { Path.Combine(_dir, "gone.txt"), z });
            Assert.Equal(new[] { "z.txt" }, PSUploadItem.Root.SubItemList.Select(i => i.FileName));
        }
    }
}
