/*
 * Maps a row of dbo.SalesExtras: customer, delivery, location and comment details held for one
 * journal. The Journal link is one-to-one: the setter clears the old journal's SalesExtra, points
 * the new journal's SalesExtra at this row and copies its JournalId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesExtras")]
    public class SalesExtra
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int SalesExtraId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Comments { get; set; }

        [Column]
        public string CustomerAddress { get; set; }

        [Column]
        public string CustomerEmail { get; set; }

        [Column]
        public string CustomerName { get; set; }

        [Column]
        public string CustomerPhone { get; set; }

        [Column]
        public string DeliveryAddress { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public string Location { get; set; }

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
                // The stored reference is nulled first, so if the journal's setter calls back into
                // this one it finds an equal, assigned value and returns.
                if (previous != null) previous.SalesExtra = null;
                _Journal.Entity = value;
                if (value != null) value.SalesExtra = this;
                // Clearing the journal writes 0 to JournalId.
                JournalId = value?.JournalId ?? default(int);
            }
        }
    }
}
