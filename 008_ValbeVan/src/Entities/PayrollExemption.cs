/*
 * Maps dbo.PayrollExemptions. Each row belongs to one staff member through StaffId and owns the
 * WageExemptions rows whose ExemptionId equals its Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PayrollExemptions")]
    public class PayrollExemption
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public int TypeId { get; set; }

        private EntityRef<PayrollStaff> _PayrollStaff;
        [Association(Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff
        {
            get => _PayrollStaff.Entity;
            // The reference is cleared before the row is removed from the old staff's set, so a
            // callback that sets this property back to null finds nothing stored and returns
            // early. The new staff's set then gains this row, and StaffId copies that staff's id,
            // or 0 when value is null.
            set
            {
                var previous = _PayrollStaff.Entity;
                if (previous == value && _PayrollStaff.HasLoadedOrAssignedValue) return;
                _PayrollStaff.Entity = null;
                previous?.PayrollExemptions.Remove(this);
                _PayrollStaff.Entity = value;
                value?.PayrollExemptions.Add(this);
                StaffId = value?.StaffId ?? default(int);
            }
        }

        /// <summary>
        /// The set is built without attach or detach callbacks, so adding a wage exemption here
        /// sets nothing on that row.
        /// </summary>
        private EntitySet<WageExemption> _WageExemptions = new EntitySet<WageExemption>();
        [Association(Storage = "_WageExemptions", ThisKey = "Id", OtherKey = "ExemptionId")]
        public EntitySet<WageExemption> WageExemptions { get => _WageExemptions; set => _WageExemptions.Assign(value); }
    }
}
