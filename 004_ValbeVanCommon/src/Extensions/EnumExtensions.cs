using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ValbeVan.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The first-declared member name for the value. Appended members share the value of the
        /// member first declared for it, and ToString() may give any of the names.
        /// </summary>
        public static string GetName(this Enum value)
        {
            var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(x => x.MetadataToken).FirstOrDefault(x => x.GetValue(null).Equals(value));
            return field?.Name ?? value.ToString();
        }
    }

    /// <summary>Shows an enum value (combo items, tooltips, bindings) by its first-declared name.</summary>
    public class EnumNameConverter : EnumConverter
    {
        public EnumNameConverter(Type type) : base(type) { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is Enum e ? e.GetName() : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
