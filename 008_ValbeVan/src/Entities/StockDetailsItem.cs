/*
 * Flattens stock line details from three kinds of source records into one shape, with product,
 * pricing, quantity, staff, date and store. Each constructor copies the matching fields from its
 * source. LastCost and Tax are never filled by a constructor and stay zero unless set later.
 */
using ValbeVan.Common;
using System;

namespace ValbeVan.Entities
{
    public class StockDetailsItem
    {
        public StockDetailsItem()
        {
        }

        /// <summary>
        /// Id holds the source's StockId, and Staff and Store are copied as display strings.
        /// </summary>
        public StockDetailsItem(OutletTransferItemView item)
        {
            Id = item.StockId;
            ProductId = item.ProductId;
            Code = item.Code;
            Description = item.Description;
            SellingPrice = item.SellingPrice;
            Unit = item.Unit;
            Quantity = item.Quantity;
            Price = item.Price;
            Gross = item.Gross;
            Discount = item.Discount;
            Net = item.Net;
            Staff = item.Staff;
            Date = item.Date;
            Store = item.Store;
        }

        /// <summary>
        /// Reads through item.Stock and its Product, Staff and Store, so if any of these is null
        /// the constructor throws a NullReferenceException. The date comes from the stock's
        /// EnteredOn and the staff name from FullName.
        /// </summary>
        public StockDetailsItem(MovementItem item)
        {
            Id = item.StockId;
            ProductId = item.Stock.ProductId;
            Code = item.Stock.Product.Code;
            Description = item.Stock.Product.Description;
            SellingPrice = item.Stock.Product.Price;
            Unit = item.Stock.Product.Unit;
            Quantity = item.Stock.Quantity;
            Price = item.Stock.Price;
            Gross = item.Stock.Gross;
            Discount = item.Stock.Discount;
            Net = item.Stock.Net;
            Staff = item.Stock.Staff.FullName;
            Date = item.Stock.EnteredOn;
            Store = item.Stock.Store.Name;
        }

        /// <summary>
        /// Same mapping as the transfer view, except the date comes from EnteredOn instead of Date.
        /// </summary>
        public StockDetailsItem(IncentiveItemView item)
        {
            Id = item.StockId;
            ProductId = item.ProductId;
            Code = item.Code;
            Description = item.Description;
            SellingPrice = item.SellingPrice;
            Unit = item.Unit;
            Quantity = item.Quantity;
            Price = item.Price;
            Gross = item.Gross;
            Discount = item.Discount;
            Net = item.Net;
            Staff = item.Staff;
            Date = item.EnteredOn;
            Store = item.Store;
        }

        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Store { get; set; }
        public decimal SellingPrice { get; set; }
        public string Unit { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Gross { get; set; }
        public decimal Discount { get; set; }
        public decimal Net { get; set; }
        public string Staff { get; set; }
        public DateTime Date { get; set; }
        public decimal LastCost { get; set; }
        public decimal Tax { get; set; }
    }
}
