using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流模板内容: the object model over a template's content XML (see
    /// PSWorkflowTemplateContentParse for the format). States are built once and shared, so the
    /// state objects handed out by GetState, States and FirstState are the same instances.
    /// </summary>
    public class PSWorkflowTemplateContentProxy : IPSWorkflowTemplateContent
    {
        private string _content;
        private PSSite _site;
        private PSWorkflowTemplateContentParse _parse;
        private Dictionary<string, PSWorkflowState> _states;
        private PSWorkflowImage _image;

        public PSWorkflowTemplateContentProxy(string content, PSSite site)
        {
            this._content = content;
            this._site = site;
            this._parse = new PSWorkflowTemplateContentParse(content);
        }

        /// <summary>
        /// 工作流关系图; null when the content has no img.
        /// </summary>
        public PSWorkflowImage Image
        {
            get
            {
                if (this._image == null && this._parse.Image != null)
                {
                    this._image = new PSWorkflowImage(this._parse.Image, this._parse, this._site);
                }
                return this._image;
            }
        }

        public CultureInfo CurrentInfo
        {
            get { return this._parse.CurrentCulture; }
        }

        public string DisplayName
        {
            get { return this._parse.DisplayName; }
        }

        /// <summary>
        /// The state typed "start"; without one, the first state in the content; null when there
        /// are no states.
        /// </summary>
        public PSWorkflowState FirstState
        {
            get
            {
                PSWorkflowState first = null;
                foreach (XmlNode node in this._parse.GetStates())
                {
                    PSWorkflowState state = this.States[node.Attributes["name"].Value];
                    if (state.StateType == PSWorkflowStateType.start)
                    {
                        return state;
                    }
                    if (first == null)
                    {
                        first = state;
                    }
                }
                return first;
            }
        }

        /// <summary>
        /// The state with the given name, or null.
        /// </summary>
        public PSWorkflowState GetState(string name)
        {
            PSWorkflowState state = null;
            this.States.TryGetValue(name, out state);
            return state;
        }

        public Dictionary<string, PSWorkflowState> GetStates()
        {
            return this.States;
        }

        /// <summary>
        /// The action definition with the given name, or null.
        /// </summary>
        public PSWorkflowAction GetAction(string name)
        {
            XmlNode node = this._parse.GetAction(name);
            if (node == null)
            {
                return null;
            }
            return new PSWorkflowAction(node, this._parse, this._site);
        }

        public Guid ID
        {
            get { return this._parse.ID; }
        }

        public XmlNode MetadataSchema
        {
            get { return this._parse.MetadataSchema; }
        }

        public string Name
        {
            get { return this._parse.Name; }
        }

        /// <summary>
        /// 状态集合, keyed by state name; two states with one name throw ArgumentException.
        /// </summary>
        public Dictionary<string, PSWorkflowState> States
        {
            get
            {
                if (this._states == null)
                {
                    Dictionary<string, PSWorkflowState> states = new Dictionary<string, PSWorkflowState>();
                    foreach (XmlNode node in this._parse.GetStates())
                    {
                        PSWorkflowState state = new PSWorkflowState(node, this._parse, this._site);
                        states.Add(state.Name, state);
                    }
                    this._states = states;
                }
                return this._states;
            }
        }

        /// <summary>
        /// 得到工作流程对象: the template content XML.
        /// </summary>
        public string GetWorkflowTemplateObject()
        {
            return this._content;
        }

        /// <summary>
        /// The content XML as given, as written back inside templatecontent.
        /// </summary>
        public override string ToString()
        {
            return this._content;
        }
    }
}
