/*
 * Display row for a staff member, combining personal and contact details, qualification,
 * designation, outlet and service-year figures. Two read-only properties turn the active and
 * disengaged flags into labels.
 */
namespace ValbeVan.Data
{
    using System;
    public sealed class StaffView
    {
        public int StaffId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public string MobileNo { get; set; }
        public string EmailAddress { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public int? Age { get; set; }
        public int QualificationId { get; set; }
        public string Qualification { get; set; }
        public int DesignationId { get; set; }
        public string DesignationUId { get; set; }
        public string Designation { get; set; }
        public DateTime ResumedOn { get; set; }
        public bool Active { get; set; }
        public bool Disengaged { get; set; }
        public string DisengagementRemarks { get; set; }
        public string UniversalId { get; set; }
        public int? YearsSpent { get; set; }
        public int NotifiedYears { get; set; }
        public int? YearsLeft { get; set; }
        public string AttendanceId { get; set; }
        public string Photo { get; set; }
        public byte[] FingerPrint { get; set; }
        public int OutletId { get; set; }
        public string Outlet { get; set; }
        public string Username { get; set; }
        public string Tags { get; set; }
        public string TaxNumber { get; set; }
        /// <summary>
        /// Returns FullName, so any display that calls ToString shows the name; if FullName was
        /// never set, the result is null.
        /// </summary>
        public override string ToString()
        {
            return FullName;
        }
        /// <summary>
        /// Maps Active to "Active" or "Disabled"; Disengaged is a separate flag and does not affect
        /// this label.
        /// </summary>
        public string StatusDescription
        {
            get
            {
                if (!Active) return "Disabled";
                return "Active";
            }
        }
        /// <summary>
        /// Maps Disengaged to "Disengaged" or "Available" independently of Active, so one row can
        /// read Disabled and Available at once.
        /// </summary>
        public string DisengagedDescription
        {
            get
            {
                if (!Disengaged) return "Available";
                return "Disengaged";
            }
        }
    }
}
