/*
 * Maps the StockTypeSummaries table by its database-generated key StockTypeSummaryId and no other
 * column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockTypeSummaries")]
    public class StockTypeSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockTypeSummaryId { get; set; }
    }
}
