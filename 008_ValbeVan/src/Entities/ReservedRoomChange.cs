/*
 * Maps one room change of a reserved room in dbo.ReservedRoomChanges. It records the old and new
 * room ids, the journal it was recorded in and the ReservedRoom it applies to.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ReservedRoomChanges")]
    public class ReservedRoomChange
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int NewRoomId { get; set; }

        [Column]
        public int OldRoomId { get; set; }

        [Column]
        public int ReservedRoomId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Setting the same journal again returns here, so the change is not re-added to
                // Journal.ReservedRoomChanges.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.ReservedRoomChanges.Remove(this);
                _Journal.Entity = value;
                value?.ReservedRoomChanges.Add(this);
                // A null journal gives JournalId 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<ReservedRoom> _ReservedRoom;
        /// <summary>
        /// ReservedRoom has no collection of changes, so this setter only stores the entity and
        /// copies its Id, or 0 for null.
        /// </summary>
        [Association(Storage = "_ReservedRoom", ThisKey = "ReservedRoomId", OtherKey = "Id", IsForeignKey = true)]
        public ReservedRoom ReservedRoom { get => _ReservedRoom.Entity; set { _ReservedRoom.Entity = value; ReservedRoomId = value?.Id ?? default(int); } }
    }
}
