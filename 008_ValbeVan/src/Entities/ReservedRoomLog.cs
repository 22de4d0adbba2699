/*
 * Maps one status change of a ReservedRoom in dbo.ReservedRoomLogs: the new status, its date and
 * the username. ReservedRoom.Logs turns these rows into dated descriptions, oldest first.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ReservedRoomLogs")]
    public class ReservedRoomLog
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ReservedRoomLogId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int ReservedRoomId { get; set; }

        /// <summary>
        /// Mapped straight to the enum type, unlike ReservedRoom.Status, which goes through an int
        /// StatusId.
        /// </summary>
        [Column]
        public global::ValbeVan.Common.Enums.ReservationStatus Status { get; set; }

        [Column]
        public string Username { get; set; }

        private EntityRef<ReservedRoom> _ReservedRoom;
        [Association(Storage = "_ReservedRoom", ThisKey = "ReservedRoomId", OtherKey = "Id", IsForeignKey = true)]
        public ReservedRoom ReservedRoom
        {
            get => _ReservedRoom.Entity;
            set
            {
                var previous = _ReservedRoom.Entity;
                // Ends the calls that ReservedRoom.ReservedRoomLogs makes back into this setter on
                // Add and Remove.
                if (previous == value && _ReservedRoom.HasLoadedOrAssignedValue) return;
                _ReservedRoom.Entity = null;
                previous?.ReservedRoomLogs.Remove(this);
                _ReservedRoom.Entity = value;
                value?.ReservedRoomLogs.Add(this);
                // Null, or a reserved room not yet inserted, gives ReservedRoomId 0.
                ReservedRoomId = value?.Id ?? default(int);
            }
        }
    }
}
