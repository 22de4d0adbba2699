using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockSessionAdjustments")]
    public class StockSessionAdjustment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockSessionAdjustmentId { get; set; }

        [Column]
        public int StockAdjustmentId { get; set; }

        [Column]
        public int StockCountSessionId { get; set; }

        private EntityRef<StockAdjustment> _StockAdjustment;
        [Association(Storage = "_StockAdjustment", ThisKey = "StockAdjustmentId", OtherKey = "StockAdjustmentId", IsForeignKey = true)]
        public StockAdjustment StockAdjustment { get => _StockAdjustment.Entity; set => _StockAdjustment.Entity = value; }
    }
}
