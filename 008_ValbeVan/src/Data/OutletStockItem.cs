/*
 * Stock of one product at one outlet: quantity on hand, cost price and a daily rate, keyed by
 * OutletId and ProductId, with display names.
 */
using System;

namespace ValbeVan.Data
{
    public class OutletStockItem
    {
        public int OutletId { get; set; }

        public int ProductId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string Outlet { get; set; }

        public decimal CostPrice { get; set; }

        public double Quantity { get; set; }

        public double DailyRate { get; set; }
    }
}
