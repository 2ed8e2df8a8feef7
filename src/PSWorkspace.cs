/*
 * A node in the personal tree that takes its name from the required XML name attribute and binds
 * to the given site and parent; refreshing and commands do nothing.
 */
using System.Xml;
namespace DormeMex.ClientLibrary
{
    public class PSWorkspace : PSNode
    {
        internal PSWorkspace(PSSite site, IPSNode parent, XmlNode node)
        {
            _site = site;
            _parent = parent;
            this._name = node.Attributes["name"].Value;
        }
        public override PSNodeType NodeType
        {
            get { return PSNodeType.Workspace; }
        }
        public override void Refresh()
        {
        }
        public override void ExecuteCommand(string cmd, object[] args)
        {
        }
    }
}
