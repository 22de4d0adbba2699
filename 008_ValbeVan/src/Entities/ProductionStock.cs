/*
 * Maps dbo.ProductionStocks: one line of a production, marked as input or output by IsOutput, with
 * its product, cost, quantity and a link to a Stock row. Each of its three references keeps the
 * matching set on the other side in step and copies that side's key into the foreign key column.
 */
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

        /// <summary>
        /// Production.Inputs takes the rows where this is false, and GetYield takes the rows where
        /// it is true and a Stock is attached.
        /// </summary>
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
        public Product Product
        {
            get => _Product.Entity;
            // Uses the same pattern for the product's ProductionStocks set and ProductId.
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.ProductionStocks.Remove(this);
                _Product.Entity = value;
                value?.ProductionStocks.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }

        private EntityRef<Production> _Production;
        [Association(Storage = "_Production", ThisKey = "ProductionId", OtherKey = "Id", IsForeignKey = true)]
        public Production Production
        {
            get => _Production.Entity;
            // When Production's Items setter adds a new line to ProductionStocks, the set's attach
            // callback calls this setter with that production. The re-entrant call from Add finds
            // the stored reference already equal and returns. ProductionId copies the production's
            // Id as it stands, which is 0 for a production not yet saved.
            set
            {
                var previous = _Production.Entity;
                if (previous == value && _Production.HasLoadedOrAssignedValue) return;
                _Production.Entity = null;
                previous?.ProductionStocks.Remove(this);
                _Production.Entity = value;
                value?.ProductionStocks.Add(this);
                ProductionId = value?.Id ?? default(int);
            }
        }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            // StockId becomes the stock's id, or 0 when set to null; GetYield skips output lines
            // with no Stock attached.
            set
            {
                var previous = _Stock.Entity;
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                previous?.ProductionStocks.Remove(this);
                _Stock.Entity = value;
                value?.ProductionStocks.Add(this);
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
