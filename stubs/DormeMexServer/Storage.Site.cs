// Stand-in server, PSStorage.asmx: the site, its settings and the project tree.
using System.ServiceModel;
using System.Text;

namespace DormeMexServer;

public partial class PSStorage
{
    [OperationContract]
    public string GetCurrentSiteID() => S.SiteId;

    /// <summary>The node at a path of the project the call came to ("" is the project), with its children.</summary>
    [OperationContract]
    public string GetStructure(string url)
    {
        if (string.IsNullOrEmpty(url))
            return S.ProjectXml(Site, Me, Web, true);
        var it = S.FindItem(Web, url);
        return it == null ? Error("NotFound", url) : S.ItemXml(Site, Me, it, true);
    }

    [OperationContract]
    public string GetPropertyTemplates() => "<TempLates>" + string.Concat(S.PropertyTemplates) + "</TempLates>";

    [OperationContract]
    public string GetAllowMaxFileSize(string siteUrl) => $"<long>{S.AllowMaxFileSize}</long>";

    [OperationContract]
    public string GetBlockFileTypes(string siteUrl) =>
        "<ArrayOfString>" + string.Concat(S.BlockFileTypes.Select(t => "<string>" + X(t) + "</string>")) + "</ArrayOfString>";

    [OperationContract]
    public string GetConfigValueCollection() =>
        "<PSSystemConfigs>" + string.Concat(S.Configs.Select(c => $"<PSSystemConfig ItemTitle=\"{X(c.Key)}\" ItemValue=\"{X(c.Value)}\"/>")) + "</PSSystemConfigs>";

    [OperationContract]
    public string GetConfigValue(string title) => S.Configs.GetValueOrDefault(title, "");

    [OperationContract]
    public bool UpdateConfigValue(string title, string value)
    {
        if (!Me.IsSiteAdmin) return false;
        S.Configs[title] = value;
        return true;
    }

    /// <summary>The names of a setting's attachments.</summary>
    [OperationContract]
    public string GetConfigAttachments(string title) =>
        "<Attachments>" + string.Concat(S.ConfigAttachments.GetValueOrDefault(title, new()).Select(a => $"<Attachment Name=\"{X(a.Name)}\"/>")) + "</Attachments>";

    /// <summary>The content of a setting's first attachment, "" when it has none.</summary>
    [OperationContract]
    public string GetConfigAttachmentContent(string title)
    {
        var list = S.ConfigAttachments.GetValueOrDefault(title, new());
        return list.Count == 0 ? "" : list[0].Content;
    }
}
