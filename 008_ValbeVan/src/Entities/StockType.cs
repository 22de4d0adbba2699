/*
 * Maps the StockTypes lookup table, an id and a description, with the stocks of that type as a
 * collection.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockTypes")]
    public class StockType
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TypeId { get; set; }

        [Column]
        public string Description { get; set; }







        public StockType()
        {
            // Adding a stock to Stocks sets its StockType to this type; removing it sets StockType
            // to null.
            _Stocks = new EntitySet<Stock>(x => x.StockType = this, x => x.StockType = null);
        }

        private EntitySet<Stock> _Stocks;
        [Association(Storage = "_Stocks", ThisKey = "TypeId", OtherKey = "TypeId")]
        public EntitySet<Stock> Stocks { get => _Stocks; set => _Stocks.Assign(value); }
    }
}
