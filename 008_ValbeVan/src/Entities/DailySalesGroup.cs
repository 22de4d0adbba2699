/*
 * Nests sales totals in two levels: a group holds items and each item holds SalesSummary rows,
 * while DailySalesGroup1 keeps only id, description and cost.
 */
using System.Collections.Generic;

namespace ValbeVan.Entities
{
    public class DailySalesGroup
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
        /// <summary>
        /// Group margin is always derived, so sales 150 and cost 90 give 60; the internal setter
        /// discards any value given.
        /// </summary>
        public decimal TotalMargin
        {
            get { return TotalSales - TotalCost; }
            internal set { }
        }
        public IEnumerable<DailySalesItem> Details { get; set; }
    }

    public class DailySalesGroup1
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal TotalCost { get; set; }
    }

    public class DailySalesItem
    {
        public string Description { get; set; }
        public double TotalQuantity { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
        public decimal TotalMargin { get; set; }
        public IEnumerable<SalesSummary> Details { get; set; }
    }
}
