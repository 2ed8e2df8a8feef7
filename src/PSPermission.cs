/*
 * Holds one object's permission settings read from a Permission XML element: its name, ID, whether
 * it has unique (non-inherited) permissions, a pending action, and its role assignments. The
 * static helpers read or change one member's role on a PSObject's permission. ActionChange
 * switches the inheritance state, and Update turns the whole permission into XML through the Xml
 * property and sends it to the server. Edits stay local until Update runs. SetMemberPermission
 * refuses to work while IsUnique is false, so inheritance must be broken first, for example with
 * ActionChange.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using DormeMex.ClientLibrary.ProjectServices;
using DormeMex.Common;
using System.Globalization;
using System.IO;
namespace DormeMex.ClientLibrary
{
    public class PSPermission
    {
        private string nameField;

        private string idField;

        private bool isUniqueField;

        private PSPermissionActionType actionField;

        /// <summary>
        /// Holds only assignments whose Role was not "None" when parsed; SetMemberPermission adds
        /// to this list directly.
        /// </summary>
        private PSRoleAssignmentCollection roleAssignments;
        private XmlNode _node;
        public string Name
        {
            get { return nameField; }
            private set { nameField = value; }
        }
        public string Id
        {
            get { return idField; }
            private set { idField = value; }
        }
        public bool IsUnique
        {
            get { return isUniqueField; }
            private set { isUniqueField = value; }
        }
        public PSPermissionActionType Action
        {
            get { return actionField; }
            private set { actionField = value; }
        }
        public PSRoleAssignmentCollection RoleAssignments
        {
            get { return roleAssignments; }
        }

        /// <summary>
        /// Writes the same shape the constructor reads. Assignments marked DelSpecialRoleAssignment
        /// are held back and written after RoleAssignments closes, as direct children of
        /// Permission, e.g. &lt;Permission ...&gt;&lt;RoleAssignments&gt;&lt;RoleAssignment
        /// .../&gt;&lt;/RoleAssignments&gt;&lt;RoleAssignment ...
        /// Action="DelSpecialRoleAssignment"/&gt;&lt;/Permission&gt;.
        /// </summary>
        public string Xml
        {
            get
            {
                PSRoleAssignmentCollection delRoles = new PSRoleAssignmentCollection();
                StringBuilder sb = new StringBuilder();
                XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb, CultureInfo.CurrentCulture));
                writer.WriteStartElement("Permission");
                writer.WriteAttributeString("Name", this.Name);
                writer.WriteAttributeString("ID", this.Id);
                // bool.ToString gives "True" or "False", which bool.Parse in the constructor reads
                // back.
                writer.WriteAttributeString("IsUnique", this.IsUnique.ToString());
                // Leaving Action out for None matches the constructor, which treats a missing
                // Action as None.
                if (this.Action != PSPermissionActionType.None)
                {
                    writer.WriteAttributeString("Action", this.Action.ToString());
                }
                writer.WriteStartElement("RoleAssignments");
                foreach (PSRoleAssignment role in roleAssignments)
                {
                    if (role.Action == PSRoleAssignmentActionType.DelSpecialRoleAssignment)
                    {
                        delRoles.Add(role);
                        continue;
                    }
                    writer.WriteStartElement("RoleAssignment");
                    writer.WriteAttributeString("ID", role.ID);
                    writer.WriteAttributeString("Name", role.Name);
                    writer.WriteAttributeString("Role", PermissionHelper.GetPermissionValue(role.Role));
                    writer.WriteAttributeString("Mask", role.Mask);
                    if (role.Action != PSRoleAssignmentActionType.None)
                    {
                        writer.WriteAttributeString("Action", role.Action.ToString());
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                foreach (PSRoleAssignment role in delRoles)
                {
                    writer.WriteStartElement("RoleAssignment");
                    writer.WriteAttributeString("ID", role.ID);
                    writer.WriteAttributeString("Name", role.Name);
                    writer.WriteAttributeString("Role", PermissionHelper.GetPermissionValue(role.Role));
                    writer.WriteAttributeString("Mask", role.Mask);
                    writer.WriteAttributeString("Action", role.Action.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                return sb.ToString();
            }
        }

        /// <summary>
        /// Name, ID and IsUnique keep their defaults when the attribute is absent. A present Action
        /// must match a PSPermissionActionType name exactly, because Enum.Parse is case-sensitive
        /// here; any other value throws.
        /// </summary>
        internal PSPermission(XmlNode node)
        {
            this._node = node;
            if (this._node.Attributes["Name"] != null)
            {
                this.nameField = this._node.Attributes["Name"].Value;
            }
            if (this._node.Attributes["ID"] != null)
            {
                this.idField = this._node.Attributes["ID"].Value;
            }
            if (this._node.Attributes["IsUnique"] != null)
            {
                this.IsUnique = bool.Parse(this._node.Attributes["IsUnique"].Value);
            }
            if (this._node.Attributes["Action"] != null)
            {
                this.actionField = (PSPermissionActionType)Enum.Parse(typeof(PSPermissionActionType),
                    this._node.Attributes["Action"].Value);
            }
            else
            {
                this.actionField = PSPermissionActionType.None;
            }
            roleAssignments = new PSRoleAssignmentCollection();
            // Copying the node into its own document makes "//RoleAssignment" search only this
            // permission; on the original node the path would start at the owning document's root.
            // It finds assignments both inside RoleAssignments and directly under Permission.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(this._node.OuterXml);
            XmlNodeList roleAssignmentNodes = doc.SelectNodes("//RoleAssignment");
            foreach (XmlNode roleAssignment in roleAssignmentNodes)
            {
                // Every RoleAssignment element must carry a Role attribute; entries whose Role is
                // "None" are dropped.
                if (roleAssignment.Attributes["Role"].Value != "None")
                {
                    roleAssignments.Add(new PSRoleAssignment(roleAssignment));
                }
            }
        }
        public PSRoleAssignment GetRoleAssignmentById(int id)
        {
            return this.RoleAssignments.GetByID(id);
        }
        /// <summary>
        /// Records the action and sets IsUnique to match it. SpecialPermission makes it false, and
        /// both BreakInheritance actions make it true. Any other action leaves IsUnique unchanged.
        /// </summary>
        public void ActionChange(PSPermissionActionType type)
        {
            this.actionField = type;
            switch (type)
            {
                case PSPermissionActionType.SpecialPermission:
                    this.IsUnique = false;
                    break;
                case PSPermissionActionType.BreakInheritance:
                    this.IsUnique = true;
                    break;
                case PSPermissionActionType.BreakInheritanceAndCopyRoleAssignment:
                    this.IsUnique = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Wraps this permission in a Permissions root and sends it to the web service at obj's
        /// parent project for obj.RelatedUrl. HandleResult then processes the returned string.
        /// </summary>
        public void Update(PSObject obj)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<Permissions>");
            sb.Append(this.Xml);
            sb.Append("</Permissions>");
            WebServiceHelper helper = new WebServiceHelper(obj.ParentProject.ProjectUrl);
            string result = helper.PSPermissionHelper.UpdateObjectPermission(obj.RelatedUrl, sb.ToString());
            WebServiceHelper.HandleResult(result);
        }

        /// <summary>
        /// Changes only the local assignment list of the permission returned by obj.Permission;
        /// nothing here calls the server. Throws CanNotChangeOwnPermissions while that permission
        /// still inherits (IsUnique is false).
        /// </summary>
        public static void SetMemberPermission(PSObject obj, IPSMember member, PSPermissionType type)
        {
            PSPermission permission = obj.Permission;
            if (!permission.IsUnique)
            {
                throw new PSException(PSExceptionType.CanNotChangeOwnPermissions);
            }
            // The member's numeric Id is compared with each assignment's string ID.
            PSRoleAssignment role = permission.GetRoleAssignmentById(member.Id);
            if (role == null)
            {
                // When the member has no assignment, a new one is added with the given type, even
                // when that type is None.
                role = new PSRoleAssignment(member);
                role.Role = type;
                permission.roleAssignments.Add(role);
            }
            else
            {
                if (type != PSPermissionType.None)
                {
                    role.Edit(type);
                }
                else
                {
                    role.Remove();
                }
            }
        }
        
        /// <summary>
        /// A member with no assignment reports None.
        /// </summary>
        public static PSPermissionType GetMemberPermission(PSObject obj, IPSMember member)
        {
            PSPermission permission = obj.Permission;
            PSRoleAssignment role = permission.GetRoleAssignmentById(member.Id);
            if (role == null)
            {
                return PSPermissionType.None;
            }
            else
            {
                return role.Role;
            }
        }

        /// <summary>
        /// Asks the server through the static DefaultHelper, so a LogOn must have set it first.
        /// Returns each Role element's Name in document order, or null rather than an empty array
        /// when there are none.
        /// </summary>
        public static string[] GetPermissionTypes()
        {
            string xml = WebServiceHelper.DefaultHelper.PSPermissionHelper.GetPSPermissions();
            WebServiceHelper.HandleResult(xml);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNodeList list = doc.SelectNodes("//Role");
            string[] types = null;
            if (list.Count > 0)
            {
                types = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    types[i] = list[i].Attributes["Name"].Value;
                }
            }
            return types;
        }
    }
}
