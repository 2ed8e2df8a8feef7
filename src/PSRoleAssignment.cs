/*
 * Records a member's permission entry together with the pending change made to it on the client.
 * Action starts as Add for assignments built from a member, or as read from XML. The Role setter,
 * Edit and Remove then move it to Edit, Remove or DoNothing. An entry marked Add stays Add through
 * later edits.
 */
using System;
using System.Xml;
using System.Globalization;
using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public class PSRoleAssignment : IPSRoleAssignment
    {    
        #region 字段

        private string idField;
        private string nameField;
        private PSPermissionType roleField;
        private string maskField;
        /// <summary>
        /// Stays at the enum's default value when the XML has no Action attribute.
        /// </summary>
        private PSRoleAssignmentActionType actionField;
        #endregion
        #region IPSRoleAssignment 成员

        public string ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public PSPermissionType Role
        {
            get
            {
                return this.roleField;
            }
            set
            {
                // Any change to Role marks the entry Edit unless it is still Add. The setter does
                // this even when the value does not change.
                this.roleField = value;
                if (actionField != PSRoleAssignmentActionType.Add)
                {
                    this.actionField = PSRoleAssignmentActionType.Edit;
                }
            }
        }

        public string Mask
        {
            get
            {
                return this.maskField;
            }
            set
            {
                this.maskField = value;
            }
        }

        #endregion

        public PSRoleAssignmentActionType Action
        {
            get
            {
                return this.actionField;
            }
        }

        #region 方法

        /// <summary>
        /// 构造函数_添加操作
        /// </summary>
        /// <param name="member"></param>
        public PSRoleAssignment(IPSMember member)
        {
            this.ID = member.Id.ToString(CultureInfo.CurrentCulture);
            // The exact type check means PSUser itself uses LogOnName, while a class derived from
            // PSUser falls through to member.Name.
            this.Name = member.GetType() == typeof(PSUser) ? ((PSUser)member).LogOnName : member.Name;
            // Action is set to Add before Role, so the Role setter sees Add and does not turn it
            // into Edit.
            this.actionField = PSRoleAssignmentActionType.Add;
            this.Role = PSPermissionType.未知;
        }
           

        /// <summary>
        /// 构造函数_解析XML
        /// </summary>
        /// <param name="node"></param>
        internal PSRoleAssignment(XmlNode node)
        {
            // Without an ID, the ID becomes "0" and Mask becomes empty. With an ID, a Mask
            // attribute must also be present, or this throws NullReferenceException.
            if (node.Attributes["ID"]==null)
            {
                this.idField = "0";
                this.maskField = "";
            }
            else
            {
                this.idField = node.Attributes["ID"].Value;
                this.maskField = node.Attributes["Mask"].Value;
            }
            this.nameField = node.Attributes["Name"].Value;

            if (node.Attributes["Role"] == null)
            {
                this.roleField = PSPermissionType.未知;
            }
            else
            {
                // Underscores are trimmed from both ends before parsing, so "_Name_" parses as
                // "Name". Enum.Parse is case-sensitive here and throws ArgumentException for an
                // unknown name.
                this.roleField = (PSPermissionType)Enum.Parse(typeof(PSPermissionType), node.Attributes["Role"].Value.Trim('_'));
            }

            if (node.Attributes["Action"] != null)
            {
                this.actionField = (PSRoleAssignmentActionType)Enum.Parse(typeof(PSRoleAssignmentActionType), node.Attributes["Action"].Value);
            }
        }

        /// <summary>
        /// 变动权限
        /// </summary>
        /// <param name="type"></param>
        public void Edit(PSPermissionType type)
        {
            // Setting the same role does nothing, so Action stays as it is.
            if (this.Role != type)
            {
                if (this.actionField != PSRoleAssignmentActionType.Add)
                {
                    this.actionField = PSRoleAssignmentActionType.Edit;
                }
                this.Role = type;
            }            
        }

        /// <summary>
        /// 删除权限
        /// </summary>
        public void Remove()
        {
            // The reset runs before Action is chosen, so the Role setter's Edit does not outlast
            // the branch below.
            this.Role = PSPermissionType.未知;
            if (this.actionField != PSRoleAssignmentActionType.Add)
            {
                this.actionField = PSRoleAssignmentActionType.Remove;
            }
            else
            {
                // An entry still marked Add ends as DoNothing rather than Remove.
                this.actionField = PSRoleAssignmentActionType.DoNothing;
            }
        
        }

        #endregion
    }
}
