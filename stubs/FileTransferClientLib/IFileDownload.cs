// Stand-in for the outside FileTransferClientLib library; only the members
// DormeMex.ClientLibrary uses.
namespace FileTransferClientLib
{
    /// <summary>
    /// A download whose state callers can mark.
    /// </summary>
    public interface IFileDownload
    {
        DownloadStatus Status { get; set; }
    }
}
