using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.TransactorAccountSummaries")]
    public class TransactorAccountSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TransactorAccountSummaryId { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public int Count { get; set; }

        [Column]
        public DateTime EndDate { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        [Column]
        public decimal TotalCredit { get; set; }

        [Column]
        public decimal TotalDebit { get; set; }

        [Column]
        public string Transactor { get; set; }
    }
}
