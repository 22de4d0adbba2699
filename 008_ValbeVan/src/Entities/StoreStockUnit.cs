/*
 * Maps the StoreStockUnits table by its database-generated key StoreStockUnitId and no other
 * column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StoreStockUnits")]
    public class StoreStockUnit
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StoreStockUnitId { get; set; }
    }
}
