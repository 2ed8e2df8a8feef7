// Stand-in server, PSStorage.asmx: searching the folders and files of a project and its sub-projects.
using System.Globalization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>
    /// Runs a PSQuery: every word of KeyWord in the name or the text of the item; modified between
    /// StartTime and EndTime (DateTime.MinValue: no bound); in the project Scope (its id) and below;
    /// Owner the author's name or login; Types "File" and/or "Folder"; FileExt extensions (both lists
    /// split by "," or ";", empty: any); ExProperty one "[name]:value" per line, each the value of a
    /// stored extended property of the item; TrimDuplicates keeps one file of each content.
    /// </summary>
    [OperationContract]
    public string Search(string queryXml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(queryXml);
        var q = doc.DocumentElement;
        var scope = S.AllProjects().FirstOrDefault(p => p.Id == q.GetAttribute("Scope")) ?? Web;
        DateTime from = SearchDate(q, "StartTime"), to = SearchDate(q, "EndTime");
        var words = q.GetAttribute("KeyWord").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var types = SearchList(q, "Types");
        var exts = SearchList(q, "FileExt").Select(x => x.TrimStart('*', '.')).ToList();
        string owner = q.GetAttribute("Owner");
        string ownerName = owner == "" ? "" : S.FindUser(owner)?.Name ?? owner;
        var props = q.GetAttribute("ExProperty").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        var found = S.AllProjects(scope).SelectMany(S.AllItems).Where(it =>
            (types.Count == 0 || types.Contains(it.IsFolder ? "Folder" : "File", StringComparer.OrdinalIgnoreCase)) &&
            (exts.Count == 0 || !it.IsFolder && exts.Contains(Path.GetExtension(it.Name).TrimStart('.'), StringComparer.OrdinalIgnoreCase)) &&
            (owner == "" || it.Author.Equals(owner, StringComparison.OrdinalIgnoreCase) || it.Author.Equals(ownerName, StringComparison.OrdinalIgnoreCase)) &&
            (from == DateTime.MinValue || it.Modified >= from) && (to == DateTime.MinValue || it.Modified <= to) &&
            props.All(p => S.StoredProperties.TryGetValue(it.Id, out var set) && set.Values.Any(v => $"[{v.Name}]:{v.Value}" == p)) &&
            words.All(w => it.Name.Contains(w, StringComparison.OrdinalIgnoreCase) || !it.IsFolder && Encoding.UTF8.GetString(it.Content).Contains(w, StringComparison.OrdinalIgnoreCase)));
        if (q.GetAttribute("TrimDuplicates") != "False")
            found = found.GroupBy(it => it.IsFolder ? it.Id : Convert.ToHexString(SHA1.HashData(it.Content))).Select(g => g.First());
        return "<SearchResults>" + string.Concat(found.Select(it =>
            $"<Result Type=\"{(it.IsFolder ? "Folder" : "File")}\" PATH=\"{X(ProjectUrl(it.Project) + "/" + it.Path)}\" WRITE=\"{it.Modified:s}\" " +
            $"AUTHOR=\"{X(it.Author)}\" TITLE=\"{X(it.IsFolder ? it.Name : Path.GetFileNameWithoutExtension(it.Name))}\"/>")) + "</SearchResults>";
    }

    /// <summary>A date of the query, written with the client's culture; MinValue when unset or unreadable.</summary>
    static DateTime SearchDate(XmlElement q, string name) =>
        DateTime.TryParse(q.GetAttribute(name), CultureInfo.CurrentCulture, DateTimeStyles.None, out var d) ||
        DateTime.TryParse(q.GetAttribute(name), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;

    static List<string> SearchList(XmlElement q, string name) =>
        q.GetAttribute(name).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
}
