/*
 * Maps dbo.StockAges with only its database-generated key, StockAgeId, mapped as a column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockAges")]
    public class StockAge
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockAgeId { get; set; }
    }
}
