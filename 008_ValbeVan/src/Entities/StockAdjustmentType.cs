/*
 * Maps a row of dbo.StockAdjustmentTypes, a described type with a database-generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockAdjustmentTypes")]
    public class StockAdjustmentType
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TypeId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Shown as its Description, which may be null.
        /// </summary>
        public override string ToString() => Description;
    }
}
