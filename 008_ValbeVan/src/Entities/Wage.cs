using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Wages")]
    public class Wage
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WageId { get; set; }

        // What the wage pays out: its lines' credits less their debits, the loan repayments among them.
        public decimal NetPayWithLoan => WageItems.Sum(x => x.Credit - x.Debit);

        // The Payee report's net: the taxable allowance less the tax.
        public decimal PayeeNet => TaxableAllowance - Tax;

        [Column]
        public int PayrollId { get; set; }

        // The pension deduction lines' debits.
        public decimal Pension => WageItems.Where(x => x.WagePremium?.PremiumId == (int)global::ValbeVan.Common.Enums.Premiums.PensionDeduction).Sum(x => x.Debit);

        // The premium lines' credits; misc allowances are left out while the payroll hides them (the Payee report).
        public decimal PremiumAllowance => PremiumLines.Sum(x => x.Credit);

        private System.Collections.Generic.IEnumerable<WageItem> PremiumLines => WageItems.Where(x => x.WagePremium != null
            && !((Payroll?.HideMiscAllowances ?? false) && x.WagePremium.PremiumId == (int)global::ValbeVan.Common.Enums.Premiums.MiscAllowances));

        [Column]
        public int StaffId { get; set; }

        public string StaffName => PayrollStaff?.FullName;

        // The tax deduction lines' debits.
        public decimal Tax => WageItems.Where(x => x.WagePremium?.PremiumId == (int)global::ValbeVan.Common.Enums.Premiums.TaxDeduction).Sum(x => x.Debit);

        // The taxable premiums' credits (as shown) less the pension, which the tax engine relieves.
        public decimal TaxableAllowance => PremiumLines.Where(x => x.WagePremium.Premium.IsTaxable).Sum(x => x.Credit) - Pension;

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
