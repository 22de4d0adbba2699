using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ExpenseTransactions")]
    public class ExpenseTransaction
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ExpenseTransactionId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }
    }
}
