/*
 * Maps dbo.IncomeStatementItems, one line of an income statement tied to a nominal ledger, with
 * sales, cost, debit, credit and balance amounts and a type stored as an enum column. Each amount
 * has a text column beside it; both are read and written as stored, and nothing here derives one
 * from the other.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.IncomeStatementItems")]
    public class IncomeStatementItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string BalanceString { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public string CostString { get; set; }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public string CreditString { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public string DebitString { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int NominalId { get; set; }

        [Column]
        public string NominalLedger { get; set; }

        [Column]
        public decimal Sales { get; set; }

        [Column]
        public string SalesString { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.IncomeStatementItemType Type { get; set; }
    }
}
