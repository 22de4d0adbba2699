/*
 * Read-only shape of the dbo.vw_AccountBalances view: one account's balance, description, type id
 * and staff-account flag. No column is marked as primary key, so LINQ to SQL will not insert,
 * update or delete these rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_AccountBalances")]
    public class AccountBalance
    {
        [Column]
        public int AccountId { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool IsStaffAccount { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string UniversalId { get; set; }
    }
}
