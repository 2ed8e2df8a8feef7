// Stand-in server, PSStorage.asmx: the recycle bins of the projects (State.RecycleBin, filled when
// folders, files or file versions are recycled). A site administrator sees and empties every
// entry; another user only what he recycled.
using System.ServiceModel;
using System.Text;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>One SPRecycleBinItemCollection per project, the one called and those below it, that holds entries.</summary>
    [OperationContract]
    public string GetRecycleBinItems()
    {
        var sb = new StringBuilder("<RecycleBin>");
        foreach (var p in S.AllProjects(Web))
        {
            var items = BinOf(p).ToList();
            if (items.Count == 0) continue;
            sb.Append($"<SPRecycleBinItemCollection ProjectUrl=\"{X(ProjectUrl(p))}\" ProjectName=\"{X(p.Name)}\">");
            foreach (var r in items)
                sb.Append($"<SPRecycleBinItem ID=\"{r.Id}\" Title=\"{X(r.Item.Name)}\" DirName=\"{X(r.Path.Substring(0, Math.Max(0, r.Path.LastIndexOf('/'))))}\" " +
                          $"LeafName=\"{X(r.Item.Name)}\" ItemType=\"{(r.Version != null ? "FileVersion" : r.Item.IsFolder ? "Folder" : "File")}\" Version=\"{X(r.Version)}\" " +
                          $"DeletedBy=\"{X(r.DeletedBy?.Name)}\" DeletedDate=\"{r.Deleted:s}\"/>");
            sb.Append("</SPRecycleBinItemCollection>");
        }
        return sb.Append("</RecycleBin>").ToString();
    }

    /// <summary>Deletes for good the entries of the project called (not those of its sub-projects).</summary>
    [OperationContract]
    public string DeleteAllRecycleBinItems()
    {
        foreach (var r in BinOf(Web).ToList())
        {
            S.RecycleBin.Remove(r);
            S.Audit(Me, r.Project, r.Path, r.Item.IsFolder ? "Folder" : "File", "Delete");
        }
        return "";
    }

    IEnumerable<Recycled> BinOf(Project p) => S.RecycleBin.Where(r => r.Project == p && (Me.IsSiteAdmin || r.DeletedBy == Me));
}
