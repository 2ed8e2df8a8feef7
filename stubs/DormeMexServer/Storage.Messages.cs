// Stand-in server, PSStorage.asmx: messages of the signed-in user.
using System.ServiceModel;
using System.Xml;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>
    /// Stores a message from the signed-in user to the To, CC and Bcc addresses (types 2, 3, 4;
    /// the sender's address, type 1, is taken from the sign-in). A stored message gets its new id
    /// back; a refused one (no recipient, an unknown address type, user or group, an attachment
    /// that is no file) gets Guid.Empty.
    /// </summary>
    [OperationContract]
    public Guid AddMessage(string messageXml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(messageXml);
        var e = doc.DocumentElement;
        var m = new Message
        {
            Title = e.GetAttribute("Title"), Content = e.SelectSingleNode("Content")?.InnerXml ?? "", From = Me,
            Method = int.TryParse(e.GetAttribute("Method"), out var method) ? method : 0
        };
        if (Guid.TryParse(e.GetAttribute("ID"), out var id) && id != Guid.Empty && !S.Messages.Any(x => x.Id == id)) m.Id = id;
        foreach (XmlElement a in e.SelectNodes("MessageAddress/Address"))
        {
            var address = new MessageAddress
            {
                Id = m.Addresses.Count + 1, Type = int.TryParse(a.GetAttribute("Type"), out var type) ? type : 0,
                MemberType = int.TryParse(a.GetAttribute("MemberType"), out var memberType) ? memberType : -1,
                MemberId = a.GetAttribute("MemberID"), Extend = a.SelectSingleNode("Extend")?.InnerXml ?? ""
            };
            if (address.Type == 1) continue;
            if (address.Type < 2 || address.Type > 4 || !S.Known(address)) return Guid.Empty;
            m.Addresses.Add(address);
            foreach (var u in S.Reached(address))
                if (!m.Roles.ContainsKey(u.Id) || m.Roles[u.Id] > address.Type) m.Roles[u.Id] = address.Type;
        }
        var files = e.SelectNodes(".//Attachment[@ID]").Cast<XmlElement>().ToList();
        if (m.Addresses.Count == 0 || files.Any(f => S.FindItemById(f.GetAttribute("ID")) == null)) return Guid.Empty;
        m.Attachments = string.Concat(files.Select(f => f.OuterXml));
        m.Roles[Me.Id] = 1;
        foreach (var u in m.Roles.Keys) m.States[u] = u == Me.Id ? 0 : 1;
        S.Messages.Add(m);
        return m.Id;
    }

    /// <summary>The messages the user sent or received and has not deleted, newest first.</summary>
    [OperationContract]
    public string GetMessage(string userId)
    {
        if (userId != Me.Id.ToString()) return Error("AccountIsIncorrectOrNoPermission", "You may read only your own messages.");
        // PSMessage.GetItems escapes every "&" of the reply before parsing it, so escaped ampersands go bare.
        return ("<PSMessages>" + string.Concat(S.Messages.Where(m => m.Roles.ContainsKey(Me.Id) && m.States[Me.Id] != -1)
            .OrderByDescending(m => m.Created).Select(m => S.MessageXml(m, Me))) + "</PSMessages>").Replace("&amp;", "&");
    }

    [OperationContract]
    public string GetMessageItem(Guid id, string userId)
    {
        var m = Mine(id, userId);
        return m == null ? Error("NotFound", "There is no message " + id + ".") : S.MessageXml(m, Me);
    }

    /// <summary>Sets the user's state of a message (0 read, -1 deleted); a message every party deleted is dropped.</summary>
    [OperationContract]
    public bool SetMessageState(Guid id, string userId, int userType, int state)
    {
        var m = Mine(id, userId);
        if (m == null) return false;
        m.States[Me.Id] = state;
        if (m.States.Values.All(v => v == -1)) S.Messages.Remove(m);
        return true;
    }

    Message Mine(Guid id, string userId) =>
        userId != Me.Id.ToString() ? null : S.Messages.FirstOrDefault(m => m.Id == id && m.Roles.ContainsKey(Me.Id) && m.States[Me.Id] != -1);
}
