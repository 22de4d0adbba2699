/*
 * Maps a StockWholeSales row: a description, a price and an optional quantity for one stock, plus
 * a WholeSaleId column. The Stock setter keeps the one-to-one link in step on both sides and
 * copies the stock's key into StockId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockWholeSales")]
    public class StockWholeSale
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockWholeSaleId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public double? Quantity { get; set; }

        [Column]
        public int StockId { get; set; }

        [Column]
        public int WholeSaleId { get; set; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                // Assigning the same loaded stock again does nothing. Otherwise the old stock's
                // StockWholeSale is cleared before the new stock's is pointed here, and StockId
                // becomes 0 for null.
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                if (previous != null) previous.StockWholeSale = null;
                _Stock.Entity = value;
                if (value != null) value.StockWholeSale = this;
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
