/*
 * Wraps an existing PropertyDescriptor and forwards reading, writing, resetting, type, name,
 * category and description to it. The read-only state comes from the paired PSPropertyBase's
 * CanDesign flag instead, and the descriptor never asks for serialization.
 */
using System;
using System.ComponentModel;

namespace DormeMex.ClientLibrary.Property
{
    internal class PropertyItemDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor innerDescriptor;
        /// <summary>
        /// Must be non-null, because IsReadOnly reads its CanDesign on every call.
        /// </summary>
        private PSPropertyBase Property;

        /// <summary>
        /// The name is copied from the inner descriptor, and no attributes are passed to the base.
        /// </summary>
        public PropertyItemDescriptor(PropertyDescriptor descriptor, PSPropertyBase property)
            : base(descriptor.Name, null)
        {
            innerDescriptor = descriptor;
            this.Property = property;
        }
        public override bool CanResetValue(object component)
        {
            return innerDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return innerDescriptor.ComponentType; }
        }

        public override object GetValue(object component)
        {
            return innerDescriptor.GetValue(component);
        }

        /// <summary>
        /// Ignores the inner descriptor's own IsReadOnly: a property that can be designed reports
        /// writable, and any other reports read-only.
        /// </summary>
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
            get { return innerDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            innerDescriptor.ResetValue(component);
        }

        /// <summary>
        /// Forwards to the inner descriptor without consulting IsReadOnly.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            innerDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override string DisplayName
        {
            get
            {
                return innerDescriptor.DisplayName ;
            }
        }

        public override string Category
        {
            get
            {
                return innerDescriptor.Category ;
            }
        }

        public override string Description
        {
            get
            {
                return innerDescriptor.Description ;
            }
        }
    }
}
