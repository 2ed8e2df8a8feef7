namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流动作: the members shared by a template action and an action within a state.
    /// </summary>
    public interface IWorkflowAction
    {
        string Name { get; }

        string DisplayName { get; }

        PSWorkflowActionType Type { get; }

        PSWorkflowImage Image { get; }

        PSWorkflowStateConvertProxy StateConvert { get; }

        PSWorkflowMemberCollection AllowedMembers { get; set; }

        ActionUIConfig UIConfig { get; }
    }
}
