/*
 * Reads form display settings from the initial/systemform section under an action element: whether
 * the form is shown and which controls are marked disabled. Both properties parse the XML again on
 * each access, and the disabled list is built only when the form is shown.
 */
using System.Collections.Generic;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    public class PSWorkflowActionDisplayConfig
    {
        private XmlNode _node;
        private bool _displayForm;
        private List<string> _disableCtrols;

        internal PSWorkflowActionDisplayConfig(XmlNode node)
        {
            this._node = node;
        }

        /// <summary>
        /// 运行该动作前，是否显示表单。
        /// </summary>
        public bool DisplayForm
        {
            get
            {
                // Throws if the systemform element or its display attribute is missing; bool.Parse
                // accepts only true or false, in any letter case.
                XmlNode nodeSystemForm = this._node.SelectSingleNode("initial/systemform");
                XmlAttribute attr = nodeSystemForm.Attributes["display"];
                this._displayForm = bool.Parse(attr.Value);
                return this._displayForm;
            }
        }

        /// <summary>
        /// 禁用控件集合。
        /// </summary>
        public List<string> DisableCtrols
        {
            get
            {
                if (!this.DisplayForm)
                {
                    // When the form is hidden, whatever list an earlier call built is returned,
                    // which is null if none has been built yet.
                    return this._disableCtrols;
                }
                // Selects controls whose enable attribute is exactly false; e.g. controls a
                // (enable='false') and b (enable='true') give a list holding only a.
                XmlNodeList nodeCtrols = this._node.SelectNodes("initial/systemform/control[@enable='false']");
                this._disableCtrols = new List<string>();
                if (nodeCtrols == null || nodeCtrols.Count==0)
                {
                    return this._disableCtrols;
                }
                foreach (XmlNode nodeCtrol in nodeCtrols)
                {
                    this._disableCtrols.Add(nodeCtrol.Attributes["name"].Value);
                }
                return this._disableCtrols;
            }
        }
    }
}
