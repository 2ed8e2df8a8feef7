using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DormeMex.ClientLibrary;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class AttachmentDiscussionTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory under
        /// the temp path.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "att-" + Guid.NewGuid().ToString("N"));
        private readonly PSSite _site;

        public AttachmentDiscussionTests(ServerFixture fixture)
        {
            _site = fixture.LogOn();
        }

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Walks from the root project through ProjectA and Xref to the named folder; the cast
        /// fails when the file found is not a drawing.
        /// </summary>
        private PSDwgFile Dwg(string folder, string name)
        {
            return (PSDwgFile)_site.RootProject.SubProjects["ProjectA"].SubFolders["Xref"].SubFolders[folder].Files[name];
        }

        /// <summary>
        /// A fresh subdirectory for each call lets the same file name be written again, as a.txt is
        /// on every pass of the loop below.
        /// </summary>
        private string Local(string name, string text)
        {
            string dir = Path.Combine(_dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Attachments_OfEachType_AddListUpdateReplaceReadDelete()
        {
            PSDwgFile file = Dwg("Main", "base.dwg");
            // The three collections are taken through delegates and asked for again after each
            // change, rather than held across it.
            Func<PSFileAttachmentCollection>[] types = { () => file.CommonAttachFiles, () => file.MarupFiles, () => file.RefXmlFiles };
            foreach (Func<PSFileAttachmentCollection> of in types)
            {
                of().Add(Local("a.txt", "first"), "about a");
                // A total of 1 over all three types shows the attachment went only to the
                // collection it was added to, and that the last pass's deletion left nothing.
                Assert.Equal(1, types.Sum(t => t().Count));
                PSFileAttachment att = of()["a.txt"];
                Assert.Equal("about a", att.Description);
                Assert.Equal("Administrator", att.Author);

                // The new name and description are sent only by Update; the attachment is then
                // looked up again under its new name.
                att.Name = "b.txt";
                att.Description = "about b";
                att.Update();
                att = of()["b.txt"];
                Assert.Equal("about b", att.Description);

                // SaveBinary replaces the attachment's content with the local file's, which
                // ToString and DownLoad both return.
                att.SaveBinary(Local("c.txt", "second"));
                Assert.Equal("second", att.ToString());
                string saved = Local("d.txt", "");
                att.DownLoad(saved);
                Assert.Equal("second", File.ReadAllText(saved));

                att.Delete();
                Assert.Equal(0, of().Count);
            }
            // After all three passes the combined Attachments list is empty as well.
            Assert.Equal(0, file.Attachments.Count);
        }

        [Fact]
        public void Xrefs_ResolveRelativeReferencesToServerFiles()
        {
            PSDwgFile main = Dwg("Main", "main.dwg");
            main.RefXmlFiles.Add(Encoding.UTF8.GetBytes(
                "<Xrefs><Reference modelID=\".\\base.dwg\"/><Reference modelID=\"..\\Sub\\x.dwg\"/>" +
                "<Reference modelID=\".\\gone.dwg\"/><Reference modelID=\"..\\Gone\\y.dwg\"/><Reference modelID=\"C:\\x.dwg\"/></Xrefs>"));

            // Of the five references only the two that name existing server files are kept:
            // .\base.dwg beside Xref/Main, and ..\Sub\x.dwg one level up; the missing files and
            // the absolute C: path are left out.
            Assert.Equal(new[] { "DocLib/Xref/Main/base.dwg", "DocLib/Xref/Sub/x.dwg" }, main.Xrefs.Select(x => x.RelatedUrl));
        }

        [Fact]
        public void Discussions_AddReplyUpdateDelete()
        {
            PSFile file = _site.RootProject.Files["notes.txt"];
            // With an empty title and content the stored topic gets the default title checked
            // below, the logged-on author and the file's current version.
            file.Discussions.Add(new PSFileDiscussion("", ""));
            PSFileDiscussion topic = file.Discussions[0];
            Assert.Equal("無題", topic.Title);
            Assert.True(topic.IsTopic);
            Assert.Equal("Administrator", topic.Author);
            Assert.Equal(file.Version, topic.Version);

            // An unsaved reply, built with its parent and file, can already be hashed and found in
            // a set.
            PSFileDiscussion unsaved = new PSFileDiscussion("Re", "Agreed", topic, file);
            Assert.Contains(unsaved, new HashSet<PSFileDiscussion> { unsaved });
            file.ReplyDiscussion(unsaved, topic);
            PSFileDiscussion reply = file.Discussions.Items.Single(d => !d.IsTopic);
            Assert.Equal(topic, reply.ParentDiscussion);
            PSFileDiscussionCollection both = file.Discussions;
            // Two discussions, each paired with the whole collection, give 2 × 2 = 4, so the
            // collection can be enumerated again inside its own enumeration.
            Assert.Equal(4, both.SelectMany(d => both).Count());

            reply.Title = "Re: plan";
            reply.Content = "Changed";
            reply.Update();
            Assert.Equal("Re: plan", file.Discussions.Items.Single(d => !d.IsTopic).Title);

            // Deleting the topic leaves the count at 0, so its reply goes with it.
            topic.Delete();
            Assert.Equal(0, file.Discussions.Count);
        }
    }
}
