/*
 * Maps a row of dbo.StockCountSessions, a counting session for one store with an end date and a
 * completed flag. It owns the session's adjustments, matched on Id against SessionId.
 */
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

        /// <summary>
        /// StoreId is a plain column with no mapped link.
        /// </summary>
        [Column]
        public int StoreId { get; set; }

        public StockCountSession()
        {
            // An adjustment added to the set takes this session as its StockCountSession, so it is saved with SessionId.
            _StockSessionAdjustments = new EntitySet<StockSessionAdjustment>(x => x.StockCountSession = this, x => x.StockCountSession = null);
        }

        private EntitySet<StockSessionAdjustment> _StockSessionAdjustments;
        /// <summary>
        /// Setting replaces the set's contents through Assign, so the callbacks wired in the
        /// constructor stay in place.
        /// </summary>
        [Association(Storage = "_StockSessionAdjustments", ThisKey = "Id", OtherKey = "SessionId")]
        public EntitySet<StockSessionAdjustment> StockSessionAdjustments { get => _StockSessionAdjustments; set => _StockSessionAdjustments.Assign(value); }
    }
}
