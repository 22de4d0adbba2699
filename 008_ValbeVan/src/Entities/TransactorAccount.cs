/*
 * Reads rows of the vw_TransactorAccounts view: for each transactor, the debit and credit totals,
 * balance, payable and receivable amounts, contact fields, tags and type. It has no key member, so
 * LINQ to SQL treats the rows as read-only.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_TransactorAccounts")]
    public class TransactorAccount
    {
        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string MobileNo { get; set; }

        [Column]
        public decimal Payable { get; set; }

        [Column]
        public decimal Receivable { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }

        [Column]
        public int TransactorId { get; set; }

        [Column]
        public string Type { get; set; }
    }
}
