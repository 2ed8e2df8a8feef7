/*
 * Holds one property template: its dotted type name, raw PropertyTempLate XML, multilingual
 * aliases, parsed categories, and id, author and date metadata. A template comes either from the
 * public constructor, which parses bare template content, or from DeSerialize, which reads the
 * TempLate wrapper in the layout Serialize writes. GetTemplateContent walks each dotted prefix of
 * the type through the shared PSPropertyTempLates registry and merges their categories, ancestors
 * first, marking inherited properties. Property lookups flatten the categories in order on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel;
using DormeMex.ClientLibrary.Resources;
using System.Drawing.Design;

namespace DormeMex.ClientLibrary.Property
{
	public class PSPropertyTempLate
	{
        
        #region 数据成员、相关事件

        public delegate void PropertyChangedHandler(object sender, EventArgs e);
        public event PropertyChangedHandler PropertyChanged;
        /// <summary>
        /// Invokes PropertyChanged with this template as sender and fresh EventArgs; the null check
        /// skips the call when nothing has subscribed, since invoking a null delegate throws.
        /// </summary>
        public void RaiseEvent()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new EventArgs());
            }
        }

        #endregion


        #region 属性

        /// <summary>
        /// Starts empty so Aliases can be read before any content is parsed; both creation paths
        /// then overwrite it with the parsed Aliases children.
        /// </summary>
        private PSPropertyAliasCollection _Aliases = new PSPropertyAliasCollection();
		/// <summary>
		/// 多语言支持
		/// </summary>
        [RefreshProperties(RefreshProperties.All)]
		[DisplayName("多语言设置")]
		[Description("模板多语言设置")]
        public PSPropertyAliasCollection Aliases
		{
			get
			{
                return _Aliases;
			}
            set { _Aliases = value; }
		}
		/// <summary>
		/// Found by name through the component-model ShouldSerialize convention, so an alias
		/// collection with no entries counts as the default value.
		/// </summary>
		private bool ShouldSerializeAliases()
		{
			return (Aliases.Count != 0);
		}
        
		/// <summary>
		///模板类名
		/// </summary>
        private string _TemplateType;
        [Browsable(false)]
        public string TemplateType
        {
            get
            {
                return _TemplateType;
            }
            set
            {
                _TemplateType = value;
            }
        }

		/// <summary>
		/// 模板名称
		/// </summary>
        [Browsable(false)]
        public string TemplateName
        {
            get
            {
                // Falls back to the raw type name when no alias applies: an empty CurrentName with
                // TemplateType "PSItem.PSFile" yields "PSItem.PSFile".
                if (string.IsNullOrEmpty(Aliases.CurrentName))
                {
                    return TemplateType;
                }
                else
                {
                    return Aliases.CurrentName;
                }
            }
        }
        
        /// <summary>
        /// 模板内容
        /// </summary>
        private string _TemplateContent;
        [Browsable(false)]
        public string TemplateContent
        {
            get { return _TemplateContent; }
            set { _TemplateContent = value; }
        }

        /// <summary>
        /// Merges this template with every registered template whose type is a dotted prefix of it,
        /// under PropertyTempLate/Properties, and returns the document as a string. Content is read
        /// from the registry entries, not from this instance's _TemplateContent, so a type missing
        /// from the registry contributes nothing of its own.
        /// </summary>
        public string GetTemplateContent()
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml("<PropertyTempLate><Properties/></PropertyTempLate>");
            XmlNode propertiesNode = xmlDocument.SelectSingleNode("//Properties");
            string[] types = TemplateType.Split('.');
            string typePrefix = string.Empty;
            for (int i = 0; i < types.Length; i++)
            {
                // For TemplateType "PSItem.PSFile.Doc" the loop visits "PSItem", "PSItem.PSFile",
                // then "PSItem.PSFile.Doc", so ancestor properties land before the template's own
                // in each category.
                typePrefix = (i==0)?types[i]:(typePrefix+"."+types[i] );
                XmlDocument contentDoc = new XmlDocument();
                contentDoc.XmlResolver = null;
                // Prefixes with no registered template are skipped.
                if (PSPropertyTempLates.PropertyTempLates .Contains (typePrefix))
                {
                    contentDoc.LoadXml(PSPropertyTempLates.PropertyTempLates[typePrefix]._TemplateContent);

                    XmlNodeList categoryNodes = contentDoc.SelectNodes("//PropertyCategory");
                    foreach (XmlNode node in categoryNodes)
                    {
                        // Finds a category already merged under the same Name attribute, which
                        // lets several levels contribute to one category.
                        XmlNode category = xmlDocument.SelectSingleNode("//Properties/*[@Name=" + UserSetting.XPathLiteral(((XmlElement)node).Attributes["Name"].Value) + "]");
                        if (typePrefix != TemplateType)
                        {
                            // Each property from an ancestor gets an Inherit attribute naming that
                            // ancestor's TemplateName; it is set on the source nodes before
                            // import, so both branches below carry it into the merged document.
                            foreach (XmlNode child in node.ChildNodes)
                            {
                                ((XmlElement)child).SetAttribute("Inherit", PSPropertyTempLates.PropertyTempLates[typePrefix].TemplateName);
                            }
                            // A category seen at an earlier level receives only the properties;
                            // otherwise the whole category element is copied, keeping its own
                            // attributes.
                            if (category != null)
                            {
                                foreach (XmlNode child in node.ChildNodes)
                                {
                                    category.AppendChild(xmlDocument.ImportNode(child, true));
                                }
                            }
                            else
                            {
                                propertiesNode.AppendChild(xmlDocument.ImportNode(node, true));
                            }
                        }
                        else
                        {
                            // The template's own level merges the same way but leaves its
                            // properties without an Inherit mark.
                            if (category != null)
                            {
                                foreach (XmlNode child in node.ChildNodes)
                                {
                                    category.AppendChild(xmlDocument.ImportNode(child, true));
                                }
                            }
                            else
                            {
                                propertiesNode.AppendChild(xmlDocument.ImportNode(node, true));
                            }
                        }
                    }
                }
            }
            return xmlDocument.OuterXml;
        }

        /// <summary>
        /// 模板Id
        /// </summary>
		private string _ID;
        [Browsable(false)]
        public string Id
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// 是否是文档模板
        /// </summary>
        [Browsable(false)]
        public bool ISFileType
        {
            get
            {
                // True when the type begins with "psitem.psfile." in any letter case; exactly
                // "PSItem.PSFile" lacks the trailing dot and gives false. TemplateType must be
                // set, since ToLower is called on it.
                return TemplateType.ToLower(System.Globalization.CultureInfo.CurrentCulture).StartsWith(
                    "psitem.psfile.", System.StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion

		/// <summary>
		/// Re-raises a change from another object as this template's own PropertyChanged.
		/// </summary>
		private void PropertiesPackage_PropertyChanged(object sender, EventArgs e)
        {
            RaiseEvent();
        }

		public PSCategoryCollection Categorys
		{
			get
			{
				return _Categorys;
			}
		}

		/// <summary>
		/// 序列化模板
		/// </summary>
		/// <returns></returns>
		public string Serialize(params bool[] ignoreError)
		{
			// Builds the TempLate wrapper that DeSerialize reads: metadata attributes, then a
			// PropertyTempLate element holding the aliases followed by each category in collection
			// order. ignoreError is passed unchanged to every category's ToXml.
			StringBuilder tempStr = new StringBuilder();

			// Dates are written in the sortable form, the same under every culture.
			tempStr.AppendFormat(
                System.Globalization.CultureInfo.InvariantCulture,
                "<TempLate ID=\"{0}\" Type=\"{1}\" Creator=\"{2}\" Modifier=\"{3}\" Create=\"{4:s}\" Modify=\"{5:s}\">", 
                _ID, _TemplateType,_Creator,_Modifier ,_CreateDate,_ModifyDate);

			tempStr.Append("<PropertyTempLate>");

			tempStr.Append(this.Aliases.ToXml());
			foreach (PSPropertyCategory pc in _Categorys)
			{
                tempStr.Append(pc.ToXml(ignoreError));
			}

			tempStr.Append("</PropertyTempLate></TempLate>");

			return tempStr.ToString();
		}

		private string _Creator;
		private string _Modifier;
		private DateTime _CreateDate;

		private DateTime _ModifyDate;

		private PSCategoryCollection _Categorys;

		/// <summary>
		/// 获得此模板所有属性
		/// </summary>
		/// <returns></returns>
		public List<PSPropertyBase> GetProperties()
		{
            // Builds a new list on each call, categories in order and properties in order within
            // each, so adding or removing list items leaves the categories unchanged.
            List<PSPropertyBase> properties = new List<PSPropertyBase>();
			foreach (PSPropertyCategory category in Categorys)
			{
				foreach (PSPropertyBase p in category.Propertys)
				{
					properties.Add(p);
				}
			}

			return properties;
		}

		/// <summary>
		/// 根据属性名获得属性对象
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public PSPropertyBase GetPropertyEntity(string propertyName)
		{
            // Linear search over a freshly built list; names compare case-sensitively, the first
            // match wins and null means no property has that name.
            foreach (PSPropertyBase property in GetProperties())
			{
				if (property.PropertyName == propertyName)
				{
					return property;
				}
			}

			return null;
		}

		

		/// <summary>
		/// Builds a template straight from its PropertyTempLate content.
		/// </summary>
		public PSPropertyTempLate(string templatetype, string templatecontent)
		{
			// Expects content rooted at PropertyTempLate; Id, creator, modifier and dates keep
			// their defaults on this path.
			_TemplateType = templatetype;
			_TemplateContent = templatecontent;

			XmlNodeList nodeCategory = null;

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(templatecontent);


			// Matches PropertyCategory elements at any depth, unlike the grandchild-only path
			// DeSerialize uses.
			nodeCategory = doc.GetElementsByTagName("PropertyCategory");

			_Categorys = new PSCategoryCollection(this,nodeCategory);
            _Aliases = new PSPropertyAliasCollection(doc.SelectNodes("/PropertyTempLate/Aliases/*"));
		}

		private PSPropertyTempLate()
		{
		}

		/// <summary>
		/// 反序列化模板
		/// </summary>
		/// <param name="xmlContent"></param>
		/// <returns></returns>
		public static PSPropertyTempLate DeSerialize(string xmlContent)
		{
			PSPropertyTempLate tempLate = new PSPropertyTempLate();


			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xmlContent);
			// The TempLate element must be the document's first node, so an XML declaration or
			// comment before it would make root the wrong node; ID, Type, Creator, Modifier,
			// Create and Modify must all be present or reading Value throws
			// NullReferenceException.
			XmlNode root = doc.FirstChild;

			tempLate.Id = root.Attributes["ID"].Value.ToString();

			tempLate.TemplateType = root.Attributes["Type"].Value.ToString();

			// Keeps the first child's markup verbatim, the PropertyTempLate element, so the public
			// constructor could rebuild the template from it.
			tempLate.TemplateContent = root.ChildNodes[0].OuterXml;

			tempLate._Creator = root.Attributes["Creator"].Value.ToString();

			tempLate._Modifier = root.Attributes["Modifier"].Value.ToString();

			// Dates in the sortable form Serialize writes are read culture-free; templates saved
			// earlier with the current culture still read.
			if (!DateTime.TryParseExact(root.Attributes["Create"].Value, "s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempLate._CreateDate))
				tempLate._CreateDate = DateTime.Parse(root.Attributes["Create"].Value.ToString(), System.Globalization.CultureInfo.CurrentCulture);

			if (!DateTime.TryParseExact(root.Attributes["Modify"].Value, "s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tempLate._ModifyDate))
				tempLate._ModifyDate = DateTime.Parse(root.Attributes["Modify"].Value.ToString(), System.Globalization.CultureInfo.CurrentCulture);

			// Categories and aliases are read one level below the root, inside PropertyTempLate
			// where Serialize writes them.
			tempLate._Categorys = new PSCategoryCollection(tempLate, root.SelectNodes("./*/PropertyCategory"));

            tempLate._Aliases = new PSPropertyAliasCollection(root.SelectNodes("./*/Aliases/*"));

			return tempLate;
		}		

		public override string ToString()
		{
			return TemplateName;
		}

        private PSProperties  _properties;
        public PSProperties  Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
	}
}
