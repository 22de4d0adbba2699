/*
 * Maps dbo.PriceGroupItems: a row that refers to one product by ProductId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceGroupItems")]
    public class PriceGroupItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PriceGroupItemId { get; set; }

        [Column]
        public int ProductId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            // Keeps the product's PriceGroupItems set in step: the old product loses this row and
            // the new one gains it, and ProductId takes the new product's id, or 0 for null.
            // Nulling the stored reference first lets a re-entrant set to null return at once.
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.PriceGroupItems.Remove(this);
                _Product.Entity = value;
                value?.PriceGroupItems.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
