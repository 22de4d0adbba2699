/*
 * Defines LINQ to SQL entity classes for four tables: wage items, expenses, account items and
 * staff shifts. Each mapped property keeps its value in a private field and raises
 * PropertyChanging before and PropertyChanged after a real change, so a DataContext can track
 * edits. Related rows sit in EntityRef or EntitySet fields, and the association setters update
 * both sides and copy the parent's key into the child's foreign-key field. After a reference has
 * been loaded or assigned, setting the raw foreign-key id throws, so callers should change the
 * reference and not the id. Unmapped computed properties such as Amount, CanBeIgnored, Type, Shift
 * and Description are worked out from the mapped columns.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Entities
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;


    /// <summary>
    /// Maps one row of dbo.WageItems, a credit or debit line belonging to a Wage. It can also be
    /// linked one-to-one to one of five detail entities.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.WageItems")]
    public class WageItem : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// BankId and AccountNo have no Column attribute, so LINQ to SQL neither loads nor saves
        /// them, and setting them raises no change events.
        /// </summary>
        public int BankId { get; set; }
        public string AccountNo { get; set; }

        /// <summary>
        /// One shared args instance is reused for every PropertyChanging notification, so no new
        /// object is allocated per change and no specific property name is passed.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ItemId;

        private decimal _Credit;

        private decimal _Debit;

        private string _Remarks;

        private int _WageId;

        private System.DateTime _ValueDate;

        private string _EnteredBy;

        private System.DateTime _EnteredOn;

        /// <summary>
        /// Each EntityRef holds a related entity that has been loaded or assigned; until then its
        /// HasLoadedOrAssignedValue is false, which the setters below test.
        /// </summary>
        private System.Data.Linq.EntityRef<LoanPayment> _LoanPayment;

        private System.Data.Linq.EntityRef<WageAdjustment> _WageAdjustment;

        private System.Data.Linq.EntityRef<WagePremium> _WagePremium;

        private System.Data.Linq.EntityRef<WageFreeDay> _WageFreeDay;

        private System.Data.Linq.EntityRef<WageExemption> _WageExemption;

        private System.Data.Linq.EntityRef<Wage> _Wage;

        /// <summary>
        /// True only when all five one-to-one detail links are null. Each check reads
        /// EntityRef.Entity, which can query the database when the item was loaded by a DataContext
        /// with deferred loading.
        /// </summary>
        public bool CanBeIgnored
        {
            get
            {
                return WageAdjustment == null
                    && WagePremium == null
                    && WageExemption == null
                    && WageFreeDay == null
                    && LoanPayment == null;
            }
        }

        /// <summary>
        /// Not mapped and not change-notified; the getter adds the two columns and boxes the
        /// decimal result, e.g. Credit 150 and Debit 0 give 150, and Credit 0 and Debit 40 give 40.
        /// </summary>
        public object Amount { get { return Credit + Debit; } }


        /// <summary>
        /// Starts each reference with nothing loaded or assigned, so the first set of any
        /// association property always goes through its setter body.
        /// </summary>
        public WageItem()
        {
            this._LoanPayment = default(EntityRef<LoanPayment>);
            this._WageAdjustment = default(EntityRef<WageAdjustment>);
            this._WagePremium = default(EntityRef<WagePremium>);
            this._WageFreeDay = default(EntityRef<WageFreeDay>);
            this._WageExemption = default(EntityRef<WageExemption>);
            this._Wage = default(EntityRef<Wage>);
        }

        /// <summary>
        /// Database-generated identity key. AutoSync.OnInsert reads the new value back into _ItemId
        /// after the insert is submitted. The five one-to-one associations match on this value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ItemId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int ItemId
        {
            get
            {
                return this._ItemId;
            }
            set
            {
                // Assigning the value the field already holds is skipped, so no events fire and
                // the tracker records no change.
                if ((this._ItemId != value))
                {
                    // Raised before the field is written so a listener can capture the row's state
                    // before the change.
                    this.SendPropertyChanging();
                    this._ItemId = value;
                    this.SendPropertyChanged("ItemId");
                }
            }
        }

        /// <summary>
        /// Stored as SQL Money; Amount adds this to Debit.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Credit", DbType = "Money NOT NULL")]
        public decimal Credit
        {
            get
            {
                return this._Credit;
            }
            set
            {
                if ((this._Credit != value))
                {
                    this.SendPropertyChanging();
                    this._Credit = value;
                    this.SendPropertyChanged("Credit");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Debit", DbType = "Money NOT NULL")]
        public decimal Debit
        {
            get
            {
                return this._Debit;
            }
            set
            {
                if ((this._Debit != value))
                {
                    this.SendPropertyChanging();
                    this._Debit = value;
                    this.SendPropertyChanged("Debit");
                }
            }
        }

        /// <summary>
        /// The setter accepts any string, including null. The NOT NULL and 500-character column
        /// limits are applied by the database only when the row is saved.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Remarks", DbType = "VarChar(500) NOT NULL", CanBeNull = false)]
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
        /// Foreign key to the parent Wage; it is kept in step with the Wage property below.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_WageId", DbType = "Int NOT NULL")]
        public int WageId
        {
            get
            {
                return this._WageId;
            }
            set
            {
                if ((this._WageId != value))
                {
                    // Once the Wage reference holds a value, a different raw id would contradict
                    // it, so this throws. Change the Wage property instead, since it rewrites
                    // _WageId itself.
                    if (this._Wage.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._WageId = value;
                    this.SendPropertyChanged("WageId");
                }
            }
        }

        /// <summary>
        /// Plain mapped date column with change notification.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ValueDate", DbType = "DateTime NOT NULL")]
        public System.DateTime ValueDate
        {
            get
            {
                return this._ValueDate;
            }
            set
            {
                if ((this._ValueDate != value))
                {
                    this.SendPropertyChanging();
                    this._ValueDate = value;
                    this.SendPropertyChanged("ValueDate");
                }
            }
        }

        /// <summary>
        /// NOT NULL VarChar(50); like Remarks, the length and null checks are left to the database.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_EnteredBy", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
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
        /// Plain mapped timestamp column with change notification.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_EnteredOn", DbType = "DateTime NOT NULL")]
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
        /// One-to-one link where the LoanPayment row holds the key: its ItemId equals this item's
        /// ItemId. IsForeignKey is false, so this side stores no key.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "WageItem_LoanPayment", Storage = "_LoanPayment", ThisKey = "ItemId", OtherKey = "ItemId", IsUnique = true, IsForeignKey = false)]
        public LoanPayment LoanPayment
        {
            get
            {
                return this._LoanPayment.Entity;
            }
            set
            {
                LoanPayment previousValue = this._LoanPayment.Entity;
                // Runs on a different entity, or on the first assignment even of null, because
                // setting Entity marks the reference as assigned.
                if (((previousValue != value)
                            || (this._LoanPayment.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._LoanPayment.Entity = null;
                        previousValue.WageItem = null;
                    }
                    this._LoanPayment.Entity = value;
                    if ((value != null))
                    {
                        // Points the new LoanPayment back at this item so navigation agrees in
                        // both directions.
                        value.WageItem = this;
                    }
                    this.SendPropertyChanged("LoanPayment");
                }
            }
        }

        /// <summary>
        /// Same one-to-one pattern as LoanPayment, matched on the WageAdjustment's ItemId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "WageItem_WageAdjustment", Storage = "_WageAdjustment", ThisKey = "ItemId", OtherKey = "ItemId", IsUnique = true, IsForeignKey = false)]
        public WageAdjustment WageAdjustment
        {
            get
            {
                return this._WageAdjustment.Entity;
            }
            set
            {
                WageAdjustment previousValue = this._WageAdjustment.Entity;
                if (((previousValue != value)
                            || (this._WageAdjustment.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._WageAdjustment.Entity = null;
                        previousValue.WageItem = null;
                    }
                    this._WageAdjustment.Entity = value;
                    if ((value != null))
                    {
                        value.WageItem = this;
                    }
                    this.SendPropertyChanged("WageAdjustment");
                }
            }
        }

        /// <summary>
        /// Same one-to-one pattern, matched on the WagePremium's ItemId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "WageItem_WagePremium", Storage = "_WagePremium", ThisKey = "ItemId", OtherKey = "ItemId", IsUnique = true, IsForeignKey = false)]
        public WagePremium WagePremium
        {
            get
            {
                return this._WagePremium.Entity;
            }
            set
            {
                WagePremium previousValue = this._WagePremium.Entity;
                if (((previousValue != value)
                            || (this._WagePremium.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._WagePremium.Entity = null;
                        previousValue.WageItem = null;
                    }
                    this._WagePremium.Entity = value;
                    if ((value != null))
                    {
                        value.WageItem = this;
                    }
                    this.SendPropertyChanged("WagePremium");
                }
            }
        }

        /// <summary>
        /// Unlike the three links above, the other side's key column is WageItemId, which is
        /// compared with this item's ItemId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "WageItem_WageFreeDay", Storage = "_WageFreeDay", ThisKey = "ItemId", OtherKey = "WageItemId", IsUnique = true, IsForeignKey = false)]
        public WageFreeDay WageFreeDay
        {
            get
            {
                return this._WageFreeDay.Entity;
            }
            set
            {
                WageFreeDay previousValue = this._WageFreeDay.Entity;
                if (((previousValue != value)
                            || (this._WageFreeDay.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._WageFreeDay.Entity = null;
                        previousValue.WageItem = null;
                    }
                    this._WageFreeDay.Entity = value;
                    if ((value != null))
                    {
                        value.WageItem = this;
                    }
                    this.SendPropertyChanged("WageFreeDay");
                }
            }
        }

        /// <summary>
        /// Also keyed on the other side's WageItemId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "WageItem_WageExemption", Storage = "_WageExemption", ThisKey = "ItemId", OtherKey = "WageItemId", IsUnique = true, IsForeignKey = false)]
        public WageExemption WageExemption
        {
            get
            {
                return this._WageExemption.Entity;
            }
            set
            {
                WageExemption previousValue = this._WageExemption.Entity;
                if (((previousValue != value)
                            || (this._WageExemption.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._WageExemption.Entity = null;
                        previousValue.WageItem = null;
                    }
                    this._WageExemption.Entity = value;
                    if ((value != null))
                    {
                        value.WageItem = this;
                    }
                    this.SendPropertyChanged("WageExemption");
                }
            }
        }

        /// <summary>
        /// Parent link: this row holds the key (WageId) that points at Wage.WageId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Wage_WageItem", Storage = "_Wage", ThisKey = "WageId", OtherKey = "WageId", IsForeignKey = true)]
        public Wage Wage
        {
            get
            {
                return this._Wage.Entity;
            }
            set
            {
                Wage previousValue = this._Wage.Entity;
                if (((previousValue != value)
                            || (this._Wage.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Wage.Entity = null;
                        // Removes this item from the old parent's WageItems so the old Wage no
                        // longer lists it.
                        previousValue.WageItems.Remove(this);
                    }
                    this._Wage.Entity = value;
                    if ((value != null))
                    {
                        // Adds this item to the new parent's collection and then copies the key
                        // into the field directly. Going through the WageId setter would throw
                        // here because the reference now has a value. For example, assigning a
                        // Wage whose WageId is 7 leaves _WageId at 7, and only a "Wage" change is
                        // announced.
                        value.WageItems.Add(this);
                        this._WageId = value.WageId;
                    }
                    else
                    {
                        // Detaching the parent resets the key to 0.
                        this._WageId = default(int);
                    }
                    this.SendPropertyChanged("Wage");
                }
            }
        }

        /// <summary>
        /// Raised with the shared args, without a property name, before any mapped value changes.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raised after a change and names the property that changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when there are no subscribers. It is virtual, so a subclass can add its own
        /// behaviour.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Allocates new args on each call because each call carries its own property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Maps one row of dbo.Expenses: a quantity of an AccountItem at a unit cost, belonging to a
    /// Journal.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Expenses")]
    public class Expense : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// Unmapped and not change-notified; it is kept in memory only.
        /// </summary>
        public string Description { get; set; }

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ExpenseId;

        private int _JournalId;

        private int _ItemId;

        private decimal _Cost;

        private int _Quantity;

        private EntityRef<AccountItem> _AccountItem;

        private EntityRef<Journal> _Journal;

        /// <summary>
        /// Worked out on every read and not stored. The int Quantity is promoted to decimal, so 3 ×
        /// 12.50 gives 37.50. Changing Quantity or Cost raises no event for Amount.
        /// </summary>
        public decimal Amount { get { return this.Quantity * this.Cost; } }

        /// <summary>
        /// Both references start with nothing loaded or assigned.
        /// </summary>
        public Expense()
        {
            this._AccountItem = default(EntityRef<AccountItem>);
            this._Journal = default(EntityRef<Journal>);
        }

        /// <summary>
        /// Identity primary key, read back after insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ExpenseId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int ExpenseId
        {
            get
            {
                return this._ExpenseId;
            }
            set
            {
                if ((this._ExpenseId != value))
                {
                    this.SendPropertyChanging();
                    this._ExpenseId = value;
                    this.SendPropertyChanged("ExpenseId");
                }
            }
        }

        /// <summary>
        /// Foreign key to Journal; it is overwritten by the Journal setter.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_JournalId", DbType = "Int NOT NULL")]
        public int JournalId
        {
            get
            {
                return this._JournalId;
            }
            set
            {
                if ((this._JournalId != value))
                {
                    // Refuses a raw id change once the Journal reference is loaded or assigned;
                    // set Journal instead.
                    if (this._Journal.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._JournalId = value;
                    this.SendPropertyChanged("JournalId");
                }
            }
        }

        /// <summary>
        /// Here ItemId is a foreign key to AccountItem, not this row's own key as in WageItem.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ItemId", DbType = "Int NOT NULL")]
        public int ItemId
        {
            get
            {
                return this._ItemId;
            }
            set
            {
                if ((this._ItemId != value))
                {
                    // Same guard as JournalId; assign AccountItem instead once it holds a value.
                    if (this._AccountItem.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ItemId = value;
                    this.SendPropertyChanged("ItemId");
                }
            }
        }

        /// <summary>
        /// Unit cost stored as Money; it is multiplied by Quantity in Amount.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Cost", DbType = "Money NOT NULL")]
        public decimal Cost
        {
            get
            {
                return this._Cost;
            }
            set
            {
                if ((this._Cost != value))
                {
                    this.SendPropertyChanging();
                    this._Cost = value;
                    this.SendPropertyChanged("Cost");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check, so zero or negative quantities pass through into Amount.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity", DbType = "Int NOT NULL")]
        public int Quantity
        {
            get
            {
                return this._Quantity;
            }
            set
            {
                if ((this._Quantity != value))
                {
                    this.SendPropertyChanging();
                    this._Quantity = value;
                    this.SendPropertyChanged("Quantity");
                }
            }
        }

        /// <summary>
        /// Parent link to AccountItem, matched on ItemId in both tables.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "AccountItem_Expense", Storage = "_AccountItem", ThisKey = "ItemId", OtherKey = "ItemId", IsForeignKey = true)]
        public AccountItem AccountItem
        {
            get
            {
                return this._AccountItem.Entity;
            }
            set
            {
                AccountItem previousValue = this._AccountItem.Entity;
                if (((previousValue != value)
                            || (this._AccountItem.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._AccountItem.Entity = null;
                        // Removing from the old AccountItem's Expenses set starts that set's
                        // detach callback.
                        previousValue.Expenses.Remove(this);
                    }
                    this._AccountItem.Entity = value;
                    if ((value != null))
                    {
                        // Joins the new parent's Expenses set and copies its ItemId straight into
                        // the field, e.g. an AccountItem with ItemId 12 sets _ItemId to 12.
                        value.Expenses.Add(this);
                        this._ItemId = value.ItemId;
                    }
                    else
                    {
                        // With no AccountItem, the key falls back to 0.
                        this._ItemId = default(int);
                    }
                    this.SendPropertyChanged("AccountItem");
                }
            }
        }

        /// <summary>
        /// Parent link to Journal through JournalId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Journal_Expense", Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get
            {
                return this._Journal.Entity;
            }
            set
            {
                Journal previousValue = this._Journal.Entity;
                if (((previousValue != value)
                            || (this._Journal.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Journal.Entity = null;
                        // Takes this expense out of the old Journal's Expenses collection.
                        previousValue.Expenses.Remove(this);
                    }
                    this._Journal.Entity = value;
                    if ((value != null))
                    {
                        // Adds this expense to the new Journal's collection and copies its
                        // JournalId, bypassing the JournalId setter's guard.
                        value.Expenses.Add(this);
                        this._JournalId = value.JournalId;
                    }
                    else
                    {
                        // With no Journal, the key falls back to 0.
                        this._JournalId = default(int);
                    }
                    this.SendPropertyChanged("Journal");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Passes the shared args when anyone is subscribed; otherwise it does nothing.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Builds args naming the changed property for each call.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Maps one row of dbo.AccountItems, the parent of any number of Expense rows.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.AccountItems")]
    public class AccountItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Casts the stored int to AccountItemTypes and returns the text from the GetName
        /// extension. The cast succeeds even for a TypeId with no matching member.
        /// </summary>
        public string Type { get { return ((AccountItemTypes)TypeId).GetName(); } }

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ItemId;

        private string _Description;

        private int _TypeId;

        private string _UniversalId;

        private EntitySet<Expense> _Expenses;

        /// <summary>
        /// Returns Description, which is null on a new instance until it is assigned.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }

        public AccountItem()
        {
            // The EntitySet calls attach_Expenses when an Expense is added and detach_Expenses
            // when one is removed, keeping each Expense's AccountItem and ItemId in step.
            this._Expenses = new EntitySet<Expense>(new Action<Expense>(this.attach_Expenses), new Action<Expense>(this.detach_Expenses));
        }

        /// <summary>
        /// Identity primary key. Expense.ItemId refers to it, so new expenses get a real key only
        /// after this row is inserted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ItemId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int ItemId
        {
            get
            {
                return this._ItemId;
            }
            set
            {
                if ((this._ItemId != value))
                {
                    this.SendPropertyChanging();
                    this._ItemId = value;
                    this.SendPropertyChanged("ItemId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Description", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if ((this._Description != value))
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Plain int read by Type through an enum cast; no range check is done here.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TypeId", DbType = "Int NOT NULL")]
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
                    this.SendPropertyChanging();
                    this._TypeId = value;
                    this.SendPropertyChanged("TypeId");
                }
            }
        }

        /// <summary>
        /// NOT NULL VarChar(20); the limits are applied by the database on save.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UniversalId", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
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
        /// One-to-many link; OtherKey names the Expense column that holds this item's ItemId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "AccountItem_Expense", Storage = "_Expenses", ThisKey = "ItemId", OtherKey = "ItemId")]
        public EntitySet<Expense> Expenses
        {
            get
            {
                return this._Expenses;
            }
            set
            {
                // Assign replaces the contents of the existing set and keeps the same instance, so
                // the attach and detach callbacks stay wired.
                this._Expenses.Assign(value);
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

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
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called on add. Setting entity.AccountItem runs the Expense setter, which also copies
        /// this ItemId into the expense.
        /// </summary>
        private void attach_Expenses(Expense entity)
        {
            this.SendPropertyChanging();
            entity.AccountItem = this;
        }

        /// <summary>
        /// Called on remove. Nulling entity.AccountItem makes the Expense setter reset its ItemId
        /// to 0.
        /// </summary>
        private void detach_Expenses(Expense entity)
        {
            this.SendPropertyChanging();
            entity.AccountItem = null;
        }
    }

    /// <summary>
    /// Maps one row of dbo.StaffShifts, recording a shift for a PayrollStaff member on a date.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.StaffShifts")]
    public class StaffShift : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// Shared args for PropertyChanging, as in the other entities.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _Id;

        private System.DateTime _Date;

        private int _StaffId;

        private int _ShiftId;

        private EntityRef<PayrollStaff> _PayrollStaff;

        /// <summary>
        /// Typed view of ShiftId. The setter writes through ShiftId, so events name "ShiftId" and
        /// never "Shift", and any int casts to Shifts.
        /// </summary>
        public Shifts Shift { get { return (Shifts)ShiftId; } set { this.ShiftId = (int)value; } }

        /// <summary>
        /// Unmapped; it is re-read from Shift each time and raises no change event.
        /// </summary>
        public string Description { get { return this.Shift.GetName(); } }

        /// <summary>
        /// The PayrollStaff reference starts with nothing loaded or assigned.
        /// </summary>
        public StaffShift()
        {
            this._PayrollStaff = default(EntityRef<PayrollStaff>);
        }

        /// <summary>
        /// Identity primary key, read back after insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Stores the full DateTime; nothing here strips the time part.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Date", DbType = "DateTime NOT NULL")]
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
        /// Foreign key to PayrollStaff, kept in step with the PayrollStaff property.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_StaffId", DbType = "Int NOT NULL")]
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
                    // Once PayrollStaff holds a value, changing the raw id throws; assign
                    // PayrollStaff instead.
                    if (this._PayrollStaff.HasLoadedOrAssignedValue)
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
        /// Accepts any int; there is no check against the Shifts values.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ShiftId", DbType = "Int NOT NULL")]
        public int ShiftId
        {
            get
            {
                return this._ShiftId;
            }
            set
            {
                if ((this._ShiftId != value))
                {
                    this.SendPropertyChanging();
                    this._ShiftId = value;
                    this.SendPropertyChanged("ShiftId");
                }
            }
        }

        /// <summary>
        /// Parent link: this row's StaffId points at PayrollStaff.StaffId.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "PayrollStaff_StaffShift", Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff
        {
            get
            {
                return this._PayrollStaff.Entity;
            }
            set
            {
                PayrollStaff previousValue = this._PayrollStaff.Entity;
                if (((previousValue != value)
                            || (this._PayrollStaff.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._PayrollStaff.Entity = null;
                        // Drops this shift from the old staff member's StaffShifts collection.
                        previousValue.StaffShifts.Remove(this);
                    }
                    this._PayrollStaff.Entity = value;
                    if ((value != null))
                    {
                        // Adds this shift to the new staff member's collection and copies its
                        // StaffId directly, since the StaffId setter would now throw.
                        value.StaffShifts.Add(this);
                        this._StaffId = value.StaffId;
                    }
                    else
                    {
                        // With no staff member, StaffId falls back to 0.
                        this._StaffId = default(int);
                    }
                    this.SendPropertyChanged("PayrollStaff");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing without subscribers; otherwise it passes the shared args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates args naming the changed property for each notification.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
