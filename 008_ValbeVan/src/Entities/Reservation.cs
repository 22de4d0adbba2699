using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Reservations")]
    public class Reservation
    {
        // The journal's id (Journal.Reservation keys it so); JournalId is the same value, computed by Schema.sql.
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public DateTime CheckIn { get; set; }

        [Column]
        public DateTime CheckOut { get; set; }

        [Column(IsDbGenerated = true)]
        public int JournalId { get; set; }

        // Computed by Schema.sql from the dates (ReservationCart sets CheckOut NoOfNights days after CheckIn); LINQ to SQL never writes it.
        private double _NoOfNights;
        [Column(Storage = "_NoOfNights", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public double NoOfNights => (CheckOut.Date - CheckIn.Date).TotalDays;

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "Id", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set { _Journal.Entity = value; if (value != null) Id = value.JournalId; } }

        public Reservation()
        {
            _ReservedRooms = new EntitySet<ReservedRoom>(x => x.Reservation = this, x => x.Reservation = null);
        }

        private EntitySet<ReservedRoom> _ReservedRooms;
        [Association(Storage = "_ReservedRooms", ThisKey = "Id", OtherKey = "ReservationId")]
        public EntitySet<ReservedRoom> ReservedRooms { get => _ReservedRooms; set => _ReservedRooms.Assign(value); }
    }
}
