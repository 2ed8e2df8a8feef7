// Stand-in server, PSExtention.asmx: reports. The definitions are the <report> elements of data.xml;
// their data is computed from the state.
using System.ServiceModel;
using System.Text;
using System.Xml;

namespace DormeMexServer;

public partial class PSExtention
{
    [OperationContract]
    public string GetReportList() =>
        "<reports>" + string.Concat(S.Data.SelectNodes("Reports/report").Cast<XmlElement>().Select(r => r.OuterXml)) + "</reports>";

    /// <summary>
    /// The data of the report sent (its definition as the client holds it, with the parameter values
    /// set): "Counts" gives the sizes of a project's tree, "Files" the files of a project, optionally
    /// of one author. The parameter "project" is a project path ("" for the site).
    /// </summary>
    [OperationContract]
    public string GetReportData(string reportXml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(reportXml);
        var sent = doc.DocumentElement;
        var def = S.Data.SelectNodes("Reports/report").Cast<XmlElement>().FirstOrDefault(r => r.GetAttribute("id") == sent.GetAttribute("id"));
        if (def == null) return Error("NotFound", "There is no report " + sent.GetAttribute("id") + ".");
        string Param(string name) => sent.SelectSingleNode($".//param[@name='{name}']")?.InnerText.Trim() ?? "";
        var project = S.FindProject(Param("project"));
        if (project == null) return Error("NotFound", "There is no project " + Param("project") + ".");
        var sb = new StringBuilder($"<ReportData report=\"{X(def.GetAttribute("id"))}\" project=\"{X(ProjectUrl(project))}\" created=\"{DateTime.Now:s}\">");
        var projects = S.AllProjects(project).ToList();
        var items = projects.SelectMany(S.AllItems).ToList();
        switch (def.GetAttribute("data"))
        {
            case "Counts":
                var counts = new (string, int)[]
                {
                    ("Projects", projects.Count - 1), ("Folders", items.Count(i => i.IsFolder)), ("Files", items.Count(i => !i.IsFolder)),
                    ("Users", S.Users.Count(u => project.Parent == null || S.IsMember(u, project))),
                    ("Groups", project.Parent == null ? S.Groups.Count : project.GroupIds.Count)
                };
                foreach (var (name, value) in counts) sb.Append($"<Item name=\"{name}\" value=\"{value}\"/>");
                break;
            case "Files":
                string author = Param("author");
                foreach (var f in S.AllItems(project).Where(i => !i.IsFolder && (author == "" || i.Author.Equals(author, StringComparison.OrdinalIgnoreCase))))
                    sb.Append($"<File Name=\"{X(f.Name)}\" Path=\"{X(f.Path)}\" Author=\"{X(f.Author)}\" Size=\"{f.Content.Length}\" Modified=\"{f.Modified:s}\"/>");
                break;
            default:
                return Error("", "The report " + def.GetAttribute("id") + " has no data.");
        }
        return sb.Append("</ReportData>").ToString();
    }
}
