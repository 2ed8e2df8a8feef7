// Stand-in server, PSStorage.asmx: files and their versions.
using System.ServiceModel;
using System.Text;

namespace DormeMexServer;

public partial class PSStorage
{
    Item FindFile(string url) => S.FindItem(Web, url) is { IsFolder: false } f ? f : null;

    static string NoFile(string url) => Error("NotFound", "The file " + url + " does not exist.");

    string FileXml(Item f) => S.ItemXml(Site, Me, f, false);

    /// <summary>Stores a file at a path of the project: a new file, or a new version of the one there.</summary>
    [OperationContract]
    public string UploadFile(string url, byte[] content)
    {
        content ??= Array.Empty<byte>();
        string refusal = S.CheckUpload(Web, url, content.Length, Me);
        if (refusal != null) return refusal;
        bool isNew = FindFile(url) == null;
        var f = S.StoreFile(Web, url, content, Me);
        S.Audit(Me, Web, f.Path, "File", isNew ? "Upload" : "Update");
        return FileXml(f);
    }

    [OperationContract]
    public string GetFile(string url)
    {
        var f = FindFile(url);
        return f == null ? NoFile(url) : FileXml(f);
    }

    [OperationContract]
    public string CheckOutFile(string url)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        if (f.CheckedOutBy != null && f.CheckedOutBy != Me)
            return Error("ObjectHasBeenCheckedOut", $"{f.Name} is checked out by {f.CheckedOutBy.Name}.");
        f.CheckedOutBy = Me;
        S.Audit(Me, Web, f.Path, "File", "CheckOut");
        return FileXml(f);
    }

    [OperationContract]
    public string CheckInFile(string url, string comment)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        string refusal = S.CheckedOutByOther(f, Me);
        if (refusal != null) return refusal;
        S.CheckIn(f, comment);
        S.Audit(Me, Web, f.Path, "File", "CheckIn");
        return FileXml(f);
    }

    /// <summary>Publishes the content the client sends as the file's next major version.</summary>
    [OperationContract]
    public string PulishFile(string url, string comment, byte[] content, bool deleteMinor)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        string refusal = S.CheckedOutByOther(f, Me);
        if (refusal != null) return refusal;
        S.Publish(f, content, Me, comment, deleteMinor);
        S.Audit(Me, Web, f.Path, "File", "Publish");
        return FileXml(f);
    }

    [OperationContract]
    public string RenameFile(string id, string newName)
    {
        var f = S.FindItemById(id);
        if (f == null || f.IsFolder) return NoFile(id);
        string refusal = S.CheckedOutByOther(f, Me) ?? S.NameProblem(newName);
        if (refusal != null) return refusal;
        if (f.Parent.Children.Any(c => c != f && c.Name.Equals(newName, StringComparison.OrdinalIgnoreCase)))
            return Error("SameNameItemAlreadyExist", newName + " already exists.");
        f.Name = newName;
        S.Audit(Me, f.Project, f.Path, "File", "Rename");
        return FileXml(f);
    }

    /// <summary>Moves the file to the recycle bin.</summary>
    [OperationContract]
    public string RecyleFile(string url)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        string refusal = S.CheckedOutByOther(f, Me);
        if (refusal != null) return refusal;
        S.RecycleBin.Add(new Recycled { Project = Web, Item = f, Path = f.Path, DeletedBy = Me });
        S.Audit(Me, Web, f.Path, "File", "Recycle");
        f.Parent.Children.Remove(f);
        return "";
    }

    [OperationContract]
    public string DeleteFile(string url)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        string refusal = S.CheckedOutByOther(f, Me);
        if (refusal != null) return refusal;
        S.Audit(Me, Web, f.Path, "File", "Delete");
        f.Parent.Children.Remove(f);
        return "";
    }

    /// <summary>
    /// Copies the file's current content. newUrl is an absolute or site-relative url ("\" or "/") of a
    /// project or folder (the copy keeps the name), or of the new file itself.
    /// </summary>
    [OperationContract]
    public string CopyFile(string url, string newUrl, string overwrite)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        string dest = State.PathOf(newUrl);
        var (p, rest) = dest.StartsWith('/') ? S.SplitPath(dest) : (Web, dest);
        var target = S.FindItem(p, rest);
        string path = target != null && target.IsFolder ? target.Path + "/" + f.Name : string.Join("/", S.ItemPath(p, rest));
        var existing = S.FindItem(p, path);
        if (existing == f || existing != null && !existing.IsFolder && !(bool.TryParse(overwrite, out bool ow) && ow))
            return Error("SameNameItemAlreadyExist", path + " already exists.");
        string refusal = S.CheckUpload(p, path, f.Content.Length, Me);
        if (refusal != null) return refusal;
        var copy = S.StoreFile(p, path, f.Content, Me);
        S.Audit(Me, Web, f.Path, "File", "Copy");
        return FileXml(copy);
    }

    /// <summary>The file's versions (not the recycled ones), each with a url relative to the project.</summary>
    [OperationContract]
    public string GetFileVersionsXml(string url)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        var sb = new StringBuilder("<Versions>");
        foreach (var v in S.VisibleVersions(f))
            sb.Append($"<Version Label=\"{v.Label}\" ID=\"{v.Id}\" Created=\"{v.Created:o}\" CreatedBy=\"{X(v.CreatedBy)}\" Size=\"{v.Content.Length}\" " +
                      $"Comment=\"{X(v.Comment)}\" Url=\"{X(State.VersionUrl(f, v))}\" IsCurrentVersion=\"{v == f.Versions[^1]}\"/>");
        return sb.Append("</Versions>").ToString();
    }

    [OperationContract]
    public string DeleteFileSingleVersion(string url, int versionId) => RemoveVersion(url, versionId, false);

    /// <summary>Moves one version to the recycle bin (it stays hidden in the file's list until restored).</summary>
    [OperationContract]
    public string RecycleFileSingleVersion(string url, int versionId) => RemoveVersion(url, versionId, true);

    string RemoveVersion(string url, int versionId, bool recycle)
    {
        var f = FindFile(url);
        if (f == null) return NoFile(url);
        var v = S.VisibleVersions(f).FirstOrDefault(x => x.Id == versionId);
        if (v == null) return Error("NotFound", $"{f.Name} has no version {versionId}.");
        if (v == f.Versions[^1]) return Error("Storage", "The current version cannot be removed.");
        if (recycle)
        {
            v.Recycled = true;
            S.RecycleBin.Add(new Recycled { Project = Web, Item = f, Path = f.Path, Version = v.Label, DeletedBy = Me });
        }
        else
            f.Versions.Remove(v);
        S.Audit(Me, Web, f.Path, "File", recycle ? "Recycle" : "Delete");
        return "";
    }
}
