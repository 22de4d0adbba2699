using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    // A row of Report.GetTransferSummary: a query result, not a table (ExecuteQuery reads it by member name).
    public class OutletTransferSummary
    {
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
