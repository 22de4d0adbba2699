/*
 * Maps dbo.Margins, the cost of a product moved in and out of one stock line, with its in and out
 * quantities kept as double. Setting Stock moves the row between the stocks' Margins sets and
 * copies StockId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Margins")]
    public class Margin
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int MarginId { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int StockId { get; set; }

        [Column]
        public double StockIn { get; set; }

        [Column]
        public int StockInId { get; set; }

        [Column]
        public double StockOut { get; set; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                // A repeat of the loaded stock returns early, so no duplicate enters its Margins.
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                // Cleared before removal from the old stock's set, so code reached from that
                // removal finds no stock here.
                _Stock.Entity = null;
                previous?.Margins.Remove(this);
                _Stock.Entity = value;
                value?.Margins.Add(this);
                // A null stock sets StockId to 0.
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
