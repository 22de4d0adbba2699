/*
 * Maps a stock transfer between outlets, with its journal, destination outlet and items. Items and
 * journal are linked both ways. The constructor's item set assigns each added item's
 * OutletTransfer, and the Journal setter moves this transfer between journals' OutletTransfers
 * sets. Total walks the items and their Stock rows in memory, so every item's Stock must be
 * loadable. For example, an item whose stock has StockIn 0, StockOut 5 and Price 2.50 adds 12.50.
 * The absolute value makes inbound and outbound rows count alike, and a transfer with no items
 * totals 0.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OutletTransfers")]
    public class OutletTransfer
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TransferId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int DestinationId { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int OriginatingId { get; set; }

        [Column]
        public int OutletId { get; set; }

        [Column]
        public int StatusId { get; set; }

        // The items' quantity at their price, as vw_OutletTransfers gives its Amount.
        public decimal Total => OutletTransferItems.Sum(x => (decimal)Math.Abs(x.Stock.StockIn - x.Stock.StockOut) * x.Stock.Price);

        [Column]
        public string TransferNo { get; set; }

        [Column]
        public string Username { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns early when the journal is unchanged and already loaded or assigned. This
                // also ends any round trip through the journal collection's callbacks.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old journal drops this transfer, so a
                // removal callback that assigns null meets the early return.
                _Journal.Entity = null;
                previous?.OutletTransfers.Remove(this);
                _Journal.Entity = value;
                value?.OutletTransfers.Add(this);
                // Removing the journal resets JournalId to 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<Outlet> _Outlet;
        /// <summary>
        /// This reference follows DestinationId, not OutletId, and its setter leaves DestinationId
        /// untouched.
        /// </summary>
        [Association(Storage = "_Outlet", ThisKey = "DestinationId", OtherKey = "OutletId", IsForeignKey = true)]
        public Outlet Outlet { get => _Outlet.Entity; set => _Outlet.Entity = value; }

        public OutletTransfer()
        {
            // Adding an item sets its OutletTransfer, which copies TransferId. Removing an item
            // sets its OutletTransfer to null, which resets that id to 0.
            _OutletTransferItems = new EntitySet<OutletTransferItem>(x => x.OutletTransfer = this, x => x.OutletTransfer = null);
        }

        private EntitySet<OutletTransferItem> _OutletTransferItems;
        [Association(Storage = "_OutletTransferItems", ThisKey = "TransferId", OtherKey = "TransferId")]
        public EntitySet<OutletTransferItem> OutletTransferItems { get => _OutletTransferItems; set => _OutletTransferItems.Assign(value); }
    }
}
