/*
 * Converts values of the enum T to and from the text a property grid shows, and supplies the
 * drop-down list. ConvertTo and ConvertFrom both go through GetDisplayName, so the text written
 * for a value is the same text matched when reading it back. Values and text this class does not
 * handle fall through to EnumConverter. GetStandardValues builds the drop-down items with repeated
 * values removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using DormeMex.ClientLibrary.Resources;


namespace DormeMex.ClientLibrary.Property
{
    /// <summary>
    /// Converter for an enum-typed grid field (PSPropertyType, BooleanType, PSPermissionType): the
    /// drop-down lists each value once, even where the enum gives one value two names, and the
    /// property types and yes/no are shown in the localized text. Both that text and the member
    /// names are read back.
    /// </summary>
    class PSEmnuTypeConvert<T> : EnumConverter
    {
        /// <summary>
        /// Passes typeof(T) to EnumConverter for the base conversions; T must be an enum, because
        /// Enum.GetValues(typeof(T)) below throws ArgumentException for any other type.
        /// </summary>
        public PSEmnuTypeConvert()
            : base(typeof(T))
        {
        }

        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            // Only a T going to string gets the display text; every other target type is left to
            // EnumConverter.
            if (destinationType == typeof(string) &&
               (value is T))
            {
                return GetDisplayName(value);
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
                // Trimmed so spaces typed around the text in the grid still match; the comparison
                // below is exact and case-sensitive.
                string text = ((string)value).Trim();
                // Tries each value's display text in declaration order and returns the first
                // match, so localized text reads back to its value; text matching none, such as a
                // plain member name, falls to EnumConverter's parsing.
                foreach (object item in Enum.GetValues(typeof(T)))
                {
                    if (GetDisplayName(item) == text)
                    {
                        return item;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<T> values = new List<T>();
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                // Enum.GetValues gives one entry per member name, so two names for one value give
                // two equal entries; Contains compares by value and keeps only the first.
                if (!values.Contains(item))
                {
                    values.Add(item);
                }
            }
            return new StandardValuesCollection(values);
        }

        /// <summary>
        /// Only the four listed PSPropertyType values and BooleanType get localized text; any other
        /// value, including other PSPropertyType members, uses its enum ToString name.
        /// </summary>
        private static string GetDisplayName(object value)
        {
            if (value is PSPropertyType)
            {
                PSPropertyType type = (PSPropertyType)value;
                if (type == PSPropertyType.String)
                {
                    return StringInformationRes.String;
                }
                if (type == PSPropertyType.Numeric)
                {
                    return StringInformationRes.Value;
                }
                if (type == PSPropertyType.DateTime)
                {
                    return StringInformationRes.Date;
                }
                if (type == PSPropertyType.Enum)
                {
                    return StringInformationRes.Enumeration;
                }
            }
            if (value is BooleanType)
            {
                // Every BooleanType value other than True is shown as the No text.
                return (BooleanType)value == BooleanType.True ? StringInformationRes.YES : StringInformationRes.No;
            }
            return value.ToString();
        }
    }
}
