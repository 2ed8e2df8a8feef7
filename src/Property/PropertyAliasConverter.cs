using System;
using System.ComponentModel;
using System.Globalization;


namespace DormeMex.ClientLibrary.Property
{
    class PropertyAliasConverter : PropertySortedTypeConverter
    {
        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            // Shows an alias by its DisPlayName when turned into a string; every other conversion
            // goes to the base converter.
            if (destinationType == typeof(string) &&
               (value is PSPropertyAlias))
            {
                return ((PSPropertyAlias)value).DisPlayName;
            }
            return base.ConvertTo(context, culture,
              value, destinationType);
        }
    }
}
