/*
 * Maps a TaxedTransactions row: an amount, separate cash, card, cheque, bank, web and credit
 * payment columns, a Cash column, an optional total tax, entry time, journal id, point of sale,
 * receipt number, staff and transactor names, and a type name with its id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.TaxedTransactions")]
    public class TaxedTransaction
    {
        /// <summary>
        /// Generated by the database, so LINQ to SQL leaves it out of inserts and fills it in after
        /// SubmitChanges.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TaxedTransactionId { get; set; }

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
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public string PointOfSale { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public decimal? TotalTax { get; set; }

        [Column]
        public string Transactor { get; set; }

        [Column]
        public string Type { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public decimal WebPayment { get; set; }
    }
}
