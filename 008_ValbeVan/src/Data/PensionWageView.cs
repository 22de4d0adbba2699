/*
 * Row for one staff member's pension line in a payroll: contribution percentages, the pension
 * manager and account, an exemption flag, and the pensionable amount with employee, employer and
 * total contributions. All are plain settable values, with no calculation here.
 */
namespace ValbeVan.Data
{
    using System;
    public sealed class PensionWageView
    {
        public int WageId { get; set; }
        public int StaffId { get; set; }
        public int PayrollId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public DateTime ValueDate { get; set; }
        public decimal EmployeeContributionPct { get; set; }
        public decimal EmployerContributionPct { get; set; }
        public int? PensionManagerId { get; set; }
        public string PensionManagerCode { get; set; }
        public string PensionManager { get; set; }
        public string PensionAccountNo { get; set; }
        public bool PensionExempt { get; set; }
        public decimal PensionableAmount { get; set; }
        public decimal EmployeeContribution { get; set; }
        public decimal EmployerContribution { get; set; }
        public decimal TotalPension { get; set; }
    }
}
