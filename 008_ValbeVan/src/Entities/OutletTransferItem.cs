/*
 * Maps one item of an outlet transfer, tying a transfer to the stock row that records the moved
 * quantity and price. Both references follow the same steps: return when unchanged, detach from
 * the old parent's collection, attach to the new parent's collection, then copy the new key, or 0
 * for null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OutletTransferItems")]
    public class OutletTransferItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OutletTransferItemId { get; set; }

        [Column]
        public int StockId { get; set; }

        [Column]
        public int TransferId { get; set; }

        private EntityRef<OutletTransfer> _OutletTransfer;
        [Association(Storage = "_OutletTransfer", ThisKey = "TransferId", OtherKey = "TransferId", IsForeignKey = true)]
        public OutletTransfer OutletTransfer
        {
            get => _OutletTransfer.Entity;
            set
            {
                var previous = _OutletTransfer.Entity;
                // HasLoadedOrAssignedValue separates a real null from a reference not yet loaded,
                // so assigning null to an unloaded reference still runs.
                if (previous == value && _OutletTransfer.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old transfer's set drops this item. That
                // set's remove callback assigns null back here and returns at once.
                _OutletTransfer.Entity = null;
                previous?.OutletTransferItems.Remove(this);
                _OutletTransfer.Entity = value;
                value?.OutletTransferItems.Add(this);
                // A transfer not yet inserted still has TransferId 0 at this point.
                TransferId = value?.TransferId ?? default(int);
            }
        }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                // The same early-return check applies here. It keeps the stock's
                // OutletTransferItems set and this reference from calling each other without end.
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                previous?.OutletTransferItems.Remove(this);
                _Stock.Entity = value;
                value?.OutletTransferItems.Add(this);
                // A stock not yet inserted still has StockId 0 at this point. Null resets the id
                // to 0.
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
