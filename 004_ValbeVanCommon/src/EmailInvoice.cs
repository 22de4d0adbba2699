/*
 * Holds the data for an emailed receipt: buyer and company details, line items, payments and money
 * totals. The constructor starts both lists empty. Total is summed from the items on every read,
 * while Gross, Discount, Net, Amount and Balance are set by the caller and are not checked against
 * it.
 */
namespace ValbeVan.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class EmailInvoice
    {
        /// <summary>
        /// Defaults to the naira sign.
        /// </summary>
        public string Currency { get; set; } = "₦";

        public string Receipt { get; set; }

        public DateTime Date { get; set; }

        public string Customer { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public decimal Balance { get; set; }

        public string Company { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyPhone { get; set; }

        public string CompanyEmail { get; set; }

        public string CompanyWebsite { get; set; }

        public List<EmailInvoiceItem> Items { get; set; }

        public List<EmailInvoicePayment> Payments { get; set; }

        /// <summary>
        /// Example: items with totals 100 and 50 give 150. Assigning null to Items makes this
        /// throw.
        /// </summary>
        public decimal Total => Items.Sum(x => x.Total);

        public decimal Gross { get; set; }

        public decimal Discount { get; set; }

        public decimal Net { get; set; }

        public decimal Amount { get; set; }

        public EmailInvoice()
        {
            Items = new List<EmailInvoiceItem>();
            Payments = new List<EmailInvoicePayment>();
        }
    }

    public class EmailInvoiceItem
    {
        public string Description { get; set; }

        /// <summary>
        /// Quantity is text, so it is shown as given and never enters a calculation here.
        /// </summary>
        public string Quantity { get; set; }

        public decimal Price { get; set; }

        public decimal Total { get; set; }
    }

    public class EmailInvoicePayment
    {
        public string Description { get; set; }

        public decimal Amount { get; set; }
    }
}
