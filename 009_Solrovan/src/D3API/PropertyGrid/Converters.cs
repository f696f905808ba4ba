/*
 * Type converters for the property grid. Booleans keep the stock behaviour, and enum values appear
 * as the Description text of their field, which maps back to the value when edited.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace D3API.PropertyGrid
{
    /// <summary>
    /// The converter of boolean properties in the property grid.
    /// </summary>
    public class BooleanTypeConverter : BooleanConverter
    {
    }

    /// <summary>
    /// Shows an enum value by the text of its LocalizedDescription and reads that text back.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        public LocalizedEnumConverter(Type type) : base(type) { }

        /// <summary>
        /// A value with no declared name gets null from GetName, so the empty name finds no field
        /// and ToString() is used, as it is for a field without a description.
        /// </summary>
        private string TextOf(object value)
        {
            var field = EnumType.GetField(Enum.GetName(EnumType, value) ?? "");
            var attr = field == null ? null
                : (DescriptionAttribute) Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attr == null ? value.ToString() : attr.Description;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                return TextOf(value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Returns the first value whose text matches, so fields sharing a description map to
            // the earlier one; unmatched text goes to EnumConverter's own parsing.
            string s = value as string;
            if (s != null)
                foreach (object v in Enum.GetValues(EnumType))
                    if (TextOf(v) == s) return v;
            return base.ConvertFrom(context, culture, value);
        }
    }
}
