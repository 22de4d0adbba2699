using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ExpiryDates")]
    public class ExpiryDate
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ExpiryDateId { get; set; }

        [Column]
        public string Batch { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int StockId { get; set; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock { get => _Stock.Entity; set => _Stock.Entity = value; }
    }
}
