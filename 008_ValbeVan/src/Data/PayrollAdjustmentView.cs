using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Payroll adjustment row joined with the staff member's designation and outlet.
    /// </summary>
    public sealed class PayrollAdjustmentView
    {
        public int Id { get; set; } // Id (Primary key)
        public string Description { get; set; } // Description (Primary key) (length: 50)
        public decimal Credit { get; set; } // Credit (Primary key)
        public decimal Debit { get; set; } // Debit (Primary key)
        public DateTime Date { get; set; } // Date (Primary key)
        public int StaffId { get; set; } // StaffId (Primary key)
        public string StaffUId { get; set; } // StaffUId (length: 36)
        public string FirstName { get; set; } // FirstName (Primary key) (length: 100)
        public string LastName { get; set; } // LastName (Primary key) (length: 100)
        public string FullName { get; set; } // FullName (Primary key) (length: 200)
        public int DesignationId { get; set; } // DesignationId (Primary key)
        public string Designation { get; set; } // Designation (Primary key) (length: 50)
        public int OutletId { get; set; } // OutletId (Primary key)
        public string Outlet { get; set; } // Outlet (Primary key) (length: 50)
        public bool Active { get; set; } // Active (Primary key)
        public bool Disengaged { get; set; } // Disengaged (Primary key)
        public string DisengagementRemarks { get; set; } // DisengagementRemarks (Primary key) (length: 500)
        public string EnteredBy { get; set; } // EnteredBy (Primary key) (length: 50)
        public DateTime EnteredOn { get; set; } // EnteredOn (Primary key)
        public string Tags { get; set; } // Tags (length: 200)

        /// <summary>
        /// Net of the adjustment, e.g. Credit 500 and Debit 120 give 380; negative when Debit is
        /// larger.
        /// </summary>
        public decimal Balance { get { return Credit - Debit; } }
        /// <summary>
        /// Yes/No text for grid columns.
        /// </summary>
        public string IsActive { get { if(Active) { return "Yes"; } return "No"; } }
        public string IsDisengaged { get { if(Disengaged) { return "Yes"; } return "No"; } }
    }

}
