/*
 * Wraps one state element of a workflow template and exposes its name, type, form, image,
 * culture-specific notification and the actions available from the state. The parser supplies the
 * action references by this state's name, and each becomes a PSWorkflowStateAction, which in turn
 * looks up the full action definition. Actions and image are cached after they are first built,
 * and display name and notification after their first non-empty read; name and type are read from
 * the XML on every access.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DormeMex.Common;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowState
    {
        private XmlNode _node;
        private PSSite _site;
        private PSWorkflowTemplateContentParse _parse;
        private string _name;
        private PSWorkflowStateType _type;
        private string _displayName;
        private PSWorkflowImage _image;
        private string _notification;
        private Dictionary<string, PSWorkflowStateAction> _actions;
       
        internal PSWorkflowState(System.Xml.XmlNode node, PSWorkflowTemplateContentParse parse,PSSite site)
        {
           this._node = node;
           this._parse = parse;
           this._site = site;
        }

        public string Name
        {
            get
            {
                // Read fresh each time; a missing name attribute throws here, and Actions depends
                // on this value.
                this._name = this._node.Attributes["name"].Value;
                return this._name;
            }
        }

        public PSWorkflowStateType StateType
        {
            get
            {
                this._type = this.ParseStateType();
                return this._type;
            }
        }

        public string DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(this._displayName))
                {
                    // The parser's result is cached only when non-empty, and exceptions from the
                    // parser propagate, unlike the fallback in PSWorkflowAction.DisplayName.
                    this._displayName = this._parse.GetDisplayName(this._node);
                }
                return this._displayName;
            }
        }



        public string Form
        {
            get
            {
                // Missing and empty form attributes both give an empty string, so callers never
                // get null.
                XmlAttribute formAttr = this._node.Attributes["form"];
                if (formAttr == null)
                {
                    return "";
                }
                if(string.IsNullOrEmpty(formAttr.Value))
                {
                    return  "";
                }
                return formAttr.Value;
            }
        }

        public PSWorkflowImage Image
        {
            get
            {
                if (this._image == null)
                {
                    XmlAttribute attrImg = this._node.Attributes["img"];
                    // Without an img value, null is returned and the attribute is checked again
                    // next time.
                    if (attrImg == null)
                    {
                        return this._image;
                    }
                    if (string.IsNullOrEmpty(attrImg.Value))
                    {
                        return this._image;
                    }
                    this._image = new PSWorkflowImage(attrImg.Value, this._parse, this._site);
                }
                return this._image;
            }
        }

        public string Notification
        {
            get
            {
                XmlNode nodeNotification = null;
                if (string.IsNullOrEmpty(this._notification))
                {
                    // The notification element is chosen by the parser's current culture name,
                    // e.g. notification[@culture='en-US'] for that culture; with no match an empty
                    // string is returned and nothing is cached.
                    nodeNotification = this._node.SelectSingleNode(string.Format("notification[@culture='{0}']",this._parse.CurrentCulture.Name));
                    if (nodeNotification == null)
                    {
                        return string.Empty;
                    }
                    this._notification = nodeNotification.InnerText;
                }
                return this._notification;
            }
        }

        public Dictionary<string, PSWorkflowStateAction> Actions
        {
            get
            {
                if (this._actions == null)
                {
                    this._actions=this.GetStateActions();
                }
                return this._actions;
            }
        }

        public PSWorkflowStateAction DefaultAction
        {
            get
            {
                // Returns the first action whose IsDefault is true in dictionary enumeration
                // order, or null if none is marked default.
                foreach (PSWorkflowStateAction action in this.Actions.Values)
                {
                    if (action.IsDefault)
                    {
                        return action;
                    }
                }
                return null;
            }
        }
        private Dictionary<string, PSWorkflowStateAction> GetStateActions()
        {
            // Assigns the field as well as returning it, so Actions holds the same dictionary
            // either way.
            this._actions = new Dictionary<string, PSWorkflowStateAction>();
            XmlNodeDictionary dict =  this._parse.GetStateActions(this.Name);
            foreach (XmlNode node in dict.Values)
            {
                // Actions are keyed by their name attribute; two references with the same name
                // make Dictionary.Add throw, and a constructor exception for any action stops the
                // build.
                string name = node.Attributes["name"].Value;
                PSWorkflowStateAction action = new PSWorkflowStateAction(node, this._parse,this._site);
                this._actions.Add(name, action);
            }
            return this._actions;
        }
        /// <summary>
        /// 状态类型。
        /// </summary>
        private PSWorkflowStateType ParseStateType()
        {
            // A missing or empty type yields none; otherwise the name is parsed ignoring letter
            // case, and a name that is not a member throws.
            PSWorkflowStateType type = PSWorkflowStateType.none;

            XmlAttribute typeAttr = this._node.Attributes["type"];
            if (typeAttr == null)
            {
                return type;
            }
            string typeName = typeAttr.Value;
            if (string.IsNullOrEmpty(typeName))
            {
                return type;
            }
            type = (PSWorkflowStateType)Enum.Parse(typeof(PSWorkflowStateType), typeName,true);
            return type;
        }
    }
}
