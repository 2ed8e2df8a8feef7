using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// Converter of the template collections: expandable, so the grid lists the items under the
    /// collection, and shown as the usual "(Collection)" text.
    /// </summary>
    internal class PSCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            if (destinationType == typeof(string) &&
               (value is ICollection))
            {
                return new CollectionConverter().ConvertTo(context, culture, value, destinationType);
            }
            return base.ConvertTo(context, culture,
              value, destinationType);
        }
    }
}
