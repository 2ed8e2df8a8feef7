/*
 * Static helpers for workflows: resolves which state a state action leads to, and exposes one
 * image cache created at type initialization and shared by all callers.
 */
using DormeMex.ClientLibrary;
using System.Security.Principal;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public sealed class PSWorkflowHelper
    {
        private PSWorkflowHelper()
        {
        }

        private static WorkflowImageCache _imageCache = new WorkflowImageCache();

        public static PSWorkflowState ParseToState(PSWorkflowInstance instance, PSWorkflowStateAction action)
        {
            // Current takes the state defined on the action; FromState and NULL take it from the
            // running instance; any other type yields null.
            switch (action.StateConvert.StateType)
            {
                case PSWorkflowStateConvertType.Current:
                    return action.StateConvert.State;
                case PSWorkflowStateConvertType.FromState:
                    return instance.StateOperation.FromState;
                case PSWorkflowStateConvertType.NULL:
                    return instance.CurrentState;
            }
            return null;
        }

        public static WorkflowImageCache ImageCache
        {
            get
            {
                return _imageCache;
            }
        }
    }
}
