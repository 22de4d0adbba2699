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
        public Product Product { get => _Product.Entity; set => _Product.Entity = value; }
    }
}
