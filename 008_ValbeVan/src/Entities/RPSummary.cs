using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RPSummaries")]
    public class RPSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RPSummaryId { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Payable { get; set; }

        [Column]
        public decimal Receivable { get; set; }
    }
}
