/*
 * Maps one row of dbo.PayrollStaffs for LINQ to SQL and links it to seven child collections and
 * four parent references. The child collections are EntitySets whose attach and detach callbacks
 * set or clear each child's PayrollStaff back-reference, so adding to or removing from a set
 * updates both sides. The AttendanceGroup, PayrollBank and Staff setters unhook from the old
 * parent, hook into the new one and copy its key into the matching foreign-key field. Setters on
 * mapped members raise PropertyChanging before a write and PropertyChanged after it, which the
 * DataContext's change tracking relies on. FullName and Salary are computed from the Staff
 * reference and the StaffPremiums set, and are not mapped columns.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Data.Linq.SqlClient;

    /// <summary>
    /// StaffId is both this table's primary key and the foreign key to Staff, so each Staff row can
    /// have at most one PayrollStaff row.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PayrollStaffs")]
    public class PayrollStaff : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private int _StaffId;
        private int _BankId;
        private string _AccountNo;
        private int _GroupId;
        /// <summary>
        /// Child collections joined on StaffId. They are created once in the constructor, and the
        /// property setters fill them through Assign rather than replacing the objects.
        /// </summary>
        private EntitySet<FreeDay> _FreeDays;
        private EntitySet<Loan> _Loans;
        private EntitySet<PayrollAdjustment> _PayrollAdjustments;
        private EntitySet<StaffPremium> _StaffPremiums;
        private EntitySet<Wage> _Wages;
        private EntitySet<PayrollExemption> _PayrollExemptions;
        private EntitySet<StaffShift> _StaffShifts;

        /// <summary>
        /// Parent references. A default EntityRef holds no entity and reports
        /// HasLoadedOrAssignedValue as false until a value is loaded or assigned, and the key
        /// setters check that flag.
        /// </summary>
        private EntityRef<AttendanceGroup> _AttendanceGroup;
        private EntityRef<PayrollBank> _PayrollBank;
        private EntityRef<Staff> _Staff;

        public string FullName
        {
            // Gives an empty string when no Staff is attached. Otherwise it joins the Transactor's
            // first and last names with a space and trims the result, so an empty last name leaves
            // no trailing space.
            get => this.Staff == null ? string.Empty : $"{this.Staff.Transactor.FirstName} {this.Staff.Transactor.LastName}".Trim();
        }

        /// <summary>
        /// The net of all attached premiums. Credits 500 and 0 with debits 0 and 50 give 450. An
        /// empty set gives 0. Enumerating may load the set from the database, and any exception
        /// there reaches the caller.
        /// </summary>
        public decimal Salary
        {
            get
            {
                try
                {
                    return this.StaffPremiums.Sum(x => x.Credit - x.Debit);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Displays as FullName, so it is empty when no Staff is attached.
        /// </summary>
        public override string ToString() => this.FullName;

        /// <summary>
        /// Each EntitySet gets attach and detach callbacks that it runs when an item is added or
        /// removed. These callbacks keep the child's PayrollStaff reference in step with the set.
        /// </summary>
        public PayrollStaff()
        {
            this._FreeDays = new EntitySet<FreeDay>(new Action<FreeDay>(this.attach_FreeDays), new Action<FreeDay>(this.detach_FreeDays));
            this._Loans = new EntitySet<Loan>(new Action<Loan>(this.attach_Loans), new Action<Loan>(this.detach_Loans));
            this._PayrollAdjustments = new EntitySet<PayrollAdjustment>(new Action<PayrollAdjustment>(this.attach_PayrollAdjustments), new Action<PayrollAdjustment>(this.detach_PayrollAdjustments));
            this._StaffPremiums = new EntitySet<StaffPremium>(new Action<StaffPremium>(this.attach_StaffPremiums), new Action<StaffPremium>(this.detach_StaffPremiums));
            this._Wages = new EntitySet<Wage>(new Action<Wage>(this.attach_Wages), new Action<Wage>(this.detach_Wages));
            this._PayrollExemptions = new EntitySet<PayrollExemption>(new Action<PayrollExemption>(this.attach_PayrollExemptions), new Action<PayrollExemption>(this.detach_PayrollExemptions));
            this._StaffShifts = new EntitySet<StaffShift>(new Action<StaffShift>(this.attach_StaffShifts), new Action<StaffShift>(this.detach_StaffShifts));
            // The parent references start empty, so the first assignment through their setters
            // always passes the change check.
            this._AttendanceGroup = default(EntityRef<AttendanceGroup>);
            this._PayrollBank = default(EntityRef<PayrollBank>);
            this._Staff = default(EntityRef<Staff>);
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StaffId", DbType="Int NOT NULL", IsPrimaryKey=true)]
        public int StaffId
        {
            get {
                return this._StaffId;
            }
            set {
                // Equal values return at once and raise no events.
                if ((this._StaffId != value))
                {
                    // Once Staff is loaded or assigned, changing the key alone would leave the key
                    // and the reference disagreeing, so LINQ to SQL's exception is thrown instead.
                    // To move the key, assign a different Staff.
                    if (this._Staff.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    // PropertyChanging is raised before the write so the tracker can record the
                    // old value.
                    this.SendPropertyChanging();
                    this._StaffId = value;
                    this.SendPropertyChanged("StaffId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankId", DbType="Int NOT NULL")]
        public int BankId
        {
            get
            {
                return this._BankId;
            }
            set
            {
                if ((this._BankId != value))
                {
                    // Same guard as StaffId: after PayrollBank has a value, change the bank
                    // through that reference instead.
                    if (this._PayrollBank.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._BankId = value;
                    this.SendPropertyChanged("BankId");
                }
            }
        }

        /// <summary>
        /// There is no reference to check, so any value is written here. The mapping declares the
        /// column NOT NULL with at most 20 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountNo", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
        public string AccountNo
        {
            get
            {
                return this._AccountNo;
            }
            set
            {
                if ((this._AccountNo != value))
                {
                    this.SendPropertyChanging();
                    this._AccountNo = value;
                    this.SendPropertyChanged("AccountNo");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupId", DbType="Int NOT NULL")]
        public int GroupId
        {
            get
            {
                return this._GroupId;
            }
            set
            {
                if ((this._GroupId != value))
                {
                    // Same guard as StaffId, against the AttendanceGroup reference.
                    if (this._AttendanceGroup.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._GroupId = value;
                    this.SendPropertyChanged("GroupId");
                }
            }
        }

        /// <summary>
        /// The setter copies items into the existing set with Assign, so the same set object and
        /// its wired callbacks remain in place.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_FreeDay", Storage="_FreeDays", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<FreeDay> FreeDays
        {
            get => this._FreeDays;
            set => this._FreeDays.Assign(value);
        }

        /// <summary>
        /// Same pattern as FreeDays, joined on StaffId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_Loan", Storage="_Loans", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Loan> Loans
        {
            get => this._Loans;
            set => this._Loans.Assign(value);
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_PayrollAdjustment", Storage="_PayrollAdjustments", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<PayrollAdjustment> PayrollAdjustments
        {
            get => this._PayrollAdjustments;
            set => this._PayrollAdjustments.Assign(value);
        }

        /// <summary>
        /// The set that Salary sums over.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_StaffPremium", Storage="_StaffPremiums", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<StaffPremium> StaffPremiums
        {
            get => this._StaffPremiums;
            set => this._StaffPremiums.Assign(value);
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_Wage", Storage="_Wages", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<Wage> Wages
        {
            get => this._Wages;
            set => this._Wages.Assign(value);
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_PayrollExemption", Storage="_PayrollExemptions", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<PayrollExemption> PayrollExemptions
        {
            get => this._PayrollExemptions;
            set => this._PayrollExemptions.Assign(value);
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_StaffShift", Storage="_StaffShifts", ThisKey="StaffId", OtherKey="StaffId")]
        public EntitySet<StaffShift> StaffShifts
        {
            get => this._StaffShifts;
            set => this._StaffShifts.Assign(value);
        }

        /// <summary>
        /// Unlike the other parent references, it is not set in the constructor. As a struct field
        /// it already starts at its default.
        /// </summary>
        private EntityRef<PensionManager> _PensionManager;

        /// <summary>
        /// Nullable, so a row can have no pension manager. As an auto-property without Storage, it
        /// raises no change events.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Int")]
        public System.Nullable<int> PensionManagerId { get; set; }

        /// <summary>
        /// The setter only stores the entity. It raises no events, touches no collection on
        /// PensionManager and leaves PensionManagerId unchanged.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PensionManager_PayrollStaff", Storage="_PensionManager", ThisKey="PensionManagerId", OtherKey="Id", IsForeignKey=true)]
        public PensionManager PensionManager
        {
            get { return this._PensionManager.Entity; }
            set { this._PensionManager.Entity = value; }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="AttendanceGroup_PayrollStaff", Storage="_AttendanceGroup", ThisKey="GroupId", OtherKey="GroupId", IsForeignKey=true)]
        public AttendanceGroup AttendanceGroup
        {
            get {
                return this._AttendanceGroup.Entity;
            }
            set {
                AttendanceGroup previousValue = this._AttendanceGroup.Entity;
                // The body also runs when the value is unchanged but nothing has been loaded or
                // assigned yet, so a first assignment of null or of the same group still
                // registers.
                if (((previousValue != value) 
                            || (this._AttendanceGroup.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove. If the old group's removal
                        // re-enters this setter, it then finds null already in place and does
                        // nothing.
                        this._AttendanceGroup.Entity = null;
                        previousValue.PayrollStaffs.Remove(this);
                    }
                    this._AttendanceGroup.Entity = value;
                    if ((value != null))
                    {
                        value.PayrollStaffs.Add(this);
                        // Copies the new group's key. Example: moving from group 3 to group 5
                        // removes this row from group 3's PayrollStaffs, adds it to group 5's and
                        // sets _GroupId to 5. It writes the field directly because the GroupId
                        // setter would throw once the reference has a value.
                        this._GroupId = value.GroupId;
                    }
                    else
                    {
                        // A null group resets the key to 0.
                        this._GroupId = default(int);
                    }
                    this.SendPropertyChanged("AttendanceGroup");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollBank_PayrollStaff", Storage="_PayrollBank", ThisKey="BankId", OtherKey="BankId", IsForeignKey=true)]
        public PayrollBank PayrollBank
        {
            get => this._PayrollBank.Entity;
            set
            {
                var previousValue = this._PayrollBank.Entity;
                // Same sequence as AttendanceGroup: detach from the old bank's PayrollStaffs,
                // attach to the new one and copy its BankId, or use 0 for null.
                if (((previousValue != value) 
                            || (this._PayrollBank.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._PayrollBank.Entity = null;
                        previousValue.PayrollStaffs.Remove(this);
                    }
                    this._PayrollBank.Entity = value;
                    if ((value != null))
                    {
                        value.PayrollStaffs.Add(this);
                        this._BankId = value.BankId;
                    }
                    else
                    {
                        this._BankId = default(int);
                    }
                    this.SendPropertyChanged("PayrollBank");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Staff_PayrollStaff", Storage="_Staff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
        public Staff Staff
        {
            get => this._Staff.Entity;
            set
            {
                var previousValue = this._Staff.Entity;
                if (((previousValue != value) 
                            || (this._Staff.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Staff.Entity = null;
                        // Staff holds a single PayrollStaff rather than a collection, so the link
                        // is broken by setting that property to null instead of calling Remove.
                        previousValue.PayrollStaff = null;
                    }
                    this._Staff.Entity = value;
                    if ((value != null))
                    {
                        value.PayrollStaff = this;
                        // StaffId is also this entity's primary key, so this assignment sets the
                        // row's key.
                        this._StaffId = value.StaffId;
                    }
                    else
                    {
                        this._StaffId = default(int);
                    }
                    this.SendPropertyChanged("Staff");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses one shared args object with an empty property name, so listeners learn that
        /// something is about to change but not which member.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this,emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates new args naming the member that changed.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Runs when a FreeDay is added to FreeDays. It raises PropertyChanging on this staff and
        /// points the child back at it.
        /// </summary>
        private void attach_FreeDays(FreeDay entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        /// <summary>
        /// Runs on removal and clears the child's back-reference.
        /// </summary>
        private void detach_FreeDays(FreeDay entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }
        
        /// <summary>
        /// Same attach and detach pair as FreeDays, for Loans.
        /// </summary>
        private void attach_Loans(Loan entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        private void detach_Loans(Loan entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }
        
        /// <summary>
        /// Same pair, for PayrollAdjustments.
        /// </summary>
        private void attach_PayrollAdjustments(PayrollAdjustment entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        private void detach_PayrollAdjustments(PayrollAdjustment entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }
        
        /// <summary>
        /// Same pair, for StaffPremiums. Changes here alter what Salary returns.
        /// </summary>
        private void attach_StaffPremiums(StaffPremium entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        private void detach_StaffPremiums(StaffPremium entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }
        
        /// <summary>
        /// Same pair, for Wages.
        /// </summary>
        private void attach_Wages(Wage entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        private void detach_Wages(Wage entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }
        
        /// <summary>
        /// Same pair, for PayrollExemptions.
        /// </summary>
        private void attach_PayrollExemptions(PayrollExemption entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        private void detach_PayrollExemptions(PayrollExemption entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }

        /// <summary>
        /// Same pair, for StaffShifts.
        /// </summary>
        private void attach_StaffShifts(StaffShift entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = this;
        }
        
        private void detach_StaffShifts(StaffShift entity)
        {
            this.SendPropertyChanging();
            entity.PayrollStaff = null;
        }

        /// <summary>
        /// Static, so one instance is shared by all PayrollStaff objects. It is initialized before
        /// any constructor runs, so SendPropertyChanging never sees it unset.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
