// Stand-in server, PSStorage.asmx: the server settings, kept as the attributes of the ServerSettings
// element of data.xml (passwords stay encrypted as the client sends them).
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSStorage
{
    [OperationContract]
    public string GetServerSettings() =>
        "<PSServerSetting" + string.Concat(Settings.Attributes.Cast<XmlAttribute>().Select(a => $" {a.Name}=\"{X(a.Value)}\"")) + "/>";

    /// <summary>Replaces the settings with the attributes of the PSServerSetting element sent; for site administrators.</summary>
    [OperationContract]
    public string SetServerSettings(string settingsXml)
    {
        if (!Me.IsSiteAdmin) return Error("AccountIsIncorrectOrNoPermission", "Only a site administrator may change the server settings.");
        var doc = new XmlDocument();
        doc.LoadXml(settingsXml);
        Settings.RemoveAllAttributes();
        foreach (XmlAttribute a in doc.DocumentElement.Attributes) Settings.SetAttribute(a.Name, a.Value);
        return "";
    }

    XmlElement Settings => (XmlElement)S.Data.SelectSingleNode("ServerSettings");
}
