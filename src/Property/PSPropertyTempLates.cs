using System;
using System.Collections.Generic;
using System.Xml;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 站点属性模板注册表。Holds the property templates of the logged-on site, keyed by template
    /// type (for example "PSItem.PSFile.DOCX").
    /// </summary>
    public static class PSPropertyTempLates
    {
        private static PSPropertyTempLateCollection _PropertyTempLates = new PSPropertyTempLateCollection();

        /// <summary>
        /// 当前站点的属性模板
        /// </summary>
        public static PSPropertyTempLateCollection PropertyTempLates
        {
            get { return _PropertyTempLates; }
        }

        /// <summary>
        /// Loads the site's templates again from the server (PSStorage GetPropertyTemplates,
        /// answered as &lt;TempLates&gt;&lt;TempLate ...&gt;...&lt;/TempLate&gt;...&lt;/TempLates&gt;, each
        /// child in the form PSPropertyTempLate.Serialize writes) and replaces the registry, so
        /// property lists cached on the old templates are dropped too.
        /// </summary>
        public static void Refresh()
        {
            string result = WebServiceHelper.DefaultHelper.PSStorageHelper.GetPropertyTemplates();
            WebServiceHelper.HandleResult(result);

            PSPropertyTempLateCollection templates = new PSPropertyTempLateCollection();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(result);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    templates.Add(PSPropertyTempLate.DeSerialize(node.OuterXml));
                }
            }
            _PropertyTempLates = templates;
        }
    }

    /// <summary>
    /// 属性模板集合, looked up by template type without regard to case.
    /// </summary>
    public class PSPropertyTempLateCollection
    {
        private Dictionary<string, PSPropertyTempLate> _Items = new Dictionary<string, PSPropertyTempLate>(StringComparer.OrdinalIgnoreCase);

        internal PSPropertyTempLateCollection()
        {
        }

        /// <summary>
        /// The template of a type; null when the site has none.
        /// </summary>
        public PSPropertyTempLate this[string templateType]
        {
            get
            {
                PSPropertyTempLate template;
                return _Items.TryGetValue(templateType, out template) ? template : null;
            }
        }

        public bool Contains(string templateType)
        {
            return _Items.ContainsKey(templateType);
        }

        /// <summary>
        /// A later template of the same type replaces an earlier one.
        /// </summary>
        internal void Add(PSPropertyTempLate template)
        {
            _Items[template.TemplateType] = template;
        }
    }
}
