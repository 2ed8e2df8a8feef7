using System;
using System.ComponentModel;
using System.Globalization;


namespace DormeMex.ClientLibrary.Property
{
    class PropertyConverter : PropertySortedTypeConverter
    {
        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            // Shows a property definition by its PropertyName when turned into a string; every
            // other conversion goes to the base converter.
            if (destinationType == typeof(string) &&
               (value is PSPropertyBase))
            {
                return ((PSPropertyBase)value).PropertyName;
            }
            return base.ConvertTo(context, culture,
              value, destinationType);
        }
    }
}
