/*
 * Maps a row of dbo.SalesSummaries: totals for one description with gross, discount, net, cost and
 * profit, plus a markup computed on read.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesSummaries")]
    public class SalesSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public decimal Gross { get; set; }

        // Markup over cost, as Shared.GetPercentProfit reckons it.
        public decimal MarkUp => Shared.GetPercentProfit(Net, TotalCost);

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal Profit { get; set; }

        /// <summary>
        /// Quantity is a double, unlike the decimal money columns; MarkUp has no Column and is
        /// never stored.
        /// </summary>
        [Column]
        public double Quantity { get; set; }

        [Column]
        public decimal TotalCost { get; set; }
    }
}
