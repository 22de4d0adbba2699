/*
 * Maps DiscountTransactions: one discounted transaction with its gross, discount, net, cost and
 * profit totals, its receipt, and who entered it and who gave the discount. Transactor here is a
 * plain text column, not a link to the Transactor entity.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.DiscountTransactions")]
    public class DiscountTransaction
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int DiscountTransactionId { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public string Discounter { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public decimal Gross { get; set; }

        /// <summary>
        /// A plain column only: this class declares no Journal association.
        /// </summary>
        [Column]
        public int JournalId { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal Profit { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public decimal TotalCost { get; set; }

        [Column]
        public string Transactor { get; set; }

        [Column]
        public string Type { get; set; }
    }
}
