// Stand-in server, PSPermission.asmx: the permission of a project, folder or file.
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSPermission
{
    /// <summary>The roles a member can be given.</summary>
    [OperationContract]
    public string GetPSPermissions() =>
        "<Roles>" + string.Concat(Enum.GetNames<Right>().Where(n => n != "None").Select(n => $"<Role Name=\"{n}\"/>")) + "</Roles>";

    /// <summary>
    /// Applies what PSPermission.Update sends for the project the call came to (url "") or a folder
    /// or file in it: the permission's Action (BreakInheritance, BreakInheritanceAndCopyRoleAssignment,
    /// SpecialPermission = inherit again, not for a project) and each RoleAssignment whose Action is Add, Edit, Remove or
    /// DelSpecialRoleAssignment. Needs full control of the object.
    /// </summary>
    [OperationContract]
    public string UpdateObjectPermission(string url, string permissionsXml)
    {
        Item it = null;
        if (!string.IsNullOrEmpty(url) && (it = S.FindItem(Web, url)) == null) return Error("NotFound", url);
        if (S.Rights(Me, Web, it) != Right.FolderSubFolderFileAll) return Error("AccountIsIncorrectOrNoPermission", "No right to change the permission.");
        var doc = new XmlDocument();
        doc.LoadXml(permissionsXml);
        var e = (XmlElement)doc.SelectSingleNode("/Permissions/Permission");
        if (e == null) return Error("", "No Permission element.");
        string action = e.GetAttribute("Action");
        if (it == null && action == "SpecialPermission") return Error("CanNotChangeOwnPermissions", "A project keeps its own members.");
        bool unique = it == null || action.StartsWith("BreakInheritance") || action != "SpecialPermission" && it.Roles != null;
        // Check every change before making any.
        var changes = new List<(bool IsGroup, int Id, Right Right)>();
        foreach (XmlElement r in e.SelectNodes(".//RoleAssignment[@Action]"))
        {
            string a = r.GetAttribute("Action");
            if (a == "None" || a == "DoNothing") continue;
            if (!unique) return Error("CanNotChangeOwnPermissions", "The permission is inherited.");
            string name = r.GetAttribute("Name");
            int.TryParse(r.GetAttribute("ID"), out int id);
            var user = S.Users.FirstOrDefault(u => u.LoginName.Equals(name, StringComparison.OrdinalIgnoreCase));
            var group = user != null ? null : S.Groups.FirstOrDefault(g => g.Id == id && g.Name == name) ?? S.Groups.FirstOrDefault(g => g.Name == name);
            if (user == null && group == null) return Error("NotFound", name);
            var right = Right.None;
            if ((a == "Add" || a == "Edit") && !Enum.TryParse(r.GetAttribute("Role").Trim('_'), out right))
                return Error("", "Unknown role: " + r.GetAttribute("Role"));
            changes.Add((group != null, group?.Id ?? user.Id, right));
        }
        if (it != null && action == "SpecialPermission") it.Roles = null;
        else if (it != null && it.Roles == null && action.StartsWith("BreakInheritance"))
            it.Roles = action == "BreakInheritance" ? new() :
                S.RolesOf(Web, it).Roles.Select(r => new RoleAssignment { IsGroup = r.IsGroup, Id = r.Id, Right = r.Right }).ToList();
        foreach (var c in changes) S.SetRole(Web, it, c.IsGroup, c.Id, c.Right);
        S.Audit(Me, Web, it?.Path ?? "", it == null ? "Project" : it.IsFolder ? "Folder" : "File", "SecurityChange");
        return "";
    }
}
