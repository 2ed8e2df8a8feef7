/*
 * Wraps one action element of a workflow template and reads its settings on demand. These include
 * the name, type, target state, image and display name, plus the nested operation and initial
 * definitions. Lookups that need other parts of the template, such as the image, the target state
 * and localized names, go through the shared template parser, and objects that need a site get the
 * site passed in at construction. Name, Type and StateConvert are read from the XML again on every
 * access, while Image, DisplayName and UIConfig are kept after their first successful read.
 */
using System;
using System.Xml;

using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowAction : IWorkflowAction
    {
        /// <summary>
        /// The action element every attribute lookup below reads from; nothing here checks it for
        /// null.
        /// </summary>
        private XmlNode _node;
        private PSWorkflowTemplateContentParse _parse;
        private PSSite _site;
        private string _name;
        private PSWorkflowStateConvertProxy _state;
        private PSWorkflowImage _image;
        private PSWorkflowActionType _type;
        private string _displayName;
        /// <summary>
        /// Starts empty and changes only through the setter; nothing in this class fills it from
        /// the XML.
        /// </summary>
        private PSWorkflowMemberCollection _allowedMembers = new PSWorkflowMemberCollection();
        private ActionUIConfig _uiConfig;
        internal PSWorkflowAction(XmlNode node, PSWorkflowTemplateContentParse parse,PSSite site)
        {
           this._node = node;
           this._parse = parse;
           this._site = site;
        }

        public string Name
        {
            get
            {
                // A missing name attribute makes the indexer return null, so reading Value throws
                // here; the field is overwritten on each call.
                this._name = this._node.Attributes["name"].Value;
                return this._name;
            }
        }

        public PSWorkflowStateConvertProxy StateConvert
        {
            get
            {
               // A new proxy is built on every access, and it is null when the action has no state
               // attribute.
               this._state = this.GetActionStateConvertType();
                return this._state;
            }
        }


        public PSWorkflowImage Image
        {
            get
            {
                if (this._image == null)
                {
                    string path = string.Empty;
                    // The image is read from the action definition the parser finds under this
                    // action's name, not from _node directly.
                    XmlNode nodeAction = this._parse.GetAction(this.Name);
                    XmlAttribute attrImg = nodeAction.Attributes["img"];
                    // A missing or empty img attribute returns null without caching, so the lookup
                    // runs again on the next access.
                    if (attrImg == null)
                    {
                        return this._image;
                    }
                    if (string.IsNullOrEmpty(attrImg.Value))
                    {
                        return this._image;
                    }
                    path = attrImg.Value;
                    this._image = new PSWorkflowImage(path, this._parse, this._site);
                }
                return this._image;
            }
        }

        private PSWorkflowStateConvertProxy GetActionStateConvertType()
        {
            // Unlike GetActionState, the state name is passed on unchecked; whether the template
            // defines it is left to the proxy.
            XmlAttribute stateAttr = this._node.Attributes["state"];
            if (stateAttr == null)
            {
                return null;
            }
            string stateName = stateAttr.Value;
            return new PSWorkflowStateConvertProxy(stateName, this._parse, this._site);
        }

        public PSWorkflowActionType Type
        {
            get
            {
                // Parsed again on each access; ParseActionType decides how missing or unknown
                // values behave.
                this._type = this.ParseActionType();
                return this._type;
            }
        }

        public string DisplayName
        {
            get
            {
                // An empty result from the parser leaves the field empty, so the parser is asked
                // again next time.
                if (string.IsNullOrEmpty(this._displayName))
                {
                    try
                    {
                        this._displayName = this._parse.GetDisplayName(this._node);
                    }
                    catch
                    {
                        // Any exception from the parser falls back to the raw name attribute,
                        // which is then cached like a parsed name.
                        this._displayName = this.Name;
                        return this._displayName;
                    }
                }
                return this._displayName;
            }
        }

        public PSWorkflowMemberCollection AllowedMembers
        {
            get
            {
                return _allowedMembers;
            }
            set
            {
                _allowedMembers = value;
            }
        }

        /// <summary>
        /// 根据state 属性，获得当前动作对应的状态。
        /// </summary>
        public PSWorkflowState GetActionState()
        {
            // Returns null when there is no state attribute, but throws PSException when the
            // attribute names a state the template does not define.
            PSWorkflowState state = null;
            XmlAttribute attrState = this._node.Attributes["state"];
            if (attrState == null)
            {
                return state;
            }
            string stateName = attrState.Value;
            XmlNode nodeState = this._parse.GetState(stateName);
            if (nodeState == null)
            {
                throw new PSException(PSExceptionType.NotFoundStateDefInWorkflowTemplate, string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                    DormeMex.ClientLibrary.Resources.StringInformationRes.NotFoundStateDefInWorkflowTemplate, 
                    this._parse.DisplayName, stateName));
            }
            state = new PSWorkflowState(nodeState, this._parse, this._site);
            return state;
        }

        /// <summary>
        /// 根据给定谓词，返回动作的操作定义。
        /// </summary>
        public XmlNodeList GetActionOperations(string condition)
        {
            // condition is an XPath expression evaluated relative to the action element; only its
            // first match is used, and null means nothing matched.
            XmlNode nodeOperation = this._node.SelectSingleNode(condition);
            if (nodeOperation == null)
            {
                return null;
            }
            // Only direct operation children of that match are returned.
            return nodeOperation.SelectNodes("operation");
        }

        /// <summary>
        /// 根据给定谓词和操作类型，返回操作目标。
        /// </summary>
        public string GetActionOperation(string condition,string operationtype)
        {
            XmlNodeList nodeOperations = this.GetActionOperations(condition);
            if (nodeOperations == null)
            {
                return "";
            }
            foreach (XmlNode operation in nodeOperations)
            {
                XmlAttribute attrType = operation.Attributes["type"];
                // The double negation is a plain equality test, and the first operation whose type
                // equals operationtype exactly decides the result. For example, with operations
                // type="mail" target="A" and type="mail" target="B", asking for "mail" returns
                // "A".
                if (attrType != null && !(attrType.Value != operationtype))
                {
                    XmlAttribute attrTarget = operation.Attributes["target"];
                    // A matching operation without a target still ends the search and returns an
                    // empty string rather than trying later operations.
                    if (attrTarget == null)
                    {
                        return "";
                    }
                    return attrTarget.Value;
                }
            }
            // An empty string, never null, covers no match, no operations and no node for the
            // condition.
            return "";
            
        }
        private PSWorkflowActionType ParseActionType()
        {
            PSWorkflowActionType type = PSWorkflowActionType.None;

            XmlAttribute typeAttr = this._node.Attributes["type"];
            if (typeAttr == null)
            {
                return type;
            }
            string typeName = typeAttr.Value;
            // A missing or empty type attribute maps to None.
            if (string.IsNullOrEmpty(typeName))
            {
                return type;
            }
            // This Enum.Parse call is case-sensitive and throws for a name that is not a member,
            // unlike the case-insensitive parse in PSWorkflowState.
            type = (PSWorkflowActionType)Enum.Parse(typeof(PSWorkflowActionType), typeName);
            return type;
        }

        /// <summary>
        /// 界面定义。
        /// </summary>
        public ActionUIConfig UIConfig
        {
            get
            {
                if (this._uiConfig == null)
                {
                    // The UI configuration comes from the initial child element; without one, null
                    // is returned and nothing is cached.
                    XmlNode nodeInitial = this._node.SelectSingleNode("initial");
                    if (nodeInitial == null)
                    {
                        return null;
                    }
                    this._uiConfig = new ActionUIConfig(nodeInitial);
                }
                return this._uiConfig;
            }
        }
    }
}
