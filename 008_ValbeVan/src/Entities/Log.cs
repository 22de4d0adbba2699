/*
 * Maps dbo.Logs, a dated description of an event with staff and item identifiers and the ids of a
 * meal view, an outlet and a reserved room. Type reads and writes TypeId as the LogTypes enum
 * without a range check.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Logs")]
    public class Log
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LogId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string ItemUId { get; set; }

        /// <summary>
        /// MealView.Logs joins on this column, matching it to the view's Id.
        /// </summary>
        [Column]
        public int MealViewId { get; set; }

        [Column]
        public int OutletId { get; set; }

        [Column]
        public int ReservedRoomId { get; set; }

        [Column]
        public string StaffUId { get; set; }

        public global::ValbeVan.Common.Enums.LogTypes Type { get => (global::ValbeVan.Common.Enums.LogTypes)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }
    }
}
