/*
 * Maps a row of dbo.StaffAccounts, linking one staff member to one account. The Account link is
 * many-to-one, kept in step with the account's StaffAccounts set. The Staff link is one-to-one,
 * kept in step with the staff member's StaffAccount property. Both setters copy the parent's key
 * into the matching id column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StaffAccounts")]
    public class StaffAccount
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StaffAccountId { get; set; }

        [Column]
        public int AccountId { get; set; }

        [Column]
        public int StaffId { get; set; }

        private EntityRef<Account> _Account;
        [Association(Storage = "_Account", ThisKey = "AccountId", OtherKey = "AccountId", IsForeignKey = true)]
        public Account Account
        {
            get => _Account.Entity;
            set
            {
                var previous = _Account.Entity;
                if (previous == value && _Account.HasLoadedOrAssignedValue) return;
                _Account.Entity = null;
                previous?.StaffAccounts.Remove(this);
                _Account.Entity = value;
                value?.StaffAccounts.Add(this);
                AccountId = value?.AccountId ?? default(int);
            }
        }

        private EntityRef<Staff> _Staff;
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff
        {
            get => _Staff.Entity;
            set
            {
                var previous = _Staff.Entity;
                if (previous == value && _Staff.HasLoadedOrAssignedValue) return;
                _Staff.Entity = null;
                // Unlike the Account setter, this side swaps a single reference: the old staff
                // member's StaffAccount is cleared before the new one's is pointed here.
                if (previous != null) previous.StaffAccount = null;
                _Staff.Entity = value;
                if (value != null) value.StaffAccount = this;
                // A null staff member writes 0.
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
