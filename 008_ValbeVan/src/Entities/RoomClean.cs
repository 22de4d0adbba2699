/*
 * Maps one cleaning record in dbo.RoomCleans: a Score and a Max for a room, the staff member it
 * concerns, and who entered it and when. The Room and Staff references keep RoomId and StaffId,
 * and the other side's RoomCleans collections, in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomCleans")]
    public class RoomClean
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RoomCleanId { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public double Max { get; set; }

        [Column]
        public int RoomId { get; set; }

        [Column]
        public double Score { get; set; }

        [Column]
        public int StaffId { get; set; }

        private EntityRef<Room> _Room;
        [Association(Storage = "_Room", ThisKey = "RoomId", OtherKey = "Id", IsForeignKey = true)]
        public Room Room
        {
            get => _Room.Entity;
            set
            {
                var previous = _Room.Entity;
                // Setting the same room again returns here, so the record is not removed from and
                // re-added to Room.RoomCleans.
                if (previous == value && _Room.HasLoadedOrAssignedValue) return;
                _Room.Entity = null;
                previous?.RoomCleans.Remove(this);
                _Room.Entity = value;
                value?.RoomCleans.Add(this);
                // A null room gives RoomId 0.
                RoomId = value?.Id ?? default(int);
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
                // Setting the same staff member again does nothing; otherwise the record moves
                // from the old Staff.RoomCleans to the new one.
                if (previous == value && _Staff.HasLoadedOrAssignedValue) return;
                _Staff.Entity = null;
                previous?.RoomCleans.Remove(this);
                _Staff.Entity = value;
                value?.RoomCleans.Add(this);
                // A null staff member gives StaffId 0.
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
