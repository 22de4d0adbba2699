/*
 * Maps one status entry in dbo.RefundLogs for a Refund: who entered it, when, and the status id.
 * Refund.Authorized chooses among these by StatusId and EnteredOn.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RefundLogs")]
    public class RefundLog
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RefundLogId { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int RefundId { get; set; }

        [Column]
        public int StatusId { get; set; }

        private EntityRef<Refund> _Refund;
        [Association(Storage = "_Refund", ThisKey = "RefundId", OtherKey = "RefundId", IsForeignKey = true)]
        public Refund Refund
        {
            get => _Refund.Entity;
            set
            {
                var previous = _Refund.Entity;
                // Refund.RefundLogs calls back into this setter on Add and Remove. This check ends
                // that call, because the reference already holds the value by then.
                if (previous == value && _Refund.HasLoadedOrAssignedValue) return;
                _Refund.Entity = null;
                previous?.RefundLogs.Remove(this);
                _Refund.Entity = value;
                value?.RefundLogs.Add(this);
                // Null, or a refund not yet inserted, gives RefundId 0.
                RefundId = value?.RefundId ?? default(int);
            }
        }
    }
}
