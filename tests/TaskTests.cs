/*
 * Exercises the client library's task API against a shared server fixture, from reading seeded
 * task trees to creating, renaming, moving, copying, assigning and deleting task folders and
 * items. Each test logs on, walks from a project's root task folder down through `SubFolders` and
 * `TaskItems` indexers, changes objects, and then rereads them through a fresh lookup to prove the
 * change reached the server. Several tests undo their own changes before they end, because every
 * test in the class shares one fixture. The clipboard behind the cut, copy and paste commands is
 * static state, so the clipboard test clears it before finishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class TaskTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public TaskTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Fetches the seeded sub-project by name from the root project of the given session.
        /// </summary>
        private static PSProject ProjectA(PSSite site)
        {
            return site.RootProject.SubProjects["ProjectA"];
        }

        /// <summary>
        /// Returns names sorted alphabetically, so the assertions do not depend on the order in
        /// which the server lists nodes.
        /// </summary>
        private static string[] Names(IEnumerable<PSTaskObject> nodes)
        {
            return nodes.Select(n => n.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ProjectTaskTreeWithFoldersAndItems()
        {
            PSTaskFolder root = ProjectA(_server.LogOn()).RootTaskFolder;
            Assert.True(root.IsRoot);
            Assert.Equal(new[] { "Design", "Review" }, Names(root.SubFolders));
            // Enumerates the subfolder collection again inside its own enumeration: with two
            // subfolders that gives 2 × 2 = 4 pairs.
            Assert.Equal(4, root.SubFolders.SelectMany(f => root.SubFolders).Count());
            PSTaskFolder design = root.SubFolders["Design"];
            // Reloads the folder from the server before its paths and child items are read.
            design.Refresh();
            Assert.Equal("Tasks/Design", design.RelatedUrl);
            PSTaskItem draw = design.TaskItems["Draw plans"];
            Assert.Equal("Tasks/Design/Draw plans", draw.RelatedUrl);
            Assert.Equal(PSTaskState.InProgress, draw.State);
            Assert.Equal(40, draw.Persent);
            Assert.Equal(PSTaskPriority.High, draw.Priority);
            Assert.Equal(new DateTime(2024, 1, 8), draw.StartTime);
            Assert.Equal("Ground floor", draw.Description);
            Assert.Equal("Alice", ((PSUser)draw.AssignedUsers.Single()).Name);
        }

        [Fact]
        public void TaskFoldersCreateRenameDeleteAndExist()
        {
            PSSite site = _server.LogOn();
            PSTaskFolder root = ProjectA(site).RootTaskFolder;
            PSTaskFolder specs = root.SubFolders.Add("Specs");
            // Names are compared without regard to case, so "specs" clashes with the "Specs"
            // folder created just above.
            Assert.Equal(PSExceptionType.DuplicatedNameIsNotAllowed, Assert.Throws<PSException>(() => root.SubFolders.Add("specs")).ExceptionType);
            specs.ExecuteCommand("NewTaskFolder", new object[] { "Rooms" });
            PSTaskItem item = specs.TaskItems.Add("Doors", 0, 0, 0f, 0, DateTime.Today, DateTime.Today, "", null);
            // Renaming the parent rewrites the related URLs of the subfolder and the item already
            // fetched beneath it.
            specs.ExecuteCommand("EndRenameTaskFolder", new object[] { "Specifications" });
            Assert.Equal("Tasks/Specifications/Rooms", specs.SubFolders["Rooms"].RelatedUrl);
            Assert.Equal("Tasks/Specifications/Doors", item.RelatedUrl);
            item.Delete();
            // Deleting an item leaves its sibling subfolder in place.
            Assert.True(specs.SubFolders["Rooms"].Exist);
            // A folder rename also clashes case-insensitively, here with the seeded "Review"
            // folder, and the error type is a different one from the duplicate on add.
            Assert.Equal(PSExceptionType.SameNamePlanExist, Assert.Throws<PSException>(() => specs.Name = "review").ExceptionType);
            // A fresh lookup from the site shows that the rename persisted on the server.
            Assert.Equal(new[] { "Design", "Review", "Specifications" }, Names(ProjectA(site).RootTaskFolder.SubFolders));
            Assert.True(specs.Delete());
            Assert.False(specs.Exist);
            // The root collection fetched before the delete no longer lists the deleted folder.
            Assert.Equal(new[] { "Design", "Review" }, Names(root.SubFolders));
        }

        [Fact]
        public void TaskItemCreateSaveReloadDelete()
        {
            PSSite site = _server.LogOn();
            PSTaskFolder root = site.RootProject.RootTaskFolder;
            // The members passed in are looked up by id: user 3 and group 5.
            PSTaskItem item = root.TaskItems.Add("Write specs", 0, (int)PSTaskState.NotStarted, 10f, (int)PSTaskPriority.Normal,
                new DateTime(2024, 3, 1), new DateTime(2024, 3, 8), "All rooms",
                new List<IPSMember> { site.Users.GetById("3"), site.Groups.GetById("5") });
            Assert.Equal(PSExceptionType.SameNameItemAlreadyExist, Assert.Throws<PSException>(() =>
                root.TaskItems.Add("write SPECS", 0, 0, 0f, 0, DateTime.Today, DateTime.Today, "", null)).ExceptionType);
            item.Name = "Write specifications";
            item.Persent = 50;
            // Drops the first assignee, user 3, so only the group is left assigned.
            item.AssignedUsers.RemoveAt(0);
            Assert.True(item.Update());
            Assert.Equal("Tasks/Write specifications", item.RelatedUrl);
            item.State = PSTaskState.Completed;
            // State is saved through its own call rather than through `Update`.
            Assert.True(item.UpdateTaskState());

            PSTaskItem fresh = site.RootProject.RootTaskFolder.TaskItems["Write specifications"];
            Assert.Equal(new object[] { PSTaskState.Completed, 50, PSTaskPriority.Normal, new DateTime(2024, 3, 8), "All rooms" },
                new object[] { fresh.State, fresh.Persent, fresh.Priority, fresh.EndTime, fresh.Description });
            Assert.Equal("Managers", ((PSGroup)fresh.AssignedUsers.Single()).Name);
            // Still true after user 3 is removed, because the session user is covered by the
            // remaining group assignment.
            Assert.True(item.AssignedToCurrentUser);
            fresh.Persent = 75;
            fresh.Update();
            // Two instances of the same item: a save through one is seen by the other only after
            // `Refresh`.
            item.Refresh();
            Assert.Equal(75, item.Persent);

            // renamed elsewhere: the server declines the delete by the old path and the item stays
            fresh.Name = "Specs";
            fresh.Update();
            Assert.False(item.Delete());
            Assert.Same(item, root.TaskItems["Write specifications"]);
            // Restores the old name so that the delete by the original path succeeds.
            fresh.Name = "Write specifications";
            fresh.Update();
            Assert.True(item.Delete());
            Assert.Null(site.RootProject.RootTaskFolder.TaskItems["Write specifications"]);
        }

        [Fact]
        public void TaskItemsMoveAndCopyDirectlyAndThroughTheClipboard()
        {
            PSSite site = _server.LogOn();
            PSTaskFolder root = ProjectA(site).RootTaskFolder;
            PSTaskFolder design = root.SubFolders["Design"], review = root.SubFolders["Review"];
            PSTaskItem sketch = design.TaskItems.Add("Sketch", 0, 0, 20f, 0, DateTime.Today, DateTime.Today, "Pencil",
                new List<IPSMember> { site.CurrentUser });
            // Copies into the review folder. The next move to the same folder fails because of the
            // copy now there.
            sketch.CopyTo(review, false);
            Assert.Equal(PSExceptionType.SameNameItemAlreadyExist, Assert.Throws<PSException>(() => sketch.MoveTo(review, true)).ExceptionType);
            // Moves the copy up to the root folder, leaving the review folder empty again.
            review.TaskItems["Sketch"].MoveTo(root, false);
            root.TaskItems["Sketch"].ExecuteCommand("CutTaskItem", null);
            review.ExecuteCommand("PasteTaskItem", null);
            // After a paste, a cut leaves the clipboard empty.
            Assert.Equal(ClipBoardOpType.None, StorageHelper.ClipBoard.OPType);
            sketch.ExecuteCommand("CopyTaskItem", null);
            root.ExecuteCommand("PasteTaskItem", null);
            // The clipboard is static, so clearing it keeps a pending copy from reaching other
            // tests.
            StorageHelper.ClipBoard.Clear();

            // Rereads the tree. The root now holds the pasted copy, review holds the item moved by
            // cut and paste, and design keeps the original.
            PSTaskFolder fresh = ProjectA(site).RootTaskFolder;
            Assert.Equal("Tasks/Review/Sketch", review.TaskItems["Sketch"].RelatedUrl);
            Assert.Equal(new[] { "Sketch" }, Names(fresh.TaskItems));
            Assert.Equal(new[] { "Draw plans", "Sketch" }, Names(fresh.SubFolders["Design"].TaskItems));
            // The design folder now has two items, so the nested enumeration counts 2 × 2 = 4.
            Assert.Equal(4, fresh.SubFolders["Design"].TaskItems.SelectMany(i => fresh.SubFolders["Design"].TaskItems).Count());
            PSTaskItem copy = fresh.SubFolders["Review"].TaskItems.Single();
            // A copy gets its own id but keeps the percentage, description and assignee.
            Assert.NotEqual(sketch.Id, copy.Id);
            Assert.Equal(new object[] { 20, "Pencil", "Administrator" }, new object[] { copy.Persent, copy.Description, copy.AssignedUsers.Single().Name });
        }

        [Fact]
        public void MyTasksAreThoseAssignedToMeOrMyGroupsFiltered()
        {
            PSSite site = _server.LogOn("bob");
            // The personal task node is found by node type among the personal root's children.
            PSTask tasks = (PSTask)site.PersonalRoot.Children.First(c => c.NodeType == PSNodeType.Task);
            // This account sees only the item in the root project's root folder, which the next
            // lines confirm through its parent.
            Assert.Equal(new[] { "Check drawings" }, Names(tasks.MyTaskItems));
            PSTaskItem check = tasks.MyTaskItems.Single();
            Assert.True(check.AssignedToCurrentUser);
            Assert.Equal(site.RootProject.RootTaskFolder.Id, check.Parent.Id);

            site = _server.LogOn("alice");
            tasks = (PSTask)site.PersonalRoot.Children.First(c => c.NodeType == PSNodeType.Task);
            Assert.Equal(new[] { "Check drawings", "Draw plans" }, Names(tasks.MyTaskItems));
            // The filter takes the state name as a string and narrows the same collection on the
            // next read.
            tasks.Filter.State = "InProgress";
            Assert.Equal(new[] { "Draw plans" }, Names(tasks.MyTaskItems));
            Assert.StartsWith("<PSTaskItems><PSTaskItem ", tasks.MyTaskData);

            // Loading an item by id gives an object separate from the one reached by the tree, but
            // it still knows its parent project and folder.
            PSTaskItem draw = site.GetTaskItemById(ProjectA(site).RootTaskFolder.SubFolders["Design"].TaskItems["Draw plans"].Id);
            Assert.Equal(new[] { "Draw plans", "ProjectA", "Design" }, new[] { draw.Name, draw.ParentProject.Name, draw.Parent.Name });
            Assert.True(draw.AssignedToCurrentUser);
            PSTaskItem listed = ProjectA(site).RootTaskFolder.SubFolders["Design"].TaskItems["Draw plans"];
            listed.EndTime = new DateTime(2024, 3, 15);
            listed.Update();
            draw.Refresh();
            Assert.Equal(new DateTime(2024, 3, 15), draw.EndTime);
            draw.EndTime = new DateTime(2024, 3, 1);
            draw.Update();
            Assert.Equal(new DateTime(2024, 3, 1), ProjectA(site).RootTaskFolder.SubFolders["Design"].TaskItems["Draw plans"].EndTime);
            // An unknown id yields null rather than an exception.
            Assert.Null(site.GetTaskItemById(Guid.NewGuid().ToString()));
            // The default session is not assigned the item that the other two accounts see.
            Assert.False(_server.LogOn().RootProject.RootTaskFolder.TaskItems["Check drawings"].AssignedToCurrentUser);
        }
    }
}
