// Stand-in server: workflow diagrams over plain HTTP (PSWorkflowImage).
using Microsoft.AspNetCore.StaticFiles;

namespace DormeMexServer;

public static partial class Http
{
    /// <summary>A GET of &lt;site&gt;/PSWorkflow/&lt;template guid&gt;/&lt;file&gt; gives the bytes of one of the template's images.</summary>
    static async Task<bool> HandleWorkflowImage(HttpContext ctx, State state)
    {
        var parts = (ctx.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (!HttpMethods.IsGet(ctx.Request.Method) || parts.Length != 3 || !parts[0].Equals("PSWorkflow", StringComparison.OrdinalIgnoreCase)) return false;
        var t = state.WorkflowTemplates.FirstOrDefault(x => x.Guid.Equals(parts[1], StringComparison.OrdinalIgnoreCase));
        string name = Uri.UnescapeDataString(parts[2]);
        if (t == null || !t.Images.TryGetValue(name, out var bytes)) return false;
        await Send(ctx, bytes, new FileExtensionContentTypeProvider().TryGetContentType(name, out var type) ? type : "application/octet-stream");
        return true;
    }
}
