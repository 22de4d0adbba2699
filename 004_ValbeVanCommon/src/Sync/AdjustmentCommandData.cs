/*
 * Holds one stock adjustment for sync, serialized to and from JSON through its CommandData base;
 * the sign of Quantity sets the direction.
 */
using System;

namespace ValbeVan.Common.Sync {

    /// <summary>
    /// Represents the data payload required to adjust stock.
    /// </summary>
    public sealed class AdjustmentCommandData : CommandData<AdjustmentCommandData> {
        public string ProductId { get; set; }
        public int OutletId { get; set; }
        public int StoreId { get; set; }
        public decimal Quantity { get; set; }
        public string Remarks { get; set; }
        public DateTime? Expiry { get; set; }
        public int CategoryId { get; set; }
        
        // Derived properties
        public decimal StockIn => Quantity > 0 ? Quantity : 0;
        /// <summary>
        /// StockOut is the size of a negative Quantity, so -3 gives StockOut 3 and StockIn 0, and
        /// zero gives 0 for both.
        /// </summary>
        public decimal StockOut => Quantity < 0 ? Math.Abs(Quantity) : 0;
    }
}
