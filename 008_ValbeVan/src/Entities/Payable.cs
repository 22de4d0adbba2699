/*
 * Maps a payable row: a transactor's name, phone and search text, with total debit, total credit
 * and balance. Debit and Credit return TotalDebit and TotalCredit under shorter names and store
 * nothing.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Payables")]
    public class Payable
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PayableId { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string Phone { get; set; }

        [Column]
        public string SearchText { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }

        [Column]
        public int TransactorId { get; set; }

        // the Payables screen's Debit and Credit columns
        public decimal Debit => TotalDebit;
        public decimal Credit => TotalCredit;
    }
}
