/*
 * Maps dbo.ProductFormulaMaterials: one material line of a formula, keyed by MaterialId and
 * FormulaId together. The Product link joins on MaterialId and the ProductFormula link on
 * FormulaId, and each setter keeps the set on the other side in step.
 */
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

        /// <summary>
        /// Kept apart from FormulaId; neither setter writes it.
        /// </summary>
        [Column]
        public int ProductFormulaId { get; set; }

        /// <summary>
        /// Also separate from the Product link, which joins on MaterialId, so setting Product
        /// leaves this column unchanged.
        /// </summary>
        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "MaterialId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.ProductFormulaMaterials.Remove(this);
                _Product.Entity = value;
                value?.ProductFormulaMaterials.Add(this);
                MaterialId = value?.ProductId ?? default(int);
            }
        }

        private EntityRef<ProductFormula> _ProductFormula;
        [Association(Storage = "_ProductFormula", ThisKey = "FormulaId", OtherKey = "Id", IsForeignKey = true)]
        public ProductFormula ProductFormula
        {
            get => _ProductFormula.Entity;
            // Adding this line to the formula's set runs the formula's attach callback, which sets
            // this property to the same formula again; because the stored reference already equals
            // it, that call returns at once. FormulaId then takes the formula's Id, which the
            // formula's Product setter makes equal to the product's id, so a formula for product
            // 42 gives FormulaId 42.
            set
            {
                var previous = _ProductFormula.Entity;
                if (previous == value && _ProductFormula.HasLoadedOrAssignedValue) return;
                _ProductFormula.Entity = null;
                previous?.ProductFormulaMaterials.Remove(this);
                _ProductFormula.Entity = value;
                value?.ProductFormulaMaterials.Add(this);
                FormulaId = value?.Id ?? default(int);
            }
        }
    }
}
