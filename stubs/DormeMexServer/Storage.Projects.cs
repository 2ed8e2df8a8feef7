// Stand-in server, PSStorage.asmx: projects (sub-webs) of the project the call came to.
using System.ServiceModel;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>The error reply when a sub-project or library of parent other than except has the name, else null.</summary>
    static string NameTaken(Project parent, string name, Project except) =>
        parent.Projects.Any(p => p != except && p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ||
        parent.DocLibs.Any(l => l.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ? State.Exists(name) : null;

    static bool Within(Project p, Project ancestor)
    {
        for (; p != null; p = p.Parent)
            if (p == ancestor) return true;
        return false;
    }

    [OperationContract]
    public string CreateProject(string name)
    {
        var problem = State.BadName(name) ?? NameTaken(Web, name, null);
        if (problem != null) return problem;
        var p = new Project { Name = name, Parent = Web, Author = Me.Name, UserIds = new() { Me.Id } };
        S.DefaultLib(p);
        Web.Projects.Add(p);
        S.Audit(Me, p, p.Path, "Project", "Update");
        return S.ProjectXml(Site, Me, p, false);
    }

    [OperationContract]
    public string RenameProject(string newName)
    {
        if (Web.Parent == null) return Error("Storage", "The root project cannot be renamed.");
        var problem = State.BadName(newName) ?? NameTaken(Web.Parent, newName, Web);
        if (problem != null) return problem;
        Web.Name = newName;
        Web.Modified = DateTime.Now;
        S.Audit(Me, Web, Web.Path, "Project", "Rename");
        return S.ProjectXml(Site, Me, Web, false);
    }

    /// <summary>Deletes the project the call came to (url is ""); one that still has sub-projects is refused.</summary>
    [OperationContract]
    public string DeleteProject(string url)
    {
        if (Web.Parent == null) return Error("Storage", "The root project cannot be deleted.");
        if (Web.Projects.Count > 0) return Error("ExistingData", Web.Name + ": " + State.NotDeleteWebSitesContainingChild);
        S.Audit(Me, Web, Web.Path, "Project", "Delete");
        Web.Parent.Projects.Remove(Web);
        S.Forget(Web);
        return "";
    }

    [OperationContract]
    public string CopyProjectWithTask(string toUrl, string newName, string overwrite) => CopyProject(toUrl, newName, overwrite, true);

    [OperationContract]
    public string CopyProjectWithOutTask(string toUrl, string newName, string overwrite) => CopyProject(toUrl, newName, overwrite, false);

    /// <summary>Copies the project the call came to, as newName, under the project at toUrl.</summary>
    string CopyProject(string toUrl, string newName, string overwrite, bool withTasks)
    {
        var (dest, rest) = S.SplitPath(State.PathOf(toUrl));
        if (rest != "") return Error("NotFound", toUrl);
        if (Within(dest, Web)) return Error("Storage", "A project cannot be copied into itself.");
        var problem = State.BadName(newName);
        if (problem != null) return problem;
        var old = dest.Projects.FirstOrDefault(p => p.Name.Equals(newName, StringComparison.OrdinalIgnoreCase));
        problem = NameTaken(dest, newName, null);
        if (problem != null && (old == null || Within(Web, old) || overwrite != "True")) return problem;
        if (old != null)
        {
            dest.Projects.Remove(old);
            S.Forget(old);
        }
        var copy = S.CopyProject(Web, dest, newName, Me, withTasks);
        dest.Projects.Add(copy);
        S.Audit(Me, Web, Web.Path, "Project", "Copy");
        return S.ProjectXml(Site, Me, copy, false);
    }

    /// <summary>The files in the libraries of the project the call came to.</summary>
    [OperationContract]
    public string GetFileCount() => S.AllItems(Web).Count(i => !i.IsFolder).ToString();

    /// <summary>The folders in the libraries (the libraries themselves not counted).</summary>
    [OperationContract]
    public string GetFolderCount() => S.AllItems(Web).Count(i => i.IsFolder).ToString();

    [OperationContract]
    public string GetSubProjectCount() => Web.Projects.Count.ToString();

    /// <summary>The ProjectID (a Guid) of the project whose ID (web id) is given.</summary>
    [OperationContract]
    public string GetProjectID(string projectWebId) =>
        S.AllProjects().FirstOrDefault(p => p.Id.Equals(projectWebId, StringComparison.OrdinalIgnoreCase))?.ProjectID.ToString()
        ?? Error("NotFound", "No project " + projectWebId);
}
