// Stand-in server: the versions, check-outs and upload rules of files.
using System.Text.RegularExpressions;

namespace DormeMexServer;

/// <summary>One version of a file. Its ID is the one the real server gives: major * 512 + minor.</summary>
public class FileVersion
{
    public int Major, Minor;
    public byte[] Content;
    public string CreatedBy, Comment = "";
    public DateTime Created = DateTime.Now;
    /// <summary>A recycled version stays in the file's list, hidden, so the recycle bin can bring it back.</summary>
    public bool Recycled;
    public int Id => Major * 512 + Minor;
    public string Label => Major + "." + Minor;
}

public partial class Item
{
    /// <summary>The versions of a file, oldest first; the last one is the current one.</summary>
    public List<FileVersion> Versions = new();
    /// <summary>Who has the file checked out, null when nobody has.</summary>
    public User CheckedOutBy;
    public string CheckInComment = "";
}

public partial class State
{
    /// <summary>Every new content is a new minor version: 0.1 for a new file, 1.1 after 1.0.</summary>
    partial void ContentChanged(Item file, string comment)
    {
        var last = file.Versions.LastOrDefault();
        file.Versions.Add(new FileVersion
        {
            Major = last?.Major ?? 0, Minor = (last?.Minor ?? 0) + 1, Content = file.Content, CreatedBy = file.Author, Comment = comment ?? ""
        });
    }

    public (string Version, int Major, int Minor, string Status, string CheckedOutBy, string CheckedOutByUserId, string Comment) Versioning(Item f)
    {
        var v = f.Versions.LastOrDefault() ?? new FileVersion { Major = 0, Minor = 1 };
        var u = f.CheckedOutBy;
        return (v.Label, v.Major, v.Minor, u == null ? "InService" : "LongTerm", u?.Name ?? "", u?.Id.ToString() ?? "", f.CheckInComment);
    }

    /// <summary>
    /// An upload's error reply by the rules the client's PSFileCollection.checkFile also holds (size in MB
    /// of AllowMaxFileSize, blocked types, characters in the name), or an existing folder or missing parent
    /// at the path, or the file checked out by someone else; null when it may be stored.
    /// </summary>
    public string CheckUpload(Project p, string path, long length, User u)
    {
        var parts = ItemPath(p, path);
        string name = parts[^1];
        var parent = parts.Length < 2 ? null : FindItem(p, string.Join("/", parts[..^1]));
        var it = FindItem(p, path);
        if (parent == null || !parent.IsFolder || it != null && it.IsFolder)
            return Error("UploadPath", "Cannot upload to " + path + ".");
        if (length >= AllowMaxFileSize * 1024L * 1024L)
            return Error("LimitedFileUploadSize", $"The file is larger than {AllowMaxFileSize} MB.");
        string problem = NameProblem(name);
        if (problem != null) return problem;
        return CheckedOutByOther(it, u);
    }

    /// <summary>The error reply for a file name of a blocked type or with characters a name may not hold, else null.</summary>
    public string NameProblem(string name)
    {
        if (BlockFileTypes.Contains(System.IO.Path.GetExtension(name).TrimStart('.'), StringComparer.OrdinalIgnoreCase))
            return Error("FileTypeIsServerBanType", "Files of this type may not be uploaded: " + name);
        if (Regex.IsMatch(System.IO.Path.GetFileNameWithoutExtension(name), @"(\.\.)|[\\/:*?""<>|#{}%~&]"))
            return Error("IllegalCharInFileName", "The name holds characters that are not allowed: " + name);
        return null;
    }

    /// <summary>The error reply when someone other than the user has the file checked out, else null.</summary>
    public string CheckedOutByOther(Item f, User u) =>
        f?.CheckedOutBy != null && f.CheckedOutBy != u ? Error("ObjectIsCheckedOut", $"{f.Name} is checked out by {f.CheckedOutBy.Name}.") : null;

    /// <summary>
    /// Stores an uploaded file at a path in a project (its folder must exist: see CheckUpload): a new
    /// file, or a new version of the file already there.
    /// </summary>
    public Item StoreFile(Project p, string path, byte[] content, User author)
    {
        var parts = ItemPath(p, path);
        var f = FindItem(p, path);
        if (f == null)
        {
            var parent = FindItem(p, string.Join("/", parts[..^1]));
            f = new Item { Name = parts[^1], Project = p, Parent = parent };
            parent.Children.Add(f);
        }
        SetContent(f, content ?? Array.Empty<byte>(), author.Name, "");
        return f;
    }

    /// <summary>Checks a file in: the comment goes to the file and its current version.</summary>
    public void CheckIn(Item f, string comment)
    {
        f.CheckedOutBy = null;
        f.CheckInComment = comment ?? "";
        if (f.Versions.Count > 0) f.Versions[^1].Comment = f.CheckInComment;
    }

    /// <summary>Publishes a file: its content becomes the next major version; deleteMinor drops the minor ones.</summary>
    public void Publish(Item f, byte[] content, User u, string comment, bool deleteMinor)
    {
        int major = (f.Versions.LastOrDefault()?.Major ?? 0) + 1;
        if (deleteMinor) f.Versions.RemoveAll(v => v.Minor != 0);
        f.Content = content ?? f.Content;
        f.Author = u.Name;
        f.Modified = DateTime.Now;
        f.Versions.Add(new FileVersion { Major = major, Minor = 0, Content = f.Content, CreatedBy = u.Name, Comment = comment ?? "" });
        CheckIn(f, comment);
    }

    /// <summary>The versions a client sees (not recycled).</summary>
    public IEnumerable<FileVersion> VisibleVersions(Item f) => f.Versions.Where(v => !v.Recycled);

    /// <summary>A version's url relative to its project: "_vti_history/512/DocLib/a.txt".</summary>
    public static string VersionUrl(Item f, FileVersion v) => "_vti_history/" + v.Id + "/" + f.Path;
}
