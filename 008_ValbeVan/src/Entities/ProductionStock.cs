using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ProductionStocks")]
    public class ProductionStock
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public bool IsOutput { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int ProductionId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int StockId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product { get => _Product.Entity; set => _Product.Entity = value; }

        private EntityRef<Production> _Production;
        [Association(Storage = "_Production", ThisKey = "ProductionId", OtherKey = "Id", IsForeignKey = true)]
        public Production Production { get => _Production.Entity; set => _Production.Entity = value; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock { get => _Stock.Entity; set => _Stock.Entity = value; }
    }
}
