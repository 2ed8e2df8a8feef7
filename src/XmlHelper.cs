/*
 * Small static helpers for reading and writing XML attributes.
 */
namespace DormeMex.ClientLibrary
{
    using System.Xml;
    using DormeMex.ClientLibrary.Resources;

    class XmlHelper
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated; all members are static.
        /// </summary>
        private XmlHelper()
        {
        }

        public static string GetAttribute(XmlNode node, string name, string defaultValue)
        {
            // A missing attribute is created with the default and appended, so a read changes the
            // document in memory, though it is not saved here.
            XmlAttribute attrib = node.Attributes[name];
            if (attrib == null)
            {
                attrib = node.OwnerDocument.CreateAttribute(name);
                attrib.Value = defaultValue;
                node.Attributes.Append(attrib);
            }
            return attrib.Value;
        }

        public static void SetAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attrib = node.Attributes[name];
            if (attrib == null)
            {
                attrib = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attrib);
            }
            attrib.Value = value;
        }

        public static XmlNodeList GetChildNodes(XmlNode node)
        {
            return node.ChildNodes;
        }
    }
}
