using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_SupplyRefunds")]
    public class SupplyRefundView
    {
        [Column]
        public DateTime? ReturnedOn { get; set; }

        [Column]
        public int StockId { get; set; }
    }
}
