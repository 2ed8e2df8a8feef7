// Stand-in for the document-management server that DormeMex.ClientLibrary talks to. The real
// server cannot be had; this one answers the SOAP web services under <web>/_vti_bin/ and the
// plain HTTP endpoints the client uses, keeping its state in memory (seeded from data.xml).
// Start: dotnet run --project stubs/DormeMexServer -- --urls http://127.0.0.1:5080
using System.ServiceModel;
using DormeMexServer;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSoapCore();
builder.Services.AddHttpContextAccessor();
var state = State.Load(Path.Combine(AppContext.BaseDirectory, "data.xml"));
builder.Services.AddSingleton(state);
builder.Services.AddSingleton<PSStorage>();
builder.Services.AddSingleton<PSPermission>();
builder.Services.AddSingleton<PSExtention>();
var app = builder.Build();

app.Use(async (ctx, next) =>
{
    // Every request signs in with HTTP Basic.
    var user = state.Authenticate(ctx.Request.Headers.Authorization);
    if (user == null)
    {
        ctx.Response.StatusCode = 401;
        ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"DormeMex\"";
        return;
    }
    ctx.Items["user"] = user;
    // "<web path>/_vti_bin/X" is answered as "/_vti_bin/X" for the project at <web path>.
    var path = ctx.Request.Path.Value ?? "";
    int i = path.IndexOf("/_vti_bin/", StringComparison.OrdinalIgnoreCase);
    if (i >= 0)
    {
        var project = state.FindProject(path.Substring(0, i));
        if (project == null)
        {
            ctx.Response.StatusCode = 404;
            return;
        }
        ctx.Items["project"] = project;
        ctx.Request.Path = path.Substring(i);
    }
    await state.Lock.WaitAsync();
    try { await next(); }
    finally { state.Lock.Release(); }
});
((IApplicationBuilder)app).UseSoapEndpoint<PSStorage>("/_vti_bin/PSStorage.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
((IApplicationBuilder)app).UseSoapEndpoint<PSPermission>("/_vti_bin/PSPermission.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
((IApplicationBuilder)app).UseSoapEndpoint<PSExtention>("/_vti_bin/PSExtention.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
Http.Map(app, state);
app.Run();

namespace DormeMexServer
{
    [ServiceContract(Namespace = "http://dormemex.com/")]
    public partial class PSStorage : ServiceBase
    {
        public PSStorage(State state, IHttpContextAccessor http) : base(state, http) { }
    }

    [ServiceContract(Namespace = "http://dormemex.com/")]
    public partial class PSPermission : ServiceBase
    {
        public PSPermission(State state, IHttpContextAccessor http) : base(state, http) { }
    }

    [ServiceContract(Namespace = "http://dormemex.com/")]
    public partial class PSExtention : ServiceBase
    {
        public PSExtention(State state, IHttpContextAccessor http) : base(state, http) { }
    }

    /// <summary>The plain HTTP endpoints (file downloads, uploads, images); each part adds its own.</summary>
    public static partial class Http
    {
        public static void Map(WebApplication app, State state)
        {
            // Each part of the stand-in adds a static "Handle..." method (HttpContext, State) -> Task<bool>,
            // true when it answered the request.
            var handlers = typeof(Http).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .Where(m => m.Name.StartsWith("Handle")).ToList();
            app.Run(async ctx =>
            {
                foreach (var h in handlers)
                    if (await (Task<bool>)h.Invoke(null, new object[] { ctx, state })) return;
                ctx.Response.StatusCode = 404;
            });
        }
    }
}
