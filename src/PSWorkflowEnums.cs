using System;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 动作类型 (actions/action "type", case-sensitive): what a step taken with the action does to
    /// the instance's instancestate.
    /// </summary>
    public enum PSWorkflowActionType
    {
        /// <summary>No change: the instance goes on.</summary>
        None,
        /// <summary>The instance is completed (instancestate 1).</summary>
        Complete,
        /// <summary>The instance is rejected (instancestate -1).</summary>
        Reject,
        /// <summary>The instance is suspended (instancestate 2).</summary>
        Suspend
    }

    /// <summary>
    /// 状态类型 (states/state "type", any case).
    /// </summary>
    public enum PSWorkflowStateType
    {
        none,
        /// <summary>The state a new instance starts in.</summary>
        start,
        /// <summary>A final state.</summary>
        end
    }

    /// <summary>
    /// 可执行动作的角色 (states/state/action "role", values joined by '|').
    /// </summary>
    [Flags]
    public enum PSWorkflowStateActionRole
    {
        none = 0,
        /// <summary>The instance owner.</summary>
        owner = 1,
        /// <summary>The sender of the latest step.</summary>
        from = 2,
        /// <summary>The recipients of the latest step.</summary>
        to = 4
    }

    /// <summary>
    /// How an action's "state" attribute picks the target state.
    /// </summary>
    public enum PSWorkflowStateConvertType
    {
        /// <summary>Empty: stay in the current state.</summary>
        NULL,
        /// <summary>A state name: go to that state.</summary>
        Current,
        /// <summary>"-1": go back to the state the current one was entered from.</summary>
        FromState
    }

    /// <summary>
    /// 工作流实例状态; the values are the server's instancestate numbers.
    /// </summary>
    public enum PSWorkflowInstanceState
    {
        OnGoing = 0,
        Completed = 1,
        Rejected = -1,
        Suspended = 2
    }

    /// <summary>
    /// How the current step of an instance reaches a user.
    /// </summary>
    public enum PSWorkflowAssignType
    {
        Unassigned,
        OwnedByUser,
        AssignedToUser,
        AssignedToUserGroupsIndividually,
        AssignedToUserGroupsCollectively
    }

    /// <summary>
    /// 工作流成员类型.
    /// </summary>
    public enum PSWorkflowMemberType
    {
        User = 0,
        Group = 1
    }
}
