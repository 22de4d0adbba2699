/*
 * Maps a room booking in dbo.RoomBookings: a room type with check-in and check-out dates, the date
 * it was made, and the customer's id, name, email and phone.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomBookings")]
    public class RoomBooking
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime CheckIn { get; set; }

        [Column]
        public DateTime CheckOut { get; set; }

        [Column]
        public string Customer { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Email { get; set; }

        [Column]
        public string Phone { get; set; }

        [Column]
        public int RoomTypeId { get; set; }
    }
}
