using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    // A row of Report.GetAccountSummary: a query result, not a table (ExecuteQuery reads it by member name).
    public class TransactorAccountSummary
    {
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
