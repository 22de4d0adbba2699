/*
 * Maps a SupplierProducts row that links one product to a supplier id. The Product setter keeps
 * Product.SupplierProducts and ProductId in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SupplierProducts")]
    public class SupplierProduct
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int SupplierProductId { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int SupplierId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                // Returns when value is already the loaded product. Otherwise the row is removed
                // from the old product's SupplierProducts and added to the new one's, and
                // ProductId is copied, 0 for null.
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.SupplierProducts.Remove(this);
                _Product.Entity = value;
                value?.SupplierProducts.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
