/*
 * Maps one row of dbo.Staffs for LINQ to SQL, using the same change-notification pattern as
 * Guarantor for every column. Relations come in three kinds. One-to-many EntitySets have attach
 * and detach callbacks that set each child's Staff back-reference. One-to-one references
 * (PayrollStaff, StaffAccount, User) keep their key on the other side. Foreign-key references
 * (Designation, Qualification, Transactor) also write the matching key field. StaffId is both the
 * primary key and the key to Transactor, so the Transactor setter fills it in, and the setter
 * refuses a direct change once Transactor has a value. SearchText and FullName read their text
 * through Transactor.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Runtime.CompilerServices;

    [Table(Name="dbo.Staffs")]
    public class Staff : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared empty-name argument object for all PropertyChanging events, created in the
        /// static constructor.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        private int _StaffId;
        private DateTime? _DateOfBirth;
        private int _QualificationId;
        private int _DesignationId;
        private DateTime _ResumedOn;
        private bool _Active;
        private bool _Disengaged;
        private string _DisengagementRemarks;
        private int _NotifiedYears;
        private string _AttendanceId;
        private string _Photo;
        private Binary _FingerPrint;     
        private int _OutletId;
        /// <summary>
        /// Each EntitySet field is created once in the constructor together with its callbacks. The
        /// collection setters below use Assign and never replace the instance, so the callbacks
        /// stay attached.
        /// </summary>
        private EntitySet<Guarantor> _Guarantors;
        private EntityRef<PayrollStaff> _PayrollStaff;
        private EntitySet<StaffLog> _StaffLogs;
        private EntitySet<StaffScore> _StaffScores;
        private EntityRef<StaffAccount> _StaffAccount;
        private EntitySet<Evacuation> _Evacuations;
        private EntitySet<RoomClean> _RoomCleans;
        private EntityRef<User> _User;
        private EntitySet<JournalAssist> _JournalAssists;
        private EntitySet<DriveJob> _DriveJobs;
        private EntitySet<StaffAnalysisItem> _StaffAnalysisItems;
        private EntitySet<Stock> _Stocks;
        private EntitySet<Infraction> _Infractions;
        private EntitySet<Journal> _Journals;
        private EntityRef<Designation> _Designation;
        private EntityRef<Qualification> _Qualification;
        /// <summary>
        /// Holds the related Transactor. Its TransactorId supplies StaffId.
        /// </summary>
        private EntityRef<Transactor> _Transactor;

        public string SearchText
        {
            get
            {
                // Requires Transactor to be set or loadable. It is dereferenced without a null
                // check.
                return this.Transactor.SearchText;
            }
        }

        public string FullName
        {
            get
            {
                // Takes both names from Transactor and trims the separator space, as in
                // Guarantor.FullName. For example, FirstName "Ada" with an empty LastName gives
                // "Ada".
                return string.Format("{0} {1}", this.Transactor.FirstName, this.Transactor.LastName).Trim();
            }
        }

        public override string ToString() { return FullName; }

        static Staff()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }

        public Staff()
        {
            // Adding a child to or removing it from one of these sets runs the matching attach_ or
            // detach_ method below, which updates the child's Staff reference.
            this._Guarantors = new EntitySet<Guarantor>(new Action<Guarantor>(this.attach_Guarantors), new Action<Guarantor>(this.detach_Guarantors));
            this._PayrollStaff = new EntityRef<PayrollStaff>();
            this._StaffLogs = new EntitySet<StaffLog>(new Action<StaffLog>(this.attach_StaffLogs), new Action<StaffLog>(this.detach_StaffLogs));
            this._StaffScores = new EntitySet<StaffScore>(new Action<StaffScore>(this.attach_StaffScores), new Action<StaffScore>(this.detach_StaffScores));
            this._StaffAccount = new EntityRef<StaffAccount>();
            this._Evacuations = new EntitySet<Evacuation>(new Action<Evacuation>(this.attach_Evacuations), new Action<Evacuation>(this.detach_Evacuations));
            this._RoomCleans = new EntitySet<RoomClean>(new Action<RoomClean>(this.attach_RoomCleans), new Action<RoomClean>(this.detach_RoomCleans));
            this._User = new EntityRef<User>();
            this._JournalAssists = new EntitySet<JournalAssist>(new Action<JournalAssist>(this.attach_JournalAssists), new Action<JournalAssist>(this.detach_JournalAssists));
            this._DriveJobs = new EntitySet<DriveJob>(new Action<DriveJob>(this.attach_DriveJobs), new Action<DriveJob>(this.detach_DriveJobs));
            this._StaffAnalysisItems = new EntitySet<StaffAnalysisItem>(new Action<StaffAnalysisItem>(this.attach_StaffAnalysisItems), new Action<StaffAnalysisItem>(this.detach_StaffAnalysisItems));
            this._Stocks = new EntitySet<Stock>(new Action<Stock>(this.attach_Stocks), new Action<Stock>(this.detach_Stocks));
            this._Infractions = new EntitySet<Infraction>(new Action<Infraction>(this.attach_Infractions), new Action<Infraction>(this.detach_Infractions));
            this._Journals = new EntitySet<Journal>(new Action<Journal>(this.attach_Journals), new Action<Journal>(this.detach_Journals));
            this._Designation = new EntityRef<Designation>();
            this._Qualification = new EntityRef<Qualification>();
            this._Transactor = new EntityRef<Transactor>();
        }

        /// <summary>
        /// The database does not generate this key, so it has to be supplied before an insert,
        /// either here or through the Transactor setter.
        /// </summary>
        [Column(Storage="_StaffId", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
                    // Once Transactor has a value, StaffId must come from its TransactorId. A
                    // direct change would make the two disagree, so it is rejected.
                    if (this._Transactor.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._StaffId = value;
                    this.SendPropertyChanged("StaffId");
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
                // Counts as a change when exactly one side has a value, or when both have values
                // that differ. Traces: null to null is no change; null to a date is a change; a
                // date to the same date is no change; a date to null is a change.
                if ((oldValue.HasValue == newValue.HasValue) ? (oldValue.HasValue && (oldValue.GetValueOrDefault() != newValue.GetValueOrDefault())) : true)
                {
                    this.SendPropertyChanging();
                    this._DateOfBirth = value;
                    this.SendPropertyChanged("DateOfBirth");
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
                    // Same rule as StaffId: once the Qualification reference has a value, only the
                    // Qualification setter may change this key.
                    if (this._Qualification.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._QualificationId = value;
                    this.SendPropertyChanged("QualificationId");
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
                    // Once the Designation reference has a value, only the Designation setter may
                    // change this key.
                    if (this._Designation.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._DesignationId = value;
                    this.SendPropertyChanged("DesignationId");
                }
            }
        }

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
                    this.SendPropertyChanging();
                    this._ResumedOn = value;
                    this.SendPropertyChanged("ResumedOn");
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
                    this.SendPropertyChanging();
                    this._Active = value;
                    this.SendPropertyChanged("Active");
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
                    this.SendPropertyChanging();
                    this._Disengaged = value;
                    this.SendPropertyChanged("Disengaged");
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
                    this.SendPropertyChanging();
                    this._DisengagementRemarks = value;
                    this.SendPropertyChanged("DisengagementRemarks");
                }
            }
        }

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
                    this.SendPropertyChanging();
                    this._NotifiedYears = value;
                    this.SendPropertyChanged("NotifiedYears");
                }
            }
        }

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
                    this.SendPropertyChanging();
                    this._AttendanceId = value;
                    this.SendPropertyChanged("AttendanceId");
                }
            }
        }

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
                    this.SendPropertyChanging();
                    this._Photo = value;
                    this.SendPropertyChanged("Photo");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never leaves this column out of the optimistic concurrency check when an
        /// update is submitted, so a differing stored fingerprint does not cause a change conflict.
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
                    this.SendPropertyChanging();
                    this._FingerPrint = value;
                    this.SendPropertyChanged("FingerPrint");
                }
            }
        }

        /// <summary>
        /// This class has no association on OutletId, so its setter has no reference guard and only
        /// checks that the value changed.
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
                    this.SendPropertyChanging();
                    this._OutletId = value;
                    this.SendPropertyChanged("OutletId");
                }
            }
        }

        /// <summary>
        /// The other side of Guarantor.Staff. Assign copies the given items into the existing set,
        /// so the attach_Guarantors and detach_Guarantors callbacks run for them.
        /// </summary>
        [Association(Name="Staff_Guarantor", Storage="_Guarantors", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Guarantor> Guarantors
        {
            get
            {
                return this._Guarantors;
            }
            set
            {
                this._Guarantors.Assign(value);
            }
        }

        /// <summary>
        /// One-to-one, and this side holds no foreign key: the PayrollStaff row carries StaffId.
        /// The setter therefore writes no key field here, unlike Designation or Transactor.
        /// </summary>
        [Association(Name="Staff_PayrollStaff", Storage="_PayrollStaff", ThisKey="StaffId", OtherKey="StaffId", IsUnique=true, IsForeignKey=false)]
        public PayrollStaff PayrollStaff
        {
            get
            {
                return this._PayrollStaff.Entity;
            }
            set
            {
                PayrollStaff entity = this._PayrollStaff.Entity;
                if (((entity != value) || !this._PayrollStaff.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        // The local reference is cleared before the old partner's Staff is reset.
                        // If that reset calls back into this setter, it finds null equal to null
                        // on an assigned reference and returns.
                        this._PayrollStaff.Entity = null;
                        entity.Staff = null;
                    }
                    this._PayrollStaff.Entity = value;
                    if (((value != null)))
                    {
                        // The new partner is pointed back at this staff so both ends of the pair
                        // agree.
                        value.Staff = this;
                    }
                    this.SendPropertyChanged("PayrollStaff");
                }
            }
        }

        [Association(Name="Staff_StaffLog", Storage="_StaffLogs", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<StaffLog> StaffLogs
        {
            get
            {
                return this._StaffLogs;
            }
            set
            {
                this._StaffLogs.Assign(value);
            }
        }

        [Association(Name="Staff_StaffScore", Storage="_StaffScores", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<StaffScore> StaffScores
        {
            get
            {
                return this._StaffScores;
            }
            set
            {
                this._StaffScores.Assign(value);
            }
        }

        [Association(Name="Staff_StaffAccount", Storage="_StaffAccount", ThisKey="StaffId", OtherKey="StaffId", IsUnique=true, IsForeignKey=false)]
        public StaffAccount StaffAccount
        {
            get
            {
                return this._StaffAccount.Entity;
            }
            set
            {
                StaffAccount entity = this._StaffAccount.Entity;
                if (((entity != value) || !this._StaffAccount.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        // Same ordering as PayrollStaff: clear here first, then detach the old
                        // account from this staff.
                        this._StaffAccount.Entity = null;
                        entity.Staff = null;
                    }
                    this._StaffAccount.Entity = value;
                    if (((value != null)))
                    {
                        value.Staff = this;
                    }
                    this.SendPropertyChanged("StaffAccount");
                }
            }
        }

        [Association(Name="Staff_Evacuation", Storage="_Evacuations", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Evacuation> Evacuations
        {
            get
            {
                return this._Evacuations;
            }
            set
            {
                this._Evacuations.Assign(value);
            }
        }

        [Association(Name="Staff_RoomClean", Storage="_RoomCleans", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<RoomClean> RoomCleans
        {
            get
            {
                return this._RoomCleans;
            }
            set
            {
                this._RoomCleans.Assign(value);
            }
        }

        /// <summary>
        /// Pairs StaffId with the User's UserId, so a linked user shares its id value with this
        /// staff. As with PayrollStaff, no key is written on this side.
        /// </summary>
        [Association(Name="Staff_User", Storage="_User", ThisKey="StaffId", OtherKey="UserId", IsUnique=true, IsForeignKey=false)]
        public User User
        {
            get
            {
                return this._User.Entity;
            }
            set
            {
                User entity = this._User.Entity;
                if (((entity != value) || !this._User.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        this._User.Entity = null;
                        // Clearing the old user's Staff after the local reference is already null
                        // keeps any call back into this setter from recursing.
                        entity.Staff = null;
                    }
                    this._User.Entity = value;
                    if (((value != null)))
                    {
                        value.Staff = this;
                    }
                    this.SendPropertyChanged("User");
                }
            }
        }

        [Association(Name="Staff_JournalAssist", Storage="_JournalAssists", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<JournalAssist> JournalAssists
        {
            get
            {
                return this._JournalAssists;
            }
            set
            {
                this._JournalAssists.Assign(value);
            }
        }

        /// <summary>
        /// Children are matched on their DriverId column rather than a StaffId column.
        /// </summary>
        [Association(Name="Staff_DriveJob", Storage="_DriveJobs", ThisKey="StaffId", OtherKey="DriverId")]
        public EntitySet<DriveJob> DriveJobs
        {
            get
            {
                return this._DriveJobs;
            }
            set
            {
                this._DriveJobs.Assign(value);
            }
        }

        [Association(Name="Staff_StaffAnalysisItem", Storage="_StaffAnalysisItems", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<StaffAnalysisItem> StaffAnalysisItems
        {
            get
            {
                return this._StaffAnalysisItems;
            }
            set
            {
                this._StaffAnalysisItems.Assign(value);
            }
        }

        [Association(Name="Staff_Stock", Storage="_Stocks", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Stock> Stocks
        {
            get
            {
                return this._Stocks;
            }
            set
            {
                this._Stocks.Assign(value);
            }
        }

        [Association(Name="Staff_Infraction", Storage="_Infractions", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Infraction> Infractions
        {
            get
            {
                return this._Infractions;
            }
            set
            {
                this._Infractions.Assign(value);
            }
        }

        [Association(Name="Staff_Journal", Storage="_Journals", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Journal> Journals
        {
            get
            {
                return this._Journals;
            }
            set
            {
                this._Journals.Assign(value);
            }
        }

        [Association(Name="Designation_Staff", Storage="_Designation", ThisKey="DesignationId", OtherKey="DesignationId", IsForeignKey=true)]
        public Designation Designation
        {
            get
            {
                return this._Designation.Entity;
            }
            set
            {
                Designation entity = this._Designation.Entity;
                if (((entity != value) || !this._Designation.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        this._Designation.Entity = null;
                        // The reference is cleared before the staff is removed from the old
                        // designation's Staffs, the same order Guarantor uses for its Staff.
                        entity.Staffs.Remove(this);
                    }
                    this._Designation.Entity = value;
                    if (((value != null)))
                    {
                        value.Staffs.Add(this);
                        // Written to the field because the DesignationId guard would throw now
                        // that _Designation holds a value. Null clears the key to 0.
                        this._DesignationId = value.DesignationId;
                    }
                    else
                    {
                        this._DesignationId = 0;
                    }
                    this.SendPropertyChanged("Designation");
                }
            }
        }

        [Association(Name="Qualification_Staff", Storage="_Qualification", ThisKey="QualificationId", OtherKey="QualificationId", IsForeignKey=true)]
        public Qualification Qualification
        {
            get
            {
                return this._Qualification.Entity;
            }
            set
            {
                Qualification entity = this._Qualification.Entity;
                if (((entity != value) || !this._Qualification.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        this._Qualification.Entity = null;
                        // The old qualification loses this staff after the local reference is
                        // already cleared.
                        entity.Staffs.Remove(this);
                    }
                    this._Qualification.Entity = value;
                    if (((value != null)))
                    {
                        value.Staffs.Add(this);
                        // Written to the field, bypassing the QualificationId guard, which would
                        // throw here. A null qualification leaves the key at 0.
                        this._QualificationId = value.QualificationId;
                    }
                    else
                    {
                        this._QualificationId = 0;
                    }
                    this.SendPropertyChanged("Qualification");
                }
            }
        }

        /// <summary>
        /// StaffId is the foreign key to Transactor.TransactorId, so a staff row shares its key
        /// with its transactor.
        /// </summary>
        [Association(Name="Transactor_Staff", Storage="_Transactor", ThisKey="StaffId", OtherKey="TransactorId", IsForeignKey=true)]
        public Transactor Transactor
        {
            get
            {
                return this._Transactor.Entity;
            }
            set
            {
                Transactor entity = this._Transactor.Entity;
                if (((entity != value) || !this._Transactor.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        this._Transactor.Entity = null;
                        entity.Staff = null;
                    }
                    this._Transactor.Entity = value;
                    if (((value != null)))
                    {
                        value.Staff = this;
                        // Copies the primary key from the transactor through the field, since the
                        // StaffId guard at the property would throw now that _Transactor holds a
                        // value. For example, a transactor with TransactorId 42 gives this staff
                        // StaffId 42. Setting null resets it to 0.
                        this._StaffId = value.TransactorId;
                    }
                    else
                    {
                        this._StaffId = 0;
                    }
                    this.SendPropertyChanged("Transactor");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // Raised on this staff whenever a scalar, a reference or one of its collections is
                // about to change.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs when a Guarantor enters Guarantors. Setting its Staff takes the Guarantor through
        /// its own setter, which detaches it from any previous staff and copies this StaffId into
        /// its key.
        /// </summary>
        private void attach_Guarantors(Guarantor entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }
        private void detach_Guarantors(Guarantor entity)
        {
            this.SendPropertyChanging();
            // Runs when a Guarantor leaves Guarantors. Its Staff setter then removes it from this
            // set and resets its StaffId to 0.
            entity.Staff = null;
        }

        /// <summary>
        /// The remaining callbacks follow the same pattern: attach points the child's Staff at this
        /// staff, and detach clears it. What the child's setter does beyond that is defined by the
        /// child's type.
        /// </summary>
        private void attach_StaffLogs(StaffLog entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_StaffLogs(StaffLog entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_StaffScores(StaffScore entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_StaffScores(StaffScore entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_Evacuations(Evacuation entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_Evacuations(Evacuation entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_RoomCleans(RoomClean entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_RoomCleans(RoomClean entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_JournalAssists(JournalAssist entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_JournalAssists(JournalAssist entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_DriveJobs(DriveJob entity)
        {
            this.SendPropertyChanging();
            // The DriveJob's Staff reference is the one paired with DriverId through the
            // association above.
            entity.Staff = this;
        }

        private void detach_DriveJobs(DriveJob entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_StaffAnalysisItems(StaffAnalysisItem entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_StaffAnalysisItems(StaffAnalysisItem entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_Stocks(Stock entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_Stocks(Stock entity)
        {
            this.SendPropertyChanging();
            // Raises PropertyChanging on this staff before the stock item loses its Staff, so the
            // tracker records the collection change.
            entity.Staff = null;
        }

        private void attach_Infractions(Infraction entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_Infractions(Infraction entity)
        {
            this.SendPropertyChanging();
            entity.Staff = null;
        }

        private void attach_Journals(Journal entity)
        {
            this.SendPropertyChanging();
            entity.Staff = this;
        }

        private void detach_Journals(Journal entity)
        {
            this.SendPropertyChanging();
            // Last of the detach callbacks: a journal removed from Journals is left with no Staff.
            entity.Staff = null;
        }
    }
}
