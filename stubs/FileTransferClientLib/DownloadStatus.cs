// Stand-in for the outside FileTransferClientLib library; only the members
// DormeMex.ClientLibrary uses.
namespace FileTransferClientLib
{
    /// <summary>
    /// State of a download (the spelling Compeleted is the one callers use).
    /// </summary>
    public enum DownloadStatus
    {
        Error,
        Compeleted
    }
}
