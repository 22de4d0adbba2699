/*
 * Maps a row of dbo.StockSessionAdjustments, linking one count session to one stock adjustment
 * through SessionId and AdjustmentId.
 */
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

        // The adjustment's stock id: SqlFactory.GetFetchStockIdsForCountSessionScript joins it to Stocks.StockId.
        [Column]
        public int AdjustmentId { get; set; }

        [Column]
        public int SessionId { get; set; }

        private EntityRef<StockAdjustment> _StockAdjustment;
        /// <summary>
        /// The association matches AdjustmentId against the adjustment's StockId; setting it stores
        /// only the reference and leaves AdjustmentId as it is.
        /// </summary>
        [Association(Storage = "_StockAdjustment", ThisKey = "AdjustmentId", OtherKey = "StockId", IsForeignKey = true)]
        public StockAdjustment StockAdjustment { get => _StockAdjustment.Entity; set => _StockAdjustment.Entity = value; }

        private EntityRef<StockCountSession> _StockCountSession;
        /// <summary>
        /// Setting a session copies its Id into SessionId, so session Id 7 gives SessionId 7.
        /// Setting null keeps the old SessionId, and a new session whose Id is still 0 gives 0.
        /// </summary>
        [Association(Storage = "_StockCountSession", ThisKey = "SessionId", OtherKey = "Id", IsForeignKey = true)]
        public StockCountSession StockCountSession { get => _StockCountSession.Entity; set { _StockCountSession.Entity = value; if (value != null) SessionId = value.Id; } }
    }
}
