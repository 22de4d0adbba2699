/*
 * Carries one purchased product line for syncing: quantity, price, optional expiry, batch number
 * and date.
 */
using System;

namespace ValbeVan.Common.Sync
{
    public sealed class PurchaseCommandDataItem
    {
        public string ProductId { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public DateTime? Expiry { get; set; }
        public string BatchNumber { get; set; }
        public DateTime Date { get; set; }
    }
}
