using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Wages")]
    public class Wage
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WageId { get; set; }

        [Column]
        public decimal NetPayWithLoan { get; set; }

        [Column]
        public decimal PayeeNet { get; set; }

        [Column]
        public int PayrollId { get; set; }

        [Column]
        public decimal Pension { get; set; }

        [Column]
        public decimal PremiumAllowance { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public string StaffName { get; set; }

        [Column]
        public decimal Tax { get; set; }

        [Column]
        public decimal TaxableAllowance { get; set; }

        private EntityRef<Payroll> _Payroll;
        [Association(Storage = "_Payroll", ThisKey = "PayrollId", OtherKey = "PayrollId", IsForeignKey = true)]
        public Payroll Payroll
        {
            get => _Payroll.Entity;
            set
            {
                var previous = _Payroll.Entity;
                if (previous == value && _Payroll.HasLoadedOrAssignedValue) return;
                _Payroll.Entity = null;
                previous?.Wages.Remove(this);
                _Payroll.Entity = value;
                value?.Wages.Add(this);
                PayrollId = value?.PayrollId ?? default(int);
            }
        }

        private EntityRef<PayrollStaff> _PayrollStaff;
        [Association(Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff
        {
            get => _PayrollStaff.Entity;
            set
            {
                var previous = _PayrollStaff.Entity;
                if (previous == value && _PayrollStaff.HasLoadedOrAssignedValue) return;
                _PayrollStaff.Entity = null;
                previous?.Wages.Remove(this);
                _PayrollStaff.Entity = value;
                value?.Wages.Add(this);
                StaffId = value?.StaffId ?? default(int);
            }
        }

        public Wage()
        {
            _WageItems = new EntitySet<WageItem>(x => x.Wage = this, x => x.Wage = null);
        }

        private EntitySet<WageItem> _WageItems;
        [Association(Storage = "_WageItems", ThisKey = "WageId", OtherKey = "WageId")]
        public EntitySet<WageItem> WageItems { get => _WageItems; set => _WageItems.Assign(value); }
    }
}
