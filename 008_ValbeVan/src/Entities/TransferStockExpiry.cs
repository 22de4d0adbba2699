/*
 * One dated stock row; SyncCommandFactory takes the earliest Date per StockId as the expiry.
 */
using System;

namespace ValbeVan.Entities
{
    public sealed class TransferStockExpiry
    {
        public int StockId { get; set; }
        public int StockInId { get; set; }
        public DateTime Date { get; set; }
        public decimal StockOut { get; set; }
    }
}
