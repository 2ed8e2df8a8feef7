// Stand-in for the outside FileTransferClientLib upload library; only the members
// DormeMex.ClientLibrary uses.
namespace FileTransferClientLib
{
    /// <summary>
    /// Compression of uploaded chunks.
    /// </summary>
    public enum FileCompressMode
    {
        None
    }
}
