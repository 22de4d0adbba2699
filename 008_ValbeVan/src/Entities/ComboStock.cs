/*
 * Maps ComboStocks, the join rows that link a combo sale to each stock item in it. Both setters
 * keep the object graph and the key columns consistent. Each one unhooks this row from the old
 * parent's ComboStocks set, adds it to the new parent's set, and then copies the new parent's key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ComboStocks")]
    public class ComboStock
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ComboStockId { get; set; }

        /// <summary>
        /// The property ComboSaleId is stored in the column ComboId, while queries and the
        /// ComboSale association use the property name.
        /// </summary>
        [Column(Name = "ComboId")]
        public int ComboSaleId { get; set; }

        [Column]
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
                previous?.ComboStocks.Remove(this);
                _Stock.Entity = value;
                value?.ComboStocks.Add(this);
                StockId = value?.StockId ?? default(int);
            }
        }

        private EntityRef<ComboSale> _ComboSale;
        [Association(Storage = "_ComboSale", ThisKey = "ComboSaleId", OtherKey = "Id", IsForeignKey = true)]
        public ComboSale ComboSale
        {
            get => _ComboSale.Entity;
            set
            {
                var previous = _ComboSale.Entity;
                // When value.ComboStocks.Add below fires ComboSale's add callback, it calls this
                // setter again with the same sale; the reference is already assigned by then, so
                // this return ends the loop.
                if (previous == value && _ComboSale.HasLoadedOrAssignedValue) return;
                _ComboSale.Entity = null;
                previous?.ComboStocks.Remove(this);
                _ComboSale.Entity = value;
                value?.ComboStocks.Add(this);
                // Takes the sale's Id, so a sale not yet inserted (Id 0) gives ComboSaleId 0, and
                // null also gives 0.
                ComboSaleId = value?.Id ?? default(int);
            }
        }
    }
}
