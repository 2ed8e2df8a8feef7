// Stand-in server: what each user may do on each project and item.
// A project's role assignments are its members (Project.UserIds and GroupIds), each with the right
// in Project.Rights or Contributor. A folder or file inherits the assignments of its parent (a
// library those of its project) until its permission is made unique (Item.Roles).
namespace DormeMexServer;

/// <summary>The client's PSPermissionType; the names travel as they are.</summary>
[Flags]
public enum Right
{
    None = 0, Read = 0x1, DownLoad = 0x2, AddListItems = 0x4, UpdateListItems = 0x8, DeleteListItems = 0x10,
    ApproveItems = 0x20, Contributor = 0x1F, FolderSubFolderFileAll = 0x7F
}

/// <summary>A user or a group with the right given to it.</summary>
public class RoleAssignment
{
    public bool IsGroup;
    public int Id;
    public Right Right;
}

public partial class Project
{
    /// <summary>The rights of members ("u2" user 2, "g1" group 1) that are not Contributor.</summary>
    public Dictionary<string, Right> Rights = new();
}

public partial class Item
{
    /// <summary>The item's own role assignments when its permission is unique; null while it inherits.</summary>
    public List<RoleAssignment> Roles;
}

public partial class State
{
    public bool IsMember(User u, Project p) => p.UserIds.Contains(u.Id) || p.GroupIds.Any(id => InGroup(u, id));

    public bool InGroup(User u, int groupId) => Groups.Any(g => g.Id == groupId && g.UserIds.Contains(u.Id));

    public bool MemberExists(bool isGroup, int id) => isGroup ? Groups.Any(g => g.Id == id) : UserById(id) != null;

    /// <summary>A new id for a user or a group; the two never share an id the stand-in gives.</summary>
    public int NextId() => Users.Select(u => u.Id).Concat(Groups.Select(g => g.Id)).DefaultIfEmpty().Max() + 1;

    /// <summary>The role assignments in force on a project or an item, and whether they are its own.</summary>
    public (List<RoleAssignment> Roles, bool Unique) RolesOf(Project p, Item it)
    {
        for (var i = it; i != null; i = i.Parent)
            if (i.Roles != null) return (i.Roles, i == it);
        var roles = p.UserIds.Select(id => new RoleAssignment { Id = id, Right = p.Rights.GetValueOrDefault("u" + id, Right.Contributor) })
            .Concat(p.GroupIds.Select(id => new RoleAssignment { IsGroup = true, Id = id, Right = p.Rights.GetValueOrDefault("g" + id, Right.Contributor) }));
        return (roles.ToList(), it == null);
    }

    /// <summary>What the user may do on a project or an item in it: a site admin all, others what their assignments give.</summary>
    public Right Rights(User u, Project p, Item it)
    {
        if (u.IsSiteAdmin) return Right.FolderSubFolderFileAll;
        var r = Right.None;
        foreach (var ra in RolesOf(p, it).Roles)
            if (ra.IsGroup ? InGroup(u, ra.Id) : ra.Id == u.Id) r |= ra.Right;
        return r;
    }

    /// <summary>The PSPermissionType name of what the user may do on a project or an item in it.</summary>
    public string Permission(User u, Project p, Item it) => Rights(u, p, it).ToString();

    /// <summary>The Permission element of a node, as PSPermission(XmlNode) reads it: users first, then groups.</summary>
    public string PermissionXml(Project p, Item it)
    {
        var (roles, unique) = RolesOf(p, it);
        var xml = roles.OrderBy(r => r.IsGroup).Select(r => (r, Name: MemberName(r.IsGroup, r.Id))).Where(x => x.Name != null)
            .Select(x => $"<RoleAssignment ID=\"{x.r.Id}\" Name=\"{X(x.Name)}\" Role=\"{x.r.Right}\" Mask=\"\"/>");
        return $"<Permission Name=\"{X(it?.Name ?? p.Name)}\" ID=\"{it?.Id ?? p.Id}\" IsUnique=\"{unique}\"><RoleAssignments>{string.Concat(xml)}</RoleAssignments></Permission>";
    }

    /// <summary>A user's login name or a group's name; null when there is no such member.</summary>
    public string MemberName(bool isGroup, int id) => isGroup ? Groups.FirstOrDefault(g => g.Id == id)?.Name : UserById(id)?.LoginName;

    /// <summary>Gives a member a right on a project or on an item with a unique permission; None takes the assignment away.</summary>
    public void SetRole(Project p, Item it, bool isGroup, int id, Right right)
    {
        if (it == null)
        {
            var ids = isGroup ? p.GroupIds : p.UserIds;
            string key = (isGroup ? "g" : "u") + id;
            ids.Remove(id);
            p.Rights.Remove(key);
            if (right == Right.None) return;
            ids.Add(id);
            if (right != Right.Contributor) p.Rights[key] = right;
            return;
        }
        it.Roles.RemoveAll(r => r.IsGroup == isGroup && r.Id == id);
        if (right != Right.None) it.Roles.Add(new RoleAssignment { IsGroup = isGroup, Id = id, Right = right });
    }

    /// <summary>Takes a removed user or group out of every project and item.</summary>
    public void ForgetMember(bool isGroup, int id)
    {
        foreach (var p in AllProjects())
        {
            SetRole(p, null, isGroup, id, Right.None);
            foreach (var it in p.DocLibs.SelectMany(l => Descendants(l).Prepend(l)).Where(i => i.Roles != null))
                SetRole(p, it, isGroup, id, Right.None);
        }
    }
}
