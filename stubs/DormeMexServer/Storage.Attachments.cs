// Stand-in server, PSStorage.asmx: the attachments of a file, one list per attachment type.
using System.ServiceModel;

namespace DormeMexServer;

public partial class PSStorage
{
    /// <summary>The attachments of one type of the file at url.</summary>
    [OperationContract]
    public string GetAttachments(string url, string attachmentType)
    {
        var error = AttachmentTarget(attachmentType, url, false, out var file);
        if (error != null) return error;
        return "<PSFileAttachments>" + string.Concat(file.Attachments.Where(a => a.Type == attachmentType).Select(a => S.AttachmentXml(Site, file, a))) + "</PSFileAttachments>";
    }

    /// <summary>Attaches content to a file; an attachment of that type and name already there gets the new content.</summary>
    [OperationContract]
    public string AddAtachmentToFile(string attachmentType, string url, string name, byte[] content, string description)
    {
        var error = AttachmentTarget(attachmentType, url, true, out var file);
        if (error != null) return error;
        if (string.IsNullOrWhiteSpace(name)) return Error("IllegalCharInFileName", "An attachment needs a name.");
        var a = file.Attachments.FirstOrDefault(x => x.Type == attachmentType && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (a == null)
        {
            a = new Attachment { Type = attachmentType, Name = name };
            file.Attachments.Add(a);
        }
        a.Author = Me.Name;
        a.Description = description ?? "";
        a.Version = S.Versioning(file).Version;
        a.Content = content ?? Array.Empty<byte>();
        return S.AttachmentXml(Site, file, a);
    }

    [OperationContract]
    public string UpdateAttachmentName(string attachmentType, string url, string uniqueId, string name)
    {
        var error = FindAttachment(attachmentType, url, uniqueId, out var file, out var a);
        if (error != null) return error;
        if (string.IsNullOrWhiteSpace(name)) return Error("IllegalCharInFileName", "An attachment needs a name.");
        if (file.Attachments.Any(x => x != a && x.Type == attachmentType && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            return Error("SameNameItemAlreadyExist", "The file already has an attachment named " + name + ".");
        a.Name = name;
        return S.AttachmentXml(Site, file, a);
    }

    [OperationContract]
    public string UpdateAttachmentDescription(string attachmentType, string url, string uniqueId, string description)
    {
        var error = FindAttachment(attachmentType, url, uniqueId, out var file, out var a);
        if (error != null) return error;
        a.Description = description ?? "";
        return S.AttachmentXml(Site, file, a);
    }

    [OperationContract]
    public string SaveAttachmentBinary(string attachmentType, string url, string uniqueId, byte[] content)
    {
        var error = FindAttachment(attachmentType, url, uniqueId, out var file, out var a);
        if (error != null) return error;
        a.Content = content ?? Array.Empty<byte>();
        a.Author = Me.Name;
        a.Version = S.Versioning(file).Version;
        return S.AttachmentXml(Site, file, a);
    }

    [OperationContract]
    public string DeleteAttachment(string attachmentType, string url, string uniqueId)
    {
        var error = FindAttachment(attachmentType, url, uniqueId, out var file, out var a);
        if (error != null) return error;
        file.Attachments.Remove(a);
        return "<Result>True</Result>";
    }

    /// <summary>Finds the file at url for an attachment call; an error reply, or null when the call may go on.</summary>
    string AttachmentTarget(string attachmentType, string url, bool edit, out Item file)
    {
        file = FindFile(url);
        if (!State.AttachmentTypes.Contains(attachmentType)) return Error("", "Unknown attachment type: " + attachmentType);
        if (file == null) return NoFile(url);
        if (edit && !S.MayEdit(Me, file)) return Error("AccountIsIncorrectOrNoPermission", "You may not change " + file.Name + ".");
        return null;
    }

    string FindAttachment(string attachmentType, string url, string uniqueId, out Item file, out Attachment a)
    {
        a = null;
        var error = AttachmentTarget(attachmentType, url, true, out file);
        if (error != null) return error;
        a = file.Attachments.FirstOrDefault(x => x.Type == attachmentType && x.UniqueId.Equals(uniqueId ?? "", StringComparison.OrdinalIgnoreCase));
        return a == null ? Error("NotFound", "The file has no such attachment.") : null;
    }
}
