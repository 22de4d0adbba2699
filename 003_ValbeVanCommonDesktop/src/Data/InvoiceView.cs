/*
 * Holds an invoice header with its amounts, taxes, customer, processor, picking and print counts
 * as settable values, and gives text and enum views over them. Type and Status read and write
 * through TypeId and StatusId, so setting either form changes the other. Description and ToString
 * give the invoice number followed by the customer.
 */
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Common.Desktop.Data
{
    public sealed class InvoiceView
    {
        public int Id { get; set; }

        public string InvoiceNo { get; set; }

        public decimal Amount { get; set; }

        public decimal DealAmount { get; set; }

        public decimal Tax { get; set; }

        public decimal DealTax { get; set; }

        public decimal AmountWithTax { get; set; }

        public decimal DealAmountWithTax { get; set; }

        public int CustomerId { get; set; }

        public string Customer { get; set; }

        public string Transactor { get; set; }

        public string EnteredBy { get; set; }

        public DateTime EnteredOn { get; set; }

        public int TypeId { get; set; }

        public int ProfileId { get; set; }

        public bool Packed { get; set; }

        public int StatusId { get; set; }

        public int ProcessorId { get; set; }

        public string Processor { get; set; }

        public string PickingDetails { get; set; }

        public string CheckerIds { get; set; }

        public string Location { get; set; }

        public int Pages { get; set; }

        public int BatchCount { get; set; }

        public int ItemsCount { get; set; }

        public int PickedItemCount { get; set; }

        public int PrintCount { get; set; }

        public bool IsWholesale { get; set; }

        public bool Synced { get; set; }

        public string Description
        {
            get
            {
                try
                {
                    // Trim drops the gap when one side is null or empty, so InvoiceNo "1042" with
                    // no Customer gives "1042".
                    return $"{InvoiceNo} {Customer}".Trim();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public InvoiceTypes Type
        {
            // The cast is unchecked, so an id with no matching member still yields an enum value
            // holding that number.
            get { return (InvoiceTypes)TypeId; }
            set { TypeId = (int)value; }
        }

        public SalesStatus Status
        {
            get { return (SalesStatus)StatusId; }
            set { StatusId = (int)value; }
        }

        public string StatusDescription
        {
            get
            {
                // For an undefined status number, Enum.ToString returns the number itself, such as
                // "9".
                return ((SalesStatus)StatusId).ToString();
            }
        }

        public string IsPacked => Packed ? "Yes" : "No";

        public override string ToString()
        {
            return Description;
        }
    }
}
