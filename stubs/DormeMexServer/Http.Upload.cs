// Stand-in server: <project>/_vti_bin/FileUpload.ashx, the chunked upload of FileTransferClientLib.FileUpload
// (wire format at the top of stubs/FileTransferClientLib/FileUpload.cs).
namespace DormeMexServer;

public partial class State
{
    /// <summary>Uploads under way, by project, user and path: the bytes received so far.</summary>
    public readonly Dictionary<string, MemoryStream> Uploads = new();
}

public static partial class Http
{
    /// <summary>
    /// POST ?path=..&amp;offset=..&amp;total=..&amp;type=.. with one chunk as the body. Chunks come in order from offset 0;
    /// the last one stores the file as UploadFile does and is answered with its &lt;PSFile/&gt; xml, the others
    /// with an empty body. A refusal is answered 403 with an &lt;Error/&gt; reply, a chunk out of order 409.
    /// </summary>
    static async Task<bool> HandleFileUpload(HttpContext ctx, State state)
    {
        if (!HttpMethods.IsPost(ctx.Request.Method) || !ctx.Request.Path.Equals("/_vti_bin/FileUpload.ashx", StringComparison.OrdinalIgnoreCase))
            return false;
        var p = (Project)ctx.Items["project"];
        var u = (User)ctx.Items["user"];
        string path = ctx.Request.Query["path"];
        if (string.IsNullOrEmpty(path) || !long.TryParse(ctx.Request.Query["offset"], out long offset) || !long.TryParse(ctx.Request.Query["total"], out long total))
        {
            ctx.Response.StatusCode = 400;
            return true;
        }
        string key = p.Id + "|" + u.Id + "|" + string.Join("/", state.ItemPath(p, path)).ToLowerInvariant();
        if (offset == 0)
        {
            string refusal = state.CheckUpload(p, path, total, u);
            if (refusal != null) return await Refuse(ctx, refusal);
            state.Uploads[key] = new MemoryStream();
        }
        if (!state.Uploads.TryGetValue(key, out var received) || received.Length != offset)
        {
            ctx.Response.StatusCode = 409;
            return true;
        }
        await ctx.Request.Body.CopyToAsync(received);
        if (received.Length < total) return true;
        state.Uploads.Remove(key);
        if (received.Length > total)
        {
            ctx.Response.StatusCode = 400;
            return true;
        }
        string late = state.CheckUpload(p, path, total, u);
        if (late != null) return await Refuse(ctx, late);
        bool isNew = state.FindItem(p, path) == null;
        var f = state.StoreFile(p, path, received.ToArray(), u);
        state.Audit(u, p, f.Path, "File", isNew ? "Upload" : "Update");
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        await ctx.Response.WriteAsync(state.ItemXml(ctx.Request.Scheme + "://" + ctx.Request.Host, u, f, false));
        return true;
    }

    static async Task<bool> Refuse(HttpContext ctx, string error)
    {
        ctx.Response.StatusCode = 403;
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        await ctx.Response.WriteAsync(error);
        return true;
    }
}
