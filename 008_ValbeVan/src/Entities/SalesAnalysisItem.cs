/*
 * Maps rows of dbo.SalesAnalysisItems, which set two periods, A and B, side by side for one item.
 * Each period has quantity, gross, discount, net, cost and profit.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesAnalysisItems")]
    public class SalesAnalysisItem
    {
        /// <summary>
        /// Id is a string key the database does not generate, so each row needs it set before
        /// insert.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public string Id { get; set; }

        [Column]
        public string Category { get; set; }

        [Column]
        public string Department { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal DiscountA { get; set; }

        [Column]
        public decimal DiscountB { get; set; }

        [Column]
        public decimal GrossA { get; set; }

        [Column]
        public decimal GrossB { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        // Markup over cost in each period, as Shared.GetPercentProfit reckons it.
        public decimal MarkUpA => Shared.GetPercentProfit(NetA, TotalCostA);

        /// <summary>
        /// MarkUpB has no Column, so it is never stored; it is worked out from NetB and TotalCostB
        /// on each read.
        /// </summary>
        public decimal MarkUpB => Shared.GetPercentProfit(NetB, TotalCostB);

        [Column]
        public decimal NetA { get; set; }

        [Column]
        public decimal NetB { get; set; }

        [Column]
        public decimal ProfitA { get; set; }

        [Column]
        public decimal ProfitB { get; set; }

        [Column]
        public double QuantityA { get; set; }

        [Column]
        public double QuantityB { get; set; }

        [Column]
        public decimal TotalCostA { get; set; }

        [Column]
        public decimal TotalCostB { get; set; }
    }
}
