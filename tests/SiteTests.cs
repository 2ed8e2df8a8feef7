/*
 * Checks logon, logoff and site-wide information against the test server, with each test using a
 * PSSite of its own.
 */
using System.Linq;
using System.Net;
using DormeMex.ClientLibrary.Property;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class SiteTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public SiteTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void LogOnFindsUserAndRootProject()
        {
            // The trailing slash is dropped, so Url then equals the fixture's URL without it.
            PSSite site = new PSSite(_server.Url + "/");
            Assert.True(site.LogOn(new NetworkCredential("alice", "alice", "DORMEMEX")));
            Assert.Equal(_server.Url, site.Url);
            Assert.Equal("Alice", site.CurrentUser.Name);
            Assert.Equal("DormeMex", site.RootProject.Name);
            // The root's children come as subprojects first, then folders, then files.
            Assert.Equal(new[] { "ProjectA", "Templates", "Docs", "notes.txt" }, site.RootProject.Children.Select(c => c.Name));
            // Logging on also loads the property templates.
            Assert.NotNull(PSPropertyTempLates.PropertyTempLates);
        }

        [Fact]
        public void LogOnRefusesWrongPasswordAndDeadUrl()
        {
            Assert.Equal(PSExceptionType.UserCredentialsIncorrect,
                Assert.Throws<PSException>(() => new PSSite(_server.Url).LogOn("alice", "wrong", "DORMEMEX")).ExceptionType);
            // A port with nothing listening is reported as a wrong URL, not as a credentials
            // error.
            Assert.Equal(PSExceptionType.UrlIsWrong,
                Assert.Throws<PSException>(() => new PSSite("http://127.0.0.1:9").LogOn("alice", "alice", "DORMEMEX")).ExceptionType);
        }

        [Fact]
        public void LogOffEndsTheSession()
        {
            PSSite site = _server.LogOn();
            site.LogOff();
            Assert.Null(site.CurrentUser);
            // After LogOff, reading SystemAccount throws ArgumentNullException.
            Assert.Throws<System.ArgumentNullException>(() => site.SystemAccount);
        }

        [Fact]
        public void SiteInformation()
        {
            PSSite site = _server.LogOn();
            Assert.False(string.IsNullOrEmpty(site.Id));
            Assert.Equal("Administrator", site.SystemAccount.Name);
            Assert.Equal("DocLib", site.SiteConfig["DefaultDocLib"]);
            Assert.Equal(10, site.SiteConfig.AllowMaxFileSize);
            Assert.Contains("exe", site.SiteConfig.BlockedFileTypes);
            Assert.Equal("Managers", site.GetProjectMamageGroupName());
            // A config item written through PSSystemConfig reads back the same value.
            Assert.True(PSSystemConfig.UpdateConfigItemValue("ReportServerUrl", "http://reports"));
            Assert.Equal("http://reports", PSSystemConfig.GetConfigItemValue("ReportServerUrl"));
            Assert.Contains("company.xml", PSSystemConfig.GetConfigItemAttachments("Company"));
        }

        [Fact]
        public void DesktopListsTheLocalizedEntries()
        {
            IPSNode desktop = _server.LogOn().PersonalRoot;
            Assert.Equal(PSNodeType.Container, desktop.NodeType);
            // The personal root is a container with five entries in this fixed order; their names
            // come from the localized resources, checked here on the Task entry.
            Assert.Equal(new[] { PSNodeType.Message, PSNodeType.Task, PSNodeType.Workflow, PSNodeType.Workspace, PSNodeType.ProjectManagement },
                desktop.Children.Select(c => c.NodeType).ToArray());
            Assert.Equal("タスク", desktop.Children[1].Name);
        }
    }
}
