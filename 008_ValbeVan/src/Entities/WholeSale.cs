/*
 * Maps WholeSales rows, each a bulk pack of a product with its own code, description, price and
 * quantity. BulkPrice and RetailPrice are generated by the database, so LINQ to SQL does not write
 * values set in code. The Product setter keeps Product.WholeSales in step and copies the
 * ProductId, or 0 for null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.WholeSales")]
    public class WholeSale
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WholeSaleId { get; set; }

        [Column]
        public bool Active { get; set; }

        // computed in Schema.sql: Price
        [Column(IsDbGenerated = true)]
        public decimal BulkPrice { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Puts the product first, then this description: "Sugar" and "50kg bag" give "Sugar 50kg
        /// bag". With no product it is just Description, and with both null it is empty.
        /// </summary>
        public string FullDescription => (Product?.Description + " " + Description).Trim();

        [Column]
        public bool Online { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        // computed in Schema.sql: Price over Quantity
        [Column(IsDbGenerated = true)]
        public decimal RetailPrice { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.WholeSales.Remove(this);
                _Product.Entity = value;
                value?.WholeSales.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
