/*
 * Maps the dbo.vw_Movements view, listing each movement's number, date, source and destination
 * store names, staff, received text and total value. No key column is marked.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Movements")]
    public class MovementView
    {
        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string FromStore { get; set; }

        [Column]
        public int MoveId { get; set; }

        [Column]
        public string MovementNo { get; set; }

        [Column]
        public string Received { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public string ToStore { get; set; }

        [Column]
        public decimal TotalValue { get; set; }
    }
}
