/*
 * Edits a product formula, a batch quantity and the materials it needs: loaded from a
 * ProductFormula entity, rescaled to another batch size, and turned back into a new entity on
 * demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class ProductFormulaModel
    {
        public ProductFormulaModel(ProductFormula formula)
        {
            Id = formula.Id;
            Quantity = formula.Quantity;
            // Each material's Product must be loaded, since the item constructor reads its code,
            // description, cost and unit.
            Items = formula.ProductFormulaMaterials.Select(x => new ProductFormulaItemModel(x)).ToList();
        }

        public int Id { get; set; }
        public double Quantity { get; set; }
        public List<ProductFormulaItemModel> Items { get; set; }

        /// <summary>
        /// Builds a new entity on every read; if anything throws, such as a null Items, the result
        /// is null instead of an exception.
        /// </summary>
        public ProductFormula ProductFormula
        {
            get
            {
                try
                {
                    var formula = new ProductFormula { Id = Id, Quantity = Quantity };
                    formula.ProductFormulaMaterials.AddRange(Items.Select(x => new ProductFormulaMaterial
                    {
                        MaterialId = x.MaterialId,
                        Quantity = x.Quantity
                    }));

                    return formula;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Scales each material in proportion before Quantity changes, since the ratio uses the old
        /// value: a material at 2 in a formula of 4 becomes 5 when set to 10. With Quantity at 0
        /// the double division yields infinity or NaN rather than throwing.
        /// </summary>
        public void SetQuantity(double quantity)
        {
            foreach (var item in Items)
            {
                item.Quantity = item.Quantity / Quantity * quantity;
            }
            Quantity = quantity;
        }
    }

    public class ProductFormulaItemModel
    {
        public ProductFormulaItemModel()
        {

        }

        public ProductFormulaItemModel(ProductFormulaMaterial item)
        {
            MaterialId = item.MaterialId;
            Code = item.Product.Code;
            Description = item.Product.Description;
            Cost = item.Product.Cost;
            Quantity = item.Quantity;
            Unit = item.Product.Unit;
        }

        public int Id { get; set; }
        public int MaterialId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public double Quantity { get; set; }
        public string Unit { get; set; }
    }
}
