// Stand-in server: messages between users, sent to users, groups or plain e-mail names.
using System.Text;

namespace DormeMexServer;

/// <summary>A recipient: Type 2 To, 3 CC, 4 Bcc; MemberType 0 e-mail name, 1 user, 2 group.</summary>
public class MessageAddress
{
    public int Id, Type, MemberType;
    public string MemberId, Extend = "";
}

public class Message
{
    public Guid Id = Guid.NewGuid();
    /// <summary>Content is the InnerXml of the Content element; Attachments the Attachment elements.</summary>
    public string Title, Content, Attachments;
    public DateTime Created = DateTime.Now;
    public int Method;
    public User From;
    public List<MessageAddress> Addresses = new();
    /// <summary>Per user id: how the user takes part (1 sender, else the address type that reached them).</summary>
    public Dictionary<int, int> Roles = new();
    /// <summary>Per user id: 1 new, 0 read, -1 deleted.</summary>
    public Dictionary<int, int> States = new();
}

public partial class State
{
    public List<Message> Messages = new();

    /// <summary>The users an address reaches: the user, or the group's members; none for an e-mail name.</summary>
    public IEnumerable<User> Reached(MessageAddress a) =>
        a.MemberType == 1 ? Users.Where(u => u.Id.ToString() == a.MemberId)
        : a.MemberType == 2 ? Groups.Where(g => g.Id.ToString() == a.MemberId).SelectMany(g => g.UserIds).Select(UserById).Where(u => u != null)
        : Enumerable.Empty<User>();

    /// <summary>Whether an address names an existing user or group, or is a non-empty e-mail name.</summary>
    public bool Known(MessageAddress a) =>
        a.MemberType == 0 ? a.MemberId != "" : a.MemberType == 1 ? Users.Any(u => u.Id.ToString() == a.MemberId)
        : a.MemberType == 2 && Groups.Any(g => g.Id.ToString() == a.MemberId);

    string MemberName(MessageAddress a) =>
        (a.MemberType == 1 ? Users.FirstOrDefault(u => u.Id.ToString() == a.MemberId)?.Name
        : a.MemberType == 2 ? Groups.FirstOrDefault(g => g.Id.ToString() == a.MemberId)?.Name : null) ?? a.MemberId;

    /// <summary>A message as PSMessageItem.DeSerialize reads it, seen by user u (Bcc shows to the sender only).</summary>
    public string MessageXml(Message m, User u)
    {
        int role = m.Roles[u.Id];
        var sb = new StringBuilder();
        sb.Append($"<PSMessage ID=\"{m.Id}\" Title=\"{X(m.Title)}\" CreateTime=\"{m.Created:s}\" Method=\"{m.Method}\" Type=\"{role}\" State=\"{m.States[u.Id]}\">");
        sb.Append($"<Content>{m.Content}</Content><MessageAddress>");
        sb.Append($"<Address ID=\"0\" Type=\"1\" MemberID=\"{m.From.Id}\" MemberType=\"1\" MemberName=\"{X(m.From.Name)}\"/>");
        foreach (var a in m.Addresses.Where(a => role == 1 || a.Type != 4))
            sb.Append($"<Address ID=\"{a.Id}\" Type=\"{a.Type}\" MemberID=\"{X(a.MemberId)}\" MemberType=\"{a.MemberType}\" MemberName=\"{X(MemberName(a))}\">" +
                      (a.Extend == "" ? "" : "<Extend>" + a.Extend + "</Extend>") + "</Address>");
        sb.Append("</MessageAddress>");
        if (m.Attachments != "") sb.Append("<MessageAddress>" + m.Attachments + "</MessageAddress>");
        sb.Append("</PSMessage>");
        return sb.ToString();
    }
}
