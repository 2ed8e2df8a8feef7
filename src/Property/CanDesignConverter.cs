/*
 * Converts the CanDesign flag between bool and the localized YES and No resource texts for the
 * property grid.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using DormeMex.ClientLibrary.Resources;


namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// Shows the CanDesign flag as the localized yes/no text and reads that text (or
    /// "True"/"False") back.
    /// </summary>
    class CanDesignConverter : BooleanConverter
    {
        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            if (destinationType == typeof(string) &&
               (value is bool))
            {
                // Only bool values going to string are localized; every other conversion falls to
                // BooleanConverter.
                return (bool)value ? StringInformationRes.YES : StringInformationRes.No;
            }
            return base.ConvertTo(context, culture,
              value, destinationType);
        }

        public override object ConvertFrom(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value)
        {
            if (value is string)
            {
                string text = ((string)value).Trim();
                // After trimming, the text must equal a resource string exactly, case included;
                // text matching neither goes to BooleanConverter, which still reads "True" and
                // "False".
                if (text == StringInformationRes.YES)
                {
                    return true;
                }
                if (text == StringInformationRes.No)
                {
                    return false;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
