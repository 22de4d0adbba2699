/*
 * Maps the OutletStocks table for LINQ to SQL and exposes only its database-generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OutletStocks")]
    public class OutletStock
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OutletStockId { get; set; }
    }
}
