/*
 * Maps CreditAuthorizers, which records the staff member who authorized credit on a journal; a
 * journal points back at a single CreditAuthorizer rather than a set.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CreditAuthorizers")]
    public class CreditAuthorizer
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CreditAuthorizerId { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int StaffId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                // One-to-one bookkeeping: the old journal's CreditAuthorizer is cleared, the new
                // journal's is pointed here, and its key is copied into JournalId, which is 0 for
                // null.
                if (previous != null) previous.CreditAuthorizer = null;
                _Journal.Entity = value;
                if (value != null) value.CreditAuthorizer = this;
                JournalId = value?.JournalId ?? default(int);
            }
        }
    }
}
