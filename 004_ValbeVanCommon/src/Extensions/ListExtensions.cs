/*
 * Returns true when the sequence has no elements; a null sequence throws from Any.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Extensions
{
    public static class ListExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> list)
        {
            return !list.Any();
        }
    }
}
