// Stand-in server: each project's task folder tree and task items.
using System.Globalization;
using System.Text;
using System.Xml;

namespace DormeMexServer;

public class TaskFolder
{
    public string Id = Guid.NewGuid().ToString();
    public string Name;
    public TaskFolder Parent;
    public List<TaskFolder> Folders = new();
    public List<TaskItem> Items = new();
}

public class TaskItem
{
    public string Id = Guid.NewGuid().ToString();
    public string Name, Description = "";
    /// <summary>PSTaskState and PSTaskPriority values as numbers; Percent 0..100.</summary>
    public int State, Percent, Priority;
    public DateTime Start = DateTime.Today, End = DateTime.Today;
    public TaskFolder Folder;
    /// <summary>The assigned members: (0, user id) or (1, group id).</summary>
    public List<(int Type, int Id)> Members = new();
}

public partial class Project
{
    /// <summary>The root of the task tree; use State.TaskRoot, which creates it and loads the seed.</summary>
    public TaskFolder TaskRootFolder;
}

public partial class State
{
    bool _tasksLoaded;

    public static readonly Dictionary<string, int> TaskStates = new(StringComparer.OrdinalIgnoreCase)
    {
        ["NotStarted"] = 0, ["Not_Started"] = 0, ["Scheduled_Start"] = 1, ["InProgress"] = 2, ["Completed"] = 3, ["Deferred"] = 4
    };

    /// <summary>The root task folder ("Tasks") of a project; the first call loads the &lt;Tasks&gt; seed of data.xml.</summary>
    public TaskFolder TaskRoot(Project p)
    {
        if (!_tasksLoaded)
        {
            _tasksLoaded = true;
            foreach (XmlElement e in Data.SelectNodes("Tasks/Project"))
            {
                var project = FindProject(e.GetAttribute("Path"));
                LoadTasks(e, TaskRoot(project));
            }
        }
        return p.TaskRootFolder ??= new TaskFolder { Name = "Tasks" };
    }

    void LoadTasks(XmlElement e, TaskFolder f)
    {
        foreach (XmlElement c in e.SelectNodes("TaskFolder"))
        {
            var sub = new TaskFolder { Name = c.GetAttribute("Name"), Parent = f };
            f.Folders.Add(sub);
            LoadTasks(c, sub);
        }
        foreach (XmlElement c in e.SelectNodes("TaskItem"))
            f.Items.Add(new TaskItem
            {
                Name = c.GetAttribute("Name"), Description = c.GetAttribute("Description"), Folder = f,
                State = int.Parse(c.GetAttribute("State")), Percent = int.Parse(c.GetAttribute("Percent")), Priority = int.Parse(c.GetAttribute("Priority")),
                Start = DateTime.Parse(c.GetAttribute("Start"), CultureInfo.InvariantCulture), End = DateTime.Parse(c.GetAttribute("End"), CultureInfo.InvariantCulture),
                Members = Ids(c.GetAttribute("Users")).Select(id => (0, id)).Concat(Ids(c.GetAttribute("Groups")).Select(id => (1, id))).ToList()
            });
    }

    /// <summary>The names below the root in a task path: the client sends "Tasks/Design/Item" (or "/Design/Item" from an unexpanded root).</summary>
    List<string> TaskPath(Project p, string path)
    {
        var parts = (path ?? "").Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        if (!(path ?? "").StartsWith('/') && parts.Count > 0 && parts[0].Equals(TaskRoot(p).Name, StringComparison.OrdinalIgnoreCase))
            parts.RemoveAt(0);
        return parts;
    }

    /// <summary>The task folder at a path in a project's task tree, null when there is none.</summary>
    public TaskFolder FindTaskFolder(Project p, string path) => FindTaskFolder(TaskRoot(p), TaskPath(p, path));

    TaskFolder FindTaskFolder(TaskFolder f, IEnumerable<string> names)
    {
        foreach (var name in names)
            if ((f = f?.Folders.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) == null) return null;
        return f;
    }

    /// <summary>The task item at a path in a project's task tree, null when there is none.</summary>
    public TaskItem FindTaskItem(Project p, string path)
    {
        var parts = TaskPath(p, path);
        if (parts.Count == 0) return null;
        return FindTaskFolder(TaskRoot(p), parts.SkipLast(1))?.Items.FirstOrDefault(i => i.Name.Equals(parts[^1], StringComparison.OrdinalIgnoreCase));
    }

    public IEnumerable<TaskItem> TaskItems(TaskFolder f) => f.Items.Concat(f.Folders.SelectMany(TaskItems));

    /// <summary>Every task item of the site with its project.</summary>
    public IEnumerable<(Project Project, TaskItem Item)> AllTaskItems() =>
        AllProjects().SelectMany(p => TaskItems(TaskRoot(p)).Select(t => (p, t)));

    /// <summary>True when the task is assigned to the user directly or through one of the user's groups.</summary>
    public bool IsAssigned(TaskItem t, User u) =>
        t.Members.Any(m => m.Type == 0 ? m.Id == u.Id : InGroup(u, m.Id));

    /// <summary>Reads a &lt;PSObjectMembers&gt; list; members that do not exist are dropped.</summary>
    public List<(int Type, int Id)> ParseMembers(string xml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(string.IsNullOrEmpty(xml) ? "<PSObjectMembers/>" : xml);
        var list = new List<(int Type, int Id)>();
        foreach (XmlElement e in doc.SelectNodes("//PSObjectMember"))
        {
            int type = int.Parse(e.GetAttribute("MemberType")) == 0 ? 0 : 1, id = int.Parse(e.GetAttribute("MemberID"));
            if (MemberExists(type == 1, id)) list.Add((type, id));
        }
        return list;
    }

    // ---- task xml (read by PSTaskFolder and PSTaskItem on the client) ----

    public string TaskFolderXml(TaskFolder f, bool children, bool items)
    {
        var sb = new StringBuilder($"<PSTaskFolder ID=\"{f.Id}\" Name=\"{X(f.Name)}\">");
        if (children)
        {
            foreach (var sub in f.Folders) sb.Append(TaskFolderXml(sub, true, items));
            if (items) foreach (var t in f.Items) sb.Append(TaskItemXml(t, null));
        }
        return sb.Append("</PSTaskFolder>").ToString();
    }

    /// <summary>A task item; a site-wide listing (project given) adds ProjectUrl (the project's path) and ParentID.</summary>
    public string TaskItemXml(TaskItem t, Project listedIn) =>
        $"<PSTaskItem ID=\"{t.Id}\" Name=\"{X(t.Name)}\" State=\"{t.State}\" Percent=\"{t.Percent}\" Priority=\"{t.Priority}\" " +
        $"StartTime=\"{t.Start:s}\" EndTime=\"{t.End:s}\" Description=\"{X(t.Description)}\"" +
        (listedIn == null ? "" : $" ProjectUrl=\"{X(listedIn.Path)}\" ParentID=\"{t.Folder.Id}\"") + "><PSObjectMembers>" +
        string.Concat(t.Members.Select(m => $"<PSObjectMember MemberID=\"{m.Id}\" MemberType=\"{m.Type}\"/>")) + "</PSObjectMembers></PSTaskItem>";

    public TaskItem CopyTask(TaskItem t, TaskFolder to) => new TaskItem
    {
        Name = t.Name, Description = t.Description, State = t.State, Percent = t.Percent, Priority = t.Priority,
        Start = t.Start, End = t.End, Folder = to, Members = t.Members.ToList()
    };

    TaskFolder CopyTaskFolder(TaskFolder f, TaskFolder parent)
    {
        var copy = new TaskFolder { Name = f.Name, Parent = parent };
        copy.Folders = f.Folders.Select(sub => CopyTaskFolder(sub, copy)).ToList();
        copy.Items = f.Items.Select(t => CopyTask(t, copy)).ToList();
        return copy;
    }

    /// <summary>A project copied "WithTask" gets a copy of the task tree, with new ids (CopyProject calls this).</summary>
    void CopyTasks(Project from, Project to) => to.TaskRootFolder = CopyTaskFolder(TaskRoot(from), null);
}
