// Stand-in server, PSStorage.asmx: the extended properties of an owner (PSObjectProperty).
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>The stored properties of &lt;Owner ID Type SiteUrl CurrentUser/&gt;.</summary>
    [OperationContract]
    public string GetObjectProperty(string ownerXml)
    {
        var owner = State.ReadOwner(ownerXml);
        if (owner == null) return Error("", "Unreadable owner: " + ownerXml);
        return State.PropertiesXml(S.StoredProperties.GetValueOrDefault(owner.Value.Id));
    }

    /// <summary>
    /// Stores &lt;ExtendProperties&gt;&lt;Properties&gt;&lt;Property Name Value Type/&gt;...: "Insert" makes a new
    /// set, "Update" replaces the values of the stored one. "1" on success, with content as stored
    /// (carrying its PropertiesID); "0" otherwise.
    /// </summary>
    [OperationContract]
    public string SetObjectProperty(string ownerXml, ref string content, string operation, bool flag1, bool flag2)
    {
        var owner = State.ReadOwner(ownerXml);
        if (owner == null || owner.Value.Id == "") return "0";
        var doc = new XmlDocument();
        try { doc.LoadXml(content ?? ""); } catch (XmlException) { return "0"; }
        S.StoredProperties.TryGetValue(owner.Value.Id, out var set);
        if (operation == "Insert")
            set = S.StoredProperties[owner.Value.Id] = new PropertySet();
        else if (operation != "Update" || set == null)
            return "0";
        // The client doubles single quotes in values (SQL style).
        set.Values = doc.SelectNodes("//Properties/Property[@Name]").Cast<XmlElement>()
            .Select(e => (e.GetAttribute("Name"), e.GetAttribute("Value").Replace("''", "'"), e.GetAttribute("Type"))).ToList();
        content = State.PropertiesXml(set);

        var project = S.AllProjects().FirstOrDefault(p => p.Id.Equals(owner.Value.Id, StringComparison.OrdinalIgnoreCase));
        var item = project == null ? S.FindItemById(owner.Value.Id) : null;
        if (project != null) S.Audit(Me, project, project.Path, "Project", "Update");
        if (item != null) S.Audit(Me, item.Project, item.Path, item.IsFolder ? "Folder" : "File", "Update");
        return "1";
    }
}
