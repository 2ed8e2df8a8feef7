/*
 * Drives user, group, permission and audit operations of the client library against a shared
 * server fixture, and checks each result by logging on as the affected account. Small helpers
 * resolve a site-relative path to an object, find a user by domain-qualified logon name in the
 * static user list, and return the error type of an expected failure. Tests grant access through
 * project membership, project groups or item role assignments, then read `CurrentUserPermission`
 * from a new session of the affected account. Changes to passwords, members and groups are undone
 * before each test ends, so later tests in the class that share the fixture log on with the seeded
 * state.
 */
using System.Linq;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class UserGroupPermissionTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public UserGroupPermissionTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Builds an absolute URL from the site URL and a path that starts with '/'.
        /// </summary>
        private PSObject Get(PSSite site, string path)
        {
            return (PSObject)site.GetObject(site.Url + path);
        }

        private PSUser User(string name)
        {
            // Logon names carry the domain prefix, so only the account part is passed in.
            return PSUser.Users.Cast<PSUser>().Single(u => u.LogOnName == @"DORMEMEX\" + name);
        }

        private static PSExceptionType Fails(System.Action action)
        {
            return Assert.Throws<PSException>(action).ExceptionType;
        }

        [Fact]
        public void UsersByIdPasswordAndProfile()
        {
            PSSite site = _server.LogOn();
            // The first three entries of the static user list come back in a fixed order.
            Assert.Equal(new[] { "Administrator", "Alice", "Bob" }, PSUser.Users.Take(3).Select(u => u.Name));
            Assert.Contains(User("bob"), new System.Collections.Generic.HashSet<PSUser>(PSUser.Users.Cast<PSUser>()));
            PSWorkflowMemberCollection members = new PSWorkflowMemberCollection();
            members.Add(new PSWorkflowGroup(site.Groups.GetByName("Managers"), site));
            // Membership of the group covers user 1 but not user 3.
            Assert.True(members.AssignedToMember("1", PSWorkflowMemberType.User));
            Assert.False(members.AssignedToMember("3", PSWorkflowMemberType.User));

            PSUser alice = _server.LogOn("alice").CurrentUser;
            alice.JobTitle = "Lead";
            alice.Update();
            alice.PasswordUpdate("secret");
            // After the change, logging on with the default password fails with a credentials
            // error.
            Assert.Equal(PSExceptionType.UserCredentialsIncorrect, Fails(() => _server.LogOn("alice")));
            PSSite again = _server.LogOn("alice", "secret");
            Assert.Equal("Lead", again.CurrentUser.JobTitle);
            // Puts the default password back so that later logons as this account still work.
            again.CurrentUser.PasswordUpdate("alice");
        }

        [Fact]
        public void SiteAndProjectMembers()
        {
            PSSite site = _server.LogOn();
            site.Users.Add(new PSUser("carol", "pw", "Carol", ""));
            // The site collection is keyed by the domain-qualified logon name, not by the plain
            // name given when the user was created.
            PSUser carol = site.Users[@"DORMEMEX\carol"];
            Assert.Equal("Carol", carol.Name);
            PSProject project = site.RootProject.SubProjects["ProjectA"];
            project.Users.Add(carol);
            Assert.NotNull(_server.LogOn("carol", "pw").RootProject.SubProjects["ProjectA"].Users[@"DORMEMEX\carol"]);
            // Project membership alone gives Contributor on the project.
            Assert.Equal(PSPermissionType.Contributor, Get(_server.LogOn("carol", "pw"), "/ProjectA").CurrentUserPermission);

            site = _server.LogOn();
            project = site.RootProject.SubProjects["ProjectA"];
            project.Users.Remove(project.Users[@"DORMEMEX\carol"]);
            // Reloads the member lists so the check reads the server state, not the local removal.
            project.RefreshMember();
            Assert.False(project.Users.ContainsLogOnName(@"DORMEMEX\carol"));
            site.Users.Remove(site.Users[@"DORMEMEX\carol"]);
            // Once the user is removed from the site, logging on with the old credentials fails.
            Assert.Equal(PSExceptionType.UserCredentialsIncorrect, Fails(() => _server.LogOn("carol", "pw")));
        }

        [Fact]
        public void ProjectGroups()
        {
            PSSite site = _server.LogOn();
            PSProject project = site.RootProject.SubProjects["Templates"];
            PSGroup group = new PSGroup();
            group.Name = "Reviewers";
            group.Users.Add(User("bob"));
            project.Groups.Add(group);
            // Adding the group to the project gives it a positive server-side id.
            Assert.True(group.Id > 0);
            // Membership in the new group gives Contributor on the project.
            Assert.Equal(PSPermissionType.Contributor, Get(_server.LogOn("bob"), "/Templates").CurrentUserPermission);

            site = _server.LogOn();
            // Looks the group up by project id and name from a fresh session.
            PSGroup read = site.GetGroupByName(project.Id, "Reviewers");
            Assert.True(read.IsUserInGroup(User("bob")));
            read.Users.Add(User("alice"));
            read.Description = "Reviews";
            read.Update();
            project.RefreshMember();
            project.Groups[0].Name = "Checkers";
            // A rename made through the collection is saved with the collection's `Update`.
            project.Groups.Update();
            project.RefreshMember();
            Assert.Equal("Checkers", project.Groups[0].Name);
            // The two users are the original member plus the one added before the earlier
            // `Update`.
            Assert.Equal(2, project.Groups[0].Users.Count);

            project.Groups.Remove(project.Groups[0]);
            project.RefreshMember();
            Assert.Equal(0, project.Groups.Count);
            // With the group gone this account loses all access, so the group was its only grant
            // on the project.
            Assert.Equal(PSPermissionType.None, Get(_server.LogOn("bob"), "/Templates").CurrentUserPermission);
        }

        [Fact]
        public void ItemPermissions()
        {
            PSSite site = _server.LogOn();
            Assert.Contains("Contributor", PSPermission.GetPermissionTypes());
            PSObject folder = Get(site, "/ProjectA/DocLib/Drawings");
            PSUser alice = User("alice"), bob = User("bob");
            Assert.False(folder.Permission.IsUnique);
            Assert.Equal(PSPermissionType.Contributor, PSPermission.GetMemberPermission(folder, alice));
            // While the folder still inherits its permissions, setting a member's permission
            // throws this error type.
            Assert.Equal(PSExceptionType.CanNotChangeOwnPermissions, Fails(() => PSPermission.SetMemberPermission(folder, bob, PSPermissionType.Read)));

            // Breaks inheritance and copies the inherited assignments, so the calls below edit a
            // local set.
            folder.Permission.ActionChange(PSPermissionActionType.BreakInheritanceAndCopyRoleAssignment);
            PSPermission.SetMemberPermission(folder, bob, PSPermissionType.Read);
            PSPermission.SetMemberPermission(folder, alice, PSPermissionType.None);
            PSPermission.SetMemberPermission(folder, site.Groups.GetByName("Managers"), PSPermissionType.Read);
            // The per-member changes reach the server only with this `Update`, and `Refresh`
            // reloads them.
            folder.Permission.Update(folder);
            folder.Refresh();
            Assert.True(folder.Permission.IsUnique);
            Assert.Equal(PSPermissionType.Read, PSPermission.GetMemberPermission(folder, bob));
            Assert.Equal(PSPermissionType.None, PSPermission.GetMemberPermission(folder, alice));
            Assert.Equal(PSPermissionType.Read, PSPermission.GetMemberPermission(folder, site.Groups.GetByName("Managers")));
            // Each account's own session sees the new levels, not only the administrator's view.
            Assert.Equal(PSPermissionType.Read, Get(_server.LogOn("bob"), "/ProjectA/DocLib/Drawings").CurrentUserPermission);
            Assert.Equal(PSPermissionType.None, Get(_server.LogOn("alice"), "/ProjectA/DocLib/Drawings").CurrentUserPermission);
        }

        [Fact]
        public void PermissionBreakAndRestoreInheritance()
        {
            PSSite site = _server.LogOn();
            PSObject file = Get(site, "/ProjectA/DocLib/plan.txt");
            // Breaking inheritance without copying starts from an empty set, so after the save
            // only the one new assignment is listed.
            file.Permission.ActionChange(PSPermissionActionType.BreakInheritance);
            PSPermission.SetMemberPermission(file, User("bob"), PSPermissionType.Contributor);
            file.Permission.Update(file);
            file.Refresh();
            Assert.Equal(new[] { @"DORMEMEX\bob" }, file.Permission.RoleAssignments.Select(r => r.Name));

            // Saving with this action type restores inheritance: the item is no longer unique and
            // the explicit grant is gone.
            file.Permission.ActionChange(PSPermissionActionType.SpecialPermission);
            file.Permission.Update(file);
            file.Refresh();
            Assert.False(file.Permission.IsUnique);
            Assert.Equal(PSPermissionType.None, PSPermission.GetMemberPermission(file, User("bob")));
        }

        [Fact]
        public void AuditSettingsAndLog()
        {
            PSSite site = _server.LogOn();
            Assert.Contains("SecurityChange", new PSAuditConfig().GetEventCollection());
            Assert.Contains("SecurityChange", PSAuditEntry.GetAuditEventType());
            Assert.Equal(new[] { "Project", "Folder", "File" }, PSAuditEntry.GetAuditItemType());
            PSAuditConfig config = new PSAuditConfig();
            // Limits auditing to view events and checks that a new config object reads the setting
            // back.
            config.SetEventCollection(new[] { "View" });
            config.Update();
            Assert.Equal(new[] { "View" }, new PSAuditConfig().GetEventCollection());

            PSObject folder = Get(site, "/Templates/Standard/DocLib/Specifications");
            // Runs while only view events are audited, so this permission update is not logged.
            folder.Permission.Update(folder);
            config.SetEventCollection(new[] { "SecurityChange", "Delete" });
            config.Update();
            // Three audited security changes, which the count below expects.
            for (int i = 0; i < 3; i++)
                folder.Permission.Update(folder);

            PSProject project = (PSProject)Get(site, "/Templates/Standard");
            System.DateTime now = System.DateTime.Now;
            int count;
            // The window spans one hour either side of now, and the results are filtered to
            // security changes by "admin". With three matches, the returned page holds an entry in
            // its first slot and null in its second.
            PSAuditEntry[] page = project.GetPSAuditEntrys(now.AddHours(-1), now.AddHours(1), new[] { "SecurityChange" }, "admin", 2, 1, "Occurred", out count);
            Assert.Equal(3, count);
            Assert.Equal("DocLib/Specifications", page[0].DocLocation);
            Assert.Equal(@"DORMEMEX\admin", page[0].UserName);
            Assert.Equal("Folder", page[0].ItemType);
            Assert.Null(page[1]);
            // A query with no matches returns null rather than an empty array.
            Assert.Null(project.GetPSAuditEntrys(now.AddHours(-1), now.AddHours(1), new[] { "Delete" }, "", 2, 0, "", out count));
        }
    }
}
