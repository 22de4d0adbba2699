/*
 * Read-only row of the vw_CreditorSummaries view: a customer's contact details, credit limit, days
 * limit and credit and debit totals, with Balance worked out in memory. Credit of 200.00 and debit
 * of 350.00 give a balance of -150.00.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_CreditorSummaries")]
    public class CreditorSummary
    {
        [Column]
        public DateTime CreatedOn { get; set; }

        [Column]
        public decimal CreditLimit { get; set; }

        [Column]
        public int DaysLimit { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string MobileNo { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }

        // Credit less debit on Receivables, as dbo.GetCustomerBalance: negative while the customer owes.
        public decimal Balance { get { return TotalCredit - TotalDebit; } }
    }
}
