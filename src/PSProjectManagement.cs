/*
 * Represents a project-management node of a site tree, built from an XML element whose name and id
 * attributes are required and whose type attribute is optional. The node has no children to reload
 * and handles no commands.
 */
using System;
using System.Xml;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 项目管理
    /// </summary>
    public class PSProjectManagement : PSNode
    {
        PSProjectManagementType _projectManagementType;

        /// <summary>
        /// If name or id is missing, the attribute lookup yields null and reading Value throws
        /// NullReferenceException.
        /// </summary>
        internal PSProjectManagement(PSSite site, IPSNode parent, XmlNode node)
        {
            this._site = site;
            this._parent = parent;
            _name = node.Attributes["name"].Value;
            _id = node.Attributes["id"].Value;

            if (node.Attributes["type"] != null)
            {
                // Enum.Parse is case-sensitive here, so a type text that names no enum member
                // throws ArgumentException. If the attribute is absent, the field keeps the enum's
                // default value.
                _projectManagementType = (PSProjectManagementType)Enum.Parse(typeof(PSProjectManagementType), node.Attributes["type"].Value);
            }
        }

        public override PSNodeType NodeType
        {
            get { return PSNodeType.ProjectManagement; }
        }

        public PSProjectManagementType ProjectManagementType
        {
            get { return _projectManagementType; }
        }

        public override void Refresh()
        {
        }

        public override void ExecuteCommand(string cmd, object[] args)
        {
        }
    }
}
