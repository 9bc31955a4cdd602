/*
 * Converts between a Type and its name as text. Text is resolved with Type.GetType, and a Type is
 * written as its assembly-qualified name. Any other conversion goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Converts an asset type to and from its type name.
    /// </summary>
    public class AssetTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string name = value as string;
            if (name != null)
            {
                // Empty text means no type and gives null. A name that cannot be resolved throws,
                // because of the true argument, instead of giving null.
                return name.Length == 0 ? null : Type.GetType(name, true);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Type type = value as Type;
            if (destinationType == typeof(string) && type != null)
            {
                // The assembly-qualified name lets Type.GetType in ConvertFrom find types outside
                // the calling assembly and mscorlib.
                return type.AssemblyQualifiedName;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
