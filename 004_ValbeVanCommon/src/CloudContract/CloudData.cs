/*
 * Generic list container for cloud transfers. Create copies the given items into a new list, and
 * Items starts empty rather than null.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.CloudContract
{
    public class CloudData<T> where T : class
    {
        public List<T> Items { get; set; } = new List<T>();

        public static CloudData<T> Create(params T[] items)
        {
            return new CloudData<T> { Items = items.ToList() };
        }
    }
}
