/*
 * Maps each row of the vw_Staffs database view onto a plain object carrying a staff member's
 * personal details, the qualification, designation and outlet each as an id plus its text,
 * employment flags, several year figures, an attendance id, a photo string, fingerprint bytes, a
 * username and tags. Setters write only when the value differs and raise no events, so instances
 * are read models with no change tracking. StatusDescription and DisengagedDescription turn the
 * two flags into display text, and ToString returns FullName so lists and combo boxes bound to
 * these objects show the name.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// No member is marked IsPrimaryKey, so LINQ to SQL can read these rows but gives them no
    /// identity to track or update by.
    /// </summary>
    [Table(Name="dbo.vw_Staffs")]
    public class StaffView
    {
        private int _StaffId;
        private string _FirstName;
        private string _LastName;
        private string _FullName;
        private string _Address;
        private string _MobileNo;
        private string _EmailAddress;
        private DateTime? _DateOfBirth;
        private int? _Age;
        private int _QualificationId;
        private string _Qualification;
        private int _DesignationId;
        private string _Designation;
        private DateTime _ResumedOn;
        private bool _Active;
        private bool _Disengaged;
        private string _DisengagementRemarks;
        private string _UniversalId;
        private int? _YearsSpent;
        private int _NotifiedYears;
        private int? _YearsLeft;
        private string _AttendanceId;
        private string _Photo;
        /// <summary>
        /// Binary is the LINQ to SQL wrapper for the VarBinary column bytes.
        /// </summary>
        private Binary _FingerPrint;
        private int _OutletId;
        private string _Outlet;
        private string _Username;
        private string _Tags;

        public string StatusDescription
        {
            get
            {
                // Returns "Active" when Active is true, otherwise "Disabled"; it is not mapped, so
                // it cannot be used inside a query translated to SQL.
                return Active ? "Active" : "Disabled";
            }
        }

        public string DisengagedDescription
        {
            get
            {
                // Returns "Disengaged" when Disengaged is true, otherwise "Available"; like
                // StatusDescription, it is evaluated only in memory.
                return Disengaged ? "Disengaged" : "Available";
            }
        }

        /// <summary>
        /// Mapped through the auto-property itself, since it has no Storage field; LINQ to SQL sets
        /// it through the property when materialising rows.
        /// </summary>
        [Column(DbType="VarChar(50)")]
        public string TaxNumber { get; set; }

        [Column(Storage="_StaffId", DbType="Int NOT NULL")]
        public int StaffId
        {
            get
            {
                return this._StaffId;
            }
            set
            {
                if (this._StaffId != value)
                {
                    this._StaffId = value;
                }
            }
        }

        [Column(Storage="_FirstName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string FirstName
        {
            get
            {
                return this._FirstName;
            }
            set
            {
                if (this._FirstName != value)
                {
                    this._FirstName = value;
                }
            }
        }

        [Column(Storage="_LastName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string LastName
        {
            get
            {
                return this._LastName;
            }
            set
            {
                if (this._LastName != value)
                {
                    this._LastName = value;
                }
            }
        }

        /// <summary>
        /// Unlike FirstName and LastName, this column allows null, so FullName and ToString can
        /// return null.
        /// </summary>
        [Column(Storage="_FullName", DbType="VarChar(101)")]
        public string FullName
        {
            get
            {
                return this._FullName;
            }
            set
            {
                if (this._FullName != value)
                {
                    this._FullName = value;
                }
            }
        }

        [Column(Storage="_Address", DbType="VarChar(200) NOT NULL", CanBeNull=false)]
        public string Address
        {
            get
            {
                return this._Address;
            }
            set
            {
                if (this._Address != value)
                {
                    this._Address = value;
                }
            }
        }

        [Column(Storage="_MobileNo", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string MobileNo
        {
            get
            {
                return this._MobileNo;
            }
            set
            {
                if (this._MobileNo != value)
                {
                    this._MobileNo = value;
                }
            }
        }

        [Column(Storage="_EmailAddress", DbType="VarChar(50)")]
        public string EmailAddress
        {
            get
            {
                return this._EmailAddress;
            }
            set
            {
                if (this._EmailAddress != value)
                {
                    this._EmailAddress = value;
                }
            }
        }

        [Column(Storage="_DateOfBirth", DbType="DateTime")]
        public DateTime? DateOfBirth
        {
            get
            {
                return this._DateOfBirth;
            }
            set
            {
                DateTime? oldValue = this._DateOfBirth;
                DateTime? newValue = value;
                // The net effect is that the value is written when exactly one of old and new is
                // null, or when both hold different dates; two nulls or two equal dates leave the
                // field unchanged.
                if ((oldValue.HasValue != newValue.HasValue) || (((oldValue.HasValue && newValue.HasValue) && (oldValue.GetValueOrDefault() != newValue.GetValueOrDefault())) || (((oldValue.HasValue && !newValue.HasValue) || (!oldValue.HasValue && newValue.HasValue)) && (((oldValue.GetValueOrDefault() != newValue.GetValueOrDefault()) && oldValue.HasValue) && newValue.HasValue))))
                {
                    this._DateOfBirth = value;
                }
            }
        }

        [Column(Storage="_Age", DbType="Int")]
        public int? Age
        {
            get
            {
                return this._Age;
            }
            set
            {
                int? oldValue = this._Age;
                int? newValue = value;
                // Writes unless both the values and the nullness match. Example: old null and new
                // 0 both give 0 from GetValueOrDefault, but HasValue differs, so 0 is stored.
                if (!((oldValue.GetValueOrDefault() == newValue.GetValueOrDefault()) && (oldValue.HasValue == newValue.HasValue)))
                {
                    this._Age = value;
                }
            }
        }

        [Column(Storage="_QualificationId", DbType="Int NOT NULL")]
        public int QualificationId
        {
            get
            {
                return this._QualificationId;
            }
            set
            {
                if (this._QualificationId != value)
                {
                    this._QualificationId = value;
                }
            }
        }

        [Column(Storage="_Qualification", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Qualification
        {
            get
            {
                return this._Qualification;
            }
            set
            {
                if (this._Qualification != value)
                {
                    this._Qualification = value;
                }
            }
        }

        [Column(Storage="_DesignationId", DbType="Int NOT NULL")]
        public int DesignationId
        {
            get
            {
                return this._DesignationId;
            }
            set
            {
                if (this._DesignationId != value)
                {
                    this._DesignationId = value;
                }
            }
        }

        [Column(Storage="_Designation", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Designation
        {
            get
            {
                return this._Designation;
            }
            set
            {
                if (this._Designation != value)
                {
                    this._Designation = value;
                }
            }
        }

        /// <summary>
        /// Non-nullable and NOT NULL, so every row returned by the view carries a date here.
        /// </summary>
        [Column(Storage="_ResumedOn", DbType="DateTime NOT NULL")]
        public DateTime ResumedOn
        {
            get
            {
                return this._ResumedOn;
            }
            set
            {
                if (this._ResumedOn != value)
                {
                    this._ResumedOn = value;
                }
            }
        }

        [Column(Storage="_Active", DbType="Bit NOT NULL")]
        public bool Active
        {
            get
            {
                return this._Active;
            }
            set
            {
                if (this._Active != value)
                {
                    this._Active = value;
                }
            }
        }

        [Column(Storage="_Disengaged", DbType="Bit NOT NULL")]
        public bool Disengaged
        {
            get
            {
                return this._Disengaged;
            }
            set
            {
                if (this._Disengaged != value)
                {
                    this._Disengaged = value;
                }
            }
        }

        [Column(Storage="_DisengagementRemarks", DbType="VarChar(570)")]
        public string DisengagementRemarks
        {
            get
            {
                return this._DisengagementRemarks;
            }
            set
            {
                if (this._DisengagementRemarks != value)
                {
                    this._DisengagementRemarks = value;
                }
            }
        }

        [Column(Storage="_UniversalId", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
        public string UniversalId
        {
            get
            {
                return this._UniversalId;
            }
            set
            {
                if (this._UniversalId != value)
                {
                    this._UniversalId = value;
                }
            }
        }

        [Column(Storage="_YearsSpent", DbType="Int")]
        public int? YearsSpent
        {
            get
            {
                return this._YearsSpent;
            }
            set
            {
                int? oldValue = this._YearsSpent;
                int? newValue = value;
                // Same nullable comparison as Age: null and 0 count as different, and two nulls
                // count as equal.
                if (!((oldValue.GetValueOrDefault() == newValue.GetValueOrDefault()) && (oldValue.HasValue == newValue.HasValue)))
                {
                    this._YearsSpent = value;
                }
            }
        }

        /// <summary>
        /// Unlike YearsSpent and YearsLeft, this column is NOT NULL and maps to a plain int.
        /// </summary>
        [Column(Storage="_NotifiedYears", DbType="Int NOT NULL")]
        public int NotifiedYears
        {
            get
            {
                return this._NotifiedYears;
            }
            set
            {
                if (this._NotifiedYears != value)
                {
                    this._NotifiedYears = value;
                }
            }
        }

        [Column(Storage="_YearsLeft", DbType="Int")]
        public int? YearsLeft
        {
            get
            {
                return this._YearsLeft;
            }
            set
            {
                int? oldValue = this._YearsLeft;
                int? newValue = value;
                // Same nullable comparison as Age and YearsSpent, so a change between null and 0
                // is still stored.
                if (!((oldValue.GetValueOrDefault() == newValue.GetValueOrDefault()) && (oldValue.HasValue == newValue.HasValue)))
                {
                    this._YearsLeft = value;
                }
            }
        }

        /// <summary>
        /// Here AttendanceId may be null, whereas the attendance view maps the same name with
        /// CanBeNull=false.
        /// </summary>
        [Column(Storage="_AttendanceId", DbType="VarChar(10)")]
        public string AttendanceId
        {
            get
            {
                return this._AttendanceId;
            }
            set
            {
                if (this._AttendanceId != value)
                {
                    this._AttendanceId = value;
                }
            }
        }

        /// <summary>
        /// VarChar(MAX), so the whole photo value arrives as one string with every row that is
        /// read.
        /// </summary>
        [Column(Storage="_Photo", DbType="VarChar(MAX)")]
        public string Photo
        {
            get
            {
                return this._Photo;
            }
            set
            {
                if (this._Photo != value)
                {
                    this._Photo = value;
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never leaves this column out of LINQ to SQL's optimistic concurrency
        /// comparison.
        /// </summary>
        [Column(Storage="_FingerPrint", DbType="VarBinary(MAX)", UpdateCheck=UpdateCheck.Never)]
        public Binary FingerPrint
        {
            get
            {
                return this._FingerPrint;
            }
            set
            {
                if (this._FingerPrint != value)
                {
                    this._FingerPrint = value;
                }
            }
        }

        /// <summary>
        /// OutletId and Outlet come together from the view, so the id and its display text describe
        /// the same outlet for a row.
        /// </summary>
        [Column(Storage="_OutletId", DbType="Int NOT NULL")]
        public int OutletId
        {
            get
            {
                return this._OutletId;
            }
            set
            {
                if (this._OutletId != value)
                {
                    this._OutletId = value;
                }
            }
        }

        [Column(Storage="_Outlet", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Outlet
        {
            get
            {
                return this._Outlet;
            }
            set
            {
                if (this._Outlet != value)
                {
                    this._Outlet = value;
                }
            }
        }

        [Column(Storage="_Username", DbType="VarChar(50)")]
        public string Username
        {
            get
            {
                return this._Username;
            }
            set
            {
                if (this._Username != value)
                {
                    this._Username = value;
                }
            }
        }

        [Column(Storage="_Tags", DbType="VarChar(557)")]
        public string Tags
        {
            get
            {
                return this._Tags;
            }
            set
            {
                if (this._Tags != value)
                {
                    this._Tags = value;
                }
            }
        }

        public override string ToString()
        {
            // Gives the display name to controls that call ToString on bound items; returns null
            // when the view supplies no FullName.
            return this.FullName;
        }
    }
}
