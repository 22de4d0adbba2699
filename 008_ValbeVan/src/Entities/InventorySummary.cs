using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.InventorySummaries")]
    public class InventorySummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int InventorySummaryId { get; set; }
    }
}
