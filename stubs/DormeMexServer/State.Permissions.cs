// Stand-in server: what each user may do on each project and item.
namespace DormeMexServer;

public partial class State
{
    public bool IsMember(User u, Project p) =>
        p.UserIds.Contains(u.Id) || p.GroupIds.Any(id => Groups.Any(g => g.Id == id && g.UserIds.Contains(u.Id)));

    /// <summary>The PSPermissionType name of what the user may do on a project or an item in it.</summary>
    public string Permission(User u, Project p, Item it) =>
        u.IsSiteAdmin ? "FolderSubFolderFileAll" : IsMember(u, p) ? "Contributor" : "Read";

    /// <summary>The Permission element of a node; empty while nothing is stored.</summary>
    public string PermissionXml(Project p, Item it) => "";
}
