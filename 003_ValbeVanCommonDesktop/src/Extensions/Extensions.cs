/*
 * Small extension helpers: an emptiness test for sequences that accepts null, and StringBuilder
 * appends that run only when a condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValbeVan.Common.Desktop.Extensions
{
    public static class Extensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            // Any stops after the first element, and a null sequence counts as empty instead of
            // throwing.
            return enumerable == null || !enumerable.Any();
        }

        public static StringBuilder AppendIfTrue(this StringBuilder sb, bool condition, string value)
        {
            if (condition)
            {
                sb.Append(value);
            }
            // Returns the builder whether or not it appended, so calls can chain.
            return sb;
        }

        public static StringBuilder AppendLineIfTrue(this StringBuilder sb, bool condition, string value)
        {
            if (condition)
            {
                sb.AppendLine(value);
            }
            return sb;
        }
    }
}
