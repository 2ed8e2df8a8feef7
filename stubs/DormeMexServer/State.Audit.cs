// Stand-in server: the audit settings (the <AuditEvents> section of data.xml) and the log of audited events.
namespace DormeMexServer;

public class AuditEntry
{
    public DateTime Occurred = DateTime.Now;
    public User User;
    public Project Project;
    public string Location, ItemType, Event, ItemId;
}

public partial class State
{
    public static readonly string[] AuditEventTypes = { "View", "Upload", "Update", "CheckOut", "CheckIn", "Publish", "Rename", "Copy", "Move", "Recycle", "Delete", "SecurityChange" };
    public static readonly string[] AuditItemTypes = { "Project", "Folder", "File" };
    List<string> _auditEvents;
    public List<AuditEntry> AuditLog = new();

    /// <summary>The audited events; the first use reads them from &lt;AuditEvents Events="A|B"/&gt; of data.xml.</summary>
    public List<string> AuditEvents
    {
        get => _auditEvents ??= (Data.SelectSingleNode("AuditEvents/@Events")?.Value ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
        set => _auditEvents = value;
    }

    partial void Audited(User user, Project project, string location, string itemType, string eventName)
    {
        if (!AuditEvents.Contains(eventName)) return;
        string id = itemType == "Project" ? project.Id : FindItem(project, location)?.Id ?? "";
        AuditLog.Add(new AuditEntry { User = user, Project = project, Location = location ?? "", ItemType = itemType, Event = eventName, ItemId = id });
    }
}
