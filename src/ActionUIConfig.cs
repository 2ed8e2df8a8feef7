/*
 * Reads the dialog settings for one action from the XML node it was built with. DisplayForm
 * decides whether the preset dialog is shown, and DisableCtrls uses that answer before it lists
 * the names of controls marked enable='false' under the systemform element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    public class ActionUIConfig
    {
        /// <summary>
        /// The action's XML element. Each property queries it again on every get, and no result is
        /// cached.
        /// </summary>
        XmlNode _node;
        internal ActionUIConfig(XmlNode node)
        {
            _node = node;
        }

        public bool DisplayForm 
        {
            get
            {
                //root form是根节点，定义该动作后的会话框显示控制和控制项
                XmlNode formNode = _node.SelectSingleNode("systemform");
                if (formNode == null)
                    return true;

                //display：显示系统预设会话框
                XmlAttribute attrDisplay = formNode.Attributes["display"];
                if (attrDisplay == null || string.IsNullOrEmpty(attrDisplay.Value))
                    return true;

                // Convert.ToBoolean accepts "true" or "false" in any letter case, and any other
                // non-empty text throws FormatException.
                return Convert.ToBoolean(attrDisplay.Value);
            }
        }

        public List<string> DisableCtrls
        {
            //name：控制项名称,enable：该控制项是否响应动作
            get
            {
                List<string> ctrls = new List<string>();
                if (!DisplayForm)
                {//不显示对话框的无含义
                    // This returns null, while a shown dialog with no disabled control returns an
                    // empty list, so callers see two different results.
                    return null;
                }

                XmlNodeList ctrlNodes = _node.SelectNodes("systemform/control[@enable='false']");
                if (ctrlNodes == null || ctrlNodes.Count < 1)
                    return ctrls;

                foreach (XmlNode ctrlNode in ctrlNodes)
                {
                    // A matched control without a name attribute makes this throw
                    // NullReferenceException.
                    ctrls.Add(ctrlNode.Attributes["name"].Value);
                }
                return ctrls;
            }
        }
    }
}
