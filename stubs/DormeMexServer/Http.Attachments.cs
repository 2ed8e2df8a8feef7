// Stand-in server: a GET of an attachment's url, "<project>/_vti_bin/Attachments/<unique id>/<name>",
// answers its bytes chunked, with no Content-Length, so PSFileAttachment.OpenBinary reads them to their end.
namespace DormeMexServer;

public static partial class Http
{
    static async Task<bool> HandleAttachment(HttpContext ctx, State state)
    {
        const string prefix = "/_vti_bin/Attachments/";
        var path = ctx.Request.Path.Value ?? "";
        if (!HttpMethods.IsGet(ctx.Request.Method) || !path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return false;
        var id = path.Substring(prefix.Length).Split('/')[0];
        var (file, a) = state.FindAttachment(id);
        if (a == null || file.Project != (Project)ctx.Items["project"])
        {
            ctx.Response.StatusCode = 404;
            return true;
        }
        ctx.Response.ContentType = "application/octet-stream";
        await ctx.Response.Body.WriteAsync(a.Content);
        return true;
    }
}
