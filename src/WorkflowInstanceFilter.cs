namespace DormeMex.ClientLibrary.ExtentionServices
{
    /// <summary>
    /// 工作流实例过滤条件, sent as the filter argument of PSExtention.GetWorkflowInstance.
    /// It holds no condition, so it asks for all of the user's instances.
    /// </summary>
    public class WorkflowInstanceFilter
    {
        /// <summary>
        /// An empty filter is sent as an empty string.
        /// </summary>
        public string Serialize()
        {
            return string.Empty;
        }
    }
}
