/*
 * Maps dbo.ExpiryDates, a batch label and date for one stock record. StockId is the primary key,
 * so there is at most one row per stock, while ExpiryDateId is generated by the database but is
 * not the key. The Stock setter keeps a one-to-one link: it clears the old stock's ExpiryDate,
 * points the new stock's ExpiryDate here and copies its StockId, 0 when null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ExpiryDates")]
    public class ExpiryDate
    {
        [Column(IsDbGenerated = true)]
        public int ExpiryDateId { get; set; }

        [Column]
        public string Batch { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column(IsPrimaryKey = true)]
        public int StockId { get; set; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                // A one-to-one link has no collection to leave, so the old stock's reference is
                // cleared instead.
                if (previous != null) previous.ExpiryDate = null;
                _Stock.Entity = value;
                if (value != null) value.ExpiryDate = this;
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
