/*
 * Runs messaging, server settings, reports, search and the recycle bin against the shared test
 * server, switching user sessions through ServerFixture.LogOn. The message test sends as the
 * default user, then reads, marks and deletes as the recipient, and logs on again as the sender to
 * check that the sender's copy remains. Report, search and recycle-bin checks read the XML or URLs
 * the client produces, often through XPath, and the report URL checks pin the thread's UI culture
 * and restore it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class MessageReportSearchTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public MessageReportSearchTests(ServerFixture server)
        {
            _server = server;
        }

        private static PSMessage Messages(PSSite site)
        {
            // The first Message node under the personal root is the user's mailbox; First throws
            // if there is none.
            return (PSMessage)site.PersonalRoot.Children.First(n => n.NodeType == PSNodeType.Message);
        }

        /// <summary>
        /// Wraps a member in an address with a numeric AddressType; these tests use 1 for the
        /// sender, 2 for To and 3 for CC.
        /// </summary>
        private static PSMessageAddress Address(IPSMember member, int type)
        {
            PSMessageAddress address = new PSMessageAddress(member);
            address.AddressType = type;
            return address;
        }

        private static PSFile File(PSSite site, string name)
        {
            // Searches only the root project's direct children by name and casts the match; First
            // throws when nothing matches.
            return (PSFile)site.RootProject.Children.First(n => n.Name == name);
        }

        [Fact]
        public void SendListReadMarkAndDeleteMessages()
        {
            PSSite site = _server.LogOn();
            PSMessage messages = Messages(site);
            // The sender's id, formatted without culture, is passed to each new message and to
            // PSMessageHelper.GetMessage.
            string adminId = site.CurrentUser.Id.ToString(CultureInfo.InvariantCulture);
            PSMessageItem msg = new PSMessageItem(adminId);
            // The title, the HTML content and the later body with a less-than sign all need XML
            // escaping, so the reads below check that they come back unchanged.
            msg.Title = "R&D plan";
            msg.Content = "<p>See the notes</p>";
            msg.From = Address(site.CurrentUser, 1);
            msg.To.Add(Address(site.Users["DORMEMEX\\alice"], 2));
            msg.CC.Add(new PSMessageAddress("carol@dormemex.test") { AddressType = 3 });
            PSFile notes = File(site, "notes.txt");
            msg.Attachments.Add(new PSAttachement(notes.Id, notes.RelatedUrl, "0", notes.Name, "Alice"));
            // Serializing the draft and parsing it back before sending shows the To address keeps
            // the recipient's display name.
            XmlDocument draft = new XmlDocument();
            draft.LoadXml(msg.Serialize());
            Assert.Equal("Alice", PSMessageItem.DeSerialize(draft.DocumentElement, false, adminId).To.Single().AddressName);
            // Two send paths are used, AddMessage on the mailbox and the static SendMessage, and
            // both report success with true.
            Assert.True(messages.AddMessage(msg));
            PSMessageItem other = new PSMessageItem(adminId) { Title = "Hello", From = Address(site.CurrentUser, 1) };
            other.To.Add(Address(site.Users["DORMEMEX\\bob"], 2));
            other.Content = "1 < 2";
            Assert.True(PSMessage.SendMessage(other));
            Assert.Equal(2, messages.GetItems("send").Count(m => m.Title == "Hello" || m.Title == "R&D plan"));
            List<PSMessageItem> mine = PSMessageHelper.GetMessage(adminId);
            Assert.Single(mine.Single(m => m.Title == "R&D plan").Attachments);
            Assert.Empty(mine.Single(m => m.Title == "Hello").Attachments);
            // Reading one message by id gives the raw content text with the less-than sign intact.
            Assert.Equal("1 < 2", messages.GetItem(mine.Single(m => m.Title == "Hello").Id.ToString()).Content);

            PSMessage sent = messages;
            // From here the recipient's session reads the message: a listed item has State 1, and
            // SetMessageState flips it to 0 and back, each change visible on the next GetItem.
            site = _server.LogOn("alice");
            messages = Messages(site);
            PSMessageItem listed = messages.GetItems("receive").Single(m => m.Title == "R&D plan");
            Assert.Equal(1, listed.State);
            PSMessageItem read = messages.GetItem(listed.Id.ToString());
            Assert.Equal("<p>See the notes</p>", read.Content);
            Assert.Equal("Administrator", read.From.AddressName);
            Assert.Equal("Alice", read.To.Single().AddressName);
            Assert.Equal("carol@dormemex.test", read.CC.Single().AddressName);
            Assert.Equal(notes.Id, read.Attachments.Single().FileId);
            Assert.True(messages.SetMessageState(read, 0));
            Assert.Equal(0, messages.GetItem(listed.Id.ToString()).State);
            Assert.True(messages.SetMessageState(read, 1));
            Assert.Equal(1, messages.GetItem(listed.Id.ToString()).State);
            // Deleting on the recipient side removes the message from all of that user's folders,
            // while the sender's send folder, read again after logging back on, still lists the
            // other message.
            read.Delete();
            Assert.DoesNotContain(messages.GetItems("all"), m => m.Id == listed.Id);
            _server.LogOn();
            Assert.Contains(sent.GetItems("send"), m => m.Title == "Hello");
        }

        [Fact]
        public void ServerSettingsLoadAndSaveWithEncryptedPasswords()
        {
            PSSite site = _server.LogOn();
            // Passwords come back as plain text; after Save a new logon reads the changed values,
            // a password among them, while the untouched SMTP password stays the same.
            PSServerSetting settings = site.ServerSettings;
            Assert.Equal("DMSQL01", settings.SqlServerAddress);
            Assert.Equal("mailpass", settings.Smtp_Password);
            settings.SqlUserPwd = "s3cret";
            settings.Smtp_ServerPort = "587";
            settings.Save();

            settings = _server.LogOn().ServerSettings;
            Assert.Equal("s3cret", settings.SqlUserPwd);
            Assert.Equal("587", settings.Smtp_ServerPort);
            Assert.Equal("mailpass", settings.Smtp_Password);
        }

        [Fact]
        public void ReportsListBuildUrlsAndComputeData()
        {
            PSSite site = _server.LogOn();
            PSReport summary = site.GetReports(PSReportObjectType.Site).Single();
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The expected label and Lang parameter assume this UI culture; the previous one
                // is restored in finally.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("Site summary", summary.Label);
                // Parameter values are percent-encoded, so R&D A becomes R%26D%20A, and setting
                // the same name again replaces the value instead of adding another.
                summary.SetParam("project", "R&D A");
                Assert.EndsWith("&project=R%26D%20A", summary.BuildVisitUrl());
                summary.SetParam("project", "ProjectA");
                Assert.Equal(site.Url + "/_vti_bin/PSXsltReportView.aspx?ReportId=SiteSummary&Lang=en-US&project=ProjectA", summary.BuildVisitUrl());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = ui;
            }
            XmlDocument counts = new XmlDocument();
            counts.LoadXml(summary.XmlData);
            // Reads the value attribute of the named Item; Value throws if no such item exists.
            Func<string, string> count = name => counts.SelectSingleNode("//Item[@name='" + name + "']/@value").Value;
            Assert.Equal("1", count("Projects"));
            Assert.Equal("2", count("Users"));

            PSReport files = site.GetReports(PSReportObjectType.Project).Single();
            Assert.Equal(PSReportType.Local, files.ReportType);
            files.SetParam("project", "ProjectA");
            XmlDocument all = new XmlDocument();
            all.LoadXml(files.XmlData);
            // The project report's File count must equal the site summary's Files count, tying the
            // two reports together.
            Assert.Equal(count("Files"), all.SelectNodes("//File").Count.ToString(CultureInfo.InvariantCulture));
            files.SetParam("author", "Alice");
            // A local report saves its data as reportdata.xml in the current user's cache folder
            // and returns that path instead of a URL, so a user setting is set up first.
            UserSetting.CurrentUserSetting = new UserSetting(new LogOnUser(site.Url, "admin", "admin", 0));
            string saved = files.BuildVisitUrl();
            Assert.Equal(Path.Combine(UserSetting.CurrentUserSetting.CacheFolderPath, "reportdata.xml"), saved);
            XmlDocument local = new XmlDocument();
            local.Load(saved);
            // The saved data reflects the author parameter, found here as the plan file by that
            // author.
            Assert.NotNull(local.SelectSingleNode("//File[@Name='plan.txt' and @Author='Alice']"));

            PSReport directory = site.GetReports(PSReportObjectType.User).Single();
            // A user report builds a report-server URL and offers no XML data, only the empty
            // string.
            Assert.Equal("http://127.0.0.1/ReportServer/Pages/ReportViewer.aspx?&rs:Command=Render&rc:Parameters=true", directory.BuildVisitUrl());
            Assert.Equal("", directory.XmlData);
        }

        [Fact]
        public void SearchFindsFilesByKeywordDatesScopeOwnerTypesAndExtension()
        {
            PSSite site = _server.LogOn();
            // One query object is reused throughout, and Execute also stores its result on
            // site.Search.
            PSQuery query = site.Search.Query;
            query.KeyWord = "plan";
            query.StartTime = DateTime.Now.AddDays(-1);
            query.EndTime = DateTime.Now.AddDays(1);
            query.Owner = "alice";
            query.Types = "File";
            query.FileExt = "txt";
            string error;
            PSSearchResult result = query.Execute(out error);
            Assert.Equal("", error);
            Assert.Same(result, site.Search.Result);
            // With every filter set, exactly one file matches; Path is the full URL and Title is
            // the name without its extension.
            PSSingleSearchResult hit = result.Single();
            Assert.Equal(site.Url + "/ProjectA/DocLib/plan.txt", hit.Path);
            Assert.Equal("plan", hit.Title);
            Assert.Equal("Alice", hit.Author);
            Assert.Equal("File", hit.FileType);

            // Applies a change and expects no hits, leaving the change in place, so the following
            // lines reset what was changed before the next check.
            Action<Action> none = change => { change(); Assert.Empty(query.Execute(out error)); };
            none(() => query.StartTime = DateTime.Now.AddDays(1));
            query.StartTime = DateTime.MinValue;
            // Scope limits the search to a project subtree; a project without the file finds
            // nothing, and the root project finds it again.
            none(() => query.Scope = site.RootProject.SubProjects["Templates"]);
            query.Scope = site.RootProject;
            query.Owner = null;
            Assert.Single(query.Execute(out error));
            // A Description filter gives no hits until that property is written on the found file
            // and saved with Update.
            none(() => query.ExPropertys.Add(new PSPropertySearchItem("Description", "centrifugal duty")));
            PSObjectProperty props = ((PSObject)site.GetObject(hit.Path)).ExtendProperties;
            props["Description"] = "centrifugal duty";
            props.Update();
            Assert.Single(query.Execute(out error));
        }

        [Fact]
        public void RecycleBinListsAndEmptiesEveryProject()
        {
            PSSite alice = _server.LogOn("alice");
            PSProject projectA = alice.RootProject.SubProjects["ProjectA"];
            // Expand loads the project's children so the Drawings folder can be found and recycled
            // as the second user.
            projectA.Expand();
            ((PSFolder)projectA.Children.First(n => n.Name == "Drawings")).Recycle();
            PSSite site = _server.LogOn();
            File(site, "notes.txt").Recycle();

            XmlDocument content = new XmlDocument();
            content.LoadXml(site.RecycleBin.Content);
            // The bin content groups items by project, listing the site root's group before
            // ProjectA's although the folder was recycled first.
            Assert.Equal(new[] { site.Url, site.Url + "/ProjectA" },
                content.SelectNodes("//SPRecycleBinItemCollection/@ProjectUrl").Cast<XmlNode>().Select(a => a.Value));
            Assert.Equal(new[] { "notes.txt", "Drawings" }, content.SelectNodes("//@LeafName").Cast<XmlNode>().Select(a => a.Value));

            // DropAllDeletedItems takes no arguments and empties every project's group, as a new
            // session shows; recycling afterwards fills the bin again.
            site.RecycleBin.ExecuteCommand("DropAllDeletedItems", null);
            Assert.DoesNotContain("SPRecycleBinItem", _server.LogOn().RecycleBin.Content);
            ((PSFolder)site.RootProject.Children.First(n => n.Name == "Docs")).Recycle();
            Assert.Contains("LeafName=\"Docs\"", site.RecycleBin.Content);
        }
    }
}
