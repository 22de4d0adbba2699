/*
 * A row of the dbo.vw_Accounts view: an account with its balance and nominal name. ToString
 * returns Description, which item controls show when no template is set. Type wraps TypeId as an
 * AccountType, and no primary key is mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Accounts")]
    public class AccountView
    {
        [Column]
        public int AccountId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public string Nominal { get; set; }

        [Column]
        public int NominalId { get; set; }

        public global::ValbeVan.Common.Enums.AccountType Type { get => (global::ValbeVan.Common.Enums.AccountType)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string UniversalId { get; set; }
    }
}
