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

        [Column]
        public global::ValbeVan.Common.Enums.ReservationStatus Status { get; set; }

        [Column]
        public string Username { get; set; }
    }
}
