/*
 * Flat record for one picking line of an invoice item. It holds the item and sales item
 * identifiers, quantity and stock for both the pick and the invoice, status, store, staff, date
 * and tags. It has no behavior, and every member is an auto-property.
 */
namespace ValbeVan.Data
{
    using System;

    public sealed class InvoiceItemPickView
    {
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int SalesItemId { get; set; }
        public string SalesItemUId { get; set; }
        public string Description { get; set; }
        public int SalesItemTypeId { get; set; }
        public string SalesItemType { get; set; }
        public decimal Quantity { get; set; }
        public decimal Stock { get; set; }
        public int InvoiceId { get; set; }
        public string InvoiceNo { get; set; }
        public decimal InvoiceQuantity { get; set; }
        public decimal InvoiceStock { get; set; }
        public int StatusId { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public int StaffId { get; set; }
        public string StaffUId { get; set; }
        public string Staff { get; set; }
        public DateTime Date { get; set; }
        public string Tags { get; set; }
    }
}
