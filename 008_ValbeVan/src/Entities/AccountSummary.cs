/*
 * Maps dbo.AccountSummaries with only its database-generated key; no other column is mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AccountSummaries")]
    public class AccountSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int AccountSummaryId { get; set; }
    }
}
