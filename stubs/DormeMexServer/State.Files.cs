// Stand-in server: versions and check-outs of files.
namespace DormeMexServer;

public partial class State
{
    public (string Version, int Major, int Minor, string Status, string CheckedOutBy, string CheckedOutByUserId, string Comment) Versioning(Item f) =>
        ("1.0", 1, 0, "InService", "", "", "");
}
