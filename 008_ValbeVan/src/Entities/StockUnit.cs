/*
 * Maps the StockUnits table through its database-generated key StockUnitId alone.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockUnits")]
    public class StockUnit
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockUnitId { get; set; }
    }
}
