using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ProductFormulas")]
    public class ProductFormula
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product { get => _Product.Entity; set => _Product.Entity = value; }

        private EntitySet<ProductFormulaMaterial> _ProductFormulaMaterials = new EntitySet<ProductFormulaMaterial>();
        [Association(Storage = "_ProductFormulaMaterials", ThisKey = "Id", OtherKey = "ProductFormulaId")]
        public EntitySet<ProductFormulaMaterial> ProductFormulaMaterials { get => _ProductFormulaMaterials; set => _ProductFormulaMaterials.Assign(value); }
    }
}
