/*
 * Central point for node notifications: client code subscribes to the public events, and code
 * inside the assembly raises them through the internal Fire methods, so outside callers can listen
 * but cannot raise. Eight events carry one node, and CurrentNodeChanged and Moved carry a source
 * node and a target node.
 */
namespace DormeMex.ClientLibrary
{
    public class EventBroker
    {
        public event PSNodeEventHandler Added;
        public event PSNodeEventHandler Deleted;
        public event PSNodeEventHandler Refreshed;
        public event PSNodesEventHandler CurrentNodeChanged;
        public event PSNodesEventHandler Moved;
        public event PSNodeEventHandler ViewProperty;
        public event PSNodeEventHandler ViewTaskItem;
        public event PSNodeEventHandler ExecuteTaskItem;
        public event PSNodeEventHandler StartRename;
        public event PSNodeEventHandler LaunchWorkFlow;

        /// <summary>
        /// Each Fire method checks for subscribers first, because invoking an event with no
        /// handlers would throw a NullReferenceException; with none attached the call does nothing.
        /// Handlers run synchronously on the caller's thread, in subscription order.
        /// </summary>
        internal void FireAdded(IPSNode node)
        {
            if (Added != null)
                Added(node);
        }
        internal void FireDeleted(IPSNode node)
        {
            if (Deleted != null)
                Deleted(node);
        }
        internal void FireRefreshed(IPSNode node)
        {
            if (Refreshed != null)
                Refreshed(node);
        }
        /// <summary>
        /// The pair reaches handlers in the same from, to order it was passed in.
        /// </summary>
        internal void FireCurrentNodeChanged(IPSNode from, IPSNode to)
        {
            if (CurrentNodeChanged != null)
                CurrentNodeChanged(from, to);
        }
        internal void FireMoved(IPSNode from, IPSNode to)
        {
            if (Moved != null)
                Moved(from, to);
        }
        internal void FireViewProperty(IPSNode node)
        {
            if (ViewProperty != null)
                ViewProperty(node);
        }
        internal void FireViewTaskItem(IPSNode node)
        {
            if (ViewTaskItem != null)
                ViewTaskItem(node);
        }
        internal void FireExecuteTaskItem(IPSNode node)
        {
            if (ExecuteTaskItem != null)
                ExecuteTaskItem(node);
        }
        internal void FireStartRename(IPSNode node)
        {
            if(StartRename != null)
                StartRename(node);
        }
        internal void FireLaunchWorkFlow(IPSNode node)
        {
            if (LaunchWorkFlow != null)
                LaunchWorkFlow(node);
        }
    }
}
