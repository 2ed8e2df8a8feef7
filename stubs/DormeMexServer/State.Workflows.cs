// Stand-in server: workflow templates (the <WorkflowTemplates> seed of data.xml; each content is a
// <workflow> in the format src/PSWorkflowTemplateContentParse.cs describes), the instance templates
// linked to tasks or projects, and the instances with the steps taken. An instance's current state,
// latest step and instance state are derived from its stored steps, never taken from the client.
using System.Globalization;
using System.Text;
using System.Xml;

namespace DormeMexServer;

public class WorkflowTemplate
{
    public int Index;
    public string Guid, Version;
    public XmlElement Content;
    public DateTime Created, Modified;
    /// <summary>The diagram files by name, served at &lt;site&gt;/PSWorkflow/&lt;Guid&gt;/&lt;name&gt;.</summary>
    public Dictionary<string, byte[]> Images = new(StringComparer.OrdinalIgnoreCase);
}

/// <summary>A template's copy linked to a task and/or a project (Guid.Empty text when none).</summary>
public class InstanceTemplate
{
    public int Index;
    public string Guid = System.Guid.NewGuid().ToString(), TaskId, ProjectId, Title, Description = "";
    public WorkflowTemplate Template;
    /// <summary>The template's content with templateid set to the template's guid (the image folder).</summary>
    public XmlElement Content;
    public DateTime Modified = DateTime.Now;
}

/// <summary>A user or group in a step; Masks are the group ids a user acts for ("" is the user itself).</summary>
public record WorkflowMember(string Type, int Id, List<string> Masks);

public class WorkflowStep
{
    public string Id, Action, FromState, ToState, Description = "";
    public int Number, Percent;
    public DateTime Submitted = DateTime.Now;
    public WorkflowMember Owner, From;
    public List<WorkflowMember> To = new(), Cc = new();
    /// <summary>Attached files: the file's id and version ("0" for the current one).</summary>
    public List<(string FileId, string Version)> Files = new();
}

public class WorkflowInstance
{
    public string Id = Guid.NewGuid().ToString(), TaskId, Title, Description = "";
    public InstanceTemplate Template;
    public int OwnerId;
    public DateTime Created = DateTime.Now, Modified = DateTime.Now;
    /// <summary>In step order; none until the first step is added (AddWorkflowInstance).</summary>
    public List<WorkflowStep> Steps = new();
}

public partial class State
{
    List<WorkflowTemplate> _workflowTemplates;
    public List<InstanceTemplate> InstanceTemplates = new();
    public List<WorkflowInstance> WorkflowInstances = new();

    /// <summary>The templates; the first use loads the &lt;WorkflowTemplates&gt; seed of data.xml.</summary>
    public List<WorkflowTemplate> WorkflowTemplates => _workflowTemplates ??= Data.SelectNodes("WorkflowTemplates/WorkflowTemplate").Cast<XmlElement>()
        .Select(e =>
        {
            var t = new WorkflowTemplate
            {
                Index = int.Parse(e.GetAttribute("ID")), Version = e.GetAttribute("Version"), Content = (XmlElement)e.SelectSingleNode("workflow"),
                Created = DateTime.Parse(e.GetAttribute("Created"), CultureInfo.InvariantCulture), Modified = DateTime.Parse(e.GetAttribute("Modified"), CultureInfo.InvariantCulture)
            };
            t.Guid = System.Guid.Parse(t.Content.GetAttribute("id")).ToString();
            foreach (XmlElement img in e.SelectNodes("Image")) t.Images[img.GetAttribute("Name")] = Convert.FromBase64String(img.InnerText.Trim());
            return t;
        }).ToList();

    // ---- the template content ----

    static XmlElement Named(XmlNode parent, string xpath, string name) =>
        parent.SelectNodes(xpath).Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == name);

    public static XmlElement WorkflowState(XmlElement content, string name) => Named(content, "states/state", name);

    /// <summary>The state typed start, else the first state.</summary>
    public static string FirstState(XmlElement content)
    {
        var states = content.SelectNodes("states/state").Cast<XmlElement>().ToList();
        return (states.FirstOrDefault(s => s.GetAttribute("type").Equals("start", StringComparison.OrdinalIgnoreCase)) ?? states.FirstOrDefault())?.GetAttribute("name");
    }

    // ---- what the steps of an instance make of it ----

    public string CurrentState(WorkflowInstance w) => w.Steps.Count == 0 ? FirstState(w.Template.Content) : w.Steps[^1].ToState;

    /// <summary>The number of the step that entered the current state (the last that changed state, else the first); 0 before any.</summary>
    public static int StateOperation(WorkflowInstance w) =>
        (w.Steps.LastOrDefault(s => s.FromState != s.ToState) ?? w.Steps.FirstOrDefault())?.Number ?? 0;

    /// <summary>By the type of the latest step's action: Complete 1, Reject -1, Suspend 2, else (or before any step) 0, ongoing.</summary>
    public int InstanceState(WorkflowInstance w) =>
        (w.Steps.Count == 0 ? null : Named(w.Template.Content, "actions/action", w.Steps[^1].Action)?.GetAttribute("type")) switch
        {
            "Complete" => 1,
            "Reject" => -1,
            "Suspend" => 2,
            _ => 0
        };

    /// <summary>
    /// The target of an action taken now: the named state; "-1" the state the current one was
    /// entered from; "" the current state; null when the action has no state attribute.
    /// </summary>
    public string TargetState(WorkflowInstance w, string action)
    {
        var def = Named(w.Template.Content, "actions/action", action);
        if (def == null || !def.HasAttribute("state")) return null;
        string state = def.GetAttribute("state");
        if (state == "-1") return w.Steps.FirstOrDefault(s => s.Number == StateOperation(w))?.FromState ?? CurrentState(w);
        return state == "" ? CurrentState(w) : state;
    }

    /// <summary>
    /// Who may take an action of the current state, by its role: "owner" the instance's owner,
    /// "from" the sender of the latest step, "to" its recipients (the default); before any step, the
    /// owner is all three.
    /// </summary>
    public List<WorkflowMember> AllowedMembers(WorkflowInstance w, XmlElement stateAction)
    {
        var last = w.Steps.LastOrDefault();
        var owner = new WorkflowMember("user", w.OwnerId, new());
        var list = new List<WorkflowMember>();
        string role = stateAction.GetAttribute("role");
        foreach (var r in (role == "" ? "to" : role).Split('|'))
            list.AddRange(r switch { "owner" => new[] { owner }, "from" => new[] { last?.From ?? owner }, "to" => last?.To ?? new() { owner }, _ => new List<WorkflowMember>() });
        return list.DistinctBy(m => (m.Type, m.Id)).ToList();
    }

    /// <summary>True when the member is the user or a group the user is in.</summary>
    public bool IsOrHas(WorkflowMember m, User u) =>
        m.Type == "user" ? m.Id == u.Id : InGroup(u, m.Id);

    /// <summary>The default recipients of an action in a state (members/to), null when it has none.</summary>
    public List<WorkflowMember> DefaultRecipients(XmlElement stateAction)
    {
        var to = stateAction.SelectSingleNode("members/to");
        return to == null || to.SelectNodes("member").Count == 0 ? null : ParseWorkflowMembers(to);
    }

    /// <summary>The member elements under a node ("id", "type", "masks/maskid"); unknown users and groups are dropped.</summary>
    public List<WorkflowMember> ParseWorkflowMembers(XmlNode parent) =>
        parent == null ? new() : parent.SelectNodes("member").Cast<XmlNode>().Select(ParseWorkflowMember).Where(m => m != null).ToList();

    public WorkflowMember ParseWorkflowMember(XmlNode node)
    {
        string type = node?.SelectSingleNode("type")?.InnerText;
        if (node == null || !int.TryParse(node.SelectSingleNode("id")?.InnerText, out int id)) return null;
        if (type != "user" && type != "group" || !MemberExists(type == "group", id)) return null;
        return new WorkflowMember(type, id, node.SelectNodes("masks/maskid").Cast<XmlNode>().Select(x => x.InnerText.Trim()).ToList());
    }

    // ---- xml read by the client (src/PSWorkflow*.cs) ----

    /// <summary>A member with its name; a user's masks (with masks) one &lt;masks&gt; element each, as PSWorkflowUser reads them.</summary>
    public string WorkflowMemberXml(WorkflowMember m, bool masks)
    {
        string name = m.Type == "user" ? UserById(m.Id)?.Name : Groups.FirstOrDefault(g => g.Id == m.Id)?.Name;
        return $"<member><id>{m.Id}</id><type>{m.Type}</type><name>{X(name)}</name>" +
               (masks && m.Type == "user" ? string.Concat(m.Masks.Select(x => "<masks>" + X(x) + "</masks>")) : "") + "</member>";
    }

    public string WorkflowTemplateXml(WorkflowTemplate t) =>
        $"<workflowtemplate><id>{t.Index}</id><templatecontent>{t.Content.OuterXml}</templatecontent><version>{X(t.Version)}</version>" +
        $"<modifytime>{t.Modified:s}</modifytime><createdate>{t.Created:s}</createdate></workflowtemplate>";

    public string InstanceTemplateXml(InstanceTemplate it) =>
        $"<instancetemplate><id>{it.Index}</id><instancetemplateguid>{it.Guid}</instancetemplateguid><projectid>{X(it.ProjectId)}</projectid>" +
        $"<templatecontent>{it.Content.OuterXml}</templatecontent><description>{X(it.Description)}</description><title>{X(it.Title)}</title>" +
        $"<modifytime>{it.Modified:s}</modifytime><templateguid>{it.Template.Guid}</templateguid></instancetemplate>";

    /// <summary>The instance with its derived state; inner (a step) goes inside the element.</summary>
    public string InstanceXml(WorkflowInstance w, string inner = "") =>
        $"<instance><id>{w.Id}</id><instancetemplateid>{w.Template.Index}</instancetemplateid><taskid>{w.TaskId}</taskid>" +
        $"<currentstate>{X(CurrentState(w))}</currentstate><instancestate>{InstanceState(w)}</instancestate><stateoperation>{StateOperation(w)}</stateoperation>" +
        $"<latestoperation>{(w.Steps.Count == 0 ? 0 : w.Steps[^1].Number)}</latestoperation><title>{X(w.Title)}</title><modifytime>{w.Modified:s}</modifytime>" +
        $"<createdate>{w.Created:s}</createdate><description>{X(w.Description)}</description><metadata/>{inner}</instance>";

    public string StepXml(WorkflowInstance w, WorkflowStep s)
    {
        var sb = new StringBuilder($"<instancestep><id>{X(s.Id)}</id><instanceid>{w.Id}</instanceid><step>{s.Number}</step><action>{X(s.Action)}</action>" +
                                   $"<percent>{s.Percent}</percent><fromstate>{X(s.FromState)}</fromstate><tostate>{X(s.ToState)}</tostate><submittime>{s.Submitted:s}</submittime>" +
                                   $"<owner>{WorkflowMemberXml(s.Owner, false)}</owner><from>{WorkflowMemberXml(s.From, true)}</from>");
        sb.Append("<to>").Append(string.Concat(s.To.Select(m => WorkflowMemberXml(m, false)))).Append("</to><cc>")
          .Append(string.Concat(s.Cc.Select(m => WorkflowMemberXml(m, false)))).Append("</cc><files>");
        foreach (var (fileId, version) in s.Files)
        {
            var f = FindItemById(fileId);
            if (f == null || f.IsFolder) continue;
            string dir = f.Project.Path == "" ? f.Parent.Path : f.Project.Path + "/" + f.Parent.Path;
            sb.Append($"<file><id>{f.Id}</id><dirname>{X(dir)}</dirname><leafname>{X(f.Name)}</leafname><fileversion>{X(version)}</fileversion><author>{X(f.Author)}</author></file>");
        }
        return sb.Append($"</files><description>{X(s.Description)}</description><metadata/></instancestep>").ToString();
    }
}
