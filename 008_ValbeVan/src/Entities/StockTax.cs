/*
 * Maps a StockTaxes row holding a tax figure and its calculation mode for one journal and one
 * stock. Each association setter first detaches this row from the old partner, then attaches it to
 * the new one, and last copies the partner's key into JournalId or StockId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockTaxes")]
    public class StockTax
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockTaxId { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int StockId { get; set; }

        [Column]
        public decimal Tax { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.TaxCalculationModes TaxMode { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Stops when already linked to the loaded value, which ends any call back from the
                // partner's collection. A new row with nothing loaded still runs through, so
                // assigning null marks the link as assigned and sets JournalId to 0.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.StockTaxes.Remove(this);
                _Journal.Entity = value;
                value?.StockTaxes.Add(this);
                JournalId = value?.JournalId ?? default(int);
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
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                // A stock holds a single StockTax, so the old stock's reference is cleared and the
                // new stock's reference is pointed at this row.
                if (previous != null) previous.StockTax = null;
                _Stock.Entity = value;
                if (value != null) value.StockTax = this;
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
