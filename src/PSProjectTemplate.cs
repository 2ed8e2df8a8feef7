namespace DormeMex.ClientLibrary
{
    using DormeMex.Common;
    using System.Xml;

    /// <summary>
    /// Provides functionality to work with project templates.
    /// </summary>
    public class PSProjectTemplate : PSProject
    {
        /// <summary>
        /// Initializes a new instance of the PSProjectTemplate class.
        /// </summary>
        /// <param name="strStructure">A valid object representation.</param>
        /// <param name="parent">Parent node of current instance.</param>
        internal PSProjectTemplate(string strStructure, IPSNode parent)
            : base(strStructure, parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PSProjectTemplate class.
        /// </summary>
        /// <param name="node">A valid object representation.</param>
        /// <param name="parent">Parent node of current instance.</param>
        internal PSProjectTemplate(XmlNode node, IPSNode parent)
            : base(node, parent)
        {
        }

        public override PSNodeType NodeType
        {
            get { return PSNodeType.Template; }
        }
    }
}
