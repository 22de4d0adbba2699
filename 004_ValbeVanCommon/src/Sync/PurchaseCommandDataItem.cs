using System;

namespace ValbeVan.Common.Sync {
    /// <summary>
    /// POCO for single purchase line item (strict per-instance data).
    /// </summary>
    public sealed class PurchaseCommandDataItem {
        public string ProductId { get; set; }
        public int WholesaleId { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal WholesaleQuantity { get; set; }
        /// <summary>
        /// A null Expiry is left out of the JSON by the shared NullValueHandling.Ignore setting.
        /// </summary>
        public DateTime? Expiry { get; set; }
        public string BatchNumber { get; set; }
    }
}
