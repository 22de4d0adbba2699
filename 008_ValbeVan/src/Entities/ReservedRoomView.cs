/*
 * Reads rows of the dbo.vw_ReservedRooms view, one per reserved room. Each row carries dates,
 * price and tax, and the guest, room, room type, staff, point of sale and status as text, plus a
 * receipt number, tags and a total.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_ReservedRooms")]
    public class ReservedRoomView
    {
        /// <summary>
        /// Marked as key and database-generated so LINQ to SQL can track each row by Id.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime CheckIn { get; set; }

        [Column]
        public DateTime CheckOut { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Guest { get; set; }

        [Column]
        public int GuestId { get; set; }

        [Column]
        public string PointOfSale { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Room { get; set; }

        [Column]
        public string RoomCode { get; set; }

        [Column]
        public string RoomType { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public string Status { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public decimal Tax { get; set; }

        /// <summary>
        /// Nullable, so a row whose total is null in the view reads as null rather than 0.
        /// </summary>
        [Column]
        public decimal? TotalAmount { get; set; }
    }
}
