/*
 * Maps a row of dbo.SalesBoxes, an ItemsString tied to one journal. The Journal setter moves this
 * box between journals' SalesBoxes sets and copies the journal's key into JournalId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesBoxes")]
    public class SalesBox
    {
        /// <summary>
        /// BoxId is not database generated, so the caller assigns it before insert.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int BoxId { get; set; }

        [Column]
        public string ItemsString { get; set; }

        [Column]
        public int JournalId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns when the journal is unchanged and already assigned, so nothing is moved
                // twice.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.SalesBoxes.Remove(this);
                _Journal.Entity = value;
                value?.SalesBoxes.Add(this);
                JournalId = value?.JournalId ?? default(int);
            }
        }
    }
}
