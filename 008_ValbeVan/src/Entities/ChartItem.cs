/*
 * Maps a dbo.ChartItems row: a dated, numbered point with a description, cost, net and profit
 * figures and a ChartItemType.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ChartItems")]
    public class ChartItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ChartItemId { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public int No { get; set; }

        [Column]
        public decimal Profit { get; set; }

        /// <summary>
        /// The enum is read from and written to the Type column.
        /// </summary>
        [Column]
        public global::ValbeVan.Common.Enums.ChartItemType Type { get; set; }
    }
}
