// Stand-in for the document-management server: the in-memory state, seeded from data.xml at start.
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml;

namespace DormeMexServer;

public partial class User
{
    public int Id;
    public string LoginName, Password, Name, Email, Sid, Notes = "", JobTitle = "", Department = "";
    public bool IsSiteAdmin;
    public DateTime Created = DateTime.Now, LastLogin = DateTime.Now;
    /// <summary>The login name without its domain: "DORMEMEX\admin" gives "admin".</summary>
    public string ShortName => LoginName.Substring(LoginName.LastIndexOf('\\') + 1);
}

public partial class Group
{
    public int Id, OwnerId;
    public string Name, Description = "", Type = "SPGroup";
    public Project Project;
    public List<int> UserIds = new();
}

public partial class Project
{
    public string Id = Guid.NewGuid().ToString();
    public Guid ProjectID = Guid.NewGuid();
    public string Name, Author = "";
    public DateTime Modified = DateTime.Now;
    public Project Parent;
    public List<Project> Projects = new();
    /// <summary>The document libraries: folders at the top of the project, named DocLib...</summary>
    public List<Item> DocLibs = new();
    public List<int> UserIds = new(), GroupIds = new();

    /// <summary>The names from the root's child down to this project, e.g. "ProjectA/Sub"; "" for the root.</summary>
    public string Path => Parent == null ? "" : (Parent.Parent == null ? Name : Parent.Path + "/" + Name);
}

/// <summary>A folder or a file in a document library. A library itself is a folder with no parent.</summary>
public partial class Item
{
    public string Id = Guid.NewGuid().ToString();
    public string Name, Author = "";
    public bool IsFolder;
    public Project Project;
    public Item Parent;
    public List<Item> Children = new();
    public DateTime Modified = DateTime.Now;
    public byte[] Content = Array.Empty<byte>();

    /// <summary>The path in the project, starting with the library: "DocLib/Docs/a.txt".</summary>
    public string Path => Parent == null ? Name : Parent.Path + "/" + Name;
}

/// <summary>Something recycled: a folder or file with its place, or one version of a file.</summary>
public class Recycled
{
    public string Id = Guid.NewGuid().ToString();
    public Project Project;
    public Item Item;
    /// <summary>The path the item had ("DocLib/Docs/a.txt").</summary>
    public string Path;
    /// <summary>The version label when a single version was recycled, else null.</summary>
    public string Version;
    public User DeletedBy;
    public DateTime Deleted = DateTime.Now;
}

public partial class State
{
    public readonly SemaphoreSlim Lock = new(1, 1);
    public string SiteId = Guid.NewGuid().ToString();
    public List<User> Users = new();
    public List<Group> Groups = new();
    public Project Root;
    public Dictionary<string, string> Configs = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, List<(string Name, string Content)>> ConfigAttachments = new(StringComparer.OrdinalIgnoreCase);
    public long AllowMaxFileSize;
    public List<string> BlockFileTypes = new();
    public List<string> PropertyTemplates = new();
    public XmlElement Data;
    public List<Recycled> RecycleBin = new();

    public static State Load(string path)
    {
        var doc = new XmlDocument();
        doc.Load(path);
        var s = new State { Data = doc.DocumentElement };
        foreach (XmlElement e in doc.SelectNodes("/Site/Users/User"))
            s.Users.Add(new User
            {
                Id = int.Parse(e.GetAttribute("ID")), LoginName = e.GetAttribute("LoginName"), Password = e.GetAttribute("Password"),
                Name = e.GetAttribute("Name"), Email = e.GetAttribute("Email"), Sid = "S-1-5-21-" + e.GetAttribute("ID"),
                JobTitle = e.GetAttribute("JobTitle"), Department = e.GetAttribute("Department"), IsSiteAdmin = e.GetAttribute("IsSiteAdmin") == "True"
            });
        foreach (XmlElement e in doc.SelectNodes("/Site/Configs/Config"))
        {
            s.Configs[e.GetAttribute("Title")] = e.GetAttribute("Value");
            var list = new List<(string, string)>();
            foreach (XmlElement a in e.SelectNodes("Attachment")) list.Add((a.GetAttribute("Name"), a.InnerText));
            s.ConfigAttachments[e.GetAttribute("Title")] = list;
        }
        s.AllowMaxFileSize = long.Parse(doc.SelectSingleNode("/Site/AllowMaxFileSize").InnerText);
        foreach (XmlNode t in doc.SelectNodes("/Site/BlockFileTypes/Type")) s.BlockFileTypes.Add(t.InnerText);
        foreach (XmlNode t in doc.SelectNodes("/Site/PropertyTemplates/TempLate")) s.PropertyTemplates.Add(t.OuterXml);
        s.Root = s.LoadProject((XmlElement)doc.SelectSingleNode("/Site/Project"), null);
        foreach (XmlElement e in doc.SelectNodes("/Site/Groups/Group"))
        {
            var g = new Group
            {
                Id = int.Parse(e.GetAttribute("ID")), Name = e.GetAttribute("Name"), Description = e.GetAttribute("Description"),
                OwnerId = int.Parse(e.GetAttribute("OwnerID")), Type = e.GetAttribute("Type"),
                UserIds = Ids(e.GetAttribute("Users")), Project = s.FindProject(e.GetAttribute("Project")) ?? s.Root
            };
            s.Groups.Add(g);
            g.Project.GroupIds.Add(g.Id);
        }
        return s;
    }

    public static List<int> Ids(string list) =>
        list.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

    Project LoadProject(XmlElement e, Project parent)
    {
        var p = new Project { Name = e.GetAttribute("Name"), Parent = parent, Author = e.GetAttribute("Author"), UserIds = Ids(e.GetAttribute("Users")) };
        foreach (XmlElement lib in e.SelectNodes("DocLib"))
            p.DocLibs.Add(LoadItem(lib, p, null));
        foreach (XmlElement sub in e.SelectNodes("Project"))
            p.Projects.Add(LoadProject(sub, p));
        return p;
    }

    Item LoadItem(XmlElement e, Project p, Item parent)
    {
        var it = new Item { Name = e.GetAttribute("Name"), Project = p, Parent = parent, IsFolder = e.Name != "File", Author = e.GetAttribute("Author") };
        if (it.IsFolder)
            foreach (XmlElement c in e.SelectNodes("Folder|File")) it.Children.Add(LoadItem(c, p, it));
        else
            SetContent(it, Encoding.UTF8.GetBytes(e.InnerText), it.Author, "");
        return it;
    }

    /// <summary>Stores new content of a file (the files part keeps versions on top of this).</summary>
    public void SetContent(Item file, byte[] content, string author, string comment)
    {
        file.Content = content;
        file.Author = author;
        file.Modified = DateTime.Now;
        ContentChanged(file, comment);
    }

    partial void ContentChanged(Item file, string comment);

    // ---- users ----

    /// <summary>Checks an HTTP Basic "Authorization" header; the user name may carry a domain.</summary>
    public User Authenticate(string header)
    {
        if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
        string pair;
        try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())); } catch (FormatException) { return null; }
        int i = pair.IndexOf(':');
        if (i < 0) return null;
        string name = pair.Substring(0, i), password = pair.Substring(i + 1);
        var user = FindUser(name);
        return user != null && user.Password == password ? user : null;
    }

    /// <summary>A user by login name, with or without its domain.</summary>
    public User FindUser(string name)
    {
        string shortName = name.Substring(name.LastIndexOf('\\') + 1);
        return Users.FirstOrDefault(u => u.LoginName.Equals(name, StringComparison.OrdinalIgnoreCase))
            ?? Users.FirstOrDefault(u => u.ShortName.Equals(shortName, StringComparison.OrdinalIgnoreCase));
    }

    public User UserById(int id) => Users.FirstOrDefault(u => u.Id == id);

    public IEnumerable<Group> GroupsOf(User u) => Groups.Where(g => g.UserIds.Contains(u.Id));

    public string UserXml(User u) =>
        $"<PSUser ID=\"{u.Id}\" Name=\"{X(u.Name)}\" Email=\"{X(u.Email)}\" Sid=\"{X(u.Sid)}\" LoginName=\"{X(u.LoginName)}\" Notes=\"{X(u.Notes)}\" " +
        $"IsSiteAdmin=\"{u.IsSiteAdmin}\" LastLoginDate=\"{u.LastLogin:s}\" CreateDate=\"{u.Created:s}\" JobTitle=\"{X(u.JobTitle)}\" Department=\"{X(u.Department)}\" " +
        $"Groups=\"{string.Join(" ", GroupsOf(u).Select(g => g.Id))}\" OwnedGroups=\"{string.Join(" ", Groups.Where(g => g.OwnerId == u.Id).Select(g => g.Id))}\" ISSiteOwner=\"{(u.IsSiteAdmin ? "true" : "false")}\" />";

    // ---- projects and items ----

    public IEnumerable<Project> AllProjects(Project p = null)
    {
        p ??= Root;
        yield return p;
        foreach (var sub in p.Projects)
            foreach (var x in AllProjects(sub)) yield return x;
    }

    /// <summary>A project by its path below the root ("ProjectA/Sub"), null when there is none.</summary>
    public Project FindProject(string path)
    {
        var p = Root;
        foreach (var name in (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            p = p.Projects.FirstOrDefault(x => x.Name.Equals(Uri.UnescapeDataString(name), StringComparison.OrdinalIgnoreCase));
            if (p == null) return null;
        }
        return p;
    }

    /// <summary>
    /// Splits an absolute path ("/ProjectA/DocLib/a.txt") into the deepest project it names and
    /// the rest, which is a path in that project.
    /// </summary>
    public (Project Project, string Path) SplitPath(string path)
    {
        var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToList();
        var p = Root;
        int i = 0;
        for (; i < parts.Count; i++)
        {
            var sub = p.Projects.FirstOrDefault(x => x.Name.Equals(parts[i], StringComparison.OrdinalIgnoreCase));
            if (sub == null) break;
            p = sub;
        }
        return (p, string.Join("/", parts.Skip(i)));
    }

    public Item DefaultLib(Project p)
    {
        string name = Configs.GetValueOrDefault("DefaultDocLib", "DocLib");
        var lib = p.DocLibs.FirstOrDefault(l => l.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (lib == null)
        {
            lib = new Item { Name = name, IsFolder = true, Project = p };
            p.DocLibs.Add(lib);
        }
        return lib;
    }

    /// <summary>
    /// Normalizes a path in a project: "\" becomes "/", and a path that does not start with a
    /// library name is taken as a path in the default library ("a.txt" gives "DocLib/a.txt").
    /// </summary>
    public string[] ItemPath(Project p, string path)
    {
        var parts = (path ?? "").Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        if (parts.Count == 0 || !p.DocLibs.Any(l => l.Name.Equals(parts[0], StringComparison.OrdinalIgnoreCase)))
            parts.Insert(0, DefaultLib(p).Name);
        return parts.ToArray();
    }

    /// <summary>The folder or file at a path in a project, null when there is none.</summary>
    public Item FindItem(Project p, string path)
    {
        var parts = ItemPath(p, path);
        var it = p.DocLibs.FirstOrDefault(l => l.Name.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
        for (int i = 1; it != null && i < parts.Length; i++)
            it = it.Children.FirstOrDefault(c => c.Name.Equals(parts[i], StringComparison.OrdinalIgnoreCase));
        return it;
    }

    public IEnumerable<Item> Descendants(Item it)
    {
        foreach (var c in it.Children)
        {
            yield return c;
            foreach (var d in Descendants(c)) yield return d;
        }
    }

    public Item FindItemById(string id) =>
        AllProjects().SelectMany(p => p.DocLibs).SelectMany(l => Descendants(l).Prepend(l)).FirstOrDefault(i => i.Id.Equals(id, StringComparison.OrdinalIgnoreCase));

    // ---- node xml (read by PSObject.Init, PSProject, PSFolder and PSFile on the client) ----

    public string ProjectUrl(string site, Project p) => p.Parent == null ? site : site + "/" + p.Path;

    public string ProjectXml(string site, User u, Project p, bool children)
    {
        var sb = new StringBuilder();
        sb.Append($"<PSProject ID=\"{p.Id}\" ProjectID=\"{p.ProjectID}\" Name=\"{X(p.Name)}\" Url=\"{X(ProjectUrl(site, p))}\" ProjectUrl=\"{X(ProjectUrl(site, p))}\" RelatedUrl=\"\" " +
                  $"Author=\"{X(p.Author)}\" Modified=\"{p.Modified:o}\" CurrentUserPermission=\"{Permission(u, p, null)}\">");
        sb.Append(PermissionXml(p, null));
        if (children)
        {
            foreach (var sub in p.Projects) sb.Append(ProjectXml(site, u, sub, false));
            foreach (var c in DefaultLib(p).Children) sb.Append(ItemXml(site, u, c, false));
        }
        sb.Append("</PSProject>");
        return sb.ToString();
    }

    public string ItemXml(string site, User u, Item it, bool children)
    {
        var sb = new StringBuilder();
        string projectUrl = ProjectUrl(site, it.Project);
        sb.Append($"<{(it.IsFolder ? "PSFolder" : "PSFile")} ID=\"{it.Id}\" Name=\"{X(it.Name)}\" Url=\"{X(projectUrl + "/" + it.Path)}\" ProjectUrl=\"{X(projectUrl)}\" " +
                  $"RelatedUrl=\"{X(it.Path)}\" Author=\"{X(it.Author)}\" Modified=\"{it.Modified:o}\" CurrentUserPermission=\"{Permission(u, it.Project, it)}\"");
        if (!it.IsFolder) sb.Append(FileAttributes(it));
        sb.Append('>');
        sb.Append(PermissionXml(it.Project, it));
        if (children)
            foreach (var c in it.Children) sb.Append(ItemXml(site, u, c, false));
        sb.Append(it.IsFolder ? "</PSFolder>" : "</PSFile>");
        return sb.ToString();
    }

    /// <summary>The attributes PSFile.Init reads; the files part of the stand-in keeps the versions.</summary>
    public string FileAttributes(Item f)
    {
        var v = Versioning(f);
        return $" Version=\"{v.Version}\" MajorVersion=\"{v.Major}\" MinorVersion=\"{v.Minor}\" Status=\"{v.Status}\" Length=\"{f.Content.Length}\" " +
               $"CheckedOutBy=\"{X(v.CheckedOutBy)}\" CheckedOutByUserID=\"{v.CheckedOutByUserId}\" CheckInComment=\"{X(v.Comment)}\"";
    }

    // ---- audit ----

    /// <summary>
    /// Records an audited event on a project, folder or file. itemType is "Project", "Folder" or
    /// "File"; eventName one of View, Upload, Update, CheckOut, CheckIn, Publish, Rename, Copy,
    /// Move, Recycle, Delete, SecurityChange. The audit part keeps the log.
    /// </summary>
    public void Audit(User user, Project project, string location, string itemType, string eventName) =>
        Audited(user, project, location, itemType, eventName);

    partial void Audited(User user, Project project, string location, string itemType, string eventName);

    // ---- helpers ----

    public static string X(string s) => SecurityElement.Escape(s ?? "");

    /// <summary>An error reply as WebServiceHelper.HandleResult reads it; type is a PSExceptionType name or "".</summary>
    public static string Error(string type, string message) => $"<Error ID=\"1\" Message=\"{X(message)}\" Type=\"{type}\"/>";
}
