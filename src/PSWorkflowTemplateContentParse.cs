using System;
using System.Globalization;
using System.Threading;
using System.Xml;

namespace DormeMex.ClientLibrary
{
    /// <summary>
    /// 工作流模板内容解析器: reads the XML held in the "templatecontent" element of a
    /// workflowtemplate or instancetemplate.
    /// </summary>
    /// <remarks>
    /// Content format (one root element "workflow"):
    /// <list type="bullet">
    /// <item>workflow: id (guid, required; the template's ID), templateid (guid, optional; the
    /// source template when this content is an instance template's copy, used first for the image
    /// folder), name (required), img (optional, the diagram; a key of images).</item>
    /// <item>displayname culture="xx-XX": per-culture display name, allowed under workflow, state
    /// and actions/action. The one matching the current UI culture name exactly is used; without
    /// it the node's name attribute is used.</item>
    /// <item>images/image name= src=: maps an img key to a file under
    /// Site.Url/PSWorkflow/{templateid or id}/. An img value not listed is used as the file name.
    /// Image bytes are cached per process by img key alone, so keys should be unique across
    /// templates.</item>
    /// <item>metadataschema: optional, any content; returned as it is.</item>
    /// <item>states/state: name (required, unique), type (none|start|end, any case; the first
    /// state is the one typed start, else the first in document order; end marks a final state),
    /// form (optional), img (optional), notification culture="xx-XX" children.</item>
    /// <item>states/state/action: an action that can be taken in the state. name (required, an
    /// actions/action name, unique in the state), role ("owner", "from", "to" joined by '|':
    /// the instance owner, the sender or the recipients of the latest step may take it; missing
    /// means "to"), default ("true"/"false"), members/to enable="false" holding the default
    /// recipients as member elements (id, type): the recipients cannot be changed when the action
    /// runs (enable is read only when to has content).</item>
    /// <item>actions/action: the action definitions. name (required, unique), type
    /// (None|Complete|Reject|Suspend, case-sensitive; for the server, what a step taken with it
    /// does to the instance: instancestate stays 0, or becomes 1, -1, 2), state (target state
    /// name; "-1" goes back to the state the current one was entered from; "" stays in the
    /// current state; a missing attribute means no target), img (optional), initial/systemform display="true|false" with
    /// control name= enable="false" children (the dialog shown before the action runs and its
    /// disabled controls), and any child element holding operation type= target= elements
    /// (read with PSWorkflowAction.GetActionOperation(xpath, type)).</item>
    /// </list>
    /// Example:
    /// <code>
    /// &lt;workflow id="6f1c2a4e-0b7d-4c55-9a51-3e2f3c8d9a10" name="Approval" img="approval_diagram"&gt;
    ///   &lt;displayname culture="zh-CN"&gt;审批&lt;/displayname&gt;
    ///   &lt;displayname culture="en-US"&gt;Approval&lt;/displayname&gt;
    ///   &lt;images&gt;&lt;image name="approval_diagram" src="approval.png"/&gt;&lt;/images&gt;
    ///   &lt;metadataschema/&gt;
    ///   &lt;states&gt;
    ///     &lt;state name="Draft" type="start"&gt;
    ///       &lt;displayname culture="en-US"&gt;Draft&lt;/displayname&gt;
    ///       &lt;notification culture="en-US"&gt;Please submit the document.&lt;/notification&gt;
    ///       &lt;action name="Submit" role="owner|from" default="true"/&gt;
    ///     &lt;/state&gt;
    ///     &lt;state name="Review"&gt;
    ///       &lt;action name="Approve" role="to" default="true"/&gt;
    ///       &lt;action name="Reject" role="to"/&gt;
    ///     &lt;/state&gt;
    ///     &lt;state name="Done" type="end"/&gt;
    ///   &lt;/states&gt;
    ///   &lt;actions&gt;
    ///     &lt;action name="Submit" state="Review"&gt;
    ///       &lt;displayname culture="en-US"&gt;Submit&lt;/displayname&gt;
    ///       &lt;initial&gt;&lt;systemform display="true"&gt;&lt;control name="percent" enable="false"/&gt;&lt;/systemform&gt;&lt;/initial&gt;
    ///     &lt;/action&gt;
    ///     &lt;action name="Approve" type="Complete" state="Done"/&gt;
    ///     &lt;action name="Reject" type="Reject" state="-1"/&gt;
    ///   &lt;/actions&gt;
    /// &lt;/workflow&gt;
    /// </code>
    /// </remarks>
    public class PSWorkflowTemplateContentParse
    {
        private XmlDocument _doc;
        private XmlNode _root;

        public PSWorkflowTemplateContentParse(string content)
        {
            this._doc = new XmlDocument();
            this._doc.XmlResolver = null;
            this._doc.LoadXml(content);
            this._root = this._doc.DocumentElement;
        }

        /// <summary>
        /// 显示名称所用的区域: the current UI culture.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        /// 模板编号 (root "id" attribute).
        /// </summary>
        public Guid ID
        {
            get { return new Guid(this._root.Attributes["id"].Value); }
        }

        /// <summary>
        /// 源模板编号 (root "templateid" attribute); Guid.Empty when absent or empty.
        /// </summary>
        public Guid TemplateID
        {
            get
            {
                XmlAttribute attr = this._root.Attributes["templateid"];
                if (attr == null || string.IsNullOrEmpty(attr.Value))
                {
                    return Guid.Empty;
                }
                return new Guid(attr.Value);
            }
        }

        public string Name
        {
            get { return this._root.Attributes["name"].Value; }
        }

        public string DisplayName
        {
            get { return this.GetDisplayName(this._root); }
        }

        /// <summary>
        /// The root's "img" attribute, or null when there is none.
        /// </summary>
        public string Image
        {
            get
            {
                XmlAttribute attr = this._root.Attributes["img"];
                if (attr == null || string.IsNullOrEmpty(attr.Value))
                {
                    return null;
                }
                return attr.Value;
            }
        }

        public XmlNode MetadataSchema
        {
            get { return this._root.SelectSingleNode("metadataschema"); }
        }

        /// <summary>
        /// All state nodes in document order.
        /// </summary>
        public XmlNodeList GetStates()
        {
            return this._root.SelectNodes("states/state");
        }

        /// <summary>
        /// The state node with the given name, or null.
        /// </summary>
        public XmlNode GetState(string name)
        {
            return FindByName(this._root.SelectNodes("states/state"), name);
        }

        /// <summary>
        /// The action definition (actions/action) with the given name, or null.
        /// </summary>
        public XmlNode GetAction(string name)
        {
            return FindByName(this._root.SelectNodes("actions/action"), name);
        }

        /// <summary>
        /// The action nodes of a state, keyed by their name; empty when the state is unknown.
        /// </summary>
        public XmlNodeDictionary GetStateActions(string stateName)
        {
            XmlNodeDictionary dict = new XmlNodeDictionary();
            XmlNode nodeState = this.GetState(stateName);
            if (nodeState == null)
            {
                return dict;
            }
            foreach (XmlNode node in nodeState.SelectNodes("action"))
            {
                dict.Add(node.Attributes["name"].Value, node);
            }
            return dict;
        }

        /// <summary>
        /// The displayname child whose culture is the current culture's name; without one, the
        /// node's "name" attribute.
        /// </summary>
        public string GetDisplayName(XmlNode node)
        {
            foreach (XmlNode nodeName in node.SelectNodes("displayname"))
            {
                XmlAttribute attrCulture = nodeName.Attributes["culture"];
                if (attrCulture != null && attrCulture.Value == this.CurrentCulture.Name)
                {
                    return nodeName.InnerText;
                }
            }
            return node.Attributes["name"].Value;
        }

        /// <summary>
        /// The file name (URL tail under the template's image folder) of an img key.
        /// </summary>
        public string GetImage(string imgAttr)
        {
            XmlNode nodeImage = FindByName(this._root.SelectNodes("images/image"), imgAttr);
            if (nodeImage == null)
            {
                return imgAttr;
            }
            return nodeImage.Attributes["src"].Value;
        }

        private static XmlNode FindByName(XmlNodeList nodes, string name)
        {
            foreach (XmlNode node in nodes)
            {
                XmlAttribute attr = node.Attributes["name"];
                if (attr != null && attr.Value == name)
                {
                    return node;
                }
            }
            return null;
        }
    }
}
