// Stand-in server, PSPermission.asmx: audit settings and the audit log.
using System.ServiceModel;
using System.Text;

namespace DormeMexServer;

public partial class PSPermission
{
    [OperationContract]
    public string GetAuditState() => $"<AuditState EventCollection=\"{X(string.Join("|", S.AuditEvents))}\"/>";

    /// <summary>Sets the audited events (site admin only); empty entries are left out.</summary>
    [OperationContract]
    public string UpdateAuditConfig(string[] events)
    {
        if (!Me.IsSiteAdmin) return Error("AccountIsIncorrectOrNoPermission", "Only a site admin may change the audit settings.");
        var list = (events ?? Array.Empty<string>()).Where(e => !string.IsNullOrEmpty(e)).Distinct().ToList();
        var unknown = list.FirstOrDefault(e => !State.AuditEventTypes.Contains(e));
        if (unknown != null) return Error("", "Unknown audit event: " + unknown);
        S.AuditEvents = list;
        return "";
    }

    [OperationContract]
    public string[] GetAuditEventType() => State.AuditEventTypes;

    [OperationContract]
    public string[] GetAuditItemType() => State.AuditItemTypes;

    /// <summary>
    /// The logged entries of the project the call came to and its sub-projects that occurred from start
    /// to end, of the events asked (none: all) and the user asked (login name, short or display name;
    /// "": all), sorted by sort ("Occurred", "Event", "UserName", "ItemType" or "DocLocation", then
    /// optionally " DESC"; "" is by time) and paged: page index (from 0) of step entries. count is the
    /// number of all matching entries.
    /// </summary>
    [OperationContract]
    public string GetLogs(DateTime start, DateTime end, string[] events, string user, int step, int index, string sort, out int count)
    {
        var projects = S.AllProjects(Web).ToHashSet();
        DateTime from = start.Kind == DateTimeKind.Utc ? start.ToLocalTime() : start, to = end.Kind == DateTimeKind.Utc ? end.ToLocalTime() : end;
        var entries = S.AuditLog.Where(a => projects.Contains(a.Project) && a.Occurred >= from && a.Occurred <= to
            && (events == null || events.Length == 0 || events.Contains(a.Event))
            && (string.IsNullOrEmpty(user) || new[] { a.User.LoginName, a.User.ShortName, a.User.Name }.Contains(user, StringComparer.OrdinalIgnoreCase))).ToList();
        count = entries.Count;
        var parts = (sort ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Func<AuditEntry, object> key = (parts.FirstOrDefault() ?? "") switch
        {
            "Event" => a => a.Event, "UserName" => a => a.User.LoginName, "ItemType" => a => a.ItemType, "DocLocation" => a => a.Location, _ => a => a.Occurred
        };
        var sorted = parts.Skip(1).Any(p => p.Equals("DESC", StringComparison.OrdinalIgnoreCase)) ? entries.OrderByDescending(key) : entries.OrderBy(key);
        var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><PSAuditEntries>");
        foreach (var a in sorted.Skip(Math.Max(index, 0) * Math.Max(step, 1)).Take(Math.Max(step, 1)))
            sb.Append($"<PSAuditEntry DocLocation=\"{X(a.Location)}\" Event=\"{a.Event}\" ItemID=\"{a.ItemId}\" ItemType=\"{a.ItemType}\" " +
                      $"Occurred=\"{a.Occurred:s}\" ProjectID=\"{a.Project.ProjectID}\" UserName=\"{X(a.User.LoginName)}\"/>");
        return sb.Append("</PSAuditEntries>").ToString();
    }
}
