/*
 * Reads rows of the vw_StoreSalesItems view, one item offered for sale in a store. Each row
 * carries its code, description, category, manufacturer, department and type ids, unit, cost and
 * selling price, quantities, tags and display flags such as AllowFractions, HideQuantity and
 * IsSelected. Id is marked as the key and as database-generated.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_StoreSalesItems")]
    public class StoreSalesItem
    {
        /// <summary>
        /// LINQ to SQL keys its identity cache on this value when object tracking is on, so two
        /// rows with the same Id come back as one object within a DataContext.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public bool AllowFractions { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.CartItemType CartItemType { get; set; }

        [Column]
        public string Category { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public decimal CostPrice { get; set; }

        [Column]
        public int DepartmentId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool HideQuantity { get; set; }

        [Column]
        public bool IsSelected { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public int ManufacturerId { get; set; }

        [Column]
        public bool MonitorPackedInvoices { get; set; }

        [Column]
        public double PackedQuantity { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int Quantity { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.SalesItemType SalesItemType { get; set; }

        [Column]
        public int StoreId { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public bool Taxable { get; set; }

        [Column]
        public int TotalStocks { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string Unit { get; set; }

        [Column]
        public bool Watched { get; set; }

        /// <summary>
        /// The attribute gives no Name, so the column is taken from the member name, key.
        /// </summary>
        [Column]
        public string key { get; set; }
    }
}
