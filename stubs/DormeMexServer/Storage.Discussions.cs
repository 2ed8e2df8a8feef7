// Stand-in server, PSStorage.asmx: the discussions of a file.
using System.ServiceModel;

namespace DormeMexServer;

public partial class PSStorage
{
    [OperationContract]
    public string GetFileDiscussions(string url)
    {
        var file = FindFile(url);
        if (file == null) return NoFile(url);
        return "<PSDiscussions>" + string.Concat(file.Discussions.Select(d => S.DiscussionXml(file, d))) + "</PSDiscussions>";
    }

    /// <summary>Starts a topic on the file with id fileId, or replies to parentUniqueId when it is given.</summary>
    [OperationContract]
    public string AddDiscuss(string title, string content, string version, string fileId, string parentUniqueId) =>
        NewDiscussion(title, content, version, fileId, parentUniqueId);

    [OperationContract]
    public string ReplyDiscussTopic(string title, string content, string version, string topicUniqueId, string fileId) =>
        string.IsNullOrEmpty(topicUniqueId) ? Error("NotFound", "A reply needs a topic.") : NewDiscussion(title, content, version, fileId, topicUniqueId);

    [OperationContract]
    public string UpdateDiscuss(string url, string uniqueId, string title, string content)
    {
        var error = FindDiscussion(url, uniqueId, out var file, out var d);
        if (error != null) return error;
        d.Title = title ?? "";
        d.Content = content ?? "";
        return S.DiscussionXml(file, d);
    }

    /// <summary>Deletes a discussion with the replies below it.</summary>
    [OperationContract]
    public string DeleteDiscussion(string url, string uniqueId)
    {
        var error = FindDiscussion(url, uniqueId, out var file, out var d);
        if (error != null) return error;
        foreach (var x in S.Thread(file, d).ToList()) file.Discussions.Remove(x);
        return "<Result>True</Result>";
    }

    string NewDiscussion(string title, string content, string version, string fileId, string parentId)
    {
        var file = S.FindItemById(fileId ?? "");
        if (file == null || file.IsFolder) return Error("NotFound", "There is no file with id " + fileId + ".");
        if (!S.MayEdit(Me, file)) return Error("AccountIsIncorrectOrNoPermission", "You may not discuss " + file.Name + ".");
        var parent = string.IsNullOrEmpty(parentId) ? null : file.Discussions.FirstOrDefault(x => x.UniqueId.Equals(parentId, StringComparison.OrdinalIgnoreCase));
        if (parent == null && !string.IsNullOrEmpty(parentId)) return Error("NotFound", "The file has no discussion " + parentId + ".");
        var d = new Discussion
        {
            Title = title ?? "", Content = content ?? "", Author = Me, ParentId = parent?.UniqueId ?? "",
            Version = string.IsNullOrEmpty(version) ? S.Versioning(file).Version : version
        };
        file.Discussions.Add(d);
        return S.DiscussionXml(file, d);
    }

    string FindDiscussion(string url, string uniqueId, out Item file, out Discussion d)
    {
        d = null;
        file = FindFile(url);
        if (file == null) return NoFile(url);
        if (!S.MayEdit(Me, file)) return Error("AccountIsIncorrectOrNoPermission", "You may not discuss " + file.Name + ".");
        d = file.Discussions.FirstOrDefault(x => x.UniqueId.Equals(uniqueId ?? "", StringComparison.OrdinalIgnoreCase));
        return d == null ? Error("NotFound", "The file has no such discussion.") : null;
    }
}
