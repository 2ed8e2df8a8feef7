/*
 * A node in the personal tree that takes its name and id from required XML attributes. Its queries
 * serialize a WorkflowInstanceFilter and let the site fetch the current user's workflow instances,
 * either as a collection or as raw XML.
 */
using System.Xml;
using DormeMex.ClientLibrary.ExtentionServices;
using DormeMex.Common;
namespace DormeMex.ClientLibrary
{
    public class PSWorkflow : PSNode
    {
        internal PSWorkflow(PSSite site, IPSNode parent, XmlNode node)
        {
            this.Site = site;
            this._parent = parent;
            this._name = node.Attributes["name"].Value;
            this._id = node.Attributes["id"].Value;
        }
        public override PSNodeType NodeType
        {
            get { return PSNodeType.Workflow; }
        }
        public override void Refresh()
        {
        }
        public override void ExecuteCommand(string cmd, object[] args)
        {
        }
        public PSWorkflowInstanceCollection GetWorkflowItems(WorkflowInstanceFilter filter)
        {
            return this.Site.GetWorkflowInstances(filter.Serialize());
        }
        public string GetMyWorkflowInstanceListData(WorkflowInstanceFilter filter)
        {
            return this.Site.GetMyWorkflowInstancesData(filter.Serialize());
        }
    }
}
