/*
 * Integration tests drive the client library's workflow API against one shared server fixture:
 * they read templates, link them to tasks, launch instances, run steps as different logged-on
 * users and check what the server keeps. The helpers create a task linked to the approval
 * template, launch it with its default first action, reload the task's single instance through a
 * given session and build a step the way a caller would. After writing, most tests reload through
 * a session so the assertions see the server's state rather than the object that made the change.
 * Every test that launches a workflow uses its own task name because the server is shared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using DormeMex.ClientLibrary.ExtentionServices;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    /// <summary>
    /// xUnit builds one ServerFixture for the whole class, so tasks created by one test stay on the
    /// server while the others run; this is why task names must not repeat.
    /// </summary>
    public class WorkflowTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Used both as the key into WorkflowTemplates and as the template string that
        /// TaskItems.Add accepts in place of a template object.
        /// </summary>
        private const string ApprovalId = "6f1c2a4e-0b7d-4c55-9a51-3e2f3c8d9a10";
        private readonly ServerFixture _server;

        public WorkflowTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>A root-project task for the Designers group, linked to the approval template.</summary>
        private static PSTaskItem NewTask(PSSite site, string name)
        {
            // The member list holds only the group fetched by id "4", and the launch test reads
            // that group back as the first step's recipient.
            return site.RootProject.RootTaskFolder.TaskItems.Add(name, 0, (int)PSTaskState.NotStarted, 0f, (int)PSTaskPriority.Normal,
                new DateTime(2024, 4, 1), new DateTime(2024, 4, 5), "", new List<IPSMember> { site.Groups.GetById("4") }, site.WorkflowTemplates[ApprovalId]);
        }

        /// <summary>Launches a new task's workflow with its default first action (Submit to the task's Designers).</summary>
        private static PSWorkflowInstance Launch(PSSite site, string name)
        {
            // LaunchWorkflow alone leaves Launched false; the server-built first step must be
            // requested and then passed to AutoRun, in that order, before the instance counts as
            // started.
            PSWorkflowInstance instance = NewTask(site, name).LaunchWorkflow();
            instance.AutoRun(instance.RequestInitialStep(instance.DefaultAction));
            return instance;
        }

        private static PSWorkflowInstance Reload(PSSite site, string task)
        {
            // Single() throws unless the task has exactly one instance, so each task may be
            // launched only once; reading through the given site shows that user's view from the
            // server.
            return site.RootProject.RootTaskFolder.TaskItems[task].WorkflowInstances.Single();
        }

        /// <summary>A step as a caller builds it: the next number, the target from ParseToState, to the latest recipients.</summary>
        private static PSWorkflowInstanceStep Step(PSSite site, PSWorkflowInstance instance, string action, List<PSAttachement> files = null)
        {
            // Only actions of the current state can be found, so "Submit" works only after a
            // "Return" has moved the instance back to Draft and it has been reloaded.
            PSWorkflowStateAction a = instance.CurrentState.Actions[action];
            // The number is this object's latest step plus one, which may be stale; owner and
            // recipients are copied from the latest step, the sender is the session's user,
            // percent is 50, and the description becomes e.g. "Comment done".
            return new PSWorkflowInstanceStep(instance, instance.LatestOperation.StepNumber + 1, instance.LatestOperation.Owner, new PSWorkflowUser(site.CurrentUser, site),
                instance.LatestOperation.To, new PSWorkflowMemberCollection(), files, a, 50, instance.CurrentState, PSWorkflowHelper.ParseToState(instance, a), action + " done");
        }

        [Fact]
        public void TemplatesWithTheirStatesActionsAndDisplayNames()
        {
            // Display names are compared as English text, so the UI culture is pinned here and put
            // back in finally for whatever runs next on this thread.
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                PSSite site = _server.LogOn();
                Assert.Equal(2, site.WorkflowTemplates.Count);
                PSWorkflowTemplate t = site.WorkflowTemplates[ApprovalId];
                // States come back in template order, and the first state is the same object that
                // GetState("Draft") returns.
                Assert.Equal(new[] { "Draft", "Review", "Done", "Rejected" }, t.States.Keys);
                Assert.Same(t.GetState("Draft"), t.FirstState);
                Assert.Equal("Please submit the document.", t.FirstState.Notification);
                PSWorkflowState review = t.GetState("Review");
                Assert.Equal(new object[] { "Under review", "review", PSWorkflowStateType.none, "Approve" },
                    new object[] { review.DisplayName, review.Form, review.StateType, review.DefaultAction.Name });
                Assert.Equal(new[] { "Approve", "Return", "Reject", "Comment" }, review.Actions.Keys);
                PSWorkflowStateAction submit = t.FirstState.DefaultAction, approve = review.Actions["Approve"], comment = review.Actions["Comment"];
                // Submit's role combines the owner and from flags, and it disables one control,
                // named "percent".
                Assert.Equal(new object[] { "Submit for review", PSWorkflowStateActionRole.owner | PSWorkflowStateActionRole.from, true, "Review", true, "percent" },
                    new object[] { submit.DisplayName, submit.Role, submit.DisplayForm, submit.StateName, submit.EnableWhenRun, submit.DisableCtrls.Single() });
                Assert.Equal(new object[] { PSWorkflowActionType.Complete, PSWorkflowStateActionRole.to, false, "Done" },
                    new object[] { approve.Type, approve.Role, approve.EnableWhenRun, approve.StateName });
                // Comment has no state conversion and keeps the instance in Review, whereas Return
                // converts from a state and leads back to Draft.
                Assert.Equal(new object[] { false, PSWorkflowStateConvertType.NULL, PSWorkflowStateConvertType.FromState },
                    new object[] { comment.DisplayForm, comment.StateConvert.StateType, review.Actions["Return"].StateConvert.StateType });
                Assert.Equal(PSWorkflowActionType.Reject, t.GetAction("Reject").Type);
                // GetAction searches the template's actions by name and yields null for a name no
                // state defines.
                Assert.Null(t.GetAction("Publish"));
                Assert.Equal(site.Url + "/PSWorkflow/" + ApprovalId + "/approval.png", t.Image.ServerPath);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void TemplatesAreLinkedToTasksProjectsOrNothing()
        {
            PSSite site = _server.LogOn();
            // The second template is found by its Index of 2 rather than by id.
            PSWorkflowTemplate approval = site.WorkflowTemplates[ApprovalId], circulation = site.WorkflowTemplates.Values.Single(x => x.Index == 2);
            PSTaskItem task = NewTask(site, "Link");
            Assert.Same(approval, task.InstanceTemplate.Template);
            Assert.Equal(new Guid(site.RootProject.Id), task.InstanceTemplate.ProjectID);

            // A separate logon proves the link was stored on the server, not only on the local
            // task object.
            PSTaskItem fresh = _server.LogOn().RootProject.RootTaskFolder.TaskItems["Link"];
            Assert.Equal(new object[] { task.InstanceTemplate.Index, "Link", "Approval" }, new object[] { fresh.InstanceTemplate.Index, fresh.InstanceTemplate.Title, fresh.InstanceTemplate.Name });
            // Relinking to the other template replaces the task's instance template, whose first
            // state is then "Reading".
            PSWorkflowInstanceTemplate relinked = fresh.AddWorkflowInstanceTemplate(circulation);
            Assert.Equal(relinked.ID, site.RootProject.RootTaskFolder.TaskItems["Link"].InstanceTemplate.ID);
            Assert.Equal("Reading", site.RootProject.RootTaskFolder.TaskItems["Link"].InstanceTemplate.FirstState.Name);

            PSTaskFolder root = site.RootProject.RootTaskFolder;
            // A template id string resolves to the same template object, while an unknown id
            // leaves the task with no instance template at all.
            Assert.Same(approval, root.TaskItems.Add("By guid", 0, 0, 0f, 0, DateTime.Today, DateTime.Today, "", null, ApprovalId).InstanceTemplate.Template);
            Assert.Null(root.TaskItems.Add("No workflow", 0, 0, 0f, 0, DateTime.Today, DateTime.Today, "", null, Guid.NewGuid().ToString()).InstanceTemplate);
            Assert.Equal(new Guid(site.RootProject.Id), approval.AddWorkflowInstanceTemplate(site.RootProject.Id).ProjectID);
            // With no project id, the instance template gets an empty project id, the template's
            // name as title and no task.
            PSWorkflowInstanceTemplate free = approval.AddWorkflowInstanceTemplate();
            Assert.Equal(new object[] { Guid.Empty, "Approval", null }, new object[] { free.ProjectID, free.Title, free.Task });
        }

        [Fact]
        public void LaunchTakesTheFirstStepTheServerBuilds()
        {
            PSSite site = _server.LogOn();
            PSTaskItem task = NewTask(site, "Launch");
            PSWorkflowInstance instance = task.LaunchWorkflow();
            // Before any step runs, the instance is in Draft, OnGoing, not launched, and named
            // after its task.
            Assert.Equal(new object[] { false, "Draft", PSWorkflowInstanceState.OnGoing, "Launch" },
                new object[] { instance.Launched, instance.CurrentState.Name, instance.InstanceState, instance.Name });
            PSWorkflowInstanceStep first = instance.RequestInitialStep(instance.DefaultAction);
            // Step 1 moves Draft to Review; sender and owner are user "1" of the first logon, and
            // the first recipient is the Designers group from the task's member list.
            Assert.Equal(new object[] { 1, "Submit", "Draft", "Review", "1", "1", "Designers" }, new object[] { first.StepNumber, first.Action.Name,
                first.FromState.Name, first.ToState.Name, first.From.Id, first.Owner.Id, ((PSWorkflowGroup)first.To.GetAt(0)).Group.Name });

            // AutoRun returns the step it ran, with the same id as the one requested.
            Assert.Equal(first.Id, instance.AutoRun(first).Id);
            // Running the first step moves the task to Scheduled_Start, both on the local object
            // and on the server.
            Assert.Equal(PSTaskState.Scheduled_Start, task.State);
            Assert.Equal(PSTaskState.Scheduled_Start, site.RootProject.RootTaskFolder.TaskItems["Launch"].State);
            // Launched turns true only after the steps are refreshed from the server.
            instance.RefreshAllSteps();
            Assert.True(instance.Launched);
        }

        [Fact]
        public void LaterStepsAreNumberedAndSentOnByTheServer()
        {
            Launch(_server.LogOn(), "Run");
            PSSite alice = _server.LogOn("alice");
            PSWorkflowInstance instance = Reload(alice, "Run");
            Assert.Equal("Review", instance.CurrentState.Name);
            PSFile notes = (PSFile)alice.RootProject.GetChildByName("notes.txt");
            // The attachment is built from the file's id alone; the returned step carries the name
            // and a path under the site's DocLib.
            PSWorkflowInstanceStep comment = instance.RunWorkflow(Step(alice, instance, "Comment", new List<PSAttachement> { new PSAttachement(notes.Id, "", "0", "", "") }));
            Assert.Equal(new object[] { 2, "Review", "Review", "Comment done", "notes.txt", alice.Url + "/DocLib/notes.txt" }, new object[] { comment.StepNumber,
                comment.FromState.Name, comment.ToState.Name, comment.Description, comment.Files.Single().Name, comment.Files.Single().Path });

            // the instance object still holds step 1 as the latest: the server numbers the step and sends an approval to the managers
            PSWorkflowInstanceStep approve = instance.RunWorkflow(Step(alice, instance, "Approve"));
            // Approve ends in Done and addresses the Managers group, not the previous recipients.
            Assert.Equal(new object[] { 3, "Done", "Managers" }, new object[] { approve.StepNumber, approve.ToState.Name, ((PSWorkflowGroup)approve.To.GetAt(0)).Group.Name });
            // The local instance collects each step it ran, so its list shows 1 to 3 without a
            // reload.
            Assert.Equal(new[] { 1, 2, 3 }, instance.Steps.Select(s => s.StepNumber));
            instance = Reload(alice, "Run");
            // After the reload, the completing step is both the latest step and the one that
            // entered the current state.
            Assert.Equal(new object[] { PSWorkflowInstanceState.Completed, "Done", 3, 3 },
                new object[] { instance.InstanceState, instance.CurrentState.Name, instance.LatestOperation.StepNumber, instance.StateOperation.StepNumber });
        }

        [Fact]
        public void HistoryAndWhoMayTakeWhichAction()
        {
            Launch(_server.LogOn(), "History");
            PSSite alice = _server.LogOn("alice");
            PSWorkflowInstance instance = Reload(alice, "History");
            instance.RunWorkflow(Step(alice, instance, "Comment"));

            instance = Reload(alice, "History");
            Assert.Equal(new[] { 1, 2 }, instance.Steps.Select(s => s.StepNumber));
            // Nesting the same collection in SelectMany checks that it can be enumerated again
            // while an enumeration is open: 2 steps times 2 gives 4.
            Assert.Equal(4, instance.Steps.SelectMany(s => instance.Steps).Count());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(instance.LatestOperation.Xml);
            // The step is parsed from XML with a changed submit time, written back out through Xml
            // and parsed again, so the time must survive a round trip.
            doc.DocumentElement["submittime"].InnerText = "2024-04-01T10:30:00";
            doc.LoadXml(new PSWorkflowInstanceStep(doc.DocumentElement, instance).Xml);
            Assert.Equal(new DateTime(2024, 4, 1, 10, 30, 0), new PSWorkflowInstanceStep(doc.DocumentElement, instance).SubmitTime);
            // A group with no underlying group prints as an empty string.
            Assert.Equal("", new PSWorkflowGroup().ToString());
            // Comment does not change state, so the state-entering step stays 1 while the latest
            // is 2; GetStep matches "submit" in lower case to step 1.
            Assert.Equal(new object[] { 1, 2, "Alice", 1 }, new object[] { instance.StateOperation.StepNumber, instance.LatestOperation.StepNumber,
                instance.LatestOperation.From.Name, instance.GetStep("submit").Single().StepNumber });
            Assert.Null(instance.DefaultAction);
            // MemberNames joins the allowed members with semicolons; Comment is open to three
            // members, the other actions only to Designers.
            Assert.Equal(new[] { "Designers", "Designers", "Designers", "Administrator;Alice;Designers" },
                new[] { "Approve", "Return", "Reject", "Comment" }.Select(a => instance.CurrentState.Actions[a].MemberNames));
            PSWorkflowMemberCollection members = instance.CurrentState.Actions["Comment"].AllowedMembers;
            // Three allowed members enumerated inside themselves give 3 times 3, which is 9.
            Assert.Equal(9, members.SelectMany(m => members).Count());
            // The session's own user counts as assigned, while user "1", who launched the
            // workflow, counts as owner.
            Assert.Equal(PSWorkflowAssignType.AssignedToUser, instance.GetIdentityType(new PSWorkflowUser(alice.CurrentUser, alice)));
            Assert.Equal(PSWorkflowAssignType.OwnedByUser, instance.GetIdentityType(new PSWorkflowUser(alice.Users.GetById("1"), alice)));
            Assert.Equal(alice.RootProject.RootTaskFolder.TaskItems["History"].InstanceTemplate.ID, instance.InstanceTemplate.ID);
            Assert.Same(alice.WorkflowTemplates[ApprovalId], instance.InstanceTemplate.Template);
        }

        [Fact]
        public void ReturnResubmitAndRejectEndTheWorkflow()
        {
            Launch(_server.LogOn(), "Rules");
            PSSite alice = _server.LogOn("alice");
            PSWorkflowInstance instance = Reload(alice, "Rules");
            // Return goes back to Draft; the reload is needed because Step reads the current
            // state's actions, and Submit belongs to Draft.
            Assert.Equal("Draft", instance.RunWorkflow(Step(alice, instance, "Return")).ToState.Name);
            instance = Reload(alice, "Rules");
            instance.RunWorkflow(Step(alice, instance, "Submit"));

            PSSite bob = _server.LogOn("bob");
            instance = Reload(bob, "Rules");
            instance.RunWorkflow(Step(bob, instance, "Reject"));
            instance = Reload(bob, "Rules");
            // Submit, Return, Submit and Reject make Reject step 4, and the instance ends
            // Rejected.
            Assert.Equal(new object[] { PSWorkflowInstanceState.Rejected, "Rejected", 4 },
                new object[] { instance.InstanceState, instance.CurrentState.Name, instance.LatestOperation.StepNumber });
        }

        [Fact]
        public void InstancesOfATemplateOrTaskAndMyWorkflows()
        {
            PSSite admin = _server.LogOn();
            Launch(admin, "Listed");
            PSWorkflowInstanceTemplate free = admin.WorkflowTemplates[ApprovalId].AddWorkflowInstanceTemplate();
            PSWorkflowInstance alone = free.LaunchWorkflow();
            // A freshly launched instance is not listed until its first step has run and the list
            // is loaded again.
            Assert.Equal(0, free.WorkflowInstances.Count);
            alone.AutoRun(alone.RequestInitialStep(alone.DefaultAction));
            free.LoadWorkflowInstance();
            Assert.Equal(alone.Id, free.WorkflowInstances.Single().Id);
            PSWorkflowInstance second = free.LaunchWorkflow();
            second.AutoRun(second.RequestInitialStep(second.DefaultAction));
            free.LoadWorkflowInstance();
            PSWorkflowInstanceCollection both = free.WorkflowInstances;
            // Two instances enumerated inside themselves give 2 times 2, which is 4.
            Assert.Equal(4, both.SelectMany(i => both).Count());
            PSTaskItem task = admin.RootProject.RootTaskFolder.TaskItems["Listed"];
            task.LoadWorkflowInstance();
            Assert.Equal("Listed", task.WorkflowInstances.Single().Name);

            WorkflowInstanceFilter filter = new WorkflowInstanceFilter();
            // The personal root's child of node type Workflow gives the per-user list of
            // instances.
            PSWorkflow mine = (PSWorkflow)admin.PersonalRoot.Children.First(c => c.NodeType == PSNodeType.Workflow);
            Assert.Contains(alone.Id, mine.GetWorkflowItems(filter).Select(i => i.Id));
            PSSite bob = _server.LogOn("bob");
            mine = (PSWorkflow)bob.PersonalRoot.Children.First(c => c.NodeType == PSNodeType.Workflow);
            PSWorkflowInstance[] bobs = mine.GetWorkflowItems(filter).ToArray();
            // Another user does not see the instance launched from the template alone, but does
            // see the task's instance together with its task.
            Assert.DoesNotContain(alone.Id, bobs.Select(i => i.Id));
            Assert.Equal("Listed", bobs.Single(i => i.Name == "Listed").Task.Name);
            Assert.StartsWith("<instancelist><instance><id>", mine.GetMyWorkflowInstanceListData(filter));
            // The site call with the serialised filter returns the same XML as the workflow node's
            // call.
            Assert.Equal(mine.GetMyWorkflowInstanceListData(filter), bob.GetMyWorkflowInstancesData(filter.Serialize()));
        }

        [Fact]
        public void TheDiagramIsDownloadedFromTheServer()
        {
            PSSite site = _server.LogOn();
            PSWorkflowImage image = site.WorkflowTemplates[ApprovalId].Image;
            byte[] png = image.OpenBinary();
            // The diagram is 131 bytes; only its length and first two bytes are checked.
            Assert.Equal(new object[] { 131, (byte)0x89, (byte)'P' }, new object[] { png.Length, png[0], png[1] });
            string path = Path.GetTempFileName();
            image.Download(path);
            Assert.Equal(png, File.ReadAllBytes(path));
            // the other template's image of the same name has no file on the server
            PSWorkflowImage missing = site.WorkflowTemplates.Values.Single(x => x.Index == 2).Image;
            Assert.Null(missing.OpenBinary());
            // For the missing image, OpenBinary yields null, Download throws WebException, and the
            // file written earlier stays as it was.
            Assert.Throws<WebException>(() => missing.Download(path));
            Assert.Equal(png, File.ReadAllBytes(path));
            File.Delete(path);

            byte[] async = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is attached before the download starts, and the wait gives up after ten
            // seconds so a lost event fails the test instead of hanging.
            image.DownloadDataCompleted += (s, e) => { async = e.Result; done.Set(); };
            image.OpenBinaryAsync();
            Assert.True(done.WaitOne(10000));
            Assert.Equal(png, async);
            Exception error = null;
            ManualResetEvent failed = new ManualResetEvent(false);
            // An asynchronous failure arrives as the event's Error instead of being thrown.
            missing.DownloadDataCompleted += (s, e) => { error = e.Error; failed.Set(); };
            missing.OpenBinaryAsync();
            Assert.True(failed.WaitOne(10000));
            Assert.NotNull(error);
        }

        [Fact]
        public void LaunchWorkflowOnAFileRaisesTheBrokersEvent()
        {
            PSFile file = (PSFile)_server.LogOn().RootProject.GetChildByName("notes.txt");
            IPSNode raised = null;
            file.Events.LaunchWorkFlow += n => raised = n;
            // Running the "LaunchWorkflow" command on a file raises the file's LaunchWorkFlow
            // event, passing the file itself as the node.
            file.ExecuteCommand("LaunchWorkflow", null);
            Assert.Same(file, raised);
        }
    }
}
