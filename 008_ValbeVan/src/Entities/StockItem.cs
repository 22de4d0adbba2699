/*
 * Maps a row of dbo.StockItems, a product line with category, department, manufacturer, price,
 * quantity and order figures.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockItems")]
    public class StockItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockItemId { get; set; }

        [Column]
        public string Category { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Department { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        /// <summary>
        /// OrderQuantity and ReorderLevel are whole numbers, while Quantity is a double, so
        /// comparing them mixes int and double.
        /// </summary>
        [Column]
        public int OrderQuantity { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int ReorderLevel { get; set; }
    }
}
