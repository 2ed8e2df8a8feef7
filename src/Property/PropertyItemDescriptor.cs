using System;
using System.ComponentModel;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// Wraps another descriptor and forwards to it, except that read-only follows the property's
    /// CanDesign flag.
    /// </summary>
    internal class PropertyItemDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor PropertyDescriptorthis;
        private PSPropertyBase Property;

        public PropertyItemDescriptor(PropertyDescriptor P, PSPropertyBase property)
            : base(P.Name, null)
        {
            PropertyDescriptorthis = P;
            this.Property = property;
        }
        public override bool CanResetValue(object component)
        {
            return PropertyDescriptorthis.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return PropertyDescriptorthis.ComponentType; }
        }

        public override object GetValue(object component)
        {
            return PropertyDescriptorthis.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get 
            {
                if (!Property.CanDesign)
                    return true ;
                return false ;
            }
        }

        public override Type PropertyType
        {
            get { return PropertyDescriptorthis.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            PropertyDescriptorthis.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            PropertyDescriptorthis.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always false, so values are never reported as changed from default, whatever the
            // wrapped descriptor says.
            return false;
        }

        public override string DisplayName
        {
            get
            {
                return PropertyDescriptorthis.DisplayName ;
            }
        }

        public override string Category
        {
            get
            {
                return PropertyDescriptorthis.Category ;
            }
        }

        public override string Description
        {
            get
            {
                return PropertyDescriptorthis.Description ;
            }
        }
    }
}
