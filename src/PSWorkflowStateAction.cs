/*
 * Pairs an action reference inside a state with the full action definition from the template, so a
 * state's action can report both what the action does and who may run it from this state. The
 * constructor resolves the referenced name through the parser and wraps the result in a
 * PSWorkflowAction, and most members forward to that wrapper. Settings that belong to the
 * reference itself, such as role, default and members/to, are read from the reference element on
 * each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowStateAction : IWorkflowAction
    {

        private XmlNode _node;
        private PSWorkflowAction _action;
        private bool _isDefault;
        /// <summary>
        /// This initial value is replaced on every read of Role, so callers never see it.
        /// </summary>
        private PSWorkflowStateActionRole _role = PSWorkflowStateActionRole.from;
        public PSWorkflowStateAction(XmlNode node, PSWorkflowTemplateContentParse parse,PSSite site)
        {
            _node = node;
            string actionName = node.Attributes["name"].Value;
            // The referenced action must exist in the template; otherwise the constructor throws a
            // PSException naming the template and the action.
            XmlNode nodeAction = parse.GetAction(actionName);
            if (nodeAction == null)
            {
                throw new PSException(PSExceptionType.ServerExcetpion, string.Format(System.Globalization.CultureInfo.CurrentCulture, DormeMex.ClientLibrary.Resources.StringInformationRes.NoWorkflowTemplate,
                   parse.DisplayName, actionName));
            }
            _action = new PSWorkflowAction(nodeAction, parse,site);
        }

        #region IWorkflowAction 成员

        public PSWorkflowImage Image
        {
            get
            {
                return this._action.Image;
            }
        }

        public string Name
        {
            get
            {
                return this._action.Name;
            }
        }

        /// <summary>
        /// see IWorkflowAciton.ActionName
        /// </summary>
        public string ActionName
        {
            get
            {
                // Same value as Name; both come from the wrapped action's name attribute.
                return this.Name;
            }
        }

        public PSWorkflowMemberCollection AllowedMembers
        {
            get
            {
                // Members are stored on the wrapped PSWorkflowAction, so setting them here changes
                // what that action reports too.
                return _action.AllowedMembers;
            }
            set
            {
                _action.AllowedMembers = value;
            }
        }

        public string MemberIDs
        {
            get
            {
                string ids = "";
                foreach (PSWorkflowMember user in this.AllowedMembers)
                {
                    // Joins member ids with semicolons and trims the trailing separators; e.g. ids
                    // 3 and 7 give "3;7", and no members give an empty string.
                    ids += user.Id + ";";

                }
                ids = ids.TrimEnd(';');
                return ids;
            }
        }

        public string MemberNames
        {
            get
            {
                string names = "";
                foreach (PSWorkflowMember user in this.AllowedMembers)
                {
                    // Built the same way as MemberIDs, so the two strings list members in the same
                    // order.
                    names += user.Name + ";";

                }
                names = names.TrimEnd(';');
                return names;
            }
        }

        public string DisplayName
        {
            get
            {
                return this._action.DisplayName;
            }
        }

        public PSWorkflowStateConvertProxy StateConvert
        {
            get
            {
                return this._action.StateConvert;
            }
        }


        public PSWorkflowActionType Type
        {
            get
            {
                return this._action.Type;
            }
        }

        public PSWorkflowStateActionRole Role
        {
            get
            {
                this._role = this.ParseActionRole();
                return this._role;
            }
        }

        private PSWorkflowStateActionRole ParseActionRole()
        {
            PSWorkflowStateActionRole role = PSWorkflowStateActionRole.none;
            XmlAttribute attr = this._node.Attributes["role"];
            // A missing or empty role attribute means to alone, not the from value the field
            // starts with.
            if (attr == null ||string.IsNullOrEmpty(attr.Value))
            {
                return PSWorkflowStateActionRole.to;
            }
            string strRole = attr.Value;
            // Roles are pipe-separated flags combined with OR; e.g. 'owner|to' gives owner | to.
            // Tokens match case-sensitively, unknown ones are ignored, and a value holding only
            // unknown tokens gives none.
            string[] roles = strRole.Split('|');
            foreach (string r in roles)
            {
                switch (r)
                {
                    case "owner":
                        role |= PSWorkflowStateActionRole.owner;
                        continue;
                    case "from":
                        role |= PSWorkflowStateActionRole.from;
                        continue;
                    case "to":
                        role |= PSWorkflowStateActionRole.to;
                        continue;
                    default:
                        continue;
                }
            }
            return role;
        }

        public bool IsDefault
        {
            get
            {
                XmlAttribute attr = this._node.Attributes["default"];
                // A missing attribute leaves attr null, so reading Value below throws and the
                // catch returns false; an empty or non-boolean value also ends as false.
                if (attr == null || string.IsNullOrEmpty(attr.Value))
                {
                    this._isDefault = false;
                }
                try
                {
                    // bool.Parse accepts true or false in any letter case.
                    this._isDefault = bool.Parse(attr.Value);
                    return this._isDefault;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 界面配置信息
        /// </summary>
        public ActionUIConfig UIConfig
        {
            get
            {
                return this._action.UIConfig;
            }
        }

        /// <summary>
        /// 执行动作前，是否包含表单。
        /// </summary>
        public bool DisplayForm
        {
            get
            {
                //如果不存在是，默认显示表单。
                if (this.UIConfig == null)
                {
                    // UIConfig is read twice here; each read goes through the wrapped action,
                    // which caches it after the first success.
                    return true;
                }
                return this.UIConfig.DisplayForm;
            }
        }

        /// <summary>
        /// 禁用的表单控件名称键。
        /// </summary>
        public List<string> DisableCtrls
        {
            get
            {
                // Without an initial element there is no UI configuration, and a new empty list is
                // returned rather than null.
                if (this._action.UIConfig == null)
                {
                    return new List<string>();
                }
                return this._action.UIConfig.DisableCtrls;
            }
        }

        public string StateName
        {
            get
            {
                // GetActionState returns null when the action has no state attribute and throws
                // PSException when the named state is not in the template.
                PSWorkflowState state = _action.GetActionState();
                return state.Name;
            }
        }

        public string StateDisplayName
        {
            get
            {
                // Builds a new PSWorkflowState on each access, so nothing is shared with
                // StateName.
                PSWorkflowState state = _action.GetActionState();
                return state.DisplayName;
            }
        }



        public bool EnableWhenRun
        {
            get
            {
                // Only an explicit enable="false" on a members/to element with text disables
                // running. For example, <members><to enable="false">x</to></members> gives false,
                // while <members><to enable="false"/></members> gives true because neither element
                // has text. "False" in another letter case also gives true.
                XmlNode nodeMembers = this._node.SelectSingleNode("members");
                if (nodeMembers == null || string.IsNullOrEmpty(nodeMembers.InnerText))
                {
                    return true;
                }
                XmlNode nodeTO = nodeMembers.SelectSingleNode("to");
                if (nodeTO == null || string.IsNullOrEmpty(nodeTO.InnerText))
                {
                    return true;
                }
                XmlAttribute attr = nodeTO.Attributes["enable"];
                if (attr == null || string.IsNullOrEmpty(attr.Value))
                {
                    return true;
                }
                if (attr.Value == "false")
                {
                    return false;
                }
                return true;
            }
        }

        #endregion
    }
}
