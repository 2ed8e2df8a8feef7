// Stand-in server, PSStorage.asmx: folders in the libraries of the project the call came to.
using System.ServiceModel;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>A folder at a path of the project the call came to, not a library; null when there is none.</summary>
    Item Folder(string url)
    {
        var f = S.FindItem(Web, url);
        return f != null && f.IsFolder && f.Parent != null ? f : null;
    }

    /// <summary>The error reply when someone else has a file in the folder checked out, else null.</summary>
    string Locked(Item folder) => S.Descendants(folder).Select(f => S.CheckedOutByOther(f, Me)).FirstOrDefault(e => e != null);

    /// <summary>url is "name" (in the default library) or "DocLib/parent/name".</summary>
    [OperationContract]
    public string CreateFolder(string url)
    {
        var parts = S.ItemPath(Web, url);
        if (parts.Length < 2) return State.Exists(url);
        var parent = S.FindItem(Web, string.Join("/", parts[..^1]));
        if (parent == null || !parent.IsFolder) return Error("NotFound", "No folder for " + url);
        string name = parts[^1];
        var problem = State.BadName(name) ?? (parent.Children.Any(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ? State.Exists(name) : null);
        if (problem != null) return problem;
        var f = new Item { Name = name, IsFolder = true, Project = Web, Parent = parent, Author = Me.Name };
        parent.Children.Add(f);
        S.Audit(Me, Web, f.Path, "Folder", "Update");
        return S.ItemXml(Site, Me, f, false);
    }

    [OperationContract]
    public string RenameFolder(string id, string newName)
    {
        var f = S.FindItemById(id);
        if (f == null || !f.IsFolder || f.Parent == null) return Error("NotFound", "No folder " + id);
        var problem = State.BadName(newName) ??
            (f.Parent.Children.Any(c => c != f && c.Name.Equals(newName, StringComparison.OrdinalIgnoreCase)) ? State.Exists(newName) : null);
        if (problem != null) return problem;
        f.Name = newName;
        f.Modified = DateTime.Now;
        S.Audit(Me, f.Project, f.Path, "Folder", "Rename");
        return S.ItemXml(Site, Me, f, false);
    }

    /// <summary>Moves the folder, with everything in it, to the recycle bin.</summary>
    [OperationContract]
    public string RecyleFolder(string url)
    {
        var f = Folder(url);
        if (f == null) return Error("NotFound", "No folder " + url);
        var problem = Locked(f);
        if (problem != null) return problem;
        S.Audit(Me, Web, f.Path, "Folder", "Recycle");
        S.RecycleBin.Add(new Recycled { Project = Web, Item = f, Path = f.Path, DeletedBy = Me });
        f.Parent.Children.Remove(f);
        return "";
    }

    [OperationContract]
    public string DeleteFolder(string url)
    {
        var f = Folder(url);
        if (f == null) return Error("NotFound", "No folder " + url);
        var problem = Locked(f);
        if (problem != null) return problem;
        S.Audit(Me, Web, f.Path, "Folder", "Delete");
        f.Parent.Children.Remove(f);
        S.Forget(f);
        return "";
    }

    /// <summary>Copies the folder at url into the folder or project at the absolute newUrl.</summary>
    [OperationContract]
    public string CopyFolder(string url, string newUrl, string overwrite)
    {
        var f = Folder(url);
        if (f == null) return Error("NotFound", "No folder " + url);
        var (p, rest) = S.SplitPath(State.PathOf(newUrl));
        var dest = S.FindItem(p, rest);
        if (dest == null || !dest.IsFolder) return Error("NotFound", "No folder " + newUrl);
        for (var d = dest; d != null; d = d.Parent)
            if (d == f) return Error("Storage", "A folder cannot be copied into itself.");
        var old = dest.Children.FirstOrDefault(c => c.Name.Equals(f.Name, StringComparison.OrdinalIgnoreCase));
        if (old != null)
        {
            if (old == f || overwrite != "True") return State.Exists(f.Name);
            dest.Children.Remove(old);
            S.Forget(old);
        }
        var copy = S.CopyItem(f, p, dest, Me);
        dest.Children.Add(copy);
        S.Audit(Me, Web, f.Path, "Folder", "Copy");
        return S.ItemXml(Site, Me, copy, false);
    }
}
