/*
 * Tells whether a sequence has no elements; a null sequence throws.
 */
namespace ValbeVan.Common
{
    using System.Collections.Generic;
    using System.Linq;

    public static class ListExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> list) => !list.Any();
    }
}
