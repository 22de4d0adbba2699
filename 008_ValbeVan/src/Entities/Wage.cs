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
        public Payroll Payroll { get => _Payroll.Entity; set => _Payroll.Entity = value; }

        private EntityRef<PayrollStaff> _PayrollStaff;
        [Association(Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff { get => _PayrollStaff.Entity; set => _PayrollStaff.Entity = value; }

        private EntitySet<WageItem> _WageItems = new EntitySet<WageItem>();
        [Association(Storage = "_WageItems", ThisKey = "WageId", OtherKey = "WageId")]
        public EntitySet<WageItem> WageItems { get => _WageItems; set => _WageItems.Assign(value); }
    }
}
