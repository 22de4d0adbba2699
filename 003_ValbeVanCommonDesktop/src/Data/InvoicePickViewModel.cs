/*
 * Two plain data shapes for invoice picking, with no behavior. InvoiceItemPickView ties an invoice
 * line, its sales item, a store and a staff member to quantities, a date and a tags string.
 * InvoicePickerModel pairs a staff member with a quantity.
 */
using System;

namespace ValbeVan.Common.Desktop.Data
{
    public sealed class InvoiceItemPickView
    {
        public int Id { get; set; }

        public int ItemId { get; set; }

        public int SalesItemId { get; set; }

        public string SalesItemUId { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// An int here, not the SalesItemType enum the invoice line classes use, so a cast is
        /// needed to compare the two.
        /// </summary>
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

    public sealed class InvoicePickerModel
    {
        public int StaffId { get; set; }

        public string Staff { get; set; }

        public decimal Quantity { get; set; }
    }
}
