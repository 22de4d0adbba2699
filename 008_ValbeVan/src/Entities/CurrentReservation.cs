using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CurrentReservations")]
    public class CurrentReservation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime CheckIn { get; set; }

        [Column]
        public DateTime CheckOut { get; set; }

        [Column]
        public bool CheckOutDue { get; set; }

        [Column]
        public string Guest { get; set; }

        [Column]
        public bool HasCard { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        /// <summary>
        /// With Id the key: a reservation's Id is its ReservedRooms id, a booking's its RoomBookings id.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public global::ValbeVan.Common.Enums.CurrentReservationType ReservationType { get; set; }

        [Column]
        public int RoomId { get; set; }

        /// <summary>
        /// The room type's description, as the desk's Room Type column and its messages show it.
        /// </summary>
        [Column]
        public string RoomType { get; set; }

        [Column]
        public int RoomTypeId { get; set; }

        public global::ValbeVan.Common.Enums.ReservationStatus Status { get => (global::ValbeVan.Common.Enums.ReservationStatus)StatusId; set => StatusId = (int)value; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public string Tags { get; set; }

        private EntityRef<Room> _Room;
        [Association(Storage = "_Room", ThisKey = "RoomId", OtherKey = "Id", IsForeignKey = true)]
        public Room Room { get => _Room.Entity; set => _Room.Entity = value; }
    }
}
