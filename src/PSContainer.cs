/*
 * Represents a container node in a site tree, built from an XML element that supplies its name and
 * id, and reports its node type as Container.
 */
using DormeMex.Common;
using System.Xml;
using DormeMex.ClientLibrary.Sync;
namespace DormeMex.ClientLibrary
{
    public class PSContainer : PSNode
    {
        #region Constructors

        /// <summary>
        /// The attribute names are lowercase here, and a missing attribute makes the .Value read
        /// throw.
        /// </summary>
        internal PSContainer(PSSite site, IPSNode parent, XmlNode node)
        {
            _site = site;
            _parent = parent;
            _name = node.Attributes["name"].Value;
            _id = node.Attributes["id"].Value;
        }
        #endregion
        public override PSNodeType NodeType
        {
            get { return PSNodeType.Container; }
        }

        public override void Refresh()
        {
            
        }

        public override void ExecuteCommand(string cmd, object[] args)
        {
            
        }
    }
     
}
