// Stand-in server: names, copies and removal of projects and folders.
using System.Text.RegularExpressions;

namespace DormeMexServer;

public partial class State
{
    // The server's messages the client searches for (StringInformationRes values).
    public const string AlreadyExists = "既に存在します";
    public const string NotDeleteWebSitesContainingChild = "フォルダには、子要素が含まれているサイトを削除することはありません";

    public static string Exists(string name) => Error("ExistingData", name + ": " + AlreadyExists);

    /// <summary>The error reply for an empty project or folder name or one with characters a name may not hold, else null.</summary>
    public static string BadName(string name) =>
        string.IsNullOrWhiteSpace(name) || name.EndsWith('.') || Regex.IsMatch(name, @"[\\/:*?""<>|#%]")
            ? Error("IllegalCharInFileName", "The name is not allowed: " + name) : null;

    /// <summary>The path of an absolute url ("http://host/ProjectA\DocLib" gives "/ProjectA/DocLib").</summary>
    public static string PathOf(string url)
    {
        url = (url ?? "").Replace('\\', '/');
        return Uri.TryCreate(url, UriKind.Absolute, out var u) && u.Scheme.StartsWith("http") ? u.AbsolutePath : url;
    }

    public IEnumerable<Item> AllItems(Project p) => p.DocLibs.SelectMany(Descendants);

    /// <summary>A copy of a folder or file with everything in it, under parent in project p; extended properties go along.</summary>
    public Item CopyItem(Item from, Project p, Item parent, User u)
    {
        var copy = new Item { Name = from.Name, IsFolder = from.IsFolder, Project = p, Parent = parent, Author = u.Name };
        if (from.IsFolder)
            copy.Children = from.Children.Select(c => CopyItem(c, p, copy, u)).ToList();
        else
            SetContent(copy, from.Content, u.Name, "");
        CopyProperties(from.Id, copy.Id);
        return copy;
    }

    /// <summary>A copy of a project with its libraries and sub-projects under parent; the copier becomes a member.</summary>
    public Project CopyProject(Project from, Project parent, string name, User u, bool withTasks)
    {
        var copy = new Project { Name = name, Parent = parent, Author = u.Name, UserIds = from.UserIds.Union(new[] { u.Id }).ToList() };
        copy.DocLibs = from.DocLibs.Select(l => CopyItem(l, copy, null, u)).ToList();
        copy.Projects = from.Projects.Select(s => CopyProject(s, copy, s.Name, u, withTasks)).ToList();
        CopyProperties(from.Id, copy.Id);
        if (withTasks) CopyTasks(from, copy);
        return copy;
    }

    /// <summary>Drops the stored properties of a deleted item and everything in it.</summary>
    public void Forget(Item it)
    {
        foreach (var i in Descendants(it).Prepend(it)) StoredProperties.Remove(i.Id);
    }

    public void Forget(Project p)
    {
        StoredProperties.Remove(p.Id);
        p.DocLibs.ForEach(Forget);
        p.Projects.ForEach(Forget);
    }
}
