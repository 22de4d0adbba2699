using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomBookings")]
    public class RoomBooking
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RoomBookingId { get; set; }
    }
}
