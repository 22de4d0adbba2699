using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    /// <summary>
    /// An expense journal with the total of its lines (vw_ExpenseTransactions); the id is the
    /// journal's.
    /// </summary>
    [Table(Name = "dbo.vw_ExpenseTransactions")]
    public class ExpenseTransaction
    {
        [Column(IsPrimaryKey = true)]
        public int ExpenseTransactionId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public decimal Amount { get; set; }
    }
}
