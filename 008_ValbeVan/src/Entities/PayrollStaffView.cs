/*
 * Maps rows of the dbo.vw_PayrollStaffs view into one flat object that carries a payroll staff
 * member's bank, attendance group, personal details, qualification, designation and employment
 * status together. It has no associations, no events and no interfaces, so instances are filled
 * from queries and read as plain values. Every property follows the same shape: a private field, a
 * Column attribute that names that field as Storage, and a setter that writes only when the new
 * value differs.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq.Expressions;
    
    /// <summary>
    /// The mapped name is a view. No column is marked IsPrimaryKey, so LINQ to SQL will not insert,
    /// update or delete through this class.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vw_PayrollStaffs")]
    public class PayrollStaffView
    {
        private int _StaffId;
        private int _BankId;
        private string _BankCode;
        private string _Bank;
        private string _AccountNo;
        private int _GroupId;
        private string _AttendanceGroup;
        private int _MinutesOfGrace;
        private int _NoOfSundays;
        private int _NoOfSaturdays;
        private string _FirstName;
        private string _LastName;
        private string _FullName;
        private string _Address;
        private string _MobileNo;
        private string _EmailAddress;
        /// <summary>
        /// The only nullable value-type field, matching the nullable DateTime column.
        /// </summary>
        private Nullable<System.DateTime> _DateOfBirth;
        private int _QualificationId;
        private string _Qualification;
        private int _DesignationId;
        private string _Designation;
        /// <summary>
        /// Non-nullable, so a NULL in this view column cannot be materialized into this field.
        /// </summary>
        private System.DateTime _ResumedOn;
        private bool _Active;
        private bool _Disengaged;
        private string _DisengagementRemarks;
        private string _Tags;
        private string _UniversalId;
        
    
        /// <summary>
        /// Returns the stored FullName column. That column is nullable, so this can return null.
        /// </summary>
        public override string ToString() => this.FullName;
    
        /// <summary>
        /// Empty, because there are no sets or references to create. LINQ to SQL constructs the
        /// object and then writes the Storage fields.
        /// </summary>
        public PayrollStaffView()
        {
        }

        /// <summary>
        /// Not marked IsPrimaryKey, unlike PayrollStaff.StaffId.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StaffId", DbType="Int NOT NULL")]
        public int StaffId
        {
            get {
                return this._StaffId;
            }
            set {
                // No change events are raised here, so the inequality check only skips a redundant
                // write.
                if ((this._StaffId != value))
                {
                    this._StaffId = value;
                }
            }
        }
        
        /// <summary>
        /// A required int. BankCode and Bank arrive in the same row, so showing them needs no
        /// second query.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankId", DbType="Int NOT NULL")]
        public int BankId
        {
            get {
                return this._BankId;
            }
            set {
                if ((this._BankId != value))
                {
                    this._BankId = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 10 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankCode", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
        public string BankCode
        {
            get {
                return this._BankCode;
            }
            set {
                if ((this._BankCode != value))
                {
                    this._BankCode = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 70 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Bank", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
        public string Bank
        {
            get {
                return this._Bank;
            }
            set {
                if ((this._Bank != value))
                {
                    this._Bank = value;
                }
            }
        }
        
        /// <summary>
        /// Same width and nullability as PayrollStaff.AccountNo: VarChar(20) NOT NULL.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountNo", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
        public string AccountNo
        {
            get {
                return this._AccountNo;
            }
            set {
                if ((this._AccountNo != value))
                {
                    this._AccountNo = value;
                }
            }
        }
        
        /// <summary>
        /// A required int. The AttendanceGroup text below arrives in the same row.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupId", DbType="Int NOT NULL")]
        public int GroupId
        {
            get {
                return this._GroupId;
            }
            set {
                if ((this._GroupId != value))
                {
                    this._GroupId = value;
                }
            }
        }
        
        /// <summary>
        /// A plain string column of up to 50 characters, not the AttendanceGroup entity that
        /// PayrollStaff references.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttendanceGroup", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string AttendanceGroup
        {
            get {
                return this._AttendanceGroup;
            }
            set {
                if ((this._AttendanceGroup != value))
                {
                    this._AttendanceGroup = value;
                }
            }
        }
        
        /// <summary>
        /// A required int. No range is enforced in this class, so any int the view supplies,
        /// including a negative one, is kept.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MinutesOfGrace", DbType="Int NOT NULL")]
        public int MinutesOfGrace
        {
            get {
                return this._MinutesOfGrace;
            }
            set {
                if ((this._MinutesOfGrace != value))
                {
                    this._MinutesOfGrace = value;
                }
            }
        }
        
        /// <summary>
        /// A required int with no range check here.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoOfSundays", DbType="Int NOT NULL")]
        public int NoOfSundays
        {
            get {
                return this._NoOfSundays;
            }
            set {
                if ((this._NoOfSundays != value))
                {
                    this._NoOfSundays = value;
                }
            }
        }
        
        /// <summary>
        /// A required int with no range check here, like NoOfSundays.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NoOfSaturdays", DbType="Int NOT NULL")]
        public int NoOfSaturdays
        {
            get {
                return this._NoOfSaturdays;
            }
            set {
                if ((this._NoOfSaturdays != value))
                {
                    this._NoOfSaturdays = value;
                }
            }
        }
        
        /// <summary>
        /// Required, up to 50 characters. FullName is a separate column and is not built from these
        /// two here.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string FirstName
        {
            get {
                return this._FirstName;
            }
            set {
                if ((this._FirstName != value))
                {
                    this._FirstName = value;
                }
            }
        }
        
        /// <summary>
        /// Required, up to 50 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string LastName
        {
            get {
                return this._LastName;
            }
            set {
                if ((this._LastName != value))
                {
                    this._LastName = value;
                }
            }
        }
        
        /// <summary>
        /// Nullable. The width of 101 equals two 50-character name widths plus one.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FullName", DbType="VarChar(101)")]
        public string FullName
        {
            get {
                return this._FullName;
            }
            set {
                if ((this._FullName != value))
                {
                    this._FullName = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 200 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="VarChar(200) NOT NULL", CanBeNull=false)]
        public string Address
        {
            get {
                return this._Address;
            }
            set {
                if ((this._Address != value))
                {
                    this._Address = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 50 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MobileNo", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string MobileNo
        {
            get {
                return this._MobileNo;
            }
            set {
                if ((this._MobileNo != value))
                {
                    this._MobileNo = value;
                }
            }
        }
        
        /// <summary>
        /// Nullable text of up to 50 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailAddress", DbType="VarChar(50)")]
        public string EmailAddress
        {
            get {
                return this._EmailAddress;
            }
            set {
                if ((this._EmailAddress != value))
                {
                    this._EmailAddress = value;
                }
            }
        }
        
        /// <summary>
        /// The != comparison is lifted for Nullable&lt;DateTime&gt;. Null against null counts as
        /// equal and skips the write, while null against a date counts as unequal and writes.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfBirth", DbType="DateTime")]
        public Nullable<System.DateTime> DateOfBirth
        {
            get {
                return this._DateOfBirth;
            }
            set {
                if ((this._DateOfBirth != value))
                {
                    this._DateOfBirth = value;
                }
            }
        }
        
        /// <summary>
        /// A required int. The Qualification text below arrives in the same row.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QualificationId", DbType="Int NOT NULL")]
        public int QualificationId
        {
            get {
                return this._QualificationId;
            }
            set {
                if ((this._QualificationId != value))
                {
                    this._QualificationId = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 50 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Qualification", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Qualification
        {
            get {
                return this._Qualification;
            }
            set {
                if ((this._Qualification != value))
                {
                    this._Qualification = value;
                }
            }
        }
        
        /// <summary>
        /// A required int. The Designation text below arrives in the same row.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DesignationId", DbType="Int NOT NULL")]
        public int DesignationId
        {
            get {
                return this._DesignationId;
            }
            set {
                if ((this._DesignationId != value))
                {
                    this._DesignationId = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 50 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Designation", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Designation
        {
            get {
                return this._Designation;
            }
            set {
                if ((this._Designation != value))
                {
                    this._Designation = value;
                }
            }
        }
        
        /// <summary>
        /// Maps a DateTime NOT NULL column. Since the type is not nullable, an unset instance holds
        /// DateTime.MinValue.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResumedOn", DbType="DateTime NOT NULL")]
        public System.DateTime ResumedOn
        {
            get {
                return this._ResumedOn;
            }
            set {
                if ((this._ResumedOn != value))
                {
                    this._ResumedOn = value;
                }
            }
        }
        
        /// <summary>
        /// A required flag mapped from a Bit column.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit NOT NULL")]
        public bool Active
        {
            get {
                return this._Active;
            }
            set {
                if ((this._Active != value))
                {
                    this._Active = value;
                }
            }
        }
        
        /// <summary>
        /// A separate required flag. Nothing in this class ties it to Active, so both can be true
        /// at once.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Disengaged", DbType="Bit NOT NULL")]
        public bool Disengaged
        {
            get {
                return this._Disengaged;
            }
            set {
                if ((this._Disengaged != value))
                {
                    this._Disengaged = value;
                }
            }
        }
        
        /// <summary>
        /// Nullable text of up to 570 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisengagementRemarks", DbType="VarChar(570)")]
        public string DisengagementRemarks
        {
            get {
                return this._DisengagementRemarks;
            }
            set {
                if ((this._DisengagementRemarks != value))
                {
                    this._DisengagementRemarks = value;
                }
            }
        }
        
        /// <summary>
        /// Nullable text of up to 660 characters. It is held as one string with no splitting done
        /// here.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tags", DbType="VarChar(660)")]
        public string Tags
        {
            get {
                return this._Tags;
            }
            set {
                if ((this._Tags != value))
                {
                    this._Tags = value;
                }
            }
        }
        
        /// <summary>
        /// Required text of up to 20 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UniversalId", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
        public string UniversalId
        {
            get {
                return this._UniversalId;
            }
            set {
                if ((this._UniversalId != value))
                {
                    this._UniversalId = value;
                }
            }
        }
    }
}
