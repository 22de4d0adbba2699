using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockCountSessions")]
    public class StockCountSession
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public bool Completed { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public DateTime EndDate { get; set; }

        [Column]
        public int StoreId { get; set; }

        private EntitySet<StockSessionAdjustment> _StockSessionAdjustments = new EntitySet<StockSessionAdjustment>();
        [Association(Storage = "_StockSessionAdjustments", ThisKey = "Id", OtherKey = "StockCountSessionId")]
        public EntitySet<StockSessionAdjustment> StockSessionAdjustments { get => _StockSessionAdjustments; set => _StockSessionAdjustments.Assign(value); }
    }
}
