/*
 * Maps a bonus or deduction for one staff member on a date, stored in the Credit or Debit column.
 * Amount adds the two, and TypeId is 1 whenever Debit is positive, so one side is expected to be
 * zero. Credit 200 with Debit 0 gives Amount 200 and TypeId 0. Debit 50 with Credit 0 gives Amount
 * 50 and TypeId 1.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PayrollAdjustments")]
    public class PayrollAdjustment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int AdjustmentId { get; set; }

        // The bonus or deduction: whichever of Credit and Debit the dialog set.
        public decimal Amount => Credit + Debit;

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int StaffId { get; set; }

        // 0 a bonus (Credit), 1 a deduction (Debit), as the dialog's type combo lists them.
        public int TypeId => Debit > 0 ? 1 : 0;

        private EntityRef<PayrollStaff> _PayrollStaff;
        [Association(Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff
        {
            get => _PayrollStaff.Entity;
            set
            {
                var previous = _PayrollStaff.Entity;
                // Returns when the staff member is unchanged and already loaded or assigned. This
                // stops the staff member's PayrollAdjustments callbacks from re-entering this
                // setter.
                if (previous == value && _PayrollStaff.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old staff member drops this adjustment, so a
                // callback that assigns null returns at once.
                _PayrollStaff.Entity = null;
                previous?.PayrollAdjustments.Remove(this);
                _PayrollStaff.Entity = value;
                value?.PayrollAdjustments.Add(this);
                // Clearing the staff member resets StaffId to 0.
                StaffId = value?.StaffId ?? default(int);
            }
        }

        /// <summary>
        /// Created without add or remove callbacks, so adding a WageAdjustment here sets nothing on
        /// the added item.
        /// </summary>
        private EntitySet<WageAdjustment> _WageAdjustments = new EntitySet<WageAdjustment>();
        [Association(Storage = "_WageAdjustments", ThisKey = "AdjustmentId", OtherKey = "AdjustmentId")]
        public EntitySet<WageAdjustment> WageAdjustments { get => _WageAdjustments; set => _WageAdjustments.Assign(value); }
    }
}
