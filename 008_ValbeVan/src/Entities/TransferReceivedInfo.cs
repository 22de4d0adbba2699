/*
 * Plain holders: a product id with a counted stock figure, and a product's store with who entered
 * it and an optional entry time.
 */
using System;

namespace ValbeVan.Entities
{
    public class PendingTransferAuditCountInfo
    {
        public string ProductUId { get; set; }
        public double CountedStock { get; set; }
    }

    public class ReceivedTransferItemInfo
    {
        public string ProductUId { get; set; }
        public int StoreId { get; set; }
        public string EnteredBy { get; set; }
        public DateTime? EnteredOn { get; set; }
    }
}
