/*
 * Maps rows of the TrialBalanceItems table, each an account with its nominal ledger, total debit,
 * total credit and balance as stored decimals. The key is generated by the database on insert, and
 * nothing here recomputes Balance.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.TrialBalanceItems")]
    public class TrialBalanceItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TrialBalanceItemId { get; set; }

        [Column]
        public string Account { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string NominalLedger { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }
    }
}
