// Stand-in server: the stored extended properties of projects, folders, files, users and groups.
using System.Xml;

namespace DormeMexServer;

/// <summary>The extended properties stored for one owner (PSObjectProperty's PropertiesID and values).</summary>
public class PropertySet
{
    public string Id = Guid.NewGuid().ToString();
    public List<(string Name, string Value, string Type)> Values = new();
}

public partial class State
{
    /// <summary>By owner ID: a project's or item's ID, a user's Sid, a group's ID.</summary>
    public Dictionary<string, PropertySet> StoredProperties = new(StringComparer.OrdinalIgnoreCase);

    public void CopyProperties(string fromId, string toId)
    {
        if (StoredProperties.TryGetValue(fromId, out var set))
            StoredProperties[toId] = new PropertySet { Values = set.Values.ToList() };
    }

    /// <summary>The reply PSObjectProperty.DeSerialize reads: no PropertiesID while nothing is stored.</summary>
    public static string PropertiesXml(PropertySet set) =>
        set == null ? "<ExtendProperties/>" :
        $"<ExtendProperties PropertiesID=\"{set.Id}\"><Properties>" +
        string.Concat(set.Values.Select(v => $"<Property Name=\"{X(v.Name)}\" Value=\"{X(v.Value)}\" Type=\"{X(v.Type)}\"/>")) +
        "</Properties></ExtendProperties>";

    /// <summary>The ID and Type of an owner as PropertyOwner.Serialize writes it; null when it cannot be read.</summary>
    public static (string Id, string Type)? ReadOwner(string ownerXml)
    {
        try
        {
            var doc = new XmlDocument();
            doc.LoadXml(ownerXml);
            return (doc.DocumentElement.GetAttribute("ID"), doc.DocumentElement.GetAttribute("Type"));
        }
        catch (XmlException) { return null; }
    }
}
