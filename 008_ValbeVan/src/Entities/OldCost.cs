/*
 * Maps the OldCosts table, which holds one decimal cost per stock row. Each row is keyed by the
 * stock's own id, not by a generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OldCosts")]
    public class OldCost
    {
        // The stock's id (Stock.OldCost keys it so).
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public decimal Cost { get; set; }

        private EntityRef<Stock> _Stock;
        /// <summary>
        /// Setting Stock copies its StockId into Id, so a new row takes its key from the stock.
        /// Setting null leaves Id as it was.
        /// </summary>
        [Association(Storage = "_Stock", ThisKey = "Id", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock { get => _Stock.Entity; set { _Stock.Entity = value; if (value != null) Id = value.StockId; } }
    }
}
