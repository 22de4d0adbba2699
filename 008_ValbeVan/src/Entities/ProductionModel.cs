/*
 * Models a production batch whose input and output items live in one Items list, told apart by
 * IsOutput. Inputs and Outputs are filtered views when read and append to Items when set, so a
 * production can be seeded from a formula through FromFormula or built empty, and ToProduction
 * hands the combined list to a Production entity.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class ProductionModel
    {
        public ProductionModel()
        {
            Items = new List<ProductionItem>();
        }
        /// <summary>
        /// The production's Id is taken from the formula's Id.
        /// </summary>
        public ProductionModel(ProductFormulaModel formula, string batchNo, DateTime date) : this()
        {
            Id = formula.Id;
            Formula = formula;
            BatchNo = batchNo;
            Date = date;
        }

        /// <summary>
        /// A new batch of the product at the formula's quantity: the formula's materials are the
        /// inputs and the product the single output (the front desk's kitchen request, Productions).
        /// </summary>
        public static ProductionModel FromFormula(Product product, ProductFormulaModel formula, ProductionType type)
        {
            // The parameterless constructor runs before the initializer, so Items exists when the
            // Inputs and Outputs setters append to it; Id and Formula are left unset.
            return new ProductionModel()
            {
                BatchNo = Shared.GenerateCode(),
                Status = ProductionStatus.Initiated,
                Type = type,
                Date = Shared.Now,
                Description = $"PRODUCTION OF {product.Description}".ToUpper(),
                Inputs = formula.Items.Select(x => new ProductionItem()
                {
                    ProductId = x.MaterialId,
                    Cost = x.Cost,
                    Description = x.Description,
                    Quantity = x.Quantity,
                    IsOutput = false,
                    Unit = x.Unit
                }).ToList(),
                Outputs = new List<ProductionItem>()
                {
                    new ProductionItem()
                    {
                        // The single output carries the formula's batch quantity, while each input
                        // keeps its own formula quantity.
                        ProductId = product.ProductId,
                        Cost = product.Cost,
                        Description = product.Description,
                        Quantity = formula.Quantity,
                        IsOutput = true,
                        Unit = product.Unit
                    }
                }
            };
        }

        public int Id { get; set; }
        public string BatchNo { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public ProductionStatus Status { get; set; }
        public ProductionType Type { get; set; }
        /// <summary>
        /// The getter returns a new filtered list each time, so adding to it does not change Items;
        /// the setter appends, so assigning twice keeps both sets.
        /// </summary>
        public List<ProductionItem> Inputs
        {
            get => Items.Where(x => !x.IsOutput).ToList();
            set => Items.AddRange(value);
        }

        public List<ProductionItem> Outputs
        {
            get => Items.Where(x => x.IsOutput).ToList();
            set => Items.AddRange(value);
        }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public double Yeild { get; set; }
        public ProductFormulaModel Formula { get; set; }
        public List<ProductionItem> Items { get; set; }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Only the batch number, status, type, date, description and items carry over; Id, Yeild
        /// and the start and end dates do not.
        /// </summary>
        public Production ToProduction()
        {
            return new Production
            {
                BatchNo = BatchNo,
                Status = Status,
                Type = Type,
                Date = Date,
                Description = Description,
                Items = Items
            };
        }
    }

    public class ProductionItem
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double TargetQuantity { get; set; }
        public string Unit { get; set; }
        public decimal Cost { get; set; }
        /// <summary>
        /// Cost times quantity: a cost of 2.50 and a quantity of 4 give 10.00.
        /// </summary>
        public decimal Total => Cost * (decimal)Quantity;
        public bool IsOutput { get; set; }
        public bool AllowFraction { get; set; }
        public override string ToString()
        {
            return Description;
        }
    }
}
