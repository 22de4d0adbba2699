/*
 * Record for an invoice summary row, holding amounts with and without deals and tax, plus
 * customer, entry, status and picking details. The Type and Status properties read and write the
 * integer TypeId and StatusId fields as InvoiceTypes and SalesStatus values. Several read-only
 * properties format values for display.
 */
namespace ValbeVan.Data
{
    using ValbeVan.Common;
    using System;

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


        public string Description
        {
            get
            {
                try
                {
                    // Trim removes the trailing space when Customer is null or empty, so only the
                    // invoice number remains.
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
            // The cast has no range check, so an id that matches no member gives an unnamed enum
            // value.
            get { return (InvoiceTypes)TypeId; }
            set { TypeId = (int)value; }
        }
        public SalesStatus Status
        {
            get { return (SalesStatus)StatusId; }
            set { StatusId = (int)value; }
        }

        public int Pages { get; set; }
        public string StatusDescription
        {
            // Gives the enum member name, or the number itself when StatusId matches no
            // SalesStatus member.
            get { return ((SalesStatus)StatusId).ToString(); }
        }
        public string IsPacked
        {
            get
            {
                // Turns the Packed flag into "Yes" or "No" for display.
                if (!Packed)
                    return "No";
                return "Yes";
            }
        }
        public int BatchCount { get; set; }
        public int ItemsCount { get; set; }
        public int PickedItemCount
        {
            get;
            set;
        }
        public int PrintCount { get; set; }
        public bool IsWholesale { get; set; }
        public bool Synced { get; set; }
        public override string ToString()
        {
            return Description;
        }
    }
}
