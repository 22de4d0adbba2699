/*
 * Read-only row shape for the vw_ClosingStocks view: one stock line with its category,
 * manufacturer, quantity, cost and price, and the value and profit figures the view computes. No
 * key is declared, so LINQ to SQL can query these rows but cannot update them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_ClosingStocks")]
    public class ClosingStock
    {
        [Column]
        public string Category { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public decimal CurrentPrice { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal EstimatedProfit { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public decimal ProjectedValue { get; set; }

        /// <summary>
        /// Quantity is a double, so stock on hand can be fractional.
        /// </summary>
        [Column]
        public double Quantity { get; set; }

        [Column]
        public decimal StockValue { get; set; }
    }
}
