/*
 * Error is 0, so an unassigned PathType field reads as Error.
 */
namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 路径类型：本地文件/文件夹路径或服务器文件/文件夹地址
    /// </summary>
    public enum PathType
    {
        Error,
        LocalFilePath,
        LocalFolderPath,
        ServerFileUrl,
        ServerFolderUrl
    }
}
