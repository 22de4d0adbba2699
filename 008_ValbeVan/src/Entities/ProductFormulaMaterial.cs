using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ProductFormulaMaterials")]
    public class ProductFormulaMaterial
    {
        [Column(IsPrimaryKey = true)]
        public int MaterialId { get; set; }

        [Column]
        public string Description { get; set; }

        // A line is one material (a product) of one formula; Products.Delete(ProductFormulaMaterial) deletes by both.
        [Column(IsPrimaryKey = true)]
        public int FormulaId { get; set; }

        [Column]
        public int ProductFormulaId { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "MaterialId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product { get => _Product.Entity; set => _Product.Entity = value; }

        private EntityRef<ProductFormula> _ProductFormula;
        [Association(Storage = "_ProductFormula", ThisKey = "FormulaId", OtherKey = "Id", IsForeignKey = true)]
        public ProductFormula ProductFormula { get => _ProductFormula.Entity; set => _ProductFormula.Entity = value; }
    }
}
