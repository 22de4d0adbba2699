/*
 * Maps CreditTransactions by its database-generated key alone; no other column is read or written.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CreditTransactions")]
    public class CreditTransaction
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CreditTransactionId { get; set; }
    }
}
