/*
 * Holds an invoice payment's description and amount; the class is marked obsolete for removal.
 */
using System;

namespace ValbeVan.Common.Models
{
    [Obsolete("EmailInvoicePayment is deprecated and will be removed in a future version.")]
    public class EmailInvoicePayment
    {
        public string Description { get; set; }

        public decimal Amount { get; set; }
    }
}
