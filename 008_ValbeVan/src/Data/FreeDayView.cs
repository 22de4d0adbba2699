/*
 * Holds one flat record of settable properties with no logic of its own, so values are kept
 * exactly as assigned.
 */
using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Sealed, so no class can derive from it.
    /// </summary>
    public sealed class FreeDayView
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int StaffId { get; set; }
        /// <summary>
        /// String properties stay null until assigned.
        /// </summary>
        public string StaffUId { get; set; }
        public string FullName { get; set; }
        public string Username { get; set; }
        public int QualificationId { get; set; }
        public string Qualification { get; set; }
        public int DesignationId { get; set; }
        public string DesignationUId { get; set; }
        public string Designation { get; set; }
        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, not null; ExpiryDate and EnteredOn behave the
        /// same.
        /// </summary>
        public DateTime ResumedOn { get; set; }
        /// <summary>
        /// Nullable, as are YearsLeft, EffectiveCredit and Balance, so these can be null while the
        /// other int properties default to zero.
        /// </summary>
        public int? YearsSpent { get; set; }
        public int NotifiedYears { get; set; }
        public int? YearsLeft { get; set; }
        public string AttendanceId { get; set; }
        public string TaxNumber { get; set; }
        public bool Active { get; set; }
        public bool Disengaged { get; set; }
        public string DisengagementRemarks { get; set; }
        public int Credit { get; set; }
        public int Debit { get; set; }
        public int? EffectiveCredit { get; set; }
        public int Used { get; set; }
        public int? Balance { get; set; }
        public bool IsSpecific { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime EnteredOn { get; set; }
        public string EnteredBy { get; set; }
        public string Tags { get; set; }
    }
}
