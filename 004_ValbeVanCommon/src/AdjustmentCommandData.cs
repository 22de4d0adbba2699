/*
 * Carries one stock adjustment request. The single signed Quantity is read as stock coming in when
 * positive and as stock going out when negative.
 */
using System;

namespace ValbeVan.Common
{
    public class AdjustmentCommandData : ICommandData
    {
        public string ProductId { get; set; }

        public int OutletId { get; set; }

        public int StoreId { get; set; }

        public double Quantity { get; set; } // quantity

        public string Remarks { get; set; }

        public DateTime? Expiry { get; set; }

        public int CategoryId { get; set; }

        /// <summary>
        /// Quantity 5 gives StockIn 5 and StockOut 0. Quantity -3 gives StockIn 0 and StockOut 3.
        /// Zero gives 0 for both.
        /// </summary>
        public double StockIn
        {
            get
            {
                return (Quantity > 0) ? Quantity : 0;
            }
        }

        public double StockOut
        {
            get
            {
                return (Quantity < 0) ? Math.Abs(Quantity) : 0;
            }
        }
    }
}
