using System;
using System.Collections.Generic;

namespace ValbeVan.Common.Sync {
    /// <summary>
    /// Represents the data payload required to update stock and cost price.
    /// </summary>
    public sealed class PurchaseCommandData : CommandData<PurchaseCommandData> {
        public string SupplierId { get; set; }
        /// <summary>
        /// Starts as an empty list, so payloads without Items still give an empty, non-null
        /// collection.
        /// </summary>
        public List<PurchaseCommandDataItem> Items { get; set; } = new ();
        public int OutletId { get; set; }
        public int StoreId { get; set; }
        public decimal AmountPaid { get; set; }
        public DateTime Date { get; set; }
        public string InvoiceNo { get; set; }
    }
}
