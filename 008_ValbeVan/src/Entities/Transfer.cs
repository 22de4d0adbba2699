/*
 * Holds data shapes for stock transfers. SimpleTransfer is a list of product lines and also
 * implements ILayawayData. The pending types describe a transfer awaiting receipt, with per-line
 * flags for whether a line can be received, has been received, or is selected.
 */
using System.Collections.Generic;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class SimpleTransfer : ILayawayData
    {
        public SimpleTransfer()
        {
            Items = new List<SimpleTransferItem>();
        }

        public List<SimpleTransferItem> Items { get; set; }
    }

    public class SimpleTransferItem
    {
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public double Quantity { get; set; }
    }

    public class GeneralPendingTransfer
    {
        public bool CanReceivePartially { get; set; }
        public string ReceiveProgress { get; set; }
        public int ReceivedItemsCount { get; set; }
        public int? StockCountSessionId { get; set; }
        public GeneralPendingTransfer()
        {
            // Items starts empty, so a new pending transfer can be filled or iterated without a
            // null check.
            Items = new List<PendingTransferItem>();
        }
        public int Id { get; set; }
        public string No { get; set; }
        public string Source { get; set; }
        public TransferType Type { get; set; }
        public int StoreId { get; set; }
        public List<PendingTransferItem> Items { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Returns Description, so the transfer renders by that text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
    public class PendingTransfer
    {
        public PendingTransfer()
        {
            // Items starts empty here as well, so callers can add lines straight away.
            Items = new List<PendingTransferItem>();
        }
        public string No { get; set; }
        public List<PendingTransferItem> Items { get; set; }
        public string Source { get; set; }
    }

    public class PendingTransferItem
    {
        public bool CanReceive { get; set; }
        public bool IsReceived { get; set; }
        public bool IsSelected { get; set; }
        public string ProductUId { get; set; }
        public int ProductId { get; set; }
        public string Product { get; set; }
        public decimal Price { get; set; }
        public double Quantity { get; set; }
        /// <summary>
        /// Recomputed on each read from Price and Quantity: 12.50 at quantity 4 gives 50.00.
        /// </summary>
        public decimal Amount => Price * (decimal)Quantity;
    }
}
