using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 属性类别中的属性定义集合。An IList so PSPropertyCollectionEditor can edit it; as an
    /// ICustomTypeDescriptor it shows one grid row per property.
    /// </summary>
    [Editor(typeof(PSPropertyCollectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PSCollectionConverter))]
    public class PSPropertyCollection : PSDescriptorCollection
    {
        private PSPropertyCategory _Category;

        public PSPropertyCollection(PSPropertyCategory category)
        {
            this._Category = category;
        }

        /// <summary>
        /// Reads one definition from each Property element of the list. The Inherit attribute,
        /// stamped by PSPropertyTempLate.GetTemplateContent on properties of an ancestor template,
        /// names the base class and marks the definition inherited.
        /// </summary>
        public PSPropertyCollection(PSPropertyCategory category, XmlNodeList nodes)
        {
            this._Category = category;
            foreach (XmlNode node in nodes)
            {
                XmlAttribute inherit = node.Attributes["Inherit"];
                this.InnerList.Add(new PSPropertyBase(category, node, inherit == null ? null : inherit.Value));
            }
        }

        public PSPropertyBase this[int index]
        {
            get { return (PSPropertyBase)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// A definition put into the collection (for example by the collection editor) belongs to
        /// this category from then on; one without a name gets a "new item" name that is free in
        /// the whole template.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            this.Join((PSPropertyBase)value);
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            this.Join((PSPropertyBase)newValue);
        }

        private void Join(PSPropertyBase property)
        {
            property.Category = this._Category;
            // The name setter checks the whole template, so a category not yet in a template
            // leaves the name to be set later.
            if (string.IsNullOrEmpty(property.PropertyName) && this._Category.Package != null)
            {
                property.PropertyName = this.NewName();
            }
        }

        private string NewName()
        {
            List<PSPropertyBase> properties = this._Category.Package.GetProperties();
            for (int i = 1; ; i++)
            {
                string name = StringInformationRes.NewItems + i.ToString(CultureInfo.CurrentCulture);
                bool used = false;
                foreach (PSPropertyBase property in properties)
                {
                    if (string.Compare(property.PropertyName, name, true, CultureInfo.CurrentCulture) == 0)
                    {
                        used = true;
                        break;
                    }
                }
                if (!used)
                {
                    return name;
                }
            }
        }

        protected override void Changed()
        {
            if (this._Category.Package != null)
            {
                this._Category.Package.RaiseEvent();
            }
        }

        #region ICustomTypeDescriptor

        /// <summary>
        /// One row per property, in collection order.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pds = new PropertyDescriptorCollection(null);
            for (int i = 0; i < this.Count; i++)
            {
                pds.Add(new PSPropertyCollectionDescriptor(this, i));
            }
            return pds;
        }

        #endregion
    }
}
