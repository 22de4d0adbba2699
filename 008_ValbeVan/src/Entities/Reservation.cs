using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Reservations")]
    public class Reservation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime CheckIn { get; set; }

        [Column]
        public DateTime CheckOut { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public double NoOfNights { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set => _Journal.Entity = value; }

        public Reservation()
        {
            _ReservedRooms = new EntitySet<ReservedRoom>(x => x.Reservation = this, x => x.Reservation = null);
        }

        private EntitySet<ReservedRoom> _ReservedRooms;
        [Association(Storage = "_ReservedRooms", ThisKey = "Id", OtherKey = "ReservationId")]
        public EntitySet<ReservedRoom> ReservedRooms { get => _ReservedRooms; set => _ReservedRooms.Assign(value); }
    }
}
