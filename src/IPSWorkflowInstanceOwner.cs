namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流实例的拥有者: an object whose workflow instances share its site and task.
    /// </summary>
    public interface IPSWorkflowInstanceOwner
    {
        PSSite Site { get; }

        PSTaskItem Task { get; }

        PSWorkflowInstanceCollection WorkflowInstances { get; }
    }
}
