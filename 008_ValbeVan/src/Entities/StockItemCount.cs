/*
 * Maps a row of dbo.StockItemCounts: counted and current stock for one item, with a date and an
 * expiry date.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockItemCounts")]
    public class StockItemCount
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockItemCountId { get; set; }

        [Column]
        public int ItemId { get; set; }

        /// <summary>
        /// Both stock figures and both dates are nullable, so a row may hold NULL for any of them.
        /// </summary>
        [Column]
        public decimal? CountedStock { get; set; }

        [Column]
        public decimal? CurrentStock { get; set; }

        [Column]
        public DateTime? Date { get; set; }

        [Column]
        public DateTime? ExpiryDate { get; set; }
    }
}
