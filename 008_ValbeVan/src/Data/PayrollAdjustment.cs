/*
 * Holds one payroll adjustment entry with its credit and debit amounts and the staff member's
 * identity, designation and outlet details, plus read-only properties derived from the stored
 * values.
 */
namespace ValbeVan.Data
{
    using System;

    public sealed class PayrollAdjustment
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public DateTime Date { get; set; }
        public int StaffId { get; set; }
        public string StaffUId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public int DesignationId { get; set; }
        public string Designation { get; set; }
        public int OutletId { get; set; }
        public string Outlet { get; set; }
        public bool Active { get; set; }
        public bool Disengaged { get; set; }
        public string DisengagementRemarks { get; set; }
        public string EnteredBy { get; set; }
        public DateTime EnteredOn { get; set; }
        public string Tags { get; set; }

        /// <summary>
        /// Computed on every read, never stored: Credit 500 and Debit 120 give 380, and it goes
        /// negative when Debit exceeds Credit.
        /// </summary>
        public decimal Balance { get { return Credit - Debit; } }
        /// <summary>
        /// Text forms of the two flags, "Yes" or "No", always following the current value of Active
        /// or Disengaged.
        /// </summary>
        public string IsActive { get { return Active ? "Yes" : "No"; } }
        public string IsDisengaged { get { return Disengaged ? "Yes" : "No"; } }
    }
}
