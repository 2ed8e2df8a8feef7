/*
 * Exercises file operations of the client library against the test server from ServerFixture:
 * upload, download, check-out and check-in, publishing, renaming, deleting, copying, moving,
 * versions and downloading whole projects or folders. Each test instance logs on as the default
 * user and gets its own temporary directory, which holds the source files written by Local and the
 * download targets, and which Dispose deletes recursively. The ServerFixture instance is shared by
 * every test in the class through IClassFixture.
 */
using System;
using System.IO;
using System.Linq;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class FileTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly ServerFixture _server;
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own GUID-named directory and
        /// never sees another test's local files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "filetests-" + Guid.NewGuid().ToString("N"));
        private PSSite _site;

        public FileTests(ServerFixture server)
        {
            _server = server;
            Directory.CreateDirectory(_dir);
            // The helpers below work against this session; tests that need another user log on
            // separately through the fixture.
            _site = server.LogOn();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes the text to a file in the test directory and returns its full path, ready for an
        /// upload or SaveBinary.
        /// </summary>
        private string Local(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Builds a PSFile from a freshly written local file, attaches it to the site and adds it
        /// to the parent's Files; it returns what Add returns, which for an existing name is the
        /// object already in the collection, as the overwrite test checks.
        /// </summary>
        private PSFile Upload(PSObject parent, string name, string text)
        {
            PSFile file = PSFile.FactoryCreate(name, Local(name, text));
            file.Site = _site;
            return parent.Files.Add(file);
        }

        private PSProject Root
        {
            get { return _site.RootProject; }
        }

        private PSFolder Docs
        {
            // Looked up by name on every access rather than cached, so each use sees the current
            // children; the cast throws if the child is not a folder.
            get { return (PSFolder)Root.GetChildByName("Docs"); }
        }

        /// <summary>
        /// The down subfolder is never created in this class, so these downloads rely on DownLoad
        /// creating the target directory.
        /// </summary>
        private string Download(PSFile file)
        {
            string path = Path.Combine(_dir, "down", file.Name);
            file.DownLoad(path);
            return File.ReadAllText(path);
        }

        [Fact]
        public void UploadToProjectAndFolderAndOverwrite()
        {
            PSFile top = Upload(Root, "up.txt", "one");
            PSFile inFolder = Upload(Docs, "up.txt", "two");
            // Relative URLs start at the document library and include any folder path; a new
            // upload starts at version 0.1.
            Assert.Equal("DocLib/up.txt", top.RelatedUrl);
            Assert.Equal("DocLib/Docs/up.txt", inFolder.RelatedUrl);
            Assert.Equal("0.1", top.Version);

            // Uploading an existing name overwrites it: Add hands back the same object and the
            // minor version rises from 0.1 to 0.2.
            PSFile again = Upload(Root, "up.txt", "three");
            Assert.Same(top, again);
            Assert.Equal("0.2", again.Version);
            Assert.Equal("three", Download(again));

            Directory.CreateDirectory(Path.Combine(_dir, "new"));
            // The NewFile command takes a file name and a local folder and creates an empty file,
            // as the zero Length shows, in the project or folder it runs on.
            Root.ExecuteCommand("NewFile", new object[] { "made.txt", Path.Combine(_dir, "new") });
            Docs.ExecuteCommand("NewFile", new object[] { "made.txt", Path.Combine(_dir, "new") });
            Assert.Equal(0, Root.Files["made.txt"].Length);
            Assert.Equal("DocLib/Docs/made.txt", Docs.Files["made.txt"].RelatedUrl);
            PSFileCollection files = Docs.Files;
            // Enumerating the collection inside its own enumeration must give Count squared items,
            // for example 3 files give 9, so nested loops over one collection do not disturb each
            // other.
            Assert.Equal(files.Count * files.Count, files.SelectMany(f => files).Count());
        }

        [Fact]
        public void UploadRulesFollowTheSiteSettings()
        {
            // The file is sized to exactly the configured maximum, given in megabytes, and is
            // still refused, so a file at the limit counts as too large.
            string big = Path.Combine(_dir, "big.txt");
            using (FileStream fs = File.Create(big))
                fs.SetLength(_site.SiteConfig.AllowMaxFileSize * 1024 * 1024);
            PSFile file = PSFile.FactoryCreate("big.txt", big);
            file.Site = _site;
            Assert.Equal(PSExceptionType.LimitedFileUploadSize, Assert.Throws<PSException>(() => Root.Files.Add(file)).ExceptionType);
            // Files are also refused by extension and by an illegal character in the name, each
            // with its own PSException type.
            Assert.Equal(PSExceptionType.FileTypeIsServerBanType, Assert.Throws<PSException>(() => Upload(Root, "run.exe", "x")).ExceptionType);
            Assert.Equal(PSExceptionType.IllegalCharInFileName, Assert.Throws<PSException>(() => Upload(Root, "a#b.txt", "x")).ExceptionType);
        }

        [Fact]
        public void DownloadGivesTheBytesAlsoThroughAuthorDll()
        {
            PSFile notes = (PSFile)Root.GetChildByName("notes.txt");
            Assert.Equal("Site notes.", Download(notes));
            string path = Path.Combine(_dir, "cmd.txt");
            // The Download command reaches the same bytes through the command path, taking the
            // target path as its only argument.
            notes.ExecuteCommand("Download", new object[] { path });
            Assert.Equal("Site notes.", File.ReadAllText(path));

            PSFile code = Upload(Docs, "page.cs", "class Page {}");
            Assert.Equal(PSFileType.CS, code.FileType);
            Assert.Equal("class Page {}", Download(code));
            // A plus sign and non-ASCII characters in the name exercise how names are encoded on
            // the way to the server and back.
            Assert.Equal("class Plus {}", Download(Upload(Docs, "a+b.cs", "class Plus {}")));
            Assert.Equal("class Kana {}", Download(Upload(Docs, "ページ.cs", "class Kana {}")));
        }

        [Fact]
        public void SaveBinaryReplacesTheContent()
        {
            PSFile file = Upload(Root, "save.txt", "old");
            DateTime modified = file.ModifiedTime;
            // The short pause lets the clock advance so the new modified time can compare as
            // strictly later.
            System.Threading.Thread.Sleep(20);
            file.SaveBinary(Local("save2.txt", "new"));
            Assert.Equal("0.2", file.Version);
            Assert.True(file.ModifiedTime > modified);
            Assert.Equal("new", Download(file));
        }

        [Fact]
        public void CheckOutAndInShowTheServerState()
        {
            // The file is uploaded as the default user, then opened through sessions of two other
            // users so check-out state is seen from both sides.
            Upload(Root, "co.txt", "v1");
            PSFile mine = (PSFile)_server.LogOn("alice").RootProject.GetChildByName("co.txt");
            string local = Path.Combine(_dir, "co", "co.txt");
            // CheckOut with a path also writes the current content there, into a directory not
            // created beforehand.
            mine.CheckOut(local);
            Assert.Equal("v1", File.ReadAllText(local));
            Assert.True(mine.IsCheckedOut);
            Assert.Equal("Alice", mine.CheckedOutBy);

            PSFile bobs = (PSFile)_server.LogOn("bob").RootProject.GetChildByName("co.txt");
            // While one user holds the check-out, another user's check-out and content save fail
            // with different exception types.
            Assert.Equal(PSExceptionType.ObjectHasBeenCheckedOut, Assert.Throws<PSException>(() => bobs.CheckOut()).ExceptionType);
            Assert.Equal(PSExceptionType.ObjectIsCheckedOut,
                Assert.Throws<PSException>(() => bobs.SaveBinary(Local("bob.txt", "bob"))).ExceptionType);

            _server.LogOn("alice");
            File.WriteAllText(local, "v2");
            mine.CheckIn(local, "done");
            Assert.False(mine.IsCheckedOut);
            Assert.Equal("done", mine.CheckInComment);
            // ServerVersionHasChanged is true once after the other session's check-in and false on
            // the next read, so reading it takes note of the new version.
            Assert.True(bobs.ServerVersionHasChanged);
            Assert.False(bobs.ServerVersionHasChanged);
        }

        [Fact]
        public void PublishMakesAMajorVersion()
        {
            PSFile file = Upload(Root, "pub.txt", "a");
            Assert.False(file.IsPublished);
            // Publishing turns minor 0.1 into major 1.0; a later save starts a minor version again
            // at 1.1 and clears IsPublished.
            file.Publish("first", false);
            Assert.Equal("1.0", file.Version);
            Assert.True(file.IsPublished);
            file.SaveBinary(Local("pub2.txt", "b"));
            Assert.Equal("1.1", file.Version);
            Assert.False(file.IsPublished);

            // The Publish command takes only a comment and moves 1.1 to 2.0; the version list then
            // holds just the two majors.
            file.ExecuteCommand("Publish", new object[] { "second" });
            Assert.Equal("2.0", file.Version);
            Assert.Equal(new[] { "1.0", "2.0" }, file.Versions.Items.Select(v => v.Label));
            Assert.Equal("b", Download(file));
        }

        [Fact]
        public void RenameRecycleAndDelete()
        {
            PSFile file = Upload(Docs, "ren.txt", "r");
            // Setting Name alone does not rename on the server; after Update the relative URL
            // carries the new name.
            file.Name = "ren2.txt";
            file.Update();
            Assert.Equal("DocLib/Docs/ren2.txt", file.RelatedUrl);
            file.ExecuteCommand("EndRename", new object[] { "ren3.txt" });
            Assert.Equal("ren3.txt", file.Name);
            Assert.Equal("r", Download(file));

            // Three removal paths are checked, the Delete command, Delete on the object and Remove
            // on the collection, and the folder is refreshed before checking that each name is
            // gone.
            file.ExecuteCommand("Delete", null);
            Upload(Docs, "del.txt", "d").Delete();
            Docs.Files.Remove(Upload(Docs, "rem.txt", "d"));
            Docs.Refresh();
            Assert.Null(Docs.Files["ren3.txt"]);
            Assert.Null(Docs.Files["del.txt"]);
            Assert.Null(Docs.Files["rem.txt"]);
        }

        [Fact]
        public void CopyAndMoveToAFolderOrProject()
        {
            PSFile file = Upload(Root, "cp.txt", "c");
            PSProject projectA = (PSProject)Root.GetChildByName("ProjectA");
            // Copying with false creates the copy; copying again with true overwrites it and
            // raises its version to 0.2.
            file.CopyTo(Docs, false);
            Assert.Equal("c", Download(Docs.Files["cp.txt"]));
            file.CopyTo(Docs, true);
            Assert.Equal("0.2", Docs.Files["cp.txt"].Version);

            // Moving puts the file under the target project, whose ProjectUrl is the server URL
            // plus the project name, and the source no longer lists it once Root is refreshed.
            file.MoveTo(projectA, false);
            Assert.Equal(_server.Url + "/ProjectA", projectA.Files["cp.txt"].ProjectUrl);
            Assert.Equal("c", Download(projectA.Files["cp.txt"]));
            Root.Refresh();
            Assert.Null(Root.Files["cp.txt"]);

            PSFile held = projectA.Files["cp.txt"];
            held.CheckOut();
            // A checked-out file cannot be moved even with overwrite set to true.
            Assert.Equal(PSExceptionType.MoveCheckedOutFileNotEnabled, Assert.Throws<PSException>(() => held.MoveTo(Docs, true)).ExceptionType);
        }

        [Fact]
        public void VersionsCanBeReadDeletedAndRecycled()
        {
            PSFile file = Upload(Root, "ver.txt", "first");
            file.SaveBinary(Local("ver2.txt", "second"));
            // One upload, one save and one check-in give three minor versions, 0.1 to 0.3, with
            // the check-in comment on the newest.
            file.CheckIn(Local("ver3.txt", "third"), "checked");
            PSFileVersionCollection versions = file.Versions;
            Assert.Equal(new[] { "0.1", "0.2", "0.3" }, versions.Items.Select(v => v.Label));
            // Nested enumeration of three versions must yield 9 items, the same self-nesting check
            // as for file collections.
            Assert.Equal(9, versions.SelectMany(v => versions).Count());
            Assert.Equal("first", System.Text.Encoding.UTF8.GetString(versions[0].OpenBinary()));
            string path = Path.Combine(_dir, "v", "ver.txt");
            versions[1].DownLoad(path);
            Assert.Equal("second", File.ReadAllText(path));
            Assert.True(versions[2].IsCurrentVersion);
            Assert.Equal("checked", versions[2].Comment);
            // Length is the byte count of that version's content: second is six bytes in UTF-8.
            Assert.Equal(6L, versions[1].Length);

            // Deleting one version and recycling another both remove them from the list, leaving
            // only the current 0.3.
            versions[0].Delete();
            versions[1].Recycle();
            Assert.Equal(new[] { "0.3" }, file.Versions.Items.Select(v => v.Label));
        }

        [Fact]
        public void DownloadAProjectOrFolderToALocalFolder()
        {
            ((PSProject)Root.GetChildByName("ProjectA")).DownLoad(Path.Combine(_dir, "a"));
            // A project downloads its files straight into the target; the site root puts its
            // folders and subprojects in subfolders named after them.
            Assert.Equal("Plan of project A.", File.ReadAllText(Path.Combine(_dir, "a", "plan.txt")));
            string to = Path.Combine(_dir, "site");
            Root.DownLoad(to);
            Assert.Equal("Site notes.", File.ReadAllText(Path.Combine(to, "notes.txt")));
            Assert.Equal("Welcome to DormeMex.", File.ReadAllText(Path.Combine(to, "Docs", "readme.txt")));
            Assert.Equal("Plan of project A.", File.ReadAllText(Path.Combine(to, "ProjectA", "plan.txt")));
            Docs.DownLoad(Path.Combine(_dir, "docs"));
            Assert.Equal("Welcome to DormeMex.", File.ReadAllText(Path.Combine(_dir, "docs", "readme.txt")));
        }
    }
}
