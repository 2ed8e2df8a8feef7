// Stand-in server, PSPermission.asmx: signing in and the site's users.
using System.ServiceModel;

namespace DormeMexServer;

public partial class PSPermission
{
    [OperationContract]
    public string CheckLoginWithVersion(string userName, string password, string version) => CheckLogin(userName, password);

    [OperationContract]
    public string CheckLogin(string userName, string password)
    {
        var user = S.FindUser(userName);
        bool ok = user != null && user.Password == password;
        if (ok) user.LastLogin = DateTime.Now;
        return ok ? "true" : "false";
    }

    /// <summary>The canonical url of the site, without a trailing "/".</summary>
    [OperationContract]
    public string GetSiteUrl(string url) => Site;

    [OperationContract]
    public string GetSystemAccount() => "<PSUsers>" + S.UserXml(S.Users.First(u => u.IsSiteAdmin)) + "</PSUsers>";

    /// <summary>The members of the project the call came to: its users and the users of its groups; the root has every user.</summary>
    [OperationContract]
    public string GetUserCollectionFromWeb()
    {
        var users = Web.Parent == null ? S.Users : S.Users.Where(u => S.IsMember(u, Web));
        return "<PSUsers>" + string.Concat(users.Select(S.UserXml)) + "</PSUsers>";
    }
}
