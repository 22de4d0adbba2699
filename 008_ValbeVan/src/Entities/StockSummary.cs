/*
 * Maps the StockSummaries table by its database-generated key alone; no other column is mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockSummaries")]
    public class StockSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockSummaryId { get; set; }
    }
}
