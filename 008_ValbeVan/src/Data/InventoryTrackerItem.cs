/*
 * One movement in a product's stock history: quantity in and out, the resulting balance, cost and
 * selling prices, the staff member and the store. Properties only.
 */
using System;

namespace ValbeVan.Data
{
    public class InventoryTrackerItem
    {
        public double Balance { get; set; }

        public decimal CostPrice { get; set; }

        public DateTime Date { get; set; }

        public string Description { get; set; }

        public decimal Price { get; set; }

        public string Remarks { get; set; }

        public string Staff { get; set; }

        public int StockId { get; set; }

        public double StockIn { get; set; }

        public string StockNo { get; set; }

        public double StockOut { get; set; }

        public string Store { get; set; }
    }
}
