/*
 * Lets a property grid show a PSPropertyCategory as its category name; any other value or target
 * type goes to the base sorted converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace DormeMex.ClientLibrary.Property
{
    class CategoryConverter : PropertySortedTypeConverter
    {
        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            // A null value fails the is test and is passed to the base converter.
            if (destinationType == typeof(string) &&
               (value is PSPropertyCategory))
            {
                return ((PSPropertyCategory)value).CategoryName;
            }
            return base.ConvertTo(context, culture,
              value, destinationType);
        }
    }
}
