/*
 * Maps the PaymentSummaries table: an amount labelled with a Type string, under a
 * database-generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PaymentSummaries")]
    public class PaymentSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PaymentSummaryId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public string Type { get; set; }
    }
}
