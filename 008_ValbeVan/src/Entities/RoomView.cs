/*
 * Maps rows of dbo.vw_Rooms, a flat record of a room with its building, floor, number, type, price
 * and status columns.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Rooms")]
    public class RoomView
    {
        /// <summary>
        /// Id is the mapped key, which lets the DataContext track each row's identity.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int BuildingNo { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int FloorNo { get; set; }

        [Column]
        public int No { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public string RoomType { get; set; }

        [Column]
        public int RoomTypeId { get; set; }

        /// <summary>
        /// Status is read straight into the RoomStatus enum; StatusDescription is a separate text
        /// column.
        /// </summary>
        [Column]
        public global::ValbeVan.Common.Enums.RoomStatus Status { get; set; }

        [Column]
        public string StatusDescription { get; set; }
    }
}
