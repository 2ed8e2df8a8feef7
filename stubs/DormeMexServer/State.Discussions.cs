// Stand-in server: the discussions of files (topics and their replies).

namespace DormeMexServer;

public class Discussion
{
    public string UniqueId = Guid.NewGuid().ToString();
    public string Title, Content, Version;
    public User Author;
    public DateTime Created = DateTime.Now;
    /// <summary>The unique id of the discussion replied to; "" for a topic.</summary>
    public string ParentId = "";
    public bool IsTopic => ParentId == "";
}

public partial class Item
{
    public List<Discussion> Discussions = new();
}

public partial class State
{
    /// <summary>A discussion as PSFileDiscussion reads it; Author is "id;#name" as in a lookup field.</summary>
    public string DiscussionXml(Item file, Discussion d) =>
        $"<PSDiscussion UniqueID=\"{d.UniqueId}\" Title=\"{X(d.Title)}\" Content=\"{X(d.Content)}\" Author=\"{d.Author.Id};#{X(d.Author.Name)}\" " +
        $"Created=\"{d.Created:s}\" Version=\"{X(d.Version)}\" PSGuid=\"{file.Id}\" PareDiscUniqueid=\"{d.ParentId}\" IsTopic=\"{d.IsTopic}\"/>";

    /// <summary>A discussion and all replies below it.</summary>
    public IEnumerable<Discussion> Thread(Item file, Discussion d) =>
        file.Discussions.Where(x => x.ParentId == d.UniqueId).SelectMany(x => Thread(file, x)).Prepend(d);
}
