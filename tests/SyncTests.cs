/*
 * Tests local user settings and folder sync between the test server and local folders under the
 * fixture's temporary home. Each sync test pairs a new server folder with a new local folder and
 * changes files on either side. It then asks SyncModel.Instance to plan with Sync, inspects the
 * SyncTaskDictionary keyed by library-relative path, and runs the plan with Excute. Server-side
 * writes and checks go through separate logons, so they reflect the server rather than this
 * client's objects. SyncModel.Instance and UserSetting.CurrentUserSetting are static: the
 * constructor resets the current user to admin, and tests remove their pairings so later ones can
 * pair again.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DormeMex.ClientLibrary.Sync;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    /// <summary>Local user settings and folder sync, with the settings folder under a temporary home.</summary>
    public class SyncTests : IClassFixture<ServerFixture>
    {
        static readonly string Home = ServerFixture.Home;

        readonly ServerFixture _fx;
        readonly PSSite _site;

        public SyncTests(ServerFixture fx)
        {
            _fx = fx;
            _site = fx.LogOn();
            // The fourth argument decides whether the password is stored: 1 keeps it and 0 leaves
            // it empty, as UserSettings checks.
            UserSetting.CurrentUserSetting = new UserSetting(new LogOnUser(fx.Url, "admin", "admin", 1));
        }

        static string NewDir()
        {
            // Eight hex characters of a new GUID keep the local folders of different tests apart.
            string dir = Path.Combine(Home, "local", Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Only ever grows, so each Write stamps its file one second later than the write before
        /// it. A rewrite is therefore always newer, even when two writes fall within one timestamp
        /// tick.
        /// </summary>
        int _tick;

        void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // For example, the third Write in a test instance stamps its file at now + 3 s.
            File.SetLastWriteTime(path, DateTime.Now.AddSeconds(++_tick));
        }

        /// <summary>A new server folder under the root library paired with a new local folder.</summary>
        SyncConfigItem Pair(out string local, out string rel)
        {
            string name = "Sync" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The server folder exists before the pairing is made, and InitializeResources runs
            // before NewItem.
            _site.RootProject.SubFolders.Add(new PSFolder(name));
            rel = "DocLib/" + name;
            local = NewDir();
            SyncModel.Instance.InitializeResources(_site);
            return SyncModel.Instance.CurrentUserConfig.NewItem(_fx.Url, rel, local);
        }

        /// <summary>Another client's look at a server file.</summary>
        PSFile Server(string rel)
        {
            // A new logon each time, so the file is read fresh from the server; the result is null
            // when no such file exists.
            return _fx.LogOn().BuildFile(_fx.Url, rel);
        }

        string ServerText(string rel)
        {
            // Downloads into a new temporary file under Home and returns its text.
            string tmp = Path.Combine(Home, Guid.NewGuid().ToString("N"));
            Server(rel).DownLoad(tmp);
            return File.ReadAllText(tmp);
        }

        /// <summary>Another client writes a server file, new or existing.</summary>
        void ServerWrite(string rel, string text, string project = null)
        {
            project = project ?? _fx.Url;
            // The temporary file takes the server file's name and is overwritten by later calls
            // that use the same name.
            string tmp = Path.Combine(Home, Path.GetFileName(rel));
            File.WriteAllText(tmp, text);
            PSSite other = _fx.LogOn();
            PSFile file = other.BuildFile(project, rel);
            // An existing file gets its new content through SaveBinary. Otherwise a file is
            // created and added to the parent folder, cut from rel at its last '/', so
            // "DocLib/SyncAb12cd/s.txt" goes into "DocLib/SyncAb12cd". rel must therefore contain
            // a '/'.
            if (file != null)
            {
                file.SaveBinary(tmp);
                return;
            }
            file = PSFile.FactoryCreate(Path.GetFileName(rel), tmp);
            file.Site = other;
            other.BuildFolder(project, rel.Substring(0, rel.LastIndexOf('/'))).Files.Add(file);
        }

        [Fact]
        public void UserSettings()
        {
            new UserSetting(new LogOnUser(_fx.Url, "Bob", "bob", 0));
            // Site URLs and user names are stored lower-cased, as the later lookups show, and the
            // user saved with 0 has an empty password.
            LogOnUser[] users = UserSetting.LogOnUsers.Where(u => u.SiteUrl == _fx.Url.ToLowerInvariant()).ToArray();
            Assert.Equal("admin", users.Single(u => u.UserName == "admin").Password);
            Assert.Equal("", users.Single(u => u.UserName == "bob").Password);
            UserSetting obrien = new UserSetting(new LogOnUser(_fx.Url, "O'Brien", "pw", 1));
            Assert.Equal("pw", UserSetting.LogOnUsers.Single(u => u.UserName == "o'brien").Password);
            // A new user's sync interval starts at 1200.
            Assert.Equal(1200, obrien.ConfigSetting.SyncTimeStep);
            XmlDocument saved = new XmlDocument();
            saved.Load(UserSetting.ConfigPath);
            string stored = saved.SelectSingleNode("//User[@UserName='admin']/@Password").Value;
            // The password stored in the settings file is not the plain text.
            Assert.NotEqual("admin", stored);
            Assert.True(Directory.Exists(UserSetting.CurrentUserSetting.CacheFolderPath));
            // The cache folder is created and named after the user.
            Assert.Equal("admin", Path.GetFileName(UserSetting.CurrentUserSetting.CacheFolderPath));
            UserSetting.WindowsIntegrated = true;
            UserSetting.CultureInfo = "zh-CN";
            Assert.True(UserSetting.WindowsIntegrated);
            Assert.Equal("zh-CN", UserSetting.CultureInfo);

            PSSiteUserConfig config = UserSetting.CurrentUserSetting.ConfigSetting;
            config.SyncMode = "Timing";
            config.SyncTimeStep = 600;
            DateTime point = new DateTime(2024, 5, 6, 7, 8, 9);
            config.SyncTimePoint = point;
            config.CheckOutFileList.AddCheckFile("g1", _fx.Url + "/DocLib/a.txt", "/tmp/a.txt");
            config.CheckOutFileList.AddCheckFile("g2", _fx.Url + "/DocLib/b.txt", "/tmp/b.txt");
            config.CheckOutFileList.RemoveCheckFile("g1");
            SyncFolderConfig folder = config.CreateNewSyncFolderConfig();
            folder.LocalFolderPath = "/tmp/x";
            folder.Guid = "abc";
            config.SyncFolderConfigs.Add(folder);

            // A later sign-in of the same user reads all of it back from UserSetting.xml.
            UserSetting.Config.Load(UserSetting.ConfigPath);
            // Signing in as ADMIN finds admin's settings, so user names match regardless of case.
            PSSiteUserConfig again = new UserSetting(new LogOnUser(_fx.Url, "ADMIN", "admin", 1)).ConfigSetting;
            Assert.Equal("Timing", again.SyncMode);
            Assert.Equal(600, again.SyncTimeStep);
            Assert.Equal(point, again.SyncTimePoint);
            Assert.Equal(new[] { "g2" }, again.CheckOutFileList.Keys.ToArray());
            Assert.Equal("/tmp/b.txt", again.CheckOutFileList["g2"].LocalPath);
            Assert.Equal("/tmp/x", again.SyncFolderConfigs.Cast<SyncFolderConfig>().Single(f => f.Guid == "abc").LocalFolderPath);
            // The folder entry is removed again so that later tests don't find it.
            again.SyncFolderConfigs.Remove(again.SyncFolderConfigs.Cast<SyncFolderConfig>().Single(f => f.Guid == "abc"));
        }

        [Fact]
        public void PairFolders()
        {
            SyncModel.Instance.InitializeResources(_site);
            SyncConfig config = SyncModel.Instance.CurrentUserConfig;
            string local = NewDir(), sub = Path.Combine(local, "sub");
            Directory.CreateDirectory(sub);
            // Before pairing, both the server folder and the local folder are free to pair.
            Assert.True(SyncConfigItemDetector.IsSyncLegalUrl(_fx.Url, "DocLib/Docs"));
            Assert.True(SyncConfigItemDetector.IsSyncLegalPath(local));

            SyncConfigItem item = config.NewItem(_fx.Url, "DocLib/Docs", local);
            // Pairing writes a tag file, and the lookups by path and by URL return the same item
            // instance.
            Assert.True(File.Exists(item.TagPath));
            Assert.Same(item, config.GetItem(local));
            Assert.Same(item, config.GetItem(_fx.Url, "DocLib/Docs"));
            Assert.True(new SyncConfigItemDetector().InspectionSyncEnvironment(item));
            // Once paired, the same URL can't be paired again, and neither can a folder inside the
            // local folder or the folder above it, so pairings never nest in either direction.
            Assert.False(SyncConfigItemDetector.IsSyncLegalUrl(_fx.Url, "DocLib/Docs"));
            Assert.False(SyncConfigItemDetector.IsSyncLegalPath(sub));
            Assert.False(SyncConfigItemDetector.IsSyncLegalPath(Path.GetDirectoryName(local)));
            // PathUrlDetector only tells whether the server folder or the local folder exists.
            Assert.True(new PathUrlDetector().HasServerFolder(_fx.Url + "/DocLib/Docs"));
            Assert.False(new PathUrlDetector().HasServerFolder(_fx.Url + "/DocLib/Nothing"));
            Assert.True(new PathUrlDetector().HasLocalFolder(local));
            Assert.False(new PathUrlDetector().HasLocalFolder(Path.Combine(local, "none")));
            // The pairing is kept in UserSetting.xml: a new start finds it.
            Assert.Contains(new SyncConfig(UserSetting.CurrentUserSetting), i => i.Context.Guid == item.Context.Guid);
            // Its time reads back the same after the user's culture changes.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // ModifyTime is written under one culture and read under another. A culture-dependent
            // text form would read day and month swapped, so equality shows the stored form does
            // not depend on culture. The thread's culture is put back before the assert, so a
            // failure can't leave it changed.
            DateTime modified = new DateTime(2024, 5, 6, 7, 8, 9);
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            item.Context.ModifyTime = modified;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            DateTime read = item.Context.ModifyTime;
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            Assert.Equal(modified, read);

            // A pairing whose folder is gone on either side is not synced.
            SyncConfigItem gone = config.NewItem(_fx.Url, "DocLib/Nothing", NewDir());
            // InspectionSyncEnvironment is false when the server folder is missing.
            Assert.False(new SyncConfigItemDetector().InspectionSyncEnvironment(gone));
            config.RemoveItem(gone);

            config.RemoveItem(item);
            // RemoveItem deletes the tag file and drops the item from the lookups and the stored
            // settings, which frees the subfolder for pairing again.
            Assert.False(File.Exists(item.TagPath));
            Assert.Null(config.GetItem(local));
            Assert.DoesNotContain(new SyncConfig(UserSetting.CurrentUserSetting), i => i.Context.Guid == item.Context.Guid);
            Assert.True(SyncConfigItemDetector.IsSyncLegalPath(sub));
        }

        /// <summary>The plan of a user who pairs ProjectA's Drawings with a local folder holding one file.</summary>
        SyncTaskDictionary PlanAs(string user)
        {
            // Switches the current user for the plan, storing no password. The pairing is removed
            // right after planning so the next user can pair the same server folder, and the plan
            // itself stays in CurrentUserTaskDictionary.
            PSSite site = _fx.LogOn(user);
            UserSetting.CurrentUserSetting = new UserSetting(new LogOnUser(_fx.Url, user, user, 0));
            SyncModel.Instance.InitializeResources(site);
            string local = NewDir();
            // The local file is named after the user, so each plan's key for it differs.
            Write(Path.Combine(local, user + ".txt"), user);
            SyncConfigItem item = SyncModel.Instance.CurrentUserConfig.NewItem(_fx.Url + "/ProjectA", "DocLib/Drawings", local);
            SyncModel.Instance.Sync(item);
            SyncModel.Instance.CurrentUserConfig.RemoveItem(item);
            return SyncModel.Instance.CurrentUserTaskDictionary;
        }

        [Fact]
        public void PlanSync()
        {
            string local, rel;
            SyncConfigItem item = Pair(out local, out rel);
            ServerWrite(rel + "/s.txt", "server");
            Write(Path.Combine(local, "l.txt"), "local");
            Write(Path.Combine(local, "sub", "m.txt"), "sub");
            // Sync without an argument plans every pairing of the current user.
            SyncModel.Instance.Sync();
            SyncTaskDictionary plan = SyncModel.Instance.CurrentUserTaskDictionary;
            // Files only on the server become NewLocalFile, and files only on the local side
            // become NewServerFile, those in local subfolders included. For l.txt, State reads
            // NewLocalFile while SyncType reads NewServerFile.
            Assert.Equal(SyncTaskType.NewLocalFile, plan[rel + "/s.txt"].SyncType);
            Assert.Equal(SyncTaskType.NewServerFile, plan[rel + "/l.txt"].SyncType);
            Assert.Equal(SyncTaskType.NewServerFile, plan[rel + "/sub/m.txt"].SyncType);
            Assert.Equal(SyncTaskType.NewLocalFile, plan[rel + "/l.txt"].State);
            // New files on either side need running but no decision from the user.
            Assert.True(plan.NeedExcute);
            Assert.False(plan.NeedInterfere);
            // Planning this pairing alone yields exactly its three tasks.
            SyncModel.Instance.Sync(item);
            Assert.Equal(3, SyncModel.Instance.CurrentUserTaskDictionary.Count);
            SyncModel.Instance.CurrentUserConfig.RemoveItem(item);

            // In ProjectA Alice is a contributor and Bob has no rights: his plan there does nothing.
            ServerWrite("DocLib/Drawings/d.txt", "drawing", _fx.Url + "/ProjectA");
            plan = PlanAs("alice");
            Assert.Equal(SyncTaskType.NewLocalFile, plan["DocLib/Drawings/d.txt"].SyncType);
            Assert.Equal(SyncTaskType.NewServerFile, plan["DocLib/Drawings/alice.txt"].SyncType);
            plan = PlanAs("bob");
            Assert.Equal(SyncTaskType.None, plan["DocLib/Drawings/d.txt"].SyncType);
            Assert.Equal(SyncTaskType.None, plan["DocLib/Drawings/bob.txt"].SyncType);
            Assert.False(plan.NeedExcute);
        }

        [Fact]
        public void RunSync()
        {
            string local, rel;
            SyncConfigItem item = Pair(out local, out rel);
            string l = Path.Combine(local, "l.txt"), m = Path.Combine(local, "sub", "m.txt"), s = Path.Combine(local, "s.txt");
            string c = Path.Combine(local, "c.txt"), g = Path.Combine(local, "g.txt");
            // First round: one file only on the server and five only on the local side, one of
            // them in a subfolder.
            ServerWrite(rel + "/s.txt", "server");
            Write(l, "local");
            Write(m, "sub");
            Write(c, "conflict");
            Write(g, "given up");
            Write(Path.Combine(local, "gone.txt"), "gone");
            SyncModel.Instance.Sync(item);
            // Excute runs the current plan: it uploads the local files, the sub folder included,
            // and downloads s.txt.
            SyncModel.Instance.Excute();
            Assert.Equal("local", ServerText(rel + "/l.txt"));
            Assert.Equal("sub", ServerText(rel + "/sub/m.txt"));
            Assert.Equal("server", File.ReadAllText(s));
            // The tag of a synced file records that file's local write time.
            Assert.Equal(File.GetLastWriteTime(l), SyncFolderTagHelper.Get(rel + "/l.txt", item).LocalModifiedTime);
            Assert.Contains(CurrentUser.SyncLogList, log => log.FileName == "s.txt" && log.Result == LogDoneResult.Success);
            SyncModel.Instance.Sync(item);
            // Right after a run, nothing is left to do.
            Assert.False(SyncModel.Instance.CurrentUserTaskDictionary.NeedExcute);

            // Second round: each file changes in a different way, and c.txt and g.txt change on
            // both sides.
            Write(l, "local 2");
            File.Delete(m);
            Write(c, "conflict local");
            Write(g, "given up local");
            ServerWrite(rel + "/s.txt", "server 2");
            ServerWrite(rel + "/c.txt", "conflict server");
            ServerWrite(rel + "/g.txt", "given up server");
            Server(rel + "/gone.txt").Recycle();
            SyncModel.Instance.Sync(item);
            SyncTaskDictionary plan = SyncModel.Instance.CurrentUserTaskDictionary;
            Assert.Equal(SyncTaskType.ModifyServerFile, plan[rel + "/l.txt"].SyncType);
            // A file deleted on the local side becomes DeleteServerFile; a file recycled on the
            // server becomes DeleteLocalFile.
            Assert.Equal(SyncTaskType.DeleteServerFile, plan[rel + "/sub/m.txt"].SyncType);
            Assert.Equal(SyncTaskType.ModifyLocalFile, plan[rel + "/s.txt"].SyncType);
            Assert.Equal(SyncTaskType.DeleteLocalFile, plan[rel + "/gone.txt"].SyncType);
            // The conflict on c.txt calls for a decision from the user.
            Assert.True(plan.NeedInterfere);
            SyncTask conflict = plan[rel + "/c.txt"];
            Assert.True(conflict.TypeConflict);
            // Taking the local side as the benchmark turns the conflict into a local-wins task, so
            // the local content is uploaded.
            conflict.SyncType = new PSSyncConverter().ToBenchmark(conflict.SyncType, SyncBenchmark.LocalBenchmark);
            // GiveUp leaves g.txt as it is on both sides, as the asserts after the run show.
            plan[rel + "/g.txt"].GiveUp();
            SyncModel.Instance.Excute();
            Assert.Equal("local 2", ServerText(rel + "/l.txt"));
            Assert.Null(Server(rel + "/sub/m.txt"));
            Assert.Equal("server 2", File.ReadAllText(s));
            Assert.False(File.Exists(Path.Combine(local, "gone.txt")));
            Assert.Equal("conflict local", ServerText(rel + "/c.txt"));
            Assert.Equal("given up server", ServerText(rel + "/g.txt"));
            Assert.Equal("given up local", File.ReadAllText(g));
            // A file that is deleted on both sides loses its tag.
            Assert.Null(SyncFolderTagHelper.Get(rel + "/gone.txt", item));

            // The log is kept for the next start.
            SyncLogListHelper.Save();
            Assert.Contains(SyncLogListHelper.Get(), log => log.FileName == "gone.txt" && log.Result == LogDoneResult.Success);
            // A missing folder right under the library is created too.
            string top = "DocLib/Top" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.NotNull(new PSSyncNetProxy().UpLoad(_fx.Url, top));
            Assert.NotNull(_fx.LogOn().BuildFolder(_fx.Url, top));
            SyncModel.Instance.CurrentUserConfig.RemoveItem(item);
        }

        [Fact]
        public void SyncByPath()
        {
            string local, rel;
            SyncConfigItem item = Pair(out local, out rel);
            string a = Path.Combine(local, "a.txt"), b = Path.Combine(local, "b.txt"), c = Path.Combine(local, "sub", "c.txt");
            Write(a, "a");
            Write(b, "b");
            Write(c, "c");
            SyncModel.Instance.Sync(item);
            SyncModel.Instance.Excute();
            // GetLastState takes either a local path or a full server URL and gives the state
            // recorded by the last run.
            Assert.False(string.IsNullOrEmpty(SyncModel.Instance.GetLastState(a).Version));
            Assert.Equal(File.GetLastWriteTime(b), SyncModel.Instance.GetLastState(_fx.Url + "/" + rel + "/b.txt").LocalModifiedTime);

            Write(a, "a2");
            Write(b, "b2");
            Write(c, "c2");
            // SyncCadFile plans one file by its local path, and SyncDo runs just that file. So
            // b.txt stays old on the server until its own SyncDo.
            Assert.Equal(SyncTaskType.ModifyServerFile, SyncModel.Instance.SyncCadFile(a).SyncType);
            SyncModel.Instance.SyncDo(a);
            Assert.Equal("a2", ServerText(rel + "/a.txt"));
            Assert.Equal("b", ServerText(rel + "/b.txt"));
            SyncModel.Instance.SyncDo(new[] { b });
            Assert.Equal("b2", ServerText(rel + "/b.txt"));
            // The array overload of GetLastState returns states keyed by local path.
            Assert.Equal(File.GetLastWriteTime(b), SyncModel.Instance.GetLastState(new[] { a, b })[b].LocalModifiedTime);

            // With the model's site cleared, a separate PSSyncInvoker initialised with the site
            // does the same by-path work.
            SyncModel.Instance.CurrentSite = null;
            PSSyncInvoker invoker = new PSSyncInvoker();
            invoker.InitializeResources(_site);
            Assert.True(invoker.HasSyncConfigItem(c));
            SyncTaskDictionary tasks = invoker.SyncCadFiles(new[] { c });
            // Planning a list of files yields tasks for those files only.
            Assert.Equal(new[] { rel + "/sub/c.txt" }, tasks.Keys.ToArray());
            Assert.Equal(SyncTaskType.ModifyServerFile, invoker.SyncCadFile(c).SyncType);
            invoker.SyncDo(new[] { c });
            Assert.Equal("c2", ServerText(rel + "/sub/c.txt"));
            Write(c, "c3");
            invoker.SyncDo(c);
            Assert.Equal("c3", ServerText(rel + "/sub/c.txt"));
            Assert.Equal(File.GetLastWriteTime(c), invoker.GetLastState(new[] { c })[c].LocalModifiedTime);
            Assert.Equal(File.GetLastWriteTime(c), invoker.GetLastState(_fx.Url + "/" + rel + "/sub/c.txt").LocalModifiedTime);
            SyncModel.Instance.CurrentUserConfig.RemoveItem(item);

            // A file of a pairing whose server folder is gone is refused with the sync error.
            string lost = NewDir();
            Write(Path.Combine(lost, "x.txt"), "x");
            SyncConfigItem gone = SyncModel.Instance.CurrentUserConfig.NewItem(_fx.Url, "DocLib/Nothing", lost);
            // Assert.Throws needs the exact type, so the failure is a plain Exception carrying
            // this message.
            Assert.Equal("Sync CAD_File Fail!", Assert.Throws<Exception>(() => SyncModel.Instance.SyncDo(Path.Combine(lost, "x.txt"))).Message);
            SyncModel.Instance.CurrentUserConfig.RemoveItem(gone);
        }

        [Fact]
        public void Milliseconds()
        {
            PSSyncConverter converter = new PSSyncConverter();
            DateTime noon = new DateTime(2000, 1, 1, 12, 30, 5);
            // Converting to milliseconds and back returns the same whole-second time.
            Assert.Equal(noon, converter.ToDateTime(converter.ToMilliSencond(noon)));
        }

        [Fact]
        public void FailedTasks()
        {
            string local, rel;
            SyncConfigItem item = Pair(out local, out rel);
            string kept = Path.Combine(local, "kept.txt"), gone = Path.Combine(local, "gone.txt");
            Write(kept, "kept");
            // The first run puts kept.txt on the server.
            SyncModel.Instance.Sync(item);
            SyncModel.Instance.Excute();
            // An empty local file never blanks the server copy; a file gone before the run is not uploaded.
            Write(kept, "");
            Write(gone, "gone");
            // The plan is made while gone.txt still exists, and the file is deleted between
            // planning and running.
            SyncModel.Instance.Sync(item);
            SyncTask empty = SyncModel.Instance.CurrentUserTaskDictionary[rel + "/kept.txt"];
            SyncTask deleted = SyncModel.Instance.CurrentUserTaskDictionary[rel + "/gone.txt"];
            File.Delete(gone);
            SyncModel.Instance.Excute();
            // Each failure is stored on its task as a result instead of being thrown, and the log
            // names the file with its placeholder filled in.
            Assert.Equal(TaskDoResult.LocalNullUploadServerFail, empty.Result);
            Assert.Equal("kept", ServerText(rel + "/kept.txt"));
            Assert.Equal(TaskDoResult.LocalDeletedNewServerFail, deleted.Result);
            Assert.Null(Server(rel + "/gone.txt"));
            Assert.Equal(LogDoneResult.Fail, deleted.Log.Result);
            Assert.Contains("gone.txt", deleted.Log.Description);
            Assert.DoesNotContain("{0}", deleted.Log.Description);

            // A new file that Alice puts on the server and checks out before the run fails with the server's reason.
            Write(Path.Combine(local, "late.txt"), "late local");
            SyncModel.Instance.Sync(item);
            // The plan for late.txt is taken before the server copy exists, so it still expects to
            // create the file there.
            SyncTask late = SyncModel.Instance.CurrentUserTaskDictionary[rel + "/late.txt"];
            ServerWrite(rel + "/late.txt", "late server");
            _fx.LogOn("alice").BuildFile(_fx.Url, rel + "/late.txt").CheckOut();
            _fx.LogOn();
            SyncModel.Instance.Excute();
            // The run reports Serious and keeps the server's message in the task's log.
            Assert.Equal(TaskDoResult.Serious, late.Result);
            Assert.Contains("checked out by Alice", late.Log.Description);
            SyncModel.Instance.CurrentUserConfig.RemoveItem(item);
        }
    }
}
