// Stand-in server, PSPermission.asmx: groups. A group belongs to a project (a site group to the
// root) and is a member of that project; a site group can also be made a member of other projects.
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSPermission
{
    /// <summary>The groups that are members of the project the call came to.</summary>
    [OperationContract]
    public string GetGroupCollectionFromWeb() =>
        "<Groups>" + string.Concat(Web.GroupIds.Select(id => S.Groups.FirstOrDefault(g => g.Id == id)).Where(g => g != null).Select(GroupXml)) + "</Groups>";

    [OperationContract]
    public string GetGroupByID(int id)
    {
        var g = S.Groups.FirstOrDefault(x => x.Id == id);
        return g == null ? Error("NotFound", "Group " + id) : GroupXml(g);
    }

    /// <summary>A group of a project (by its ID; "" is the root) by name: its own group before a site group.</summary>
    [OperationContract]
    public string GetGroupByName(string projectWebId, string name)
    {
        var p = string.IsNullOrEmpty(projectWebId) ? S.Root : S.AllProjects().FirstOrDefault(x => x.Id.Equals(projectWebId, StringComparison.OrdinalIgnoreCase));
        var g = p == null ? null : S.Groups.Where(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && p.GroupIds.Contains(x.Id))
            .OrderBy(x => x.Project != p).FirstOrDefault();
        return g == null ? Error("NotFound", name) : GroupXml(g);
    }

    /// <summary>
    /// A group sent with ID 0 is created in the project the call came to, with the users it holds;
    /// a group with an ID (a site group) becomes a member of the project. Answers the groups with their IDs.
    /// </summary>
    [OperationContract]
    public string AddGroupsByID(string groupsXml)
    {
        if (S.Rights(Me, Web, null) != Right.FolderSubFolderFileAll) return Error("AccountIsIncorrectOrNoPermission", "No right to change the groups.");
        var elements = Elements(groupsXml, "PSGroup");
        var names = new List<string>();
        foreach (var e in elements)
        {
            string name = e.GetAttribute("Name");
            if (e.GetAttribute("ID") != "0")
            {
                if (FindGroup(e) == null) return Error("NotFound", name);
                continue;
            }
            if (string.IsNullOrEmpty(name)) return Error("UserNameEmptyErrorR", "The group name is empty.");
            if (names.Contains(name, StringComparer.OrdinalIgnoreCase) || NameTaken(Web, name, null)) return Error("DuplicatedNameIsNotAllowed", name);
            names.Add(name);
        }
        var added = new List<Group>();
        foreach (var e in elements)
        {
            var g = FindGroup(e);
            if (e.GetAttribute("ID") == "0")
            {
                g = new Group { Id = S.NextId(), Project = Web, OwnerId = Me.Id };
                SetGroup(g, e);
                S.Groups.Add(g);
            }
            if (!Web.GroupIds.Contains(g.Id)) Web.GroupIds.Add(g.Id);
            added.Add(g);
        }
        return "<Groups>" + string.Concat(added.Select(GroupXml)) + "</Groups>";
    }

    /// <summary>Deletes the groups of the project the call came to; a site group added to it only stops being a member.</summary>
    [OperationContract]
    public string RemoveGroups(string groupsXml)
    {
        if (S.Rights(Me, Web, null) != Right.FolderSubFolderFileAll) return Error("AccountIsIncorrectOrNoPermission", "No right to change the groups.");
        var groups = Elements(groupsXml, "PSGroup").Select(e => (e, g: FindGroup(e))).ToList();
        var missing = groups.FirstOrDefault(x => x.g == null || !Web.GroupIds.Contains(x.g.Id)).e;
        if (missing != null) return Error("NotFound", missing.GetAttribute("Name"));
        foreach (var g in groups.Select(x => x.g))
        {
            if (g.Project != Web)
            {
                S.SetRole(Web, null, true, g.Id, Right.None);
                continue;
            }
            S.Groups.Remove(g);
            S.ForgetMember(true, g.Id);
        }
        return "";
    }

    /// <summary>
    /// Saves a &lt;PSGroup&gt; or the groups of a &lt;Groups&gt;: name, description, owner and users.
    /// Allowed to a site admin, the group's owner, or who has full control of its project.
    /// </summary>
    [OperationContract]
    public string UpdateGroup(string groupsXml)
    {
        var groups = Elements(groupsXml, "PSGroup").Select(e => (e, g: FindGroup(e))).ToList();
        foreach (var (e, g) in groups)
        {
            if (g == null) return Error("NotFound", e.GetAttribute("Name"));
            if (g.OwnerId != Me.Id && S.Rights(Me, g.Project, null) != Right.FolderSubFolderFileAll)
                return Error("AccountIsIncorrectOrNoPermission", "No right to change the group " + g.Name);
            if (string.IsNullOrEmpty(e.GetAttribute("Name"))) return Error("UserNameEmptyErrorR", "The group name is empty.");
            if (NameTaken(g.Project, e.GetAttribute("Name"), g)) return Error("DuplicatedNameIsNotAllowed", e.GetAttribute("Name"));
        }
        foreach (var (e, g) in groups) SetGroup(g, e);
        return "";
    }

    string GroupXml(Group g)
    {
        bool site = g.Project == S.Root;
        return $"<PSGroup ID=\"{g.Id}\" Name=\"{X(g.Name)}\" OwnerID=\"{g.OwnerId}\" Description=\"{X(g.Description)}\" " +
               $"ProjectID=\"{(site ? "" : g.Project.ProjectID.ToString())}\" IsSiteGroup=\"{site}\" Type=\"{g.Type}\">" +
               $"<Users>{string.Concat(g.UserIds.Select(S.UserById).Where(u => u != null).Select(S.UserXml))}</Users></PSGroup>";
    }

    Group FindGroup(XmlElement e) => S.Groups.FirstOrDefault(g => g.Id.ToString() == e.GetAttribute("ID"));

    /// <summary>Whether another group of the project (or a site group) has the name.</summary>
    bool NameTaken(Project p, string name, Group self) =>
        S.Groups.Any(g => g != self && (g.Project == p || g.Project == S.Root) && g.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

    /// <summary>Takes name, description, owner, type and users from a PSGroup element.</summary>
    void SetGroup(Group g, XmlElement e)
    {
        g.Name = e.GetAttribute("Name");
        g.Description = e.GetAttribute("Description");
        if (int.TryParse(e.GetAttribute("OwnerID"), out int owner) && S.UserById(owner) != null) g.OwnerId = owner;
        if (e.GetAttribute("Type") is "Security" or "SPGroup" or "AADGrop") g.Type = e.GetAttribute("Type");
        g.UserIds = e.SelectNodes("Users/PSUser").Cast<XmlElement>().Select(FindUser).Where(u => u != null).Select(u => u.Id).Distinct().ToList();
    }
}
