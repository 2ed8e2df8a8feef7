using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using DormeMex.ClientLibrary.Resources;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// 模板的属性类别集合。An IList so PSCategoryCollectionEditor can edit it; as an
    /// ICustomTypeDescriptor it shows one grid row per category.
    /// </summary>
    [Editor(typeof(PSCategoryCollectionEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(PSCollectionConverter))]
    public class PSCategoryCollection : PSDescriptorCollection
    {
        private PSPropertyTempLate _Package;

        /// <summary>
        /// Reads one category from each PropertyCategory element of the list.
        /// </summary>
        public PSCategoryCollection(PSPropertyTempLate package, XmlNodeList nodes)
        {
            this._Package = package;
            foreach (XmlNode node in nodes)
            {
                this.InnerList.Add(new PSPropertyCategory(package, node));
            }
        }

        public PSPropertyCategory this[int index]
        {
            get { return (PSPropertyCategory)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// A category put into the collection (for example by the collection editor) belongs to
        /// this template from then on; one without a name gets a free "new item" name.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            this.Join((PSPropertyCategory)value);
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            this.Join((PSPropertyCategory)newValue);
        }

        private void Join(PSPropertyCategory category)
        {
            category.Package = this._Package;
            if (string.IsNullOrEmpty(category.CategoryName))
            {
                category.CategoryName = this.NewName();
            }
        }

        private string NewName()
        {
            for (int i = 1; ; i++)
            {
                string name = StringInformationRes.NewItems + i.ToString(CultureInfo.CurrentCulture);
                bool used = false;
                foreach (PSPropertyCategory category in this.InnerList)
                {
                    if (string.Compare(category.CategoryName, name, true, CultureInfo.CurrentCulture) == 0)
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
            if (this._Package != null)
            {
                this._Package.RaiseEvent();
            }
        }

        #region ICustomTypeDescriptor

        /// <summary>
        /// One row per category, in collection order.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pds = new PropertyDescriptorCollection(null);
            for (int i = 0; i < this.Count; i++)
            {
                pds.Add(new PSCategoryCollectionDescriptor(this, i));
            }
            return pds;
        }

        #endregion
    }
}
