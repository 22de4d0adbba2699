/*
 * An immutable production formula: an output quantity plus component items, each an id with a
 * quantity. Utils serializes it as id=qty,...|quantity.
 */
namespace ValbeVan.Common
{
    public sealed class ProductFormularModel
    {
        public ProductFormularModel(double quantity, System.Collections.Generic.IEnumerable<ProductFormularItem> items)
        {
            // Zero, negative and NaN quantities become 1, so Quantity is always positive.
            Quantity = quantity > 0 ? quantity : 1;
            Items = items;
        }

        public double Quantity { get; }

        public System.Collections.Generic.IEnumerable<ProductFormularItem> Items { get; }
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
