// Stand-in server: the attachments of files (common files, markups, xref lists).

namespace DormeMexServer;

public class Attachment
{
    public string UniqueId = Guid.NewGuid().ToString();
    /// <summary>A PSFileAttachementType name: CommonFile, MarkupFile or RefXMLFile.</summary>
    public string Type;
    public string Name, Author, Description = "", Version;
    public DateTime Created = DateTime.Now;
    public byte[] Content = Array.Empty<byte>();
}

public partial class Item
{
    public List<Attachment> Attachments = new();
}

public partial class State
{
    public static readonly string[] AttachmentTypes = { "CommonFile", "MarkupFile", "RefXMLFile" };

    /// <summary>Whether a user may change a file, its attachments and its discussions.</summary>
    public bool MayEdit(User u, Item it)
    {
        string perm = Permission(u, it.Project, it);
        return perm.Contains("Contributor") || perm.Contains("FolderSubFolderFileAll") || perm.Contains("UpdateListItems");
    }

    /// <summary>The url a GET of which answers the attachment's bytes (see Http.Attachments.cs).</summary>
    public string AttachmentUrl(string site, Item file, Attachment a) =>
        ProjectUrl(site, file.Project) + "/_vti_bin/Attachments/" + a.UniqueId + "/" + Uri.EscapeDataString(a.Name);

    public string AttachmentXml(string site, Item file, Attachment a) =>
        $"<PSFileAttachment UniqueID=\"{a.UniqueId}\" Name=\"{X(a.Name)}\" Author=\"{X(a.Author)}\" Description=\"{X(a.Description)}\" " +
        $"CreateTime=\"{a.Created:s}\" Version=\"{X(a.Version)}\" Url=\"{X(AttachmentUrl(site, file, a))}\"/>";

    /// <summary>An attachment by its unique id, with its file; (null, null) when there is none.</summary>
    public (Item File, Attachment Attachment) FindAttachment(string uniqueId)
    {
        foreach (var lib in AllProjects().SelectMany(p => p.DocLibs))
            foreach (var it in Descendants(lib))
            {
                var a = it.Attachments.FirstOrDefault(x => x.UniqueId.Equals(uniqueId, StringComparison.OrdinalIgnoreCase));
                if (a != null) return (it, a);
            }
        return (null, null);
    }
}
