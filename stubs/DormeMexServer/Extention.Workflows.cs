// Stand-in server, PSExtention.asmx: workflow templates, instance templates, instances and steps
// (state in State.Workflows.cs). The client sends its own, possibly stale, copy of an instance with
// each step; only the instance id and the step are read from it. Steps are taken as the signed-in
// user (the userId the client sends is that user's id).
using System.Globalization;
using System.ServiceModel;
using System.Text;
using System.Xml;

namespace DormeMexServer;

public partial class PSExtention
{
    [OperationContract]
    public string GetWorkflowTemplates() =>
        "<workflowtemplatelist>" + string.Concat(S.WorkflowTemplates.Select(S.WorkflowTemplateXml)) + "</workflowtemplatelist>";

    /// <summary>
    /// Links a copy of a template to a task and/or a project (Guid.Empty text for none); a task's
    /// new link replaces its old one.
    /// </summary>
    [OperationContract]
    public string AddWorkflowInstanceTemplateForTask(string taskId, string templateId, string projectId)
    {
        var t = S.WorkflowTemplates.FirstOrDefault(x => Guid.TryParse(templateId, out var g) && x.Guid == g.ToString());
        if (t == null) return Error("NotFound", "There is no workflow template " + templateId + ".");
        if (!Guid.TryParse(taskId, out var task) || !Guid.TryParse(projectId, out var project)) return Error("IllegalPropertyValue", taskId + " " + projectId);
        var item = task == Guid.Empty ? null : FindTask(taskId);
        if (task != Guid.Empty && item == null) return Error("NotFound", "There is no task " + taskId + ".");
        var content = (XmlElement)t.Content.CloneNode(true);
        content.SetAttribute("templateid", t.Guid);
        var it = new InstanceTemplate
        {
            Index = S.InstanceTemplates.Count + 1, TaskId = task.ToString(), ProjectId = project.ToString(), Template = t, Content = content,
            Title = item?.Name ?? content.GetAttribute("name")
        };
        S.InstanceTemplates.Add(it);
        return S.InstanceTemplateXml(it);
    }

    /// <summary>The instance template linked last to a task, "" when there is none.</summary>
    [OperationContract]
    public string GetWorkflowInstanceTemplate(string taskId)
    {
        var it = S.InstanceTemplates.LastOrDefault(x => x.TaskId.Equals(taskId, StringComparison.OrdinalIgnoreCase));
        return it == null ? "" : S.InstanceTemplateXml(it);
    }

    [OperationContract]
    public string GetWorkflowInstanceTemplateFromInstance(string instanceId)
    {
        var w = Instance(instanceId);
        return w == null ? Error("NotFound", "There is no workflow instance " + instanceId + ".") : S.InstanceTemplateXml(w.Template);
    }

    /// <summary>A new instance in the template's first state, owned by the caller; it is listed once its first step is added.</summary>
    [OperationContract]
    public string NewWorkflowInstance(string instanceTemplateIndex, string userId)
    {
        var it = S.InstanceTemplates.FirstOrDefault(x => x.Index.ToString(CultureInfo.CurrentCulture) == instanceTemplateIndex);
        if (it == null) return Error("NotFound", "There is no instance template " + instanceTemplateIndex + ".");
        var w = new WorkflowInstance { Template = it, TaskId = it.TaskId, OwnerId = Me.Id, Title = it.Title };
        S.WorkflowInstances.Add(w);
        return S.InstanceXml(w);
    }

    /// <summary>
    /// Builds (does not store) the next step for &lt;instancestep&gt;&lt;instanceid/&gt;&lt;action/&gt;&lt;from/&gt;:
    /// to the action's target state, sent to its default recipients, else to the task's members.
    /// </summary>
    [OperationContract]
    public string NewWorkflowInstanceStep(string stepXml)
    {
        var sent = Load(stepXml);
        var w = Instance(sent?.SelectSingleNode("instanceid")?.InnerText);
        if (w == null) return Error("NotFound", "There is no such workflow instance.");
        var task = FindTask(w.TaskId);
        var to = task?.Members.Select(m => new WorkflowMember(m.Type == 0 ? "user" : "group", m.Id, new())).ToList() ?? new();
        string error = Build(w, sent, to, out var step);
        return error ?? S.StepXml(w, step);
    }

    /// <summary>Stores an instance's first step: &lt;instance&gt;…&lt;instancestep/&gt;&lt;/instance&gt;; answers the instance with the stored step.</summary>
    [OperationContract]
    public string AddWorkflowInstance(string instanceXml, string userId)
    {
        var sent = Load(instanceXml);
        var w = Instance(sent?.SelectSingleNode("id")?.InnerText);
        if (w == null) return Error("NotFound", "There is no such workflow instance.");
        if (w.Steps.Count > 0) return Error("ExistingData", "The workflow has already been launched.");
        string error = Take(w, sent.SelectSingleNode("instancestep"), out var step);
        return error ?? S.InstanceXml(w, S.StepXml(w, step));
    }

    /// <summary>Stores a later step, sent like AddWorkflowInstance's; answers the stored step.</summary>
    [OperationContract]
    public string RunWorkflowInstance(string instanceXml, string userId)
    {
        var sent = Load(instanceXml);
        var w = Instance(sent?.SelectSingleNode("id")?.InnerText);
        if (w == null) return Error("NotFound", "There is no such workflow instance.");
        return Take(w, sent.SelectSingleNode("instancestep"), out var step) ?? S.StepXml(w, step);
    }

    /// <summary>The steps, and for each action of the current state the members who may take it.</summary>
    [OperationContract]
    public string GetAllWorkflowInstanceStep(string instanceId)
    {
        var w = Instance(instanceId);
        if (w == null) return Error("NotFound", "There is no workflow instance " + instanceId + ".");
        var sb = new StringBuilder("<instancesteplist>");
        foreach (var s in w.Steps) sb.Append(S.StepXml(w, s));
        sb.Append("<actionsenable>");
        var state = State.WorkflowState(w.Template.Content, S.CurrentState(w));
        if (state != null)
            foreach (XmlElement a in state.SelectNodes("action"))
                sb.Append($"<action name=\"{X(a.GetAttribute("name"))}\">").Append(string.Concat(S.AllowedMembers(w, a).Select(m => S.WorkflowMemberXml(m, false)))).Append("</action>");
        return sb.Append("</actionsenable></instancesteplist>").ToString();
    }

    /// <summary>The instances of an instance template that have been launched (the filter the client sends is always "").</summary>
    [OperationContract]
    public string GetWorkflowInstancesForInstanceTemplate(string instanceTemplateIndex, string filter) =>
        "<instancelist>" + string.Concat(S.WorkflowInstances.Where(w => w.Steps.Count > 0 && w.Template.Index.ToString(CultureInfo.CurrentCulture) == instanceTemplateIndex)
            .Select(w => S.InstanceXml(w))) + "</instancelist>";

    /// <summary>
    /// A user's workflows: the launched instances the user owns, sent a step of, or received one
    /// of (directly or through a group). WorkflowInstanceFilter holds no condition, so the filter is "".
    /// </summary>
    [OperationContract]
    public string GetWorkflowInstance(string siteId, string userId, string filter, string cultureName)
    {
        var u = int.TryParse(userId, out int id) ? S.UserById(id) : null;
        if (u == null) return Error("NotFound", userId);
        var mine = S.WorkflowInstances.Where(w => w.Steps.Count > 0 && (w.OwnerId == u.Id ||
            w.Steps.Any(s => S.IsOrHas(s.From, u) || s.To.Concat(s.Cc).Any(m => S.IsOrHas(m, u)))));
        return "<instancelist>" + string.Concat(mine.Select(w => S.InstanceXml(w))) + "</instancelist>";
    }

    /// <summary>Checks a sent step against the instance and stores it.</summary>
    string Take(WorkflowInstance w, XmlNode sent, out WorkflowStep step)
    {
        step = null;
        if (sent == null) return Error("", "The request has no instancestep.");
        string error = Build(w, sent, S.ParseWorkflowMembers(sent.SelectSingleNode("to")), out step);
        if (error != null) return error;
        step.Cc = S.ParseWorkflowMembers(sent.SelectSingleNode("cc"));
        step.Percent = int.TryParse(sent.SelectSingleNode("percent")?.InnerText, NumberStyles.Integer, CultureInfo.CurrentCulture, out int p) ? p : 0;
        step.Description = sent.SelectSingleNode("description")?.InnerText ?? "";
        step.Files = sent.SelectNodes("files/file").Cast<XmlNode>()
            .Select(f => (f.SelectSingleNode("fileid")?.InnerText.Trim(), f.SelectSingleNode("fileversion")?.InnerText.Trim())).ToList();
        string id = sent.SelectSingleNode("id")?.InnerText.Trim();
        if (!string.IsNullOrEmpty(id) && w.Steps.All(s => s.Id != id)) step.Id = id;
        w.Steps.Add(step);
        w.Modified = DateTime.Now;
        return null;
    }

    /// <summary>
    /// The next step of an instance for the sent action and sender (the caller): an action of the
    /// current state that the caller may take, in an instance not completed or rejected. The
    /// action's default recipients, when it has any, replace the given ones.
    /// </summary>
    string Build(WorkflowInstance w, XmlNode sent, List<WorkflowMember> to, out WorkflowStep step)
    {
        step = null;
        if (Math.Abs(S.InstanceState(w)) == 1) return Error("", "The workflow has ended.");
        string current = S.CurrentState(w), action = sent.SelectSingleNode("action")?.InnerText ?? "";
        var stateAction = State.WorkflowState(w.Template.Content, current)?.SelectNodes("action").Cast<XmlElement>().FirstOrDefault(a => a.GetAttribute("name") == action);
        if (stateAction == null) return Error("ActionNotFoundInTheWorkflowState", $"There is no action {action} in the state {current}.");
        if (!S.AllowedMembers(w, stateAction).Any(m => S.IsOrHas(m, Me)))
            return Error("AccountIsIncorrectOrNoPermission", $"{Me.Name} may not take the action {action}.");
        string target = S.TargetState(w, action) ?? sent.SelectSingleNode("tostate")?.InnerText;
        if (target == null || State.WorkflowState(w.Template.Content, target) == null) return Error("StateNotExist", $"There is no state {target}.");
        var from = S.ParseWorkflowMember(sent.SelectSingleNode("from/member"));
        step = new WorkflowStep
        {
            Id = Guid.NewGuid().ToString(), Number = w.Steps.Count + 1, Action = action, FromState = current, ToState = target,
            Owner = new WorkflowMember("user", w.OwnerId, new()), From = from?.Id == Me.Id && from.Type == "user" ? from : new WorkflowMember("user", Me.Id, new()),
            To = S.DefaultRecipients(stateAction) ?? to
        };
        return null;
    }

    WorkflowInstance Instance(string id) => S.WorkflowInstances.FirstOrDefault(w => w.Id.Equals(id ?? "", StringComparison.OrdinalIgnoreCase));

    TaskItem FindTask(string id) => S.AllTaskItems().FirstOrDefault(x => x.Item.Id.Equals(id ?? "", StringComparison.OrdinalIgnoreCase)).Item;

    static XmlElement Load(string xml)
    {
        var doc = new XmlDocument();
        try { doc.LoadXml(xml ?? ""); } catch (XmlException) { return null; }
        return doc.DocumentElement;
    }
}
