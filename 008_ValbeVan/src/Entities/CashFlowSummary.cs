/*
 * Maps a dbo.CashFlowSummaries row giving a description with a total debit, a total credit and a
 * balance.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CashFlowSummaries")]
    public class CashFlowSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }
    }
}
