/*
 * Two choices, and the default value, 0, is LocalBenchmark.
 */
namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 同步基准：解决冲突时以哪一端为准
    /// </summary>
    public enum SyncBenchmark
    {
        LocalBenchmark,
        ServerBenchmark
    }
}
