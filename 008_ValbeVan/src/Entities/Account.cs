/*
 * LINQ to SQL mapping of dbo.Accounts. Each account links to a nominal ledger through NominalId
 * and holds a set of StaffAccount rows. Type wraps the stored TypeId as an enum.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Accounts")]
    public class Account
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int AccountId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;

        [Column]
        public int NominalId { get; set; }

        [Column]
        public int NominalLedgerId { get; set; }

        /// <summary>
        /// Not a mapped column: reads and writes go through TypeId, which is the value that gets
        /// persisted.
        /// </summary>
        public global::ValbeVan.Common.Enums.AccountType Type { get => (global::ValbeVan.Common.Enums.AccountType)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string UniversalId { get; set; }

        private EntityRef<NominalLedger> _NominalLedger;
        /// <summary>
        /// The join uses NominalId on both sides, so the ledger found is the one whose NominalId
        /// equals this account's NominalId, not its NominalLedgerId.
        /// </summary>
        [Association(Storage = "_NominalLedger", ThisKey = "NominalId", OtherKey = "NominalId", IsForeignKey = true)]
        public NominalLedger NominalLedger { get => _NominalLedger.Entity; set => _NominalLedger.Entity = value; }

        public Account()
        {
            // The set is built in the constructor so its callbacks keep both ends in step. Adding
            // a StaffAccount sets its Account to this one, and removing it sets Account to null.
            _StaffAccounts = new EntitySet<StaffAccount>(x => x.Account = this, x => x.Account = null);
        }

        private EntitySet<StaffAccount> _StaffAccounts;
        [Association(Storage = "_StaffAccounts", ThisKey = "AccountId", OtherKey = "AccountId")]
        public EntitySet<StaffAccount> StaffAccounts { get => _StaffAccounts; set => _StaffAccounts.Assign(value); }
    }
}
