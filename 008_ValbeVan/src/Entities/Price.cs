/*
 * Maps dbo.Prices: one price of a product, made of a Value and a Quantity, with two
 * database-computed columns and a link to the Product whose Prices set it joins.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Prices")]
    public class Price
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PriceId { get; set; }

        // computed in Schema.sql: Value times Quantity
        [Column(IsDbGenerated = true)]
        public decimal BulkPrice { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        // computed in Schema.sql: Value
        [Column(IsDbGenerated = true)]
        public decimal RetailPrice { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        [Column]
        public decimal Value { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            // Reassigning moves the price from the old product's Prices set to the new one and
            // copies the new product's id into ProductId, or 0 when set to null; the stored
            // reference is nulled first, so a re-entrant null set returns early.
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.Prices.Remove(this);
                _Product.Entity = value;
                value?.Prices.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
