/*
 * Maps one row of the StaffAnalysisItems table: per-staff, per-date counts and money values for
 * eleven activity kinds, plus a UniqueKey and a foreign-key link to Staff. Every mapped setter
 * follows the same sequence: compare with the stored value, call SendPropertyChanging, write the
 * field, then call SendPropertyChanged with the property name. That sequence lets a LINQ to SQL
 * DataContext and any bound UI see edits. StaffId and the Staff association share _StaffId, and
 * the Staff setter keeps the item's own foreign key and the other side's StaffAnalysisItems
 * collection in step. FullName, TotalCount and TotalValue are unmapped and worked out from the
 * other properties on each read.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Implements both notification interfaces so LINQ to SQL can be told before a value changes,
    /// instead of comparing snapshots of every loaded row.
    /// </summary>
    [Table(Name="dbo.StaffAnalysisItems")]
    public class StaffAnalysisItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared, static instance with an empty property name serves every PropertyChanging
        /// event, so handlers learn only that this object is about to change, not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        private int _Id;
        private int _StaffId;
        private DateTime _Date;
        private int _SalesCount;
        private decimal _SalesValue;
        private int _DispenseCount;
        private decimal _DispenseValue;
        private int _PresaleCount;
        private decimal _PresaleValue;
        private int _PostingCount;
        private decimal _PostingValue;
        private string _UniqueKey;
        private int _CheckCount;
        private decimal _CheckValue;
        private int _PickCount;
        private decimal _PickValue;
        private int _MealCount;
        private decimal _MealValue;
        private int _MealServedCount;
        private decimal _MealServedValue;
        private int _MealPackedCount;
        private decimal _MealPackedValue;
        private int _CleanCount;
        private decimal _CleanValue;
        private int _AdjustCount;
        private decimal _AdjustValue;
        /// <summary>
        /// Holds the Staff reference lazily; HasLoadedOrAssignedValue stays false until the
        /// reference is loaded or assigned.
        /// </summary>
        private EntityRef<Staff> _Staff;

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        public StaffAnalysisItem()
        {
            // Starts the reference unloaded and unassigned, which leaves StaffId free to set until
            // Staff is assigned or loaded.
            this._Staff = default(EntityRef<Staff>);
        }

        /// <summary>
        /// Raised after a field has been written and only when a handler is attached; a new args
        /// object carries the property name each time.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Must run before the field is written, because a change tracker listening here records
        /// the object's state at that moment.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// The database generates this identity value; AutoSync.OnInsert makes LINQ to SQL read it
        /// back into the object after the row is inserted.
        /// </summary>
        [Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Assigning an equal value is a no-op: no events fire and nothing is marked as
                // changed.
                if (this._Id != value)
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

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
                    // Once the Staff reference has been loaded or assigned, the raw key can no
                    // longer be set on its own, which keeps _StaffId and the referenced Staff from
                    // disagreeing. Change it by assigning Staff instead. Setting the same value
                    // still passes, because the equality check comes first.
                    if (this._Staff.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._StaffId = value;
                    this.SendPropertyChanged("StaffId");
                }
            }
        }

        [Column(Storage="_Date", DbType="DateTime NOT NULL")]
        public DateTime Date
        {
            get
            {
                return this._Date;
            }
            set
            {
                if (this._Date != value)
                {
                    this.SendPropertyChanging();
                    this._Date = value;
                    this.SendPropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// Each activity has an Int count and a Money value column. All are NOT NULL, so they
        /// default to 0 on a new object, and TotalCount and TotalValue add up every pair.
        /// </summary>
        [Column(Storage="_SalesCount", DbType="Int NOT NULL")]
        public int SalesCount
        {
            get
            {
                return this._SalesCount;
            }
            set
            {
                if (this._SalesCount != value)
                {
                    this.SendPropertyChanging();
                    this._SalesCount = value;
                    this.SendPropertyChanged("SalesCount");
                }
            }
        }

        [Column(Storage="_SalesValue", DbType="Money NOT NULL")]
        public decimal SalesValue
        {
            get
            {
                return this._SalesValue;
            }
            set
            {
                if (this._SalesValue != value)
                {
                    this.SendPropertyChanging();
                    this._SalesValue = value;
                    this.SendPropertyChanged("SalesValue");
                }
            }
        }

        [Column(Storage="_DispenseCount", DbType="Int NOT NULL")]
        public int DispenseCount
        {
            get
            {
                return this._DispenseCount;
            }
            set
            {
                if (this._DispenseCount != value)
                {
                    this.SendPropertyChanging();
                    this._DispenseCount = value;
                    this.SendPropertyChanged("DispenseCount");
                }
            }
        }

        [Column(Storage="_DispenseValue", DbType="Money NOT NULL")]
        public decimal DispenseValue
        {
            get
            {
                return this._DispenseValue;
            }
            set
            {
                if (this._DispenseValue != value)
                {
                    this.SendPropertyChanging();
                    this._DispenseValue = value;
                    this.SendPropertyChanged("DispenseValue");
                }
            }
        }

        [Column(Storage="_PresaleCount", DbType="Int NOT NULL")]
        public int PresaleCount
        {
            get
            {
                return this._PresaleCount;
            }
            set
            {
                if (this._PresaleCount != value)
                {
                    this.SendPropertyChanging();
                    this._PresaleCount = value;
                    this.SendPropertyChanged("PresaleCount");
                }
            }
        }

        [Column(Storage="_PresaleValue", DbType="Money NOT NULL")]
        public decimal PresaleValue
        {
            get
            {
                return this._PresaleValue;
            }
            set
            {
                if (this._PresaleValue != value)
                {
                    this.SendPropertyChanging();
                    this._PresaleValue = value;
                    this.SendPropertyChanged("PresaleValue");
                }
            }
        }

        [Column(Storage="_PostingCount", DbType="Int NOT NULL")]
        public int PostingCount
        {
            get
            {
                return this._PostingCount;
            }
            set
            {
                if (this._PostingCount != value)
                {
                    this.SendPropertyChanging();
                    this._PostingCount = value;
                    this.SendPropertyChanged("PostingCount");
                }
            }
        }

        [Column(Storage="_PostingValue", DbType="Money NOT NULL")]
        public decimal PostingValue
        {
            get
            {
                return this._PostingValue;
            }
            set
            {
                if (this._PostingValue != value)
                {
                    this.SendPropertyChanging();
                    this._PostingValue = value;
                    this.SendPropertyChanged("PostingValue");
                }
            }
        }

        /// <summary>
        /// String comparison here is by value, so assigning an equal string raises no events.
        /// </summary>
        [Column(Storage="_UniqueKey", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
        public string UniqueKey
        {
            get
            {
                return this._UniqueKey;
            }
            set
            {
                if (this._UniqueKey != value)
                {
                    this.SendPropertyChanging();
                    this._UniqueKey = value;
                    this.SendPropertyChanged("UniqueKey");
                }
            }
        }

        [Column(Storage="_CheckCount", DbType="Int NOT NULL")]
        public int CheckCount
        {
            get
            {
                return this._CheckCount;
            }
            set
            {
                if (this._CheckCount != value)
                {
                    this.SendPropertyChanging();
                    this._CheckCount = value;
                    this.SendPropertyChanged("CheckCount");
                }
            }
        }

        [Column(Storage="_CheckValue", DbType="Money NOT NULL")]
        public decimal CheckValue
        {
            get
            {
                return this._CheckValue;
            }
            set
            {
                if (this._CheckValue != value)
                {
                    this.SendPropertyChanging();
                    this._CheckValue = value;
                    this.SendPropertyChanged("CheckValue");
                }
            }
        }

        [Column(Storage="_PickCount", DbType="Int NOT NULL")]
        public int PickCount
        {
            get
            {
                return this._PickCount;
            }
            set
            {
                if (this._PickCount != value)
                {
                    this.SendPropertyChanging();
                    this._PickCount = value;
                    this.SendPropertyChanged("PickCount");
                }
            }
        }

        [Column(Storage="_PickValue", DbType="Money NOT NULL")]
        public decimal PickValue
        {
            get
            {
                return this._PickValue;
            }
            set
            {
                if (this._PickValue != value)
                {
                    this.SendPropertyChanging();
                    this._PickValue = value;
                    this.SendPropertyChanged("PickValue");
                }
            }
        }

        [Column(Storage="_MealCount", DbType="Int NOT NULL")]
        public int MealCount
        {
            get
            {
                return this._MealCount;
            }
            set
            {
                if (this._MealCount != value)
                {
                    this.SendPropertyChanging();
                    this._MealCount = value;
                    this.SendPropertyChanged("MealCount");
                }
            }
        }

        [Column(Storage="_MealValue", DbType="Money NOT NULL")]
        public decimal MealValue
        {
            get
            {
                return this._MealValue;
            }
            set
            {
                if (this._MealValue != value)
                {
                    this.SendPropertyChanging();
                    this._MealValue = value;
                    this.SendPropertyChanged("MealValue");
                }
            }
        }

        [Column(Storage="_MealServedCount", DbType="Int NOT NULL")]
        public int MealServedCount
        {
            get
            {
                return this._MealServedCount;
            }
            set
            {
                if (this._MealServedCount != value)
                {
                    this.SendPropertyChanging();
                    this._MealServedCount = value;
                    this.SendPropertyChanged("MealServedCount");
                }
            }
        }

        [Column(Storage="_MealServedValue", DbType="Money NOT NULL")]
        public decimal MealServedValue
        {
            get
            {
                return this._MealServedValue;
            }
            set
            {
                if (this._MealServedValue != value)
                {
                    this.SendPropertyChanging();
                    this._MealServedValue = value;
                    this.SendPropertyChanged("MealServedValue");
                }
            }
        }

        [Column(Storage="_MealPackedCount", DbType="Int NOT NULL")]
        public int MealPackedCount
        {
            get
            {
                return this._MealPackedCount;
            }
            set
            {
                if (this._MealPackedCount != value)
                {
                    this.SendPropertyChanging();
                    this._MealPackedCount = value;
                    this.SendPropertyChanged("MealPackedCount");
                }
            }
        }

        [Column(Storage="_MealPackedValue", DbType="Money NOT NULL")]
        public decimal MealPackedValue
        {
            get
            {
                return this._MealPackedValue;
            }
            set
            {
                if (this._MealPackedValue != value)
                {
                    this.SendPropertyChanging();
                    this._MealPackedValue = value;
                    this.SendPropertyChanged("MealPackedValue");
                }
            }
        }

        [Column(Storage="_CleanCount", DbType="Int NOT NULL")]
        public int CleanCount
        {
            get
            {
                return this._CleanCount;
            }
            set
            {
                if (this._CleanCount != value)
                {
                    this.SendPropertyChanging();
                    this._CleanCount = value;
                    this.SendPropertyChanged("CleanCount");
                }
            }
        }

        [Column(Storage="_CleanValue", DbType="Money NOT NULL")]
        public decimal CleanValue
        {
            get
            {
                return this._CleanValue;
            }
            set
            {
                if (this._CleanValue != value)
                {
                    this.SendPropertyChanging();
                    this._CleanValue = value;
                    this.SendPropertyChanged("CleanValue");
                }
            }
        }

        [Column(Storage="_AdjustCount", DbType="Int NOT NULL")]
        public int AdjustCount
        {
            get
            {
                return this._AdjustCount;
            }
            set
            {
                if (this._AdjustCount != value)
                {
                    this.SendPropertyChanging();
                    this._AdjustCount = value;
                    this.SendPropertyChanged("AdjustCount");
                }
            }
        }

        [Column(Storage="_AdjustValue", DbType="Money NOT NULL")]
        public decimal AdjustValue
        {
            get
            {
                return this._AdjustValue;
            }
            set
            {
                if (this._AdjustValue != value)
                {
                    this.SendPropertyChanging();
                    this._AdjustValue = value;
                    this.SendPropertyChanged("AdjustValue");
                }
            }
        }

        /// <summary>
        /// ThisKey and OtherKey tie this reference to the StaffId column, so the setter below also
        /// writes _StaffId.
        /// </summary>
        [Association(Name="Staff_StaffAnalysisItem", Storage="_Staff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
        public Staff Staff
        {
            get
            {
                return this._Staff.Entity;
            }
            set
            {
                Staff entity = this._Staff.Entity;
                // Proceeds when the target differs, or when the reference was never loaded or
                // assigned; assigning null to a fresh item therefore still runs and sets _StaffId
                // to 0.
                if (((entity != value) || !this._Staff.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if ((entity != null))
                    {
                        // The reference is cleared before the item is removed from the old Staff's
                        // collection. If that removal calls back into this setter with null, the
                        // check above then finds nothing to change.
                        this._Staff.Entity = null;
                        entity.StaffAnalysisItems.Remove(this);
                    }
                    this._Staff.Entity = value;
                    if ((value != null))
                    {
                        // Adding to the new Staff's collection keeps both sides of the
                        // relationship consistent in memory before any submit.
                        value.StaffAnalysisItems.Add(this);
                        // Copies the key straight into the field rather than through StaffId,
                        // whose setter would throw now that the reference is assigned.
                        this._StaffId = value.StaffId;
                    }
                    else
                    {
                        // With no Staff, the key is reset to 0 rather than keeping the previous
                        // staff member's id.
                        this._StaffId = 0;
                    }
                    this.SendPropertyChanged("Staff");
                }
            }
        }

        /// <summary>
        /// Unmapped. Reads the name through the Staff reference, which may trigger a lazy load; a
        /// null Staff or any error during that read yields an empty string instead of an exception.
        /// </summary>
        public string FullName
        {
            get
            {
                try
                {
                    return this.Staff.FullName;
                }
                catch
                {
                    return "";
                }
            }
        }

        public int TotalCount
        {
            get
            {
                // Sums all eleven count columns; for example SalesCount 3, PickCount 2 and
                // MealCount 4 with the rest 0 give 9. Nothing is cached, so it reflects the
                // current field values on every read.
                return ((((((((((this.SalesCount + this.PresaleCount) + this.DispenseCount) + this.PickCount) + this.PostingCount) + this.CheckCount) + this.MealCount) + this.MealServedCount) + this.MealPackedCount) + this.CleanCount) + this.AdjustCount);
            }
        }

        public decimal TotalValue
        {
            get
            {
                // Adds the eleven Money columns in the same order as TotalCount, using decimal
                // arithmetic, so the total is exact to the cent.
                return ((((((((((this.SalesValue + this.PresaleValue) + this.DispenseValue) + this.PickValue) + this.PostingValue) + this.CheckValue) + this.MealValue) + this.MealServedValue) + this.MealPackedValue) + this.CleanValue) + this.AdjustValue);
            }
        }
    }
}
