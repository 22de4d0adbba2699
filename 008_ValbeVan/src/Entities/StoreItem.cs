/*
 * Reads rows of the vw_StoreItems view, one product as held by one store: its code, description,
 * category and department, cost and selling price, quantity, reorder level and order quantity,
 * tags, tax flag, cart item type and watch flag. No member is a primary key, so LINQ to SQL can
 * query these rows but cannot insert, update or delete them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_StoreItems")]
    public class StoreItem
    {
        [Column]
        public string Category { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public decimal CostPrice { get; set; }

        [Column]
        public string Department { get; set; }

        [Column]
        public int DepartmentId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int OrderQuantity { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int Quantity { get; set; }

        [Column]
        public int ReorderLevel { get; set; }

        [Column]
        public int StoreId { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public bool Taxable { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.CartItemType Type { get; set; }

        [Column]
        public bool Watched { get; set; }
    }
}
