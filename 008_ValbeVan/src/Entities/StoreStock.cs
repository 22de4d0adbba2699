/*
 * Reads rows of the vw_StoreStocks view: a product's code, description, category and manufacturer,
 * with its price, quantity and stock value in one store, named by Store and identified by StoreId.
 * With no key member these rows are read-only to LINQ to SQL.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_StoreStocks")]
    public class StoreStock
    {
        [Column]
        public string Category { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public decimal StockValue { get; set; }

        [Column]
        public string Store { get; set; }

        [Column]
        public int StoreId { get; set; }
    }
}
