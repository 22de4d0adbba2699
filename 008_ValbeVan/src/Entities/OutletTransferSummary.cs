using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OutletTransferSummaries")]
    public class OutletTransferSummary
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OutletTransferSummaryId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public double Quantity { get; set; }
    }
}
