/*
 * Maps a refund in dbo.Refunds with its net, tax and status, linked to one Journal and owning its
 * RefundItems and RefundLogs. Both collections keep each child's Refund reference in step.
 * Authorized picks from RefundLogs the latest entry in the authorized status.
 */
using System;
using System.Data.Linq;
using System.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Refunds")]
    public class Refund
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RefundId { get; set; }

        /// <summary>
        /// The log entry that authorized the refund (null while none).
        /// </summary>
        public RefundLog Authorized => RefundLogs.Where(x => x.StatusId == (int)global::ValbeVan.Common.Enums.RefundStatus.Authorized).OrderBy(x => x.EnteredOn).LastOrDefault();

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal NetWithTax { get; set; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public decimal Tax { get; set; }

        [Column]
        public int TypeId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns when the same journal is set again, so the refund is not removed from
                // and re-added to Journal.Refunds.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old journal's Refunds is updated. Any call
                // back into this setter from that collection then finds the same null value and
                // returns at once.
                _Journal.Entity = null;
                previous?.Refunds.Remove(this);
                _Journal.Entity = value;
                value?.Refunds.Add(this);
                // A null journal leaves JournalId at 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        public Refund()
        {
            // Each collection sets an added child's Refund to this refund and clears it on
            // removal. Those calls come back through the child's Refund setter, which stops at
            // once because the value is already set.
            _RefundItems = new EntitySet<RefundItem>(x => x.Refund = this, x => x.Refund = null);
            _RefundLogs = new EntitySet<RefundLog>(x => x.Refund = this, x => x.Refund = null);
        }

        private EntitySet<RefundItem> _RefundItems;
        [Association(Storage = "_RefundItems", ThisKey = "RefundId", OtherKey = "RefundId")]
        public EntitySet<RefundItem> RefundItems { get => _RefundItems; set => _RefundItems.Assign(value); }

        private EntitySet<RefundLog> _RefundLogs;
        [Association(Storage = "_RefundLogs", ThisKey = "RefundId", OtherKey = "RefundId")]
        public EntitySet<RefundLog> RefundLogs { get => _RefundLogs; set => _RefundLogs.Assign(value); }
    }
}
