/*
 * Maps rows of the UniversalLoyalBalances table by their database-generated key, with FullName and
 * Tags as the only other columns. Balance carries no Column attribute, so LINQ to SQL ignores it
 * and it stays 0 on rows loaded from this table until code assigns it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.UniversalLoyalBalances")]
    public class UniversalLoyalBalance
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int UniversalLoyalBalanceId { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string Tags { get; set; }

        // vw_UniversalBalances.Balance, which GetLoyalBalances reads (no column of this table)
        public decimal Balance { get; set; }
    }
}
