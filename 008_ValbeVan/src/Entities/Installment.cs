/*
 * Maps dbo.Installments, one amount due on a date under a payment plan. The PaymentPlan setter
 * moves the installment between plans' Installments collections and copies the plan's key into
 * PaymentPlanId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Installments")]
    public class Installment
    {
        /// <summary>
        /// The property is named InstallmentId but reads and writes the column Id.
        /// </summary>
        [Column(Name = "Id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int InstallmentId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime DueDate { get; set; }

        [Column]
        public int PaymentPlanId { get; set; }

        private EntityRef<PaymentPlan> _PaymentPlan;
        [Association(Storage = "_PaymentPlan", ThisKey = "PaymentPlanId", OtherKey = "PaymentPlanId", IsForeignKey = true)]
        public PaymentPlan PaymentPlan
        {
            get => _PaymentPlan.Entity;
            set
            {
                var previous = _PaymentPlan.Entity;
                if (previous == value && _PaymentPlan.HasLoadedOrAssignedValue) return;
                // Clearing first means a remove handler that assigns null back finds null on both
                // sides and returns.
                _PaymentPlan.Entity = null;
                previous?.Installments.Remove(this);
                _PaymentPlan.Entity = value;
                value?.Installments.Add(this);
                // 0 when detached; e.g. reassigning from plan 2 to plan 6 sets PaymentPlanId to 6
                // and moves the row between the two Installments collections.
                PaymentPlanId = value?.PaymentPlanId ?? default(int);
            }
        }
    }
}
