using System;
using System.Collections;
using System.ComponentModel;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// Base of the template collections (categories, properties, aliases): a list the collection
    /// editors can edit, which a PropertyGrid shows through the rows GetProperties gives.
    /// </summary>
    public abstract class PSDescriptorCollection : CollectionBase, ICustomTypeDescriptor
    {
        /// <summary>
        /// Every change of the collection (for example the collection editor's Clear and Add on
        /// OK) calls Changed; the category and property collections raise the template's PropertyChanged.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            this.Changed();
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            this.Changed();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            this.Changed();
        }

        protected override void OnClearComplete()
        {
            this.Changed();
        }

        protected virtual void Changed()
        {
        }

        #region ICustomTypeDescriptor

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return this.GetProperties();
        }

        public abstract PropertyDescriptorCollection GetProperties();

        #endregion
    }
}
