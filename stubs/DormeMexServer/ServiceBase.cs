// Stand-in server: what every SOAP service of the stand-in needs to know about the request.
namespace DormeMexServer;

public abstract class ServiceBase
{
    protected readonly State S;
    readonly IHttpContextAccessor _http;

    protected ServiceBase(State state, IHttpContextAccessor http)
    {
        S = state;
        _http = http;
    }

    protected HttpContext Http => _http.HttpContext;

    /// <summary>The signed-in user (HTTP Basic).</summary>
    protected User Me => (User)Http.Items["user"];

    /// <summary>The site url, e.g. http://127.0.0.1:5080.</summary>
    protected string Site => Http.Request.Scheme + "://" + Http.Request.Host;

    /// <summary>The project (sub-web) whose url the call came to.</summary>
    protected Project Web => (Project)Http.Items["project"];

    protected string ProjectUrl(Project p) => S.ProjectUrl(Site, p);

    protected static string Error(string type, string message) => State.Error(type, message);

    protected static string X(string s) => State.X(s);
}
