using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 属性别名集合（多语言）。An IList so PSPropertyAliasCollectionEditor can edit it; as an
    /// ICustomTypeDescriptor it shows one grid row per alias.
    /// </summary>
    [Editor(typeof(PSPropertyAliasCollectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PSCollectionConverter))]
    public class PSPropertyAliasCollection : PSDescriptorCollection
    {
        /// <summary>
        /// 初始化空的别名集合
        /// </summary>
        public PSPropertyAliasCollection()
        {
        }

        /// <summary>
        /// Reads one alias from each Alias element of the list.
        /// </summary>
        public PSPropertyAliasCollection(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                this.InnerList.Add(new PSPropertyAlias(node));
            }
        }

        public PSPropertyAlias this[int index]
        {
            get { return (PSPropertyAlias)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// The alias of a culture, for example "zh-CN"; the culture code is compared without regard
        /// to case. No match gives null.
        /// </summary>
        public PSPropertyAlias this[string cultureName]
        {
            get
            {
                foreach (PSPropertyAlias alias in this.InnerList)
                {
                    if (string.Equals(alias.CultureCode, cultureName, StringComparison.OrdinalIgnoreCase))
                    {
                        return alias;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 当前界面语言的别名，没有时为 null
        /// </summary>
        [Browsable(false)]
        public string CurrentName
        {
            get
            {
                PSPropertyAlias alias = this[PSLocalizedHelper.UICultureInfo.Name];
                return alias == null ? null : alias.DisPlayName;
            }
        }

        /// <summary>
        /// Writes the aliases wrapped in an Aliases element, the form the readers select with
        /// "Aliases/Alias"; an empty collection writes nothing.
        /// </summary>
        public string ToXml()
        {
            if (this.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<Aliases>\n");
            foreach (PSPropertyAlias alias in this.InnerList)
            {
                sb.Append(alias.ToXml());
            }
            sb.Append("</Aliases>\n");
            return sb.ToString();
        }

        #region ICustomTypeDescriptor

        /// <summary>
        /// One row per alias, in collection order.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pds = new PropertyDescriptorCollection(null);
            for (int i = 0; i < this.Count; i++)
            {
                pds.Add(new PSPropertyAliasCollectionDescriptor(this, i));
            }
            return pds;
        }

        #endregion
    }
}
