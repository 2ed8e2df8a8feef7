/*
 * Two kinds, and Basic, being 0, is the default value.
 */
namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 同步算法类型
    /// </summary>
    public enum PSSyncAlgorithmType
    {
        Basic,
        Advanced
    }
}
