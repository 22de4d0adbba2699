/*
 * Maps rows of the TranxSummaries table: a database-generated key, a description, Amount, and one
 * decimal for each payment method (bank, card, cash, cheque, credit, web). Cash is a column
 * separate from CashPayment. The class adds no logic, so any totals across these columns come only
 * from the stored values.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.TranxSummaries")]
    public class TranxSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TranxSummaryId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public decimal BankPayment { get; set; }

        [Column]
        public decimal CardPayment { get; set; }

        [Column]
        public decimal Cash { get; set; }

        [Column]
        public decimal CashPayment { get; set; }

        [Column]
        public decimal ChequePayment { get; set; }

        [Column]
        public decimal CreditPayment { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal WebPayment { get; set; }
    }
}
