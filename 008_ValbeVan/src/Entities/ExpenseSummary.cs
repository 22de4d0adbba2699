/*
 * Maps a row of dbo.ExpenseSummaries: a description with its quantity, total amount and average
 * cost, keyed by a database-generated id. Nothing here derives AverageCost from the other two;
 * each is read and written as stored.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ExpenseSummaries")]
    public class ExpenseSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ExpenseSummaryId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public decimal AverageCost { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public double Quantity { get; set; }
    }
}
