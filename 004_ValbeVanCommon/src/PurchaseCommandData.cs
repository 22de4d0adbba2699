/*
 * Plain data for one stock purchase. The header holds supplier, outlet, store, amount paid, date
 * and invoice number. It carries a list of lines, each with product, quantity, price, optional
 * expiry, batch number and date.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Common
{
    public class PurchaseCommandData : ICommandData
    {
        public string SupplierId { get; set; }

        public int OutletId { get; set; }

        public int StoreId { get; set; }

        public decimal AmountPaid { get; set; } // Paid

        public DateTime Date { get; set; }

        public List<PurchaseCommandDataItem> Items { get; set; }

        public string InvoiceNo { get; set; }
    }

    public class PurchaseCommandDataItem
    {
        public string ProductId { get; set; }

        public double Quantity { get; set; }

        public decimal Price { get; set; }

        public DateTime? Expiry { get; set; }

        public string BatchNumber { get; set; }

        public DateTime Date { get; set; }
    }
}
