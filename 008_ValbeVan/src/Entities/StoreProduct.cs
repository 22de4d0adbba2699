/*
 * Maps a StoreProducts row with per-store settings for one product: reorder quantity, shelf
 * capacity and transfer factor. The Product setter keeps Product.StoreProducts and ProductId in
 * step with the reference.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StoreProducts")]
    public class StoreProduct
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int ReorderQuantity { get; set; }

        [Column]
        public int ShelfCapacity { get; set; }

        [Column]
        public int StoreId { get; set; }

        [Column]
        public int TransferFactor { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                // Exits when value is already the loaded product, which ends any call back from
                // Product.StoreProducts. Otherwise the row leaves the old product's collection and
                // joins the new one, and ProductId takes the new key, or 0 for null.
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.StoreProducts.Remove(this);
                _Product.Entity = value;
                value?.StoreProducts.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }

        private EntityRef<Store> _Store;
        [Association(Storage = "_Store", ThisKey = "StoreId", OtherKey = "StoreId", IsForeignKey = true)]
        public Store Store { get => _Store.Entity; set => _Store.Entity = value; }
    }
}
