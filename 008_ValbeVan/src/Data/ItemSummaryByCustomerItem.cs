/*
 * Totals for one item sold to one transactor, with IsTotal marking a summary row. MarkUp is
 * recomputed from TotalNet and TotalCost on every read, so it always matches them.
 */
using System;

namespace ValbeVan.Data
{
    public class ItemSummaryByCustomerItem
    {
        public string Description { get; set; }

        public string DisplayDescription { get; set; }

        public bool IsTotal { get; set; }

        // Markup over cost, as Shared.GetPercentProfit reckons it.
        public decimal MarkUp => Shared.GetPercentProfit(TotalNet, TotalCost);

        public decimal TotalCost { get; set; }

        public decimal TotalDiscount { get; set; }

        public decimal TotalGross { get; set; }

        public decimal TotalNet { get; set; }

        public decimal TotalProfit { get; set; }

        public double TotalQuantity { get; set; }

        public string Transactor { get; set; }
    }
}
