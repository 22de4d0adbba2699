/*
 * Maps a row of dbo.Receivables for one transactor. It gives an amount, a balance, and credit and
 * debit totals, along with the transactor's full name and a search text column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Receivables")]
    public class Receivable
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ReceivableId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string SearchText { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }

        [Column]
        public int TransactorId { get; set; }
    }
}
