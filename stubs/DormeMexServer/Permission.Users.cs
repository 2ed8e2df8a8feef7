// Stand-in server, PSPermission.asmx: the site's users and the members of a project.
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSPermission
{
    [OperationContract]
    public string GetUserCollection() => "<PSUsers>" + string.Concat(S.Users.Select(S.UserXml)) + "</PSUsers>";

    [OperationContract]
    public string GetUserByID(int id)
    {
        var u = S.UserById(id);
        return u == null ? Error("NotFound", "User " + id) : S.UserXml(u);
    }

    /// <summary>A user may change their own password, a site admin anyone's; the new one is needed to log on.</summary>
    [OperationContract]
    public string UpdateUserPwd(string logOnName, string newPassword)
    {
        var u = S.FindUser(logOnName ?? "");
        if (u == null) return Error("NotFound", logOnName);
        if (u != Me && !Me.IsSiteAdmin) return Error("AccountIsIncorrectOrNoPermission", "Only the user or a site admin may change a password.");
        u.Password = newPassword ?? "";
        return "";
    }

    [OperationContract]
    public string UpdateUserInfo(string logOnName, string name, string email, string notes, string department, string jobTitle)
    {
        var u = S.FindUser(logOnName ?? "");
        if (u == null) return Error("NotFound", logOnName);
        if (u != Me && !Me.IsSiteAdmin) return Error("AccountIsIncorrectOrNoPermission", "Only the user or a site admin may change a profile.");
        if (string.IsNullOrEmpty(name)) return Error("UserNameEmptyErrorR", "The name is empty.");
        (u.Name, u.Email, u.Notes, u.Department, u.JobTitle) = (name, email ?? "", notes ?? "", department ?? "", jobTitle ?? "");
        return "";
    }

    /// <summary>Adds users to the site (site admin only): a login name not known yet creates the user, with the Password sent.</summary>
    [OperationContract]
    public string AddUsersToSite(string usersXml)
    {
        if (!Me.IsSiteAdmin) return Error("AccountIsIncorrectOrNoPermission", "Only a site admin may add users to the site.");
        var elements = Elements(usersXml, "PSUser");
        foreach (var e in elements.Where(e => FindUser(e) == null))
        {
            if (string.IsNullOrEmpty(e.GetAttribute("LoginName"))) return Error("NotFound", "A user without a login name.");
            if (string.IsNullOrEmpty(e.GetAttribute("Name"))) return Error("UserNameEmptyErrorR", e.GetAttribute("LoginName"));
        }
        foreach (var e in elements)
        {
            var u = FindUser(e);
            if (u == null)
            {
                string login = e.GetAttribute("LoginName");
                if (!login.Contains('\\')) login = Me.LoginName.Substring(0, Me.LoginName.LastIndexOf('\\') + 1) + login;
                int id = S.NextId();
                u = new User
                {
                    Id = id, LoginName = login, Password = e.GetAttribute("Password"), Name = e.GetAttribute("Name"), Email = e.GetAttribute("Email"),
                    Sid = "S-1-5-21-" + id, Notes = e.GetAttribute("Notes"), Department = e.GetAttribute("Department"), JobTitle = e.GetAttribute("JobTitle"),
                    IsSiteAdmin = e.GetAttribute("IsSiteAdmin").Equals("True", StringComparison.OrdinalIgnoreCase)
                };
                S.Users.Add(u);
            }
            if (!S.Root.UserIds.Contains(u.Id)) S.Root.UserIds.Add(u.Id);
        }
        return "";
    }

    /// <summary>Makes site users members (Contributor) of the project the call came to.</summary>
    [OperationContract]
    public string AddUsersToProject(string usersXml)
    {
        var users = SiteUsers(usersXml, out string error);
        if (error != null) return error;
        foreach (var u in users.Where(u => !Web.UserIds.Contains(u.Id))) Web.UserIds.Add(u.Id);
        return "";
    }

    /// <summary>Deletes users from the site (site admin only, not oneself), with their memberships and assignments.</summary>
    [OperationContract]
    public string RemoveUserFromSite(string usersXml)
    {
        if (!Me.IsSiteAdmin) return Error("AccountIsIncorrectOrNoPermission", "Only a site admin may remove users from the site.");
        var users = SiteUsers(usersXml, out string error);
        if (error != null) return error;
        if (users.Contains(Me)) return Error("CanNotChangeOwnPermissions", "A user cannot remove themselves.");
        foreach (var u in users)
        {
            S.Users.Remove(u);
            foreach (var g in S.Groups) g.UserIds.Remove(u.Id);
            S.ForgetMember(false, u.Id);
        }
        return "";
    }

    [OperationContract]
    public string RemoveUserFromProject(string usersXml)
    {
        var users = SiteUsers(usersXml, out string error);
        if (error != null) return error;
        foreach (var u in users) S.SetRole(Web, null, false, u.Id, Right.None);
        return "";
    }

    /// <summary>The elements with the tag ("PSUser", "PSGroup") anywhere in a list the client sends.</summary>
    static List<XmlElement> Elements(string xml, string tag)
    {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.SelectNodes("//" + tag).Cast<XmlElement>().ToList();
    }

    /// <summary>The user a PSUser element names: by ID when it has one, else by login name.</summary>
    User FindUser(XmlElement e) =>
        int.TryParse(e.GetAttribute("ID"), out int id) && id != 0 ? S.UserById(id) : S.FindUser(e.GetAttribute("LoginName"));

    /// <summary>The existing users of a Users xml, for a change of the members of the project the call came to.</summary>
    List<User> SiteUsers(string usersXml, out string error)
    {
        error = null;
        if (S.Rights(Me, Web, null) != Right.FolderSubFolderFileAll)
            error = Error("AccountIsIncorrectOrNoPermission", "No right to change the members.");
        var users = Elements(usersXml, "PSUser").Select(e => (e, u: FindUser(e))).ToList();
        var missing = users.FirstOrDefault(x => x.u == null).e;
        if (error == null && missing != null) error = Error("NotFound", missing.GetAttribute("LoginName"));
        return users.Select(x => x.u).ToList();
    }
}
