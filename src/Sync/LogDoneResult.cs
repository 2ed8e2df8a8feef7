namespace DormeMex.ClientLibrary.Sync
{
    /// <summary>
    /// 同步日志的执行结果。
    /// Saved by BinaryFormatter inside Synclog, so the name and namespace must stay.
    /// </summary>
    public enum LogDoneResult
    {
        Success,
        Fail
    }
}
