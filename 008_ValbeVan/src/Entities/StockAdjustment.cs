/*
 * Maps a row of dbo.StockAdjustments, remarks and a type id for one stock entry. The Stock link is
 * one-to-one: the setter clears the old stock's StockAdjustment, sets the new stock's to this row
 * and copies its StockId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockAdjustments")]
    public class StockAdjustment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockAdjustmentId { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int StockId { get; set; }

        /// <summary>
        /// TypeId is a plain column with no mapped link.
        /// </summary>
        [Column]
        public int TypeId { get; set; }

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
                if (previous != null) previous.StockAdjustment = null;
                _Stock.Entity = value;
                if (value != null) value.StockAdjustment = this;
                // Clearing writes 0.
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
