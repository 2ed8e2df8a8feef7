// Stand-in server, PSStorage.asmx: task folders and task items of the project the call came to,
// and the site-wide task look-ups. Task paths are "Tasks/Folder/Item" (see State.TaskPath).
using System.Globalization;
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSStorage
{
    [OperationContract]
    public string GetTaskStructure(bool includeTaskItems) => S.TaskFolderXml(S.TaskRoot(Web), true, includeTaskItems);

    /// <summary>Any reply but "" tells the client the folder exists.</summary>
    [OperationContract]
    public string GetTaskFolder(string url)
    {
        var f = S.FindTaskFolder(Web, url);
        return f == null ? "" : S.TaskFolderXml(f, false, false);
    }

    [OperationContract]
    public string CreateTaskFolder(string parentUrl, string name)
    {
        var parent = S.FindTaskFolder(Web, parentUrl);
        if (parent == null) return Error("NotFound", parentUrl);
        if (BadTaskName(name)) return Error("IllegalCharInFileName", name);
        if (parent.Folders.Any(f => f.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            return Error("DuplicatedNameIsNotAllowed", name);
        var folder = new TaskFolder { Name = name, Parent = parent };
        parent.Folders.Add(folder);
        return S.TaskFolderXml(folder, false, false);
    }

    /// <summary>"True" when renamed; "False" for the root, a missing folder, a bad name or one a sibling has.</summary>
    [OperationContract]
    public string UpdateTaskFolderName(string url, string newName)
    {
        var f = S.FindTaskFolder(Web, url);
        if (f?.Parent == null || BadTaskName(newName) ||
            f.Parent.Folders.Any(x => x != f && x.Name.Equals(newName, StringComparison.OrdinalIgnoreCase)))
            return "False";
        f.Name = newName;
        return "True";
    }

    [OperationContract]
    public string DeleteTaskFolder(string url)
    {
        var f = S.FindTaskFolder(Web, url);
        return (f?.Parent != null && f.Parent.Folders.Remove(f)).ToString();
    }

    [OperationContract]
    public string AddTaskItem(string parentUrl, string name, string type, string state, string percent, string priority, string startTime, string endTime, string description, string membersXml)
    {
        var parent = S.FindTaskFolder(Web, parentUrl);
        if (parent == null) return Error("NotFound", parentUrl);
        if (BadTaskName(name)) return Error("IllegalCharInFileName", name);
        if (parent.Items.Any(i => i.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            return Error("SameNameItemAlreadyExist", name);
        var t = ParseTask(name, state, percent, priority, startTime, endTime, description, membersXml);
        if (t == null) return Error("IllegalPropertyValue", name);
        t.Folder = parent;
        parent.Items.Add(t);
        return S.TaskItemXml(t, null);
    }

    [OperationContract]
    public string GetTaskItem(string url)
    {
        var t = S.FindTaskItem(Web, url);
        return t == null ? Error("NotFound", url) : S.TaskItemXml(t, null);
    }

    /// <summary>Saves every field (the reserved sixth argument is always "0") and answers the stored item.</summary>
    [OperationContract]
    public string UpdateTaskItem(string url, string name, string percent, string priority, string state, string reserved, string startTime, string endTime, string description, string membersXml)
    {
        var t = S.FindTaskItem(Web, url);
        if (t == null) return Error("NotFound", url);
        if (BadTaskName(name)) return Error("IllegalCharInFileName", name);
        if (t.Folder.Items.Any(i => i != t && i.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            return Error("SameNameItemAlreadyExist", name);
        var n = ParseTask(name, state, percent, priority, startTime, endTime, description, membersXml);
        if (n == null) return Error("IllegalPropertyValue", name);
        (t.Name, t.State, t.Percent, t.Priority, t.Start, t.End, t.Description, t.Members) = (n.Name, n.State, n.Percent, n.Priority, n.Start, n.End, n.Description, n.Members);
        return S.TaskItemXml(t, null);
    }

    [OperationContract]
    public string DeleteTaskItem(string url)
    {
        var t = S.FindTaskItem(Web, url);
        return (t != null && t.Folder.Items.Remove(t)).ToString();
    }

    [OperationContract]
    public string MoveTaskItem(string url, string targetUrl, string overwrite) => MoveOrCopyTask(url, targetUrl, overwrite, false);

    [OperationContract]
    public string CopyTaskItem(string url, string targetUrl, string overwrite) => MoveOrCopyTask(url, targetUrl, overwrite, true);

    /// <summary>The item in the target folder; a same-name item there is replaced only when overwrite is "True".</summary>
    string MoveOrCopyTask(string url, string targetUrl, string overwrite, bool copy)
    {
        var t = S.FindTaskItem(Web, url);
        var target = S.FindTaskFolder(Web, targetUrl);
        if (t == null || target == null) return Error("NotFound", t == null ? url : targetUrl);
        var same = target.Items.FirstOrDefault(i => i.Name.Equals(t.Name, StringComparison.OrdinalIgnoreCase));
        if (same == t && !copy) return S.TaskItemXml(t, null);
        if (same != null)
        {
            if (same == t || !bool.TryParse(overwrite, out bool o) || !o) return Error("SameNameItemAlreadyExist", t.Name);
            target.Items.Remove(same);
        }
        var result = copy ? S.CopyTask(t, target) : t;
        if (!copy)
        {
            t.Folder.Items.Remove(t);
            t.Folder = target;
        }
        target.Items.Add(result);
        return S.TaskItemXml(result, null);
    }

    /// <summary>
    /// The tasks assigned to a user directly or through a group, in every project, filtered by
    /// &lt;TaskFilter Name=".." State=".."/&gt; (Name: text in the task name; State: a PSTaskState name
    /// or number; empty values do not filter).
    /// </summary>
    [OperationContract]
    public string GetTaskItemsByUser(string userId, string filter)
    {
        var u = int.TryParse(userId, out int id) ? S.UserById(id) : null;
        if (u == null) return Error("NotFound", userId);
        string name = "", state = "";
        if (!string.IsNullOrEmpty(filter))
        {
            var doc = new XmlDocument();
            try { doc.LoadXml(filter); } catch (XmlException e) { return Error("", e.Message); }
            name = doc.DocumentElement.GetAttribute("Name");
            state = doc.DocumentElement.GetAttribute("State");
        }
        int st = State.TaskStates.TryGetValue(state, out int v) ? v : int.TryParse(state, out v) ? v : -1;
        var items = S.AllTaskItems().Where(x => S.IsAssigned(x.Item, u) && x.Item.Name.Contains(name, StringComparison.OrdinalIgnoreCase)
                                                && (state == "" || x.Item.State == st));
        return "<PSTaskItems>" + string.Concat(items.Select(x => S.TaskItemXml(x.Item, x.Project))) + "</PSTaskItems>";
    }

    /// <summary>A task of any project by id, "" when there is none.</summary>
    [OperationContract]
    public string GetTaskItemByID(string id)
    {
        var found = S.AllTaskItems().FirstOrDefault(x => x.Item.Id.Equals(id, StringComparison.OrdinalIgnoreCase));
        return found.Item == null ? "" : S.TaskItemXml(found.Item, found.Project);
    }

    static bool BadTaskName(string name) => string.IsNullOrWhiteSpace(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0;

    /// <summary>The fields as the client sends them (numbers and dates in its culture, which the stand-in shares); null when one does not parse.</summary>
    TaskItem ParseTask(string name, string state, string percent, string priority, string start, string end, string description, string membersXml)
    {
        var c = CultureInfo.CurrentCulture;
        try
        {
            return new TaskItem
            {
                Name = name, Description = description ?? "", State = int.Parse(state, c), Percent = (int)float.Parse(percent, c), Priority = int.Parse(priority, c),
                Start = DateTime.Parse(start, c), End = DateTime.Parse(end, c), Members = S.ParseMembers(membersXml)
            };
        }
        catch (Exception e) when (e is FormatException or OverflowException or ArgumentNullException or XmlException)
        {
            return null;
        }
    }
}
