// Stand-in for the outside FileTransferClientLib upload library; only the members
// DormeMex.ClientLibrary uses.
namespace FileTransferClientLib
{
    /// <summary>
    /// How an upload is handled; sent to the handler as its name (type=...), which stores the file alike for each.
    /// With LetCheckOut the client checks the file in after the upload (StorageHelper.fu_Uploaded).
    /// </summary>
    public enum PSFileUploadType
    {
        None,
        LetCheckOut
    }
}
