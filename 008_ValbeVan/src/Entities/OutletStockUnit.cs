/*
 * Maps the OutletStockUnits table for LINQ to SQL; only its key is mapped, and the database
 * assigns it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OutletStockUnits")]
    public class OutletStockUnit
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OutletStockUnitId { get; set; }
    }
}
