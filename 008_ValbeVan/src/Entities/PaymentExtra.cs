/*
 * Maps the PaymentExtras table: a database-generated key and a description that payments refer to
 * through PaymentExtraId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PaymentExtras")]
    public class PaymentExtra
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PaymentExtraId { get; set; }

        [Column]
        public string Description { get; set; }
    }
}
