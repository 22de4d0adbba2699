/*
 * Holds a formula: a yield quantity and the component items, each with its own quantity.
 */
using System.Collections.Generic;

namespace ValbeVan.Common.Models
{
    public sealed class ProductFormularModel
    {
        public ProductFormularModel(double quantity, IEnumerable<ProductFormularItem> items)
        {
            // Zero, negative and NaN quantities become 1. The items sequence is stored as given
            // and may be null.
            Quantity = quantity > 0 ? quantity : 1;
            Items = items;
        }

        public double Quantity { get; }

        public IEnumerable<ProductFormularItem> Items { get; }
    }

    public sealed class ProductFormularItem
    {
        public ProductFormularItem(string id, double quantity)
        {
            Id = id;
            Quantity = quantity;
        }

        public string Id { get; }
        
        public double Quantity { get; }
    }
}
