/*
 * Maps a row of dbo.StockCountItems for one product. The Product setter removes the item from the
 * old product's StockCountItems set, adds it to the new one's and copies the product's key into
 * ProductId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockCountItems")]
    public class StockCountItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int ProductId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                // Returns when the product is unchanged and already assigned, so a repeat set does
                // nothing.
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.StockCountItems.Remove(this);
                _Product.Entity = value;
                value?.StockCountItems.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
