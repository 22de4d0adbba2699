/*
 * Maps dbo.Incentives, a numbered incentive for a transactor with its type stored as an enum
 * column, holding a set of IncentiveStock links. The constructor wires the set so that adding a
 * link sets its Incentive to this one, which through IncentiveStock's setter also sets its
 * IncentiveId; removing one sets Incentive to null and IncentiveId to 0.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Incentives")]
    public class Incentive
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string No { get; set; }

        [Column]
        public int TransactorId { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.IncentiveType Type { get; set; }

        public Incentive()
        {
            _IncentiveStocks = new EntitySet<IncentiveStock>(x => x.Incentive = this, x => x.Incentive = null);
        }

        private EntitySet<IncentiveStock> _IncentiveStocks;
        /// <summary>
        /// Assign swaps the set's contents, keeping the constructor's handlers on the same set.
        /// </summary>
        [Association(Storage = "_IncentiveStocks", ThisKey = "Id", OtherKey = "IncentiveId")]
        public EntitySet<IncentiveStock> IncentiveStocks { get => _IncentiveStocks; set => _IncentiveStocks.Assign(value); }
    }
}
