/*
 * Maps WholesaleItems rows: one product's stock and pricing in a store, with cart flags such as
 * AllowFractions and IsSelected. Product is a string column here, not an association, and no
 * setter links this row to other entities. A row can be built from a StoreSalesItem, which copies
 * its catalogue and stock fields.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.WholesaleItems")]
    public class WholesaleItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WholesaleItemId { get; set; }

        [Column]
        public bool AllowFractions { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.CartItemType CartItemType { get; set; }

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
        public bool IsSelected { get; set; }

        [Column]
        public int ManufacturerId { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int Quantity { get; set; }

        [Column]
        public int StockId { get; set; }

        [Column]
        public int StoreId { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public bool Taxable { get; set; }

        [Column]
        public double Threshold { get; set; }

        [Column]
        public int TotalStocks { get; set; }

        [Column]
        public bool Watched { get; set; }

        [Column]
        public int WholeSaleId { get; set; }

        [Column]
        public string key { get; set; }

        [Column]
        public string Product { get; set; }

        [Column]
        public double Stock { get; set; }

        /// <summary>
        /// Declaring the StoreSalesItem constructor removes the implicit parameterless one, and
        /// LINQ to SQL needs a parameterless constructor to build rows read from the table.
        /// </summary>
        public WholesaleItem()
        {
        }

        /// <summary>
        /// ProductId takes item.Id. The WholesaleItemId key, IsSelected, Name, StockId, Threshold,
        /// WholeSaleId, the column named key, Product and Stock are not copied and keep their
        /// defaults (0, false or null), so a caller that needs them sets them afterwards.
        /// </summary>
        public WholesaleItem(StoreSalesItem item)
        {
            ProductId = item.Id;
            Code = item.Code;
            Description = item.Description;
            AllowFractions = item.AllowFractions;
            CartItemType = item.CartItemType;
            CategoryId = item.CategoryId;
            DepartmentId = item.DepartmentId;
            ManufacturerId = item.ManufacturerId;
            CostPrice = item.CostPrice;
            Price = item.Price;
            Quantity = item.Quantity;
            StoreId = item.StoreId;
            Tags = item.Tags;
            Taxable = item.Taxable;
            TotalStocks = item.TotalStocks;
            Watched = item.Watched;
        }
    }
}
