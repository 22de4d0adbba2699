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
        /// <summary>
        /// A formula's Id is its product's id (DatabaseScripts' merge rule, Product.ProductFormula):
        /// setting the product, as Products.Save(ProductFormulaMaterial) gives a product its first
        /// formula, writes that id as the formula's Id and ProductId.
        /// </summary>
        [Association(Storage = "_Product", ThisKey = "Id", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                _Product.Entity = value;
                if (value != null) Id = ProductId = value.ProductId;
            }
        }

        public ProductFormula()
        {
            _ProductFormulaMaterials = new EntitySet<ProductFormulaMaterial>(x => x.ProductFormula = this, x => x.ProductFormula = null);
        }

        private EntitySet<ProductFormulaMaterial> _ProductFormulaMaterials;
        [Association(Storage = "_ProductFormulaMaterials", ThisKey = "Id", OtherKey = "FormulaId")]
        public EntitySet<ProductFormulaMaterial> ProductFormulaMaterials { get => _ProductFormulaMaterials; set => _ProductFormulaMaterials.Assign(value); }
    }
}
