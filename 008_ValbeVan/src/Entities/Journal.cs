/*
 * Maps one row of the dbo.Journals table for LINQ to SQL and adds read-only properties that
 * summarise the journal for screens and receipts. Columns and associations raise PropertyChanging
 * before and PropertyChanged after each real change, and a DataContext tracks edits through these
 * events. Parent associations (PointOfSale, Staff, JournalType, Transactor) keep their key columns
 * in step and lock the raw key setters once loaded. Child collections and one-to-one children keep
 * the child's reference back to this journal current through attach and detach callbacks wired in
 * the constructor. The UI region reads Payments, Ledgers, Stocks and the other child sets to
 * compute totals, payment breakdowns and cart item lists, so those sets must be loadable whenever
 * these properties are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System.Linq;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Entities
{
   /// <summary>
   /// Each instance stands for one journal row. The Storage setting on each Column and Association
   /// names the private field the DataContext fills when it materialises a row, so the public
   /// setters below run for changes made by application code rather than for loading.
   /// </summary>
   [Table(Name="dbo.Journals")]
	public class Journal : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for the identity key; on a new journal it stays 0 until SubmitChanges
        /// inserts the row and AutoSync.OnInsert copies the generated value back into it.
        /// </summary>
        private int _JournalId;
        /// <summary>
        /// Key of the journal type. The JournalType setter writes this field directly rather than
        /// through TypeId, because the TypeId setter refuses changes once JournalType has a value.
        /// </summary>
        private int _TypeId;
        private string _ReceiptNo;
        private int _TransactorId;
        private int _StaffId;
        private int _PointOfSaleId;
        private string _Remarks;
        private System.DateTime _EnteredOn;
        private string _EnteredBy;
        private int _OutletId;
        private System.DateTime _Date;
        private string _UniversalId;
        private bool _Synced;
        private string _UniqueReference;
        /// <summary>
        /// EntityRef fields start as default values, which count as not loaded; each holds at most
        /// one related entity, fetched on first read of its property when deferred loading is on.
        /// </summary>
        private EntityRef<Discount> _Discount;
        /// <summary>
        /// EntitySet fields are created in the constructor with attach and detach callbacks, so
        /// adding or removing an item also sets or clears that item's reference back to this
        /// journal.
        /// </summary>
        private EntitySet<Loan> _Loans;
        private EntityRef<PaymentDate> _PaymentDate;
        private EntitySet<Payroll> _Payrolls;
        private EntitySet<Refund> _Refunds;
        private EntityRef<SalesDelivery> _SalesDelivery;
        private EntityRef<CreditAuthorizer> _CreditAuthorizer;
        private EntityRef<WatchlistAuthorizer> _WatchlistAuthorizer;
        private EntitySet<PaymentPlan> _PaymentPlans;
        private EntityRef<Beacon> _Beacon;
        private EntitySet<CustomerExpense> _CustomerExpenses;
        /// <summary>
        /// Second set of CustomerExpense rows, matched on CreditJournalId rather than
        /// ExpenseJournalId, so one expense can point at two journals, each through its own
        /// back-reference property.
        /// </summary>
        private EntitySet<CustomerExpense> _CustomerExpenses1;
        private EntityRef<Reservation> _Reservation;
        private EntityRef<ReservedRoomJournal> _ReservedRoomJournal;
        private EntitySet<Evacuation> _Evacuations;
        private EntityRef<CashAudit> _CashAudit;
        private EntityRef<SalesExtra> _SalesExtra;
        private EntitySet<Coupon> _Coupons;
        private EntitySet<OutletTransfer> _OutletTransfers;
        private EntitySet<JournalAssist> _JournalAssists;
        private EntitySet<ExternalLoan> _ExternalLoans;
        /// <summary>
        /// Four sets of ExternalLoanPayment rows: the unnumbered and the 2 set match on RepayId,
        /// the 1 and 3 sets on InterestId, and each set's callbacks write a different
        /// back-reference (Journal, Journal1, Journal2, Journal3).
        /// </summary>
        private EntitySet<ExternalLoanPayment> _ExternalLoanPayments;
        private EntitySet<ExternalLoanPayment> _ExternalLoanPayments1;
        private EntitySet<ExternalLoanPayment> _ExternalLoanPayments2;
        private EntitySet<ExternalLoanPayment> _ExternalLoanPayments3;
        private EntitySet<ComboSale> _ComboSales;
        private EntitySet<JournalService> _JournalServices;
        private EntitySet<ReservedRoomExtension> _ReservedRoomExtensions;
        private EntitySet<ReservedRoomChange> _ReservedRoomChanges;
        private EntityRef<TableTransaction> _TableTransaction;
        private EntitySet<Expense> _Expenses;
        private EntityRef<Amortization> _Amortization;
        private EntitySet<StockTax> _StockTaxes;
        private EntityRef<Asset> _Asset;
        private EntitySet<SalesBox> _SalesBoxes;
        private EntitySet<Stock> _Stocks;
        private EntitySet<Ledger> _Ledgers;
        private EntityRef<LoyalSale> _LoyalSale;
        private EntitySet<Payment> _Payments;
        private EntitySet<BankDeposit> _BankDeposits;
        /// <summary>
        /// These last four references are the parent side of foreign keys stored in this row; every
        /// other reference and set is a child that points back by JournalId, TransactionId,
        /// CreditJournalId, RepayId, InterestId or its own Id.
        /// </summary>
        private EntityRef<PointOfSale> _PointOfSale;
        private EntityRef<Staff> _Staff;
        private EntityRef<JournalType> _JournalType;
        private EntityRef<Transactor> _Transactor;

        /// <summary>
        /// Primary key generated by the database. The setter raises events only when the value
        /// really changes, so assigning the same id twice is a no-op for change tracking.
        /// </summary>
        [Column(Storage="_JournalId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int JournalId
        {
            get
            {
                return this._JournalId;
            }
            set
            {
                // Comparing first keeps the tracker quiet for no-op assignments; PropertyChanging
                // fires before the field is written so a listener still sees the old value, and
                // PropertyChanged fires after with the property name.
                if ((this._JournalId != value))
                {
                    this.SendPropertyChanging();
                    this._JournalId = value;
                    this.SendPropertyChanged("JournalId");
                }
            }
        }

        [Column(Storage = "_TypeId", DbType = "Int NOT NULL")]
        public int TypeId
        {
            get
            {
                return this._TypeId;
            }
            set
            {
                if ((this._TypeId != value))
                {
                    // Once JournalType is loaded or assigned, the key may change only through the
                    // JournalType property, which keeps id and entity in agreement; writing the
                    // raw id here throws LINQ to SQL's ForeignKeyReferenceAlreadyHasValueException
                    // instead. The Type property in the UI region writes through this setter and
                    // is bound by the same rule.
                    if (this._JournalType.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._TypeId = value;
                    this.SendPropertyChanged("TypeId");
                }
            }
        }

        /// <summary>
        /// Mapped NOT NULL with CanBeNull false, so a null here is rejected by the database on
        /// submit. String inequality is ordinal, so a change in letter case alone still counts as a
        /// change and raises both events.
        /// </summary>
        [Column(Storage = "_ReceiptNo", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string ReceiptNo
        {
            get
            {
                return this._ReceiptNo;
            }
            set
            {
                if ((this._ReceiptNo != value))
                {
                    this.SendPropertyChanging();
                    this._ReceiptNo = value;
                    this.SendPropertyChanged("ReceiptNo");
                }
            }
        }

        /// <summary>
        /// Foreign key to Transactor, up to the Int range; 0 is the value left after the Transactor
        /// reference is cleared.
        /// </summary>
        [Column(Storage = "_TransactorId", DbType = "Int NOT NULL")]
        public int TransactorId
        {
            get
            {
                return this._TransactorId;
            }
            set
            {
                if ((this._TransactorId != value))
                {
                    // Same lock as TypeId: once the Transactor reference is loaded or set, assign
                    // a Transactor entity instead of the raw id, or this throws.
                    if (this._Transactor.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._TransactorId = value;
                    this.SendPropertyChanged("TransactorId");
                }
            }
        }

        /// <summary>
        /// Foreign key to Staff; the Staff setter overwrites it whenever a Staff entity is
        /// assigned.
        /// </summary>
        [Column(Storage = "_StaffId", DbType = "Int NOT NULL")]
        public int StaffId
        {
            get
            {
                return this._StaffId;
            }
            set
            {
                if ((this._StaffId != value))
                {
                    // Guarded like the other foreign keys: assign Staff instead once that
                    // reference is loaded or assigned.
                    if (this._Staff.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._StaffId = value;
                    this.SendPropertyChanged("StaffId");
                }
            }
        }

        /// <summary>
        /// Foreign key to PointOfSale; the PointOfSale setter keeps it equal to the assigned
        /// entity's PointOfSaleId.
        /// </summary>
        [Column(Storage = "_PointOfSaleId", DbType = "Int NOT NULL")]
        public int PointOfSaleId
        {
            get
            {
                return this._PointOfSaleId;
            }
            set
            {
                if ((this._PointOfSaleId != value))
                {
                    // Guarded like the other foreign keys: assign PointOfSale instead once that
                    // reference is loaded or assigned.
                    if (this._PointOfSale.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._PointOfSaleId = value;
                    this.SendPropertyChanged("PointOfSaleId");
                }
            }
        }

        /// <summary>
        /// Up to 450 characters and NOT NULL. Besides being saved, this text is reused as the
        /// description of every ReservedRoomChanges cart line and is part of SearchText.
        /// </summary>
        [Column(Storage = "_Remarks", DbType = "VarChar(450) NOT NULL", CanBeNull = false)]
        public string Remarks
        {
            get
            {
                return this._Remarks;
            }
            set
            {
                if ((this._Remarks != value))
                {
                    this.SendPropertyChanging();
                    this._Remarks = value;
                    this.SendPropertyChanged("Remarks");
                }
            }
        }

        /// <summary>
        /// Stored separately from Date; this class never fills either column itself, so both values
        /// come from the caller or from the database row.
        /// </summary>
        [Column(Storage = "_EnteredOn", DbType = "DateTime NOT NULL")]
        public System.DateTime EnteredOn
        {
            get
            {
                return this._EnteredOn;
            }
            set
            {
                if ((this._EnteredOn != value))
                {
                    this.SendPropertyChanging();
                    this._EnteredOn = value;
                    this.SendPropertyChanged("EnteredOn");
                }
            }
        }

        /// <summary>
        /// Up to 50 characters and NOT NULL; it is the last part joined into SearchText.
        /// </summary>
        [Column(Storage="_EnteredBy", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string EnteredBy
        {
            get
            {
                return this._EnteredBy;
            }
            set
            {
                if ((this._EnteredBy != value))
                {
                    this.SendPropertyChanging();
                    this._EnteredBy = value;
                    this.SendPropertyChanged("EnteredBy");
                }
            }
        }      
      
        /// <summary>
        /// OutletId has no association in this class, so unlike the other key setters it carries no
        /// lock and can be changed at any time.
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
                if ((this._OutletId != value))
                {    
                    this.SendPropertyChanging();
                    this._OutletId = value;
                    this.SendPropertyChanged("OutletId");
                }
            }
        }

        /// <summary>
        /// NOT NULL DateTime with no default set here; a new Journal holds DateTime.MinValue until
        /// a caller assigns it.
        /// </summary>
        [Column(Storage="_Date", DbType="DateTime NOT NULL")]
        public System.DateTime Date
        {
            get
            {
                return this._Date;
            }
            set
            {
                if ((this._Date != value))
                {
                    this.SendPropertyChanging();
                    this._Date = value;
                    this.SendPropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// Nullable column of up to 20 characters; nothing else in this class reads it.
        /// </summary>
        [Column(Storage="_UniversalId", DbType="VarChar(20)")]
        public string UniversalId
        {
            get
            {
                return this._UniversalId;
            }
            set
            {
                if ((this._UniversalId != value))
                {
                    this.SendPropertyChanging();
                    this._UniversalId = value;
                    this.SendPropertyChanged("UniversalId");
                }
            }
        }

        /// <summary>
        /// Bit column mapped to a bool; this class never toggles it, so any code that changes it
        /// goes through this setter and raises the usual change events.
        /// </summary>
        [Column(Storage="_Synced", DbType="Bit NOT NULL")]
        public bool Synced
        {
            get
            {
                return this._Synced;
            }
            set
            {
                if ((this._Synced != value))
                {
                    this.SendPropertyChanging();
                    this._Synced = value;
                    this.SendPropertyChanged("Synced");
                }
            }
        }

        /// <summary>
        /// Nullable, up to 255 characters; the setter does not look for duplicates, so any
        /// uniqueness must come from the database or the callers.
        /// </summary>
        [Column(Storage="_UniqueReference", DbType="VarChar(255)")]
        public string UniqueReference
        {
            get
            {
                return this._UniqueReference;
            }
            set
            {
                if ((this._UniqueReference != value))
                {
                    this.SendPropertyChanging();
                    this._UniqueReference = value;
                    this.SendPropertyChanged("UniqueReference");
                }
            }
        }

        
      
		/// <summary>
		/// One-to-one child matched on JournalId. IsForeignKey is false, so the key lives on the
		/// Discount row and this setter only rewires object references, never a key field in this
		/// row.
		/// </summary>
		[Association(Name="Journal_Discount", Storage="_Discount", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public Discount Discount
        {
            get
            {
                return this._Discount.Entity;
            }
            set
            {
                Discount previousValue = this._Discount.Entity;
                // The second test lets the first assignment run even when the value equals the
                // not-yet-loaded null; assigning marks the reference as loaded, so a later lazy
                // load no longer replaces it.
                if (((previousValue != value) || (this._Discount.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The local reference is emptied before the old child's Journal is set to
                        // null, so this side already reads empty while the child updates its own
                        // side; the new child is then stored and pointed back at this journal.
                        this._Discount.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._Discount.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("Discount");
                }
            }
        }
      
		/// <summary>
		/// Loans point back through their TransactionId column rather than a JournalId. Assign
		/// replaces the set's contents with the given items, running detach for items dropped and
		/// attach for items added.
		/// </summary>
		[Association(Name="Journal_Loan", Storage="_Loans", ThisKey="JournalId", OtherKey="TransactionId")]
        public EntitySet<Loan> Loans
        {
            get
            {
                return this._Loans;
            }
            set
            {
                this._Loans.Assign(value);
            }
        }
      
		/// <summary>
		/// Same one-to-one steps as Discount: a new PaymentDate is stored only after the previous
		/// one has had its Journal cleared.
		/// </summary>
		[Association(Name="Journal_PaymentDate", Storage="_PaymentDate", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public PaymentDate PaymentDate
        {
            get
            {
                return this._PaymentDate.Entity;
            }
            set
            {
                PaymentDate previousValue = this._PaymentDate.Entity;
                if (((previousValue != value) || (this._PaymentDate.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._PaymentDate.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._PaymentDate.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("PaymentDate");
                }
            }
        }
      
		/// <summary>
		/// Collection properties all follow this form; the getter returns the live EntitySet, so
		/// callers normally add or remove items on it rather than assigning a new collection.
		/// </summary>
		[Association(Name="Journal_Payroll", Storage="_Payrolls", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<Payroll> Payrolls
        {
            get
            {
                return this._Payrolls;
            }
            set
            {
                this._Payrolls.Assign(value);
            }
        }
      
		/// <summary>
		/// Refund rows point back by JournalId; adding one through this set runs attach_Refunds.
		/// </summary>
		[Association(Name="Journal_Refund", Storage="_Refunds", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<Refund> Refunds
        {
            get
            {
                return this._Refunds;
            }
            set
            {
                this._Refunds.Assign(value);
            }
        }
      
		/// <summary>
		/// One-to-one child keyed by JournalId, handled with the same unhook-then-rehook steps as
		/// Discount.
		/// </summary>
		[Association(Name="Journal_SalesDelivery", Storage="_SalesDelivery", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public SalesDelivery SalesDelivery
        {
            get
            {
                return this._SalesDelivery.Entity;
            }
            set
            {
                SalesDelivery previousValue = this._SalesDelivery.Entity;
                if (((previousValue != value) || (this._SalesDelivery.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._SalesDelivery.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._SalesDelivery.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("SalesDelivery");
                }
            }
        }
      
		/// <summary>
		/// One-to-one child keyed by JournalId; replacing it clears the old authorizer's Journal
		/// before the new one is linked.
		/// </summary>
		[Association(Name="Journal_CreditAuthorizer", Storage="_CreditAuthorizer", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public CreditAuthorizer CreditAuthorizer
        {
            get
            {
                return this._CreditAuthorizer.Entity;
            }
            set
            {
                CreditAuthorizer previousValue = this._CreditAuthorizer.Entity;
                if (((previousValue != value) || (this._CreditAuthorizer.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._CreditAuthorizer.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._CreditAuthorizer.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("CreditAuthorizer");
                }
            }
        }

        /// <summary>
        /// Same pattern as CreditAuthorizer, for a separate table and entity type.
        /// </summary>
        [Association(Name="Journal_WatchlistAuthorizer", Storage="_WatchlistAuthorizer", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public WatchlistAuthorizer WatchlistAuthorizer
        {
            get
            {
                return this._WatchlistAuthorizer.Entity;
            }
            set
            {
                WatchlistAuthorizer previousValue = this._WatchlistAuthorizer.Entity;
                if (((previousValue != value) || (this._WatchlistAuthorizer.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._WatchlistAuthorizer.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._WatchlistAuthorizer.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("WatchlistAuthorizer");
                }
            }
        }

        /// <summary>
        /// PaymentPlans and their Installments are what InstallmentString turns into a printed
        /// schedule.
        /// </summary>
        [Association(Name="Journal_PaymentPlan", Storage="_PaymentPlans", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<PaymentPlan> PaymentPlans
        {
            get
            {
                return this._PaymentPlans;
            }
            set
            {
                this._PaymentPlans.Assign(value);
            }
        }

        /// <summary>
        /// Unlike the JournalId-keyed children, Beacon is matched on its own Id, so a Beacon row
        /// uses the journal's key value as its key.
        /// </summary>
        [Association(Name="Journal_Beacon", Storage="_Beacon", ThisKey="JournalId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
        public Beacon Beacon
        {
            get
            {
                return this._Beacon.Entity;
            }
            set
            {
                Beacon previousValue = this._Beacon.Entity;
                if (((previousValue != value) || (this._Beacon.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Beacon.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._Beacon.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("Beacon");
                }
            }
        }

        /// <summary>
        /// Matched on ExpenseJournalId; its attach and detach callbacks set
        /// CustomerExpense.Journal.
        /// </summary>
        [Association(Name = "Journal_CustomerExpense", Storage = "_CustomerExpenses", ThisKey = "JournalId", OtherKey = "ExpenseJournalId")]
        public EntitySet<CustomerExpense> CustomerExpenses
        {
            get
            {
                return this._CustomerExpenses;
            }
            set
            {
                this._CustomerExpenses.Assign(value);
            }
        }

        /// <summary>
        /// Matched on CreditJournalId; its callbacks set CustomerExpense.Journal1 instead of
        /// Journal, so the two sets write separate back-references on the same entity type.
        /// </summary>
        [Association(Name = "Journal_CustomerExpense1", Storage = "_CustomerExpenses1", ThisKey = "JournalId", OtherKey = "CreditJournalId")]
        public EntitySet<CustomerExpense> CustomerExpenses1
        {
            get
            {
                return this._CustomerExpenses1;
            }
            set
            {
                this._CustomerExpenses1.Assign(value);
            }
        }

        /// <summary>
        /// Keyed by the Reservation's Id, like Beacon. AllItems reads this reference and, when it
        /// is present, turns each of its reserved rooms into a cart line.
        /// </summary>
        [Association(Name="Journal_Reservation", Storage="_Reservation", ThisKey="JournalId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
        public Reservation Reservation
        {
            get
            {
                return this._Reservation.Entity;
            }
            set
            {
                Reservation previousValue = this._Reservation.Entity;
                if (((previousValue != value) 
                            || (this._Reservation.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Reservation.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._Reservation.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("Reservation");
                }
            }
        }

        /// <summary>
        /// One-to-one child keyed by JournalId, following the same steps as Discount.
        /// </summary>
        [Association(Name="Journal_ReservedRoomJournal", Storage="_ReservedRoomJournal", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public ReservedRoomJournal ReservedRoomJournal
        {
            get
            {
                return this._ReservedRoomJournal.Entity;
            }
            set
            {
                ReservedRoomJournal previousValue = this._ReservedRoomJournal.Entity;
                if (((previousValue != value) 
                            || (this._ReservedRoomJournal.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._ReservedRoomJournal.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._ReservedRoomJournal.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("ReservedRoomJournal");
                }
            }
        }

		/// <summary>
		/// Evacuation rows point back by JournalId and are linked through attach_Evacuations.
		/// </summary>
		[Association(Name="Journal_Evacuation", Storage="_Evacuations", ThisKey="JournalId", OtherKey="JournalId")]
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

        /// <summary>
        /// CashAudit, TableTransaction, Amortization and Asset are all matched on their own Id and
        /// marked unique, so each shares the journal's key value.
        /// </summary>
        [Association(Name="Journal_CashAudit", Storage="_CashAudit", ThisKey="JournalId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
        public CashAudit CashAudit
        {
            get
            {
                return this._CashAudit.Entity;
            }
            set
            {
                CashAudit previousValue = this._CashAudit.Entity;
                if (((previousValue != value) || (this._CashAudit.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._CashAudit.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._CashAudit.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("CashAudit");
                }
            }
        }

        /// <summary>
        /// SalesExtra feeds CustomerName, ItemsLocation and DeliveryAddress in the UI region; when
        /// it is null those properties fall back to other values.
        /// </summary>
        [Association(Name="Journal_SalesExtra", Storage="_SalesExtra", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public SalesExtra SalesExtra
        {
            get
            {
                return this._SalesExtra.Entity;
            }
            set
            {
                SalesExtra previousValue = this._SalesExtra.Entity;
                if (((previousValue != value) || (this._SalesExtra.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._SalesExtra.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._SalesExtra.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("SalesExtra");
                }
            }
        }

        /// <summary>
        /// Coupons point back by JournalId; nothing in the UI region reads them.
        /// </summary>
        [Association(Name = "Journal_Coupon", Storage = "_Coupons", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<Coupon> Coupons
        {
            get
            {
                return this._Coupons;
            }
            set
            {
                this._Coupons.Assign(value);
            }
        }

        /// <summary>
        /// OutletTransfers point back by JournalId and are kept linked by their attach and detach
        /// callbacks.
        /// </summary>
        [Association(Name = "Journal_OutletTransfer", Storage = "_OutletTransfers", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<OutletTransfer> OutletTransfers
        {
            get
            {
                return this._OutletTransfers;
            }
            set
            {
                this._OutletTransfers.Assign(value);
            }
        }

        [Association(Name = "Journal_JournalAssist", Storage = "_JournalAssists", ThisKey = "JournalId", OtherKey = "JournalId")]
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
        /// ExternalLoans point back by JournalId and are linked through attach_ExternalLoans.
        /// </summary>
        [Association(Name = "Journal_ExternalLoan", Storage = "_ExternalLoans", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<ExternalLoan> ExternalLoans
        {
            get
            {
                return this._ExternalLoans;
            }
            set
            {
                this._ExternalLoans.Assign(value);
            }
        }

        /// <summary>
        /// ExternalLoanPayments and ExternalLoanPayments2 share the RepayId key, and the 1 and 3
        /// sets share InterestId; they differ only in which back-reference their callbacks set on
        /// the payment.
        /// </summary>
        [Association(Name = "Journal_ExternalLoanPayment", Storage = "_ExternalLoanPayments", ThisKey = "JournalId", OtherKey = "RepayId")]
        public EntitySet<ExternalLoanPayment> ExternalLoanPayments
        {
            get
            {
                return this._ExternalLoanPayments;
            }
            set
            {
                this._ExternalLoanPayments.Assign(value);
            }
        }

        [Association(Name = "Journal_ExternalLoanPayment1", Storage = "_ExternalLoanPayments1", ThisKey = "JournalId", OtherKey = "InterestId")]
        public EntitySet<ExternalLoanPayment> ExternalLoanPayments1
        {
            get
            {
                return this._ExternalLoanPayments1;
            }
            set
            {
                this._ExternalLoanPayments1.Assign(value);
            }
        }

        [Association(Name = "Journal_ExternalLoanPayment2", Storage = "_ExternalLoanPayments2", ThisKey = "JournalId", OtherKey = "RepayId")]
        public EntitySet<ExternalLoanPayment> ExternalLoanPayments2
        {
            get
            {
                return this._ExternalLoanPayments2;
            }
            set
            {
                this._ExternalLoanPayments2.Assign(value);
            }
        }

        [Association(Name = "Journal_ExternalLoanPayment3", Storage = "_ExternalLoanPayments3", ThisKey = "JournalId", OtherKey = "InterestId")]
        public EntitySet<ExternalLoanPayment> ExternalLoanPayments3
        {
            get
            {
                return this._ExternalLoanPayments3;
            }
            set
            {
                this._ExternalLoanPayments3.Assign(value);
            }
        }

        /// <summary>
        /// ComboSales become cart lines of type ComboSale in AllItems.
        /// </summary>
        [Association(Name = "Journal_ComboSale", Storage = "_ComboSales", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<ComboSale> ComboSales
        {
            get
            {
                return this._ComboSales;
            }
            set
            {
                this._ComboSales.Assign(value);
            }
        }

        /// <summary>
        /// JournalServices are counted by ItemsCount and become Service cart lines in AllItems.
        /// </summary>
        [Association(Name = "Journal_JournalService", Storage = "_JournalServices", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<JournalService> JournalServices
        {
            get
            {
                return this._JournalServices;
            }
            set
            {
                this._JournalServices.Assign(value);
            }
        }

        /// <summary>
        /// Each extension becomes a cart line priced from its reserved room in AllItems.
        /// </summary>
        [Association(Name= "Journal_ReservedRoomExtension", Storage = "_ReservedRoomExtensions", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<ReservedRoomExtension> ReservedRoomExtensions
        {
            get
            {
                return this._ReservedRoomExtensions;
            }
            set
            {
                this._ReservedRoomExtensions.Assign(value);
            }
        }

        /// <summary>
        /// Each room change becomes a single cart line in AllItems, priced at this journal's
        /// Amount.
        /// </summary>
        [Association(Name= "Journal_ReservedRoomChange", Storage = "_ReservedRoomChanges", ThisKey = "JournalId", OtherKey = "JournalId")]
        public EntitySet<ReservedRoomChange> ReservedRoomChanges
        {
            get
            {
                return this._ReservedRoomChanges;
            }
            set
            {
                this._ReservedRoomChanges.Assign(value);
            }
        }

        /// <summary>
        /// Matched on the TableTransaction's Id and marked unique, like CashAudit.
        /// </summary>
        [Association(Name="Journal_TableTransaction", Storage="_TableTransaction", ThisKey="JournalId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
        public TableTransaction TableTransaction
        {
            get
            {
                return this._TableTransaction.Entity;
            }
            set
            {
                TableTransaction previousValue = this._TableTransaction.Entity;
                if (((previousValue != value) || (this._TableTransaction.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._TableTransaction.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._TableTransaction.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("TableTransaction");
                }
            }
        }

		/// <summary>
		/// Expenses become Expense cart lines in AllItems.
		/// </summary>
		[Association(Name="Journal_Expense", Storage="_Expenses", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<Expense> Expenses
        {
            get
            {
                return this._Expenses;
            }
            set
            {
                this._Expenses.Assign(value);
            }
        }
      
		/// <summary>
		/// Matched on the Amortization's Id and marked unique, like CashAudit.
		/// </summary>
		[Association(Name="Journal_Amortization", Storage="_Amortization", ThisKey="JournalId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
        public Amortization Amortization
        {
            get
            {
                return this._Amortization.Entity;
            }
            set
            {
                Amortization previousValue = this._Amortization.Entity;
                if (((previousValue != value) || (this._Amortization.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Amortization.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._Amortization.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("Amortization");
                }
            }
        }
      
		/// <summary>
		/// StockTaxes drive GetTaxedItems, which reads each tax's Stock row.
		/// </summary>
		[Association(Name="Journal_StockTax", Storage="_StockTaxes", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<StockTax> StockTaxes
        {
            get
            {
                return this._StockTaxes;
            }
            set
            {
                this._StockTaxes.Assign(value);
            }
        }

        /// <summary>
        /// Matched on the Asset's Id and marked unique, like CashAudit.
        /// </summary>
        [Association(Name="Journal_Asset", Storage="_Asset", ThisKey="JournalId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
        public Asset Asset
        {
            get
            {
                return this._Asset.Entity;
            }
            set
            {
                Asset previousValue = this._Asset.Entity;
                if (((previousValue != value) || (this._Asset.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Asset.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._Asset.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("Asset");
                }
            }
        }
      
		[Association(Name="Journal_SalesBox", Storage="_SalesBoxes", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<SalesBox> SalesBoxes
        {
            get
            {
                return this._SalesBoxes;
            }
            set
            {
                this._SalesBoxes.Assign(value);
            }
        }
      
		/// <summary>
		/// Stocks is the main source for AllItems, RefundItems, ItemsCount and HasWholesale.
		/// </summary>
		[Association(Name="Journal_Stock", Storage="_Stocks", ThisKey="JournalId", OtherKey="JournalId")]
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
      
		/// <summary>
		/// Ledgers supply Amount, DebitAccount and CreditAccount.
		/// </summary>
		[Association(Name="Journal_Ledger", Storage="_Ledgers", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<Ledger> Ledgers
        {
            get
            {
                return this._Ledgers;
            }
            set
            {
                this._Ledgers.Assign(value);
            }
        }
      
		/// <summary>
		/// One-to-one child keyed by JournalId, using the same unhook-then-rehook steps as
		/// Discount.
		/// </summary>
		[Association(Name="Journal_LoyalSale", Storage="_LoyalSale", ThisKey="JournalId", OtherKey="JournalId", IsUnique=true, IsForeignKey=false)]
        public LoyalSale LoyalSale
        {
            get
            {
                return this._LoyalSale.Entity;
            }
            set
            {
                LoyalSale previousValue = this._LoyalSale.Entity;
                if (((previousValue != value) || (this._LoyalSale.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._LoyalSale.Entity = null;
                        previousValue.Journal = null;
                    }
                    this._LoyalSale.Entity = value;
                    if ((value != null))
                    {
                        value.Journal = this;
                    }
                    this.SendPropertyChanged("LoyalSale");
                }
            }
        }
      
		/// <summary>
		/// Payments back every payment-mode property in the UI region; each Payment's TypeId is
		/// compared with a PaymentMode value.
		/// </summary>
		[Association(Name="Journal_Payment", Storage="_Payments", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<Payment> Payments
        {
            get
            {
                return this._Payments;
            }
            set
            {
                this._Payments.Assign(value);
            }
        }
      
		/// <summary>
		/// BankDeposits point back by JournalId and are linked through attach_BankDeposits.
		/// </summary>
		[Association(Name="Journal_BankDeposit", Storage="_BankDeposits", ThisKey="JournalId", OtherKey="JournalId")]
        public EntitySet<BankDeposit> BankDeposits
        {
            get
            {
                return this._BankDeposits;
            }
            set
            {
                this._BankDeposits.Assign(value);
            }
        }

        /// <summary>
        /// Parent side of a foreign key held in this row. Because the PointOfSaleId setter throws
        /// once this reference has a value, this setter writes _PointOfSaleId directly after
        /// linking the entity.
        /// </summary>
        [Association(Name="PointOfSale_Journal", Storage="_PointOfSale", ThisKey="PointOfSaleId", OtherKey="PointOfSaleId", IsForeignKey=true)]
        public PointOfSale PointOfSale
        {
            get
            {
                return this._PointOfSale.Entity;
            }
            set
            {
                PointOfSale previousValue = this._PointOfSale.Entity;
                if (((previousValue != value) 
                            || (this._PointOfSale.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._PointOfSale.Entity = null;
                        // Removing from the old parent's Journals and adding to the new one's
                        // keeps both parents' collections consistent with this reference.
                        previousValue.Journals.Remove(this);
                    }
                    this._PointOfSale.Entity = value;
                    if ((value != null))
                    {
                        value.Journals.Add(this);
                        // Copies the parent's key so the saved column matches the linked entity.
                        this._PointOfSaleId = value.PointOfSaleId;
                    }
                    else
                    {
                        // default(int) is 0, so a journal whose PointOfSale was cleared carries 0
                        // as its key until another is assigned.
                        this._PointOfSaleId = default(int);
                    }
                    this.SendPropertyChanged("PointOfSale");
                }
            }
        }

        /// <summary>
        /// Same parent pattern as PointOfSale: updates both Staff.Journals collections and writes
        /// _StaffId directly, bypassing the StaffId lock.
        /// </summary>
        [Association(Name="Staff_Journal", Storage="_Staff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
        public Staff Staff
        {
            get
            {
                return this._Staff.Entity;
            }
            set
            {
                Staff previousValue = this._Staff.Entity;
                if (((previousValue != value) 
                            || (this._Staff.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Staff.Entity = null;
                        previousValue.Journals.Remove(this);
                    }
                    this._Staff.Entity = value;
                    if ((value != null))
                    {
                        value.Journals.Add(this);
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
      
        /// <summary>
        /// Same parent pattern. Because Type and TypeId both go through the locked TypeId setter,
        /// once a JournalType is loaded the type can only be changed by assigning a JournalType
        /// here.
        /// </summary>
        [Association(Name="JournalType_Journal", Storage="_JournalType", ThisKey="TypeId", OtherKey="TypeId", IsForeignKey=true)]
        public JournalType JournalType
        {
            get
            {
                return this._JournalType.Entity;
            }
            set
            {
                JournalType previousValue = this._JournalType.Entity;
                if (((previousValue != value) 
                            || (this._JournalType.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._JournalType.Entity = null;
                        previousValue.Journals.Remove(this);
                    }
                    this._JournalType.Entity = value;
                    if ((value != null))
                    {
                        value.Journals.Add(this);
                        this._TypeId = value.TypeId;
                    }
                    else
                    {
                        this._TypeId = default(int);
                    }
                    this.SendPropertyChanged("JournalType");
                }
            }
        }
      
		/// <summary>
		/// Same parent pattern for Transactor; CustomerName and SearchText both read
		/// Transactor.FullName, so they depend on this reference.
		/// </summary>
		[Association(Name="Transactor_Journal", Storage="_Transactor", ThisKey="TransactorId", OtherKey="TransactorId", IsForeignKey=true)]
        public Transactor Transactor
        {
            get
            {
                return this._Transactor.Entity;
            }
            set
            {
                Transactor previousValue = this._Transactor.Entity;
                if (((previousValue != value) || (this._Transactor.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Transactor.Entity = null;
                        previousValue.Journals.Remove(this);
                    }
                    this._Transactor.Entity = value;
                    if ((value != null))
                    {
                        value.Journals.Add(this);
                        this._TransactorId = value.TransactorId;
                    }
                    else
                    {
                        this._TransactorId = default(int);
                    }
                    this.SendPropertyChanged("Transactor");
                }
            }
        }

        #region UI

        /// <summary>
        /// Casts the stored int to the JournalTypes enum and back; an id with no matching member
        /// still casts without error. Setting it goes through TypeId, so it throws
        /// ForeignKeyReferenceAlreadyHasValueException when JournalType is already loaded or
        /// assigned.
        /// </summary>
        public JournalTypes Type
        {
            get
            {
                return (JournalTypes)TypeId;
            }
            set
            {
                TypeId = (int)value;
            }
        }

        /// <summary>
        /// Display text comes from the GetName extension on the enum value.
        /// </summary>
        public string TypeDescription
        {
            get
            {
                return Type.GetName();
            }
        }

        public string PaymentMethodString
        {
            get
            {
                // Joins each payment's mode name with ", " and then TrimEnd removes trailing
                // whitespace and trailing commas. No payments give an empty string; two cash
                // payments give the cash name twice, since duplicate modes are not merged.
                return String.Join(", ", Payments.Select(x => ((PaymentMode)x.TypeId).GetName()).ToArray()).TrimEnd().TrimEnd(',');
            }
        }

		public decimal Amount
		{
			get
			{
				// Sum of the Credit column over every ledger row, debits ignored: rows with
				// credits 0 and 250 give 250, and no ledgers give 0.
				return Ledgers.Sum(x => x.Credit);
			}
		}

		public int ItemsCount
		{
			get
			{
				var count = 0;
				// Example: 3 stock rows and 2 service rows give 5. Combos, rooms and expenses are
				// not counted here, although AllItems includes them.
				if (Stocks != null && Stocks.Any())
					count += Stocks.Count();
				if (JournalServices != null && JournalServices.Any())
					count += JournalServices.Count();

				return count;
			}
		}

        public bool HasCashPayment
        {
            get
            {
                // Each Has... property scans Payments for at least one row of its mode; an empty
                // set gives false.
                return Payments.Any(x => x.TypeId == (int)PaymentMode.Cash);
            }
        }

        public bool HasChequePayment
        {
            get
            {
                return Payments.Any(x => x.TypeId == (int)PaymentMode.Cheque);
            }
        }

        public bool HasCardPayment
        {
            get
            {
                return Payments.Any(x => x.TypeId == (int)PaymentMode.Card);
            }
        }

        public bool HasCreditPayment
        {
            get
            {
                return Payments.Any(x => x.TypeId == (int)PaymentMode.Credit);
            }
        }

        public bool HasBankPayment
        {
            get
            {
                return Payments.Any(x => x.TypeId == (int)PaymentMode.Bank);
            }
        }

        public bool HasWebPayment
        {
            get
            {
                return Payments.Any(x => x.TypeId == (int)PaymentMode.Web);
            }
        }

        public Payment CashPayment
        {
            get
            {
                // The Has check guards First, which throws when no row matches; when several
                // payments share the mode, the first in set order is returned.
                if (!HasCashPayment) return null;
                return Payments.First(x => x.TypeId == (int)PaymentMode.Cash);
            }
        }

        public Payment ChequePayment
        {
            get
            {
                // Same guard as CashPayment, for cheque rows.
                if (!HasChequePayment) return null;
                return Payments.First(x => x.TypeId == (int)PaymentMode.Cheque);
            }
        }

        public Payment CardPayment
        {
            get
            {
                if (!HasCardPayment) return null;
                return Payments.First(x => x.TypeId == (int)PaymentMode.Card);
            }
        }

        public Payment CreditPayment
        {
            get
            {
                if (!HasCreditPayment) return null;
                return Payments.First(x => x.TypeId == (int)PaymentMode.Credit);
            }
        }

        public Payment BankPayment
        {
            get
            {
                if (!HasBankPayment) return null;
                return Payments.First(x => x.TypeId == (int) PaymentMode.Bank);
            }
        }

        public Payment WebPayment
        {
            get
            {
                if (!HasWebPayment) return null;
                return Payments.First(x => x.TypeId == (int)PaymentMode.Web);
            }
        }

		public decimal CashAmount
		{
			get
			{
				// Adds the Amount of every cash row; the Has check returns 0 without summing when
				// there is none.
				if (!HasCashPayment) return decimal.Zero;
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Cash).Sum(x => x.Amount);
			}
		}

        public decimal AmountTendered
        {
            get
            {
                if (!HasCashPayment) return decimal.Zero;
                // Sums each cash payment's Cash field, where CashAmount sums Amount over the same
                // rows.
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Cash).Sum(x => x.Cash);
            }
        }

        public decimal Balance
        {
            get
            {
                // Difference of the two cash sums: Cash fields totalling 100 against Amounts
                // totalling 85 give 15; no cash payment gives 0 - 0 = 0. It goes negative when
                // Amount exceeds Cash.
                return AmountTendered - CashAmount;
            }
        }

        public decimal ChequeAmount
        {
            get
            {
                if (!HasChequePayment) return decimal.Zero;
                // Cheque, card, credit, bank and web totals follow the CashAmount pattern, each
                // filtered on its own mode.
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Cheque).Sum(x => x.Amount);
            }
        }

        public decimal CardAmount
        {
            get
            {
                if (!HasCardPayment) return decimal.Zero;
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Card).Sum(x => x.Amount);
            }
        }

        public decimal CreditAmount
        {
            get
            {
                if (!HasCreditPayment) return decimal.Zero;
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Credit).Sum(x => x.Amount);
            }
        }

        public decimal BankAmount
        {
            get
            {
                if (!HasBankPayment) return decimal.Zero;
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Bank).Sum(x => x.Amount);
            }
        }

        public decimal WebAmount
        {
            get
            {
                if (!HasWebPayment) return decimal.Zero;
                return Payments.Where(x => x.TypeId == (int)PaymentMode.Web).Sum(x => x.Amount);
            }
        }

        public string CashPaymentDescription
        {
            get
            {
                // The cash text is the bare Description, while the other modes prefix the amount
                // in N2 format. Each description property looks up its payment twice, scanning
                // Payments each time.
                if (CashPayment != null)
                    return CashPayment.Description;
                return String.Empty;
            }
        }

        public string ChequePaymentDescription
        {
            get
            {
                // N2 gives two decimals with group separators, so an amount of 1234.5 shows as
                // "1,234.50 - " plus the description under a culture using comma groups and dot
                // decimals.
                if (ChequePayment != null)
                    return String.Format("{0:N2} - {1}",ChequePayment.Amount, ChequePayment.Description);
                return String.Empty;
            }
        }

        public string CardPaymentDescription
        {
            get
            {
                if (CardPayment != null)
                    return String.Format("{0:N2} - {1}", CardPayment.Amount, CardPayment.Description);
                return String.Empty;
            }
        }

        public string CreditPaymentDescription
        {
            get
            {
                if (CreditPayment != null)
                    return String.Format("{0:N2} - {1}", CreditPayment.Amount, CreditPayment.Description);
                return String.Empty;
            }
        }

        public string BankPaymentDescription
        {
            get
            {
                if (BankPayment != null)
                    return String.Format("{0:N2} - {1}", BankPayment.Amount, BankPayment.Description);
                return String.Empty;
            }
        }

        public string WebPaymentDescription
        {
            get
            {
                if (WebPayment != null)
                    return String.Format("{0:N2} - {1}", WebPayment.Amount, WebPayment.Description);
                return String.Empty;
            }
        }

        public string PaymentDescription
        {
            get
            {
                // One line per payment from its ReceiptDescription, with no trailing newline; an
                // empty string when there are no payments.
                return String.Join("\n", Payments.Select(x => x.ReceiptDescription));
            }
        } 

        public string DebitAccount
        {
            get
            {
                // Takes the first ledger row with a positive debit and returns its account's
                // description; with no such row First throws InvalidOperationException, and a null
                // Account throws NullReferenceException.
                return Ledgers.Where(x => x.Debit > decimal.Zero).First().Account.Description;
            }
        }

        public string CreditAccount
        {
            get
            {
                // Mirror of DebitAccount for the first row with a positive credit, with the same
                // exceptions on empty input.
                return Ledgers.Where(x => x.Credit > decimal.Zero).First().Account.Description;
            }
        }

        public string InstallmentString
        {
            get
            {
                // Any exception while building the schedule, including one raised by a lazy load,
                // is caught and becomes an empty string.
                try
                {
                    if (PaymentPlans != null && PaymentPlans.Any())
                    {
                        if (PaymentPlans.Any(x => x.Installments.Any()))
                        {
                            // Lines from all plans are joined in plan then installment order under
                            // a heading, followed by two newlines; each line shows the due date as
                            // full weekday name, two-digit day, short month and year, then the
                            // amount in N2 format.
                            return "Payment Schedule\n" + String.Join("\n", PaymentPlans.SelectMany(x => x.Installments).Select(x => String.Format("{0:dddd dd MMM, yyy} - {1:N2}", x.DueDate, x.Amount)))  + "\n\n";
                        }
                    }
                    return string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

		public string CustomerName
		{
			get
			{
                // When SalesExtra is null the property access throws NullReferenceException and
                // the catch returns Transactor.FullName instead; a SalesExtra whose CustomerName
                // is null returns null with no fallback.
                try
                {
                    return this.SalesExtra.CustomerName;
                }
                catch
                {
                    return this.Transactor.FullName;
                }
			}
		}

        public List<CartItem> AllItemsWithRefund
        {
            get
            {
                // AllItems builds a new list on every read, so appending refund lines changes only
                // this result; refund lines come after all other lines.
                var items = AllItems;
                items.AddRange(RefundItems);

                return items;
            }
        }

        public List<CartItem> RefundItems
        {
            get
            {
                // Refund and exchange stock rows are both mapped; when none exist a new empty list
                // is returned.
                if (!this.Stocks.Any(x => x.Type == StockTypes.Refund || x.Type == StockTypes.Exchange))
                    return new List<CartItem>();

                // Refund lines use cost 0 and take AvailableQty from StockValue. Unlike AllItems
                // this block has no try/catch, so a null Product or any other failure reaches the
                // caller.
                return this.Stocks.Where(x => x.Type == StockTypes.Refund || x.Type == StockTypes.Exchange).Select(x => new CartItem
                {
                    Code = x.Product.Code,
                    Quantity = x.StockValue,
                    Description = x.Description,
                    Price = x.Price,
                    Cost = Decimal.Zero,
                    Id = x.ProductId,
                    PercentDiscount = x.PercentDiscount,
                    AvailableQty = x.StockValue,
                    EnteredTax = x.StockTax == null ? decimal.Zero : x.StockTax.Tax,
                    ExistingId = x.StockId,
                    Type = CartItemType.Stock
                }).ToList();
            }
        }

        public List<CartItem> AllItems
        {
            get
            {
                // Any exception anywhere, such as a null Product, Service or Room, throws away the
                // lines built so far and returns an empty list.
                try
                {
                    var items = new List<CartItem>();
                    // Only Sales and Stock rows are taken, tested on the raw TypeId; cost is the
                    // OldCost value only for Stock rows that have one, otherwise 0.
                    items.AddRange(this.Stocks.Where(x => x.TypeId == (int)StockTypes.Sales || x.TypeId == (int)StockTypes.Stock).Select(x => new CartItem
                    {
                        Code = x.Product.Code,
                        Quantity = x.StockValue,
                        Description = x.Description,
                        Price = x.Price,
                        Cost = x.Type == StockTypes.Stock && x.OldCost != null ? x.OldCost.Cost : Decimal.Zero,
                        Id = x.ProductId,
                        PercentDiscount = x.PercentDiscount,
                        AvailableQty = x.StockValue,
                        EnteredTax = x.StockTax == null ? decimal.Zero : x.StockTax.Tax,
                        ExistingId = x.StockId,
                        Type = CartItemType.Stock
                    }));

                    // Service lines carry the service's own code and description, and EnteredTax
                    // is set to 0.
                    items.AddRange(this.JournalServices.Select(x => new CartItem
                    {
                        Code = x.Service.Code,
                        Quantity = x.Quantity,
                        Description = x.Service.Description,
                        Cost = x.Cost,
                        Price = x.Price,
                        Id = x.ServiceId,
                        PercentDiscount = x.PercentDiscount,
                        AvailableQty = x.Quantity,
                        EnteredTax = Decimal.Zero,
                        ExistingId = x.Id,
                        Type = CartItemType.Service
                    }));

                    // Combo lines have an empty code and use the price as cost; Id and ExistingId
                    // are both the combo row id.
                    items.AddRange(this.ComboSales.Select(x => new CartItem
                    {
                        Code = "",
                        Quantity = x.Quantity,
                        Description = x.Description,
                        Cost = x.Price,
                        Price = x.Price,
                        Id = x.Id,
                        PercentDiscount = x.PercentDiscount,
                        AvailableQty = x.Quantity,
                        EnteredTax = Decimal.Zero,
                        ExistingId = x.Id,
                        Type = CartItemType.ComboSale
                    }));

                    // Each reserved room becomes one line whose quantity is the reservation's
                    // NoOfNights: two rooms over 3 nights give two lines of quantity 3 each. Tax
                    // comes from the reserved room row.
                    if (Reservation != null)
                    {
                        items.AddRange(Reservation.ReservedRooms.Select(x => new CartItem
                        {
                            Code = x.Room.Code,
                            Quantity = Reservation.NoOfNights,
                            Description = x.Room.Description,
                            Cost = x.Price,
                            Price = x.Price,
                            Id = x.RoomId,
                            PercentDiscount = Decimal.Zero,
                            AvailableQty = Reservation.NoOfNights,
                            EnteredTax = x.Tax,
                            ExistingId = x.Id,
                            Type = CartItemType.Service
                        }));
                    }

                    // Extension lines take the reserved room's price and use the extension as
                    // quantity; ExistingId is the reserved room id, not the extension id.
                    items.AddRange(this.ReservedRoomExtensions.Select(x => new CartItem
                    {
                        Code = x.ReservedRoom.Room.Code,
                        Quantity = x.Extension,
                        Description = "Extended Stay in " + x.ReservedRoom.Room.Description,
                        Cost = x.ReservedRoom.Price,
                        Price = x.ReservedRoom.Price,
                        Id = x.ReservedRoom.RoomId,
                        PercentDiscount = Decimal.Zero,
                        AvailableQty = x.Extension,
                        EnteredTax = Decimal.Zero,
                        ExistingId = x.ReservedRoomId,
                        Type = CartItemType.Service
                    }));

                    // Each room change is one line of quantity 1 priced at this journal's Amount
                    // (the ledger credit total) and described by Remarks; with two changes both
                    // lines carry the full Amount.
                    items.AddRange(this.ReservedRoomChanges.Select(x => new CartItem
                    {
                        Code = x.ReservedRoom.Room.Code,
                        Quantity = 1,
                        Description = this.Remarks,
                        Cost = Decimal.Zero,
                        Price = Amount,
                        Id = x.NewRoomId,
                        PercentDiscount = Decimal.Zero,
                        AvailableQty = 1,
                        EnteredTax = Decimal.Zero,
                        ExistingId = x.Id,
                        Type = CartItemType.Service
                    }));

                    // Expense lines leave Code and Cost unset, put the expense cost in Price, and
                    // use the item id for both Id and ExistingId.
                    items.AddRange(this.Expenses.Select(x => new CartItem
                    {
                        Quantity = x.Quantity,
                        Description = x.AccountItem.Description,
                        Price = x.Cost,
                        Id = x.ItemId,
                        PercentDiscount = Decimal.Zero,
                        AvailableQty = x.Quantity,
                        EnteredTax = Decimal.Zero,
                        ExistingId = x.ItemId,
                        Type = CartItemType.Expense
                    }));

                    return items;
                }
                catch
                {
                    return new List<CartItem>();
                }
            }
        }

        /// <summary>
        /// Builds one line per StockTax from its Stock row; Quantity comes from StockValue while
        /// AvailableQty comes from Stock.Quantity, and any failure returns an empty list.
        /// </summary>
        public List<CartItem> GetTaxedItems()
        {
            try
            {
                return this.StockTaxes.Select(x => new CartItem
                {
                    Quantity = x.Stock.StockValue,
                    Description = x.Stock.Description,
                    Price = x.Stock.Price,
                    Id = x.Stock.ProductId,
                    PercentDiscount = x.Stock.PercentDiscount,
                    AvailableQty = x.Stock.Quantity,
                    EnteredTax = x.Stock.StockTax == null ? decimal.Zero : x.Stock.StockTax.Tax,
                }).ToList();
            }
            catch
            {
                return new List<CartItem>();
            }
        }

        public bool HasWholesale
        {
            get
            {
                // Count greater than 0 means at least one stock row is wholesale; a null or empty
                // set gives false.
                var stocks = Stocks;
                if (stocks == null) return false;
                return stocks.Count(x => x.IsWholeSale) > 0;
            }
        }

		public string SearchText
		{
			get
			{
				// Lower-cased concatenation for text search. Null string columns join as empty
				// text, but a null Transactor, JournalType, Staff or PointOfSale throws
				// NullReferenceException.
				return (ReceiptNo + " " + Remarks + " " + Transactor.FullName + " " + JournalType.Description 
						+ " " + Staff.FullName + " " + PointOfSale.Description + " " + EnteredBy).ToLower();
			}
		}

		public string ItemsLocation
		{
			get
			{
				// A null or empty location both come back as an empty string rather than null.
				if (SalesExtra != null && !String.IsNullOrEmpty(SalesExtra.Location))
					return SalesExtra.Location;

				return String.Empty;
			}
		}

		public string DeliveryAddress
		{
			get
			{
                // Unlike ItemsLocation, a SalesExtra with a null DeliveryAddress returns null
                // rather than an empty string.
                if (SalesExtra != null)
				    return SalesExtra.DeliveryAddress;
                return "";
			}
		}

		#endregion

		/// <summary>
		/// Raised only through SendPropertyChanging and SendPropertyChanged, which every setter and
		/// attach handler calls.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// One shared args object with an empty property name is reused for every PropertyChanging,
		/// so handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		public Journal()
		{
            // Every EntitySet gets its attach and detach pair here; without them adding a child
            // would not set its back-reference. Default EntityRefs count as not loaded, which the
            // HasLoadedOrAssignedValue checks in the setters rely on.
            this._Discount = default(EntityRef<Discount>);
            this._Loans = new EntitySet<Loan>(new Action<Loan>(this.attach_Loans), new Action<Loan>(this.detach_Loans));
            this._PaymentDate = default(EntityRef<PaymentDate>);
            this._Payrolls = new EntitySet<Payroll>(new Action<Payroll>(this.attach_Payrolls), new Action<Payroll>(this.detach_Payrolls));
            this._Refunds = new EntitySet<Refund>(new Action<Refund>(this.attach_Refunds), new Action<Refund>(this.detach_Refunds));
            this._SalesDelivery = default(EntityRef<SalesDelivery>);
            this._CreditAuthorizer = default(EntityRef<CreditAuthorizer>);
            this._WatchlistAuthorizer = default(EntityRef<WatchlistAuthorizer>);
            this._PaymentPlans = new EntitySet<PaymentPlan>(new Action<PaymentPlan>(this.attach_PaymentPlans), new Action<PaymentPlan>(this.detach_PaymentPlans));
            this._Beacon = default(EntityRef<Beacon>);
            this._CustomerExpenses = new EntitySet<CustomerExpense>(new Action<CustomerExpense>(this.attach_CustomerExpenses), new Action<CustomerExpense>(this.detach_CustomerExpenses));
            this._CustomerExpenses1 = new EntitySet<CustomerExpense>(new Action<CustomerExpense>(this.attach_CustomerExpenses1), new Action<CustomerExpense>(this.detach_CustomerExpenses1));
            this._Reservation = default(EntityRef<Reservation>);
            this._ReservedRoomJournal = default(EntityRef<ReservedRoomJournal>);
            this._Evacuations = new EntitySet<Evacuation>(new Action<Evacuation>(this.attach_Evacuations), new Action<Evacuation>(this.detach_Evacuations));
            this._CashAudit = default(EntityRef<CashAudit>);
            this._SalesExtra = default(EntityRef<SalesExtra>);
            this._Coupons = new EntitySet<Coupon>(new Action<Coupon>(this.attach_Coupons), new Action<Coupon>(this.detach_Coupons));
            this._OutletTransfers = new EntitySet<OutletTransfer>(new Action<OutletTransfer>(this.attach_OutletTransfers), new Action<OutletTransfer>(this.detach_OutletTransfers));
            this._JournalAssists = new EntitySet<JournalAssist>(new Action<JournalAssist>(this.attach_JournalAssists), new Action<JournalAssist>(this.detach_JournalAssists));
            this._ExternalLoans = new EntitySet<ExternalLoan>(new Action<ExternalLoan>(this.attach_ExternalLoans), new Action<ExternalLoan>(this.detach_ExternalLoans));
            this._ExternalLoanPayments = new EntitySet<ExternalLoanPayment>(new Action<ExternalLoanPayment>(this.attach_ExternalLoanPayments), new Action<ExternalLoanPayment>(this.detach_ExternalLoanPayments));
            this._ExternalLoanPayments1 = new EntitySet<ExternalLoanPayment>(new Action<ExternalLoanPayment>(this.attach_ExternalLoanPayments1), new Action<ExternalLoanPayment>(this.detach_ExternalLoanPayments1));
            this._ExternalLoanPayments2 = new EntitySet<ExternalLoanPayment>(new Action<ExternalLoanPayment>(this.attach_ExternalLoanPayments2), new Action<ExternalLoanPayment>(this.detach_ExternalLoanPayments2));
            this._ExternalLoanPayments3 = new EntitySet<ExternalLoanPayment>(new Action<ExternalLoanPayment>(this.attach_ExternalLoanPayments3), new Action<ExternalLoanPayment>(this.detach_ExternalLoanPayments3));
            this._ComboSales = new EntitySet<ComboSale>(new Action<ComboSale>(this.attach_ComboSales), new Action<ComboSale>(this.detach_ComboSales));
            this._JournalServices = new EntitySet<JournalService>(new Action<JournalService>(this.attach_JournalServices), new Action<JournalService>(this.detach_JournalServices));
            this._ReservedRoomExtensions = new EntitySet<ReservedRoomExtension>(new Action<ReservedRoomExtension>(this.attach_ReservedRoomExtensions), new Action<ReservedRoomExtension>(this.detach_ReservedRoomExtensions));
            this._ReservedRoomChanges = new EntitySet<ReservedRoomChange>(new Action<ReservedRoomChange>(this.attach_ReservedRoomChanges), new Action<ReservedRoomChange>(this.detach_ReservedRoomChanges));
            this._TableTransaction = default(EntityRef<TableTransaction>);
            this._Expenses = new EntitySet<Expense>(new Action<Expense>(this.attach_Expenses), new Action<Expense>(this.detach_Expenses));
            this._Amortization = default(EntityRef<Amortization>);
            this._StockTaxes = new EntitySet<StockTax>(new Action<StockTax>(this.attach_StockTaxes), new Action<StockTax>(this.detach_StockTaxes));
            this._Asset = default(EntityRef<Asset>);
            this._SalesBoxes = new EntitySet<SalesBox>(new Action<SalesBox>(this.attach_SalesBoxes), new Action<SalesBox>(this.detach_SalesBoxes));
            this._Stocks = new EntitySet<Stock>(new Action<Stock>(this.attach_Stocks), new Action<Stock>(this.detach_Stocks));
            this._Ledgers = new EntitySet<Ledger>(new Action<Ledger>(this.attach_Ledgers), new Action<Ledger>(this.detach_Ledgers));
            this._LoyalSale = default(EntityRef<LoyalSale>);
            this._Payments = new EntitySet<Payment>(new Action<Payment>(this.attach_Payments), new Action<Payment>(this.detach_Payments));
            this._BankDeposits = new EntitySet<BankDeposit>(new Action<BankDeposit>(this.attach_BankDeposits), new Action<BankDeposit>(this.detach_BankDeposits));
            this._PointOfSale = default(EntityRef<PointOfSale>);
            this._Staff = default(EntityRef<Staff>);
            this._JournalType = default(EntityRef<JournalType>);
            this._Transactor = default(EntityRef<Transactor>);
		}

		/// <summary>
		/// Virtual so a subclass can change how notifications go out; the null check skips raising
		/// when nobody has subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// A new args object per call carries the property name, unlike the shared
				// PropertyChanging args.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	    
		#region Attachment handlers
		/// <summary>
		/// Called by the Loans set when an item is added: raises PropertyChanging on this journal,
		/// then points the loan at it.
		/// </summary>
		private void attach_Loans(Loan entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		/// <summary>
		/// Called when an item leaves the Loans set; clears the loan's Journal after raising
		/// PropertyChanging.
		/// </summary>
		private void detach_Loans(Loan entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		/// <summary>
		/// Payroll, Refund and the later handlers repeat the same two steps for their own sets.
		/// </summary>
		private void attach_Payrolls(Payroll entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Payrolls(Payroll entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		private void attach_Refunds(Refund entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Refunds(Refund entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_PaymentPlans(PaymentPlan entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_PaymentPlans(PaymentPlan entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}

		private void attach_CustomerExpenses(CustomerExpense entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_CustomerExpenses(CustomerExpense entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		/// <summary>
		/// CustomerExpenses1 items are linked through Journal1, matching the CreditJournalId
		/// association.
		/// </summary>
		private void attach_CustomerExpenses1(CustomerExpense entity)
		{
			this.SendPropertyChanging();
			entity.Journal1 = this;
		}
		
		private void detach_CustomerExpenses1(CustomerExpense entity)
		{
			this.SendPropertyChanging();
			entity.Journal1 = null;
		}

		private void attach_Evacuations(Evacuation entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Evacuations(Evacuation entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}

		private void attach_Coupons(Coupon entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Coupons(Coupon entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}

		private void attach_OutletTransfers(OutletTransfer entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_OutletTransfers(OutletTransfer entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}

		private void attach_JournalAssists(JournalAssist entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_JournalAssists(JournalAssist entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}

		private void attach_ExternalLoans(ExternalLoan entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_ExternalLoans(ExternalLoan entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		private void attach_ExternalLoanPayments(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_ExternalLoanPayments(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		/// <summary>
		/// The ExternalLoanPayments1, 2 and 3 handlers set Journal1, Journal2 and Journal3
		/// respectively, while the unnumbered set uses Journal.
		/// </summary>
		private void attach_ExternalLoanPayments1(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal1 = this;
		}
		
		private void detach_ExternalLoanPayments1(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal1 = null;
		}
		
		private void attach_ExternalLoanPayments2(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal2 = this;
		}
		
		private void detach_ExternalLoanPayments2(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal2 = null;
		}
		
		private void attach_ExternalLoanPayments3(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal3 = this;
		}
		
		private void detach_ExternalLoanPayments3(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			entity.Journal3 = null;
		}

		private void attach_ComboSales(ComboSale entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_ComboSales(ComboSale entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_JournalServices(JournalService entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_JournalServices(JournalService entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_ReservedRoomExtensions(ReservedRoomExtension entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_ReservedRoomExtensions(ReservedRoomExtension entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_ReservedRoomChanges(ReservedRoomChange entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_ReservedRoomChanges(ReservedRoomChange entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_Expenses(Expense entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Expenses(Expense entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		private void attach_StockTaxes(StockTax entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_StockTaxes(StockTax entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_SalesBoxes(SalesBox entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_SalesBoxes(SalesBox entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		/// <summary>
		/// Runs when a stock row is added to Stocks, so Stock.Journal refers to this journal for
		/// rows built into cart lines.
		/// </summary>
		private void attach_Stocks(Stock entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Stocks(Stock entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		private void attach_Ledgers(Ledger entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Ledgers(Ledger entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}		

		/// <summary>
		/// Payments added to the set point back here; the payment-mode properties read them through
		/// Payments.
		/// </summary>
		private void attach_Payments(Payment entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_Payments(Payment entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		
		private void attach_BankDeposits(BankDeposit entity)
		{
			this.SendPropertyChanging();
			entity.Journal = this;
		}
		
		private void detach_BankDeposits(BankDeposit entity)
		{
			this.SendPropertyChanging();
			entity.Journal = null;
		}
		#endregion
	}
}
