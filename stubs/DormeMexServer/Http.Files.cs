// Stand-in server: file downloads over plain HTTP.
using System.Text;

namespace DormeMexServer;

public static partial class Http
{
    /// <summary>
    /// A GET of a file's url ("/ProjectA/DocLib/a.txt") gives its bytes; a GET of a version's url
    /// ("/ProjectA/_vti_history/512/DocLib/a.txt") gives that version's bytes.
    /// </summary>
    static async Task<bool> HandleFileDownload(HttpContext ctx, State state)
    {
        if (!HttpMethods.IsGet(ctx.Request.Method)) return false;
        string path = ctx.Request.Path.Value ?? "";
        int i = path.IndexOf("/_vti_history/", StringComparison.OrdinalIgnoreCase);
        Project p;
        Item f;
        byte[] content;
        if (i >= 0)
        {
            p = state.FindProject(path.Substring(0, i));
            var rest = path.Substring(i + "/_vti_history/".Length).Split('/', 2);
            f = p == null || rest.Length < 2 ? null : state.FindItem(p, string.Join("/", rest[1].Split('/').Select(Uri.UnescapeDataString)));
            var v = f == null || f.IsFolder ? null : state.VisibleVersions(f).FirstOrDefault(x => x.Id.ToString() == rest[0]);
            if (v == null) return false;
            content = v.Content;
        }
        else
        {
            string rel;
            (p, rel) = state.SplitPath(path);
            f = rel == "" ? null : state.FindItem(p, rel);
            if (f == null || f.IsFolder) return false;
            content = f.Content;
        }
        state.Audit((User)ctx.Items["user"], p, f.Path, "File", "View");
        await Send(ctx, content);
        return true;
    }

    /// <summary>
    /// The FrontPage RPC "get document" POST to &lt;project&gt;/_vti_bin/_vti_aut/author.dll (used for .dwt,
    /// .master and .cs files) with a form-encoded document_name: a UTF-8 HTML header that names the document,
    /// ending in "&lt;/html&gt;" and one newline, then the bytes.
    /// </summary>
    static async Task<bool> HandleAuthorDll(HttpContext ctx, State state)
    {
        if (!HttpMethods.IsPost(ctx.Request.Method) || !ctx.Request.Path.Equals("/_vti_bin/_vti_aut/author.dll", StringComparison.OrdinalIgnoreCase))
            return false;
        string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
        var p = (Project)ctx.Items["project"];
        string name = body.Split('&').Where(x => x.StartsWith("document_name=")).Select(x => System.Net.WebUtility.UrlDecode(x.Substring("document_name=".Length))).FirstOrDefault();
        var f = name == null ? null : state.FindItem(p, name);
        if (f == null || f.IsFolder)
        {
            ctx.Response.StatusCode = 404;
            return true;
        }
        state.Audit((User)ctx.Items["user"], p, f.Path, "File", "View");
        var header = Encoding.UTF8.GetBytes("<html><head><title>vermeer RPC packet</title></head>\n<body>\n<p>method=get document:6.0.2.5523\n<p>message=successfully retrieved document '" + name + "'\n</body>\n</html>\n");
        await Send(ctx, header.Concat(f.Content).ToArray());
        return true;
    }

    static async Task Send(HttpContext ctx, byte[] content, string type = "application/octet-stream")
    {
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength = content.Length;
        await ctx.Response.Body.WriteAsync(content);
    }
}
