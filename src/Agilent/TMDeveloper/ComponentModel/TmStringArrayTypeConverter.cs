/*
 * Turns a string array into comma-joined text and back; any other source or target type is handed
 * to ArrayConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Converts a string array to and from its comma-separated text.
    /// </summary>
    public class TmStringArrayTypeConverter : ArrayConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                // Empty text gives an empty array, since Split would return one empty element;
                // other text splits on every comma with spaces kept, so "a, b" gives "a" and " b".
                return text.Length == 0 ? new string[0] : text.Split(',');
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string[] items = value as string[];
            if (destinationType == typeof(string) && items != null)
            {
                // Joins with a bare comma, so {"a","b"} becomes "a,b", the form ConvertFrom
                // splits.
                return string.Join(",", items);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
