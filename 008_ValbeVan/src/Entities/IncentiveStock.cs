/*
 * Maps dbo.IncentiveStocks, a link row joining one incentive to one stock record. Both setters
 * follow the same steps: stop if unchanged, clear the reference, leave the old parent's
 * IncentiveStocks, take the new parent, join its IncentiveStocks and copy its key into the
 * foreign-key column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.IncentiveStocks")]
    public class IncentiveStock
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int IncentiveStockId { get; set; }

        [Column]
        public int IncentiveId { get; set; }

        [Column]
        public int StockId { get; set; }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                // HasLoadedOrAssignedValue lets a first assignment of null still run, so StockId
                // becomes 0 on a fresh link.
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                // Clearing first means a re-entrant call from the old stock's remove handler sees
                // null on both sides and returns.
                _Stock.Entity = null;
                previous?.IncentiveStocks.Remove(this);
                _Stock.Entity = value;
                value?.IncentiveStocks.Add(this);
                StockId = value?.StockId ?? default(int);
            }
        }

        private EntityRef<Incentive> _Incentive;
        [Association(Storage = "_Incentive", ThisKey = "IncentiveId", OtherKey = "Id", IsForeignKey = true)]
        public Incentive Incentive
        {
            get => _Incentive.Entity;
            set
            {
                var previous = _Incentive.Entity;
                // Incentive's own set handlers call this setter on Add and Remove, so both sides
                // stay matched whichever one code changes.
                if (previous == value && _Incentive.HasLoadedOrAssignedValue) return;
                _Incentive.Entity = null;
                previous?.IncentiveStocks.Remove(this);
                _Incentive.Entity = value;
                value?.IncentiveStocks.Add(this);
                // Incentive's key is Id; e.g. moving the link from incentive 3 to 7 removes it
                // from 3's IncentiveStocks, adds it to 7's and sets IncentiveId to 7.
                IncentiveId = value?.Id ?? default(int);
            }
        }
    }
}
