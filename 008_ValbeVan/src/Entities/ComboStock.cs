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

        [Column(Name = "ComboId")]
        public int ComboSaleId { get; set; }

        [Column]
        public int StockId { get; set; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock { get => _Stock.Entity; set => _Stock.Entity = value; }
    }
}
