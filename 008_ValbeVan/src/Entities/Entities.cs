/*
 * Maps database views and one table to objects for LINQ to SQL. PackedItem and ProductFormulaView
 * read rows from two views. They declare no primary key and raise no change events, so a
 * DataContext can query them but cannot insert, update or delete through them. LabResult maps the
 * LabResults table, shares its key with a JournalService, owns a set of LabResultItem rows, and
 * raises changing and changed events so a DataContext can track edits. Its constructor sets up the
 * EntitySet and EntityRef that carry those links, so it must run before any association is
 * touched.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    /// <summary>
    /// Each row comes from the view dbo.vw_PackedItems; the Storage names on the columns make LINQ
    /// to SQL fill the private fields directly while materializing, so the setters below run only
    /// when application code assigns a value.
    /// </summary>
    [Table(Name = "dbo.vw_PackedItems")]
    public class PackedItem
    {
        #region Properties

        private int _ProductId;

        [Column(Storage = "_ProductId", DbType = "Int NOT NULL")]
        public int ProductId
        {
            get { return _ProductId; }
            set
            {
                // The inequality check only skips writing an identical value; no event or other
                // side effect follows in either case, so the setter behaves like a plain
                // assignment.
                if (_ProductId != value)
                {
                    this._ProductId = value;
                }
            }
        }

        /// <summary>
        /// Float columns map to double, so Quantity, Threashold and StockValue are read as
        /// double-precision numbers and comparisons against them are subject to binary rounding.
        /// </summary>
        private double _Quantity;

        [Column(Storage = "_Quantity", DbType = "Float")]
        public double Quantity
        {
            get { return _Quantity; }
            set
            {
                // NaN never equals itself, so assigning NaN always passes this check and is
                // written, even when the field already holds NaN.
                if (_Quantity != value)
                {
                    this._Quantity = value;
                }
            }
        }

        private double _Threashold;

        [Column(Storage = "_Threashold", DbType = "Float")]
        public double Threashold
        {
            get { return _Threashold; }
            set
            {
                if (_Threashold != value)
                {
                    this._Threashold = value;
                }
            }
        }
        private double _StockValue;

        [Column(Storage = "_StockValue", DbType = "Float")]
        public double StockValue
        {
            get { return _StockValue; }
            set
            {
                if (_StockValue != value)
                {
                    this._StockValue = value;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Rows from dbo.vw_ProductFormulas, with product identity, pricing, unit, manufacturer,
    /// category and department ids and names side by side, plus stock settings and flags; like
    /// PackedItem it has no key and no change notification.
    /// </summary>
    [Table(Name = "dbo.vw_ProductFormulas")]
    public class ProductFormulaView
    {
        #region Properties 

        private int _Id;

        [Column(Storage = "_Id", DbType = "Int NOT NULL")]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    this._Id = value;
                }
            }
        }

        private string _Code;

        /// <summary>
        /// CanBeNull = false together with NOT NULL tells LINQ to SQL the view never yields NULL
        /// here; VarChar(20) is the database length, which this setter does not enforce, so longer
        /// strings are accepted in memory.
        /// </summary>
        [Column(Storage = "_Code", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string Code
        {
            get { return _Code; }
            set
            {
                // String inequality compares by value, ordinal and case-sensitive, so reassigning
                // the same text is skipped while a change only in letter case is written.
                if (_Code != value)
                {
                    this._Code = value;
                }
            }
        }

        private string _Description;

        [Column(Storage = "_Description", DbType = "VarChar(150) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    this._Description = value;
                }
            }
        }

        private double _Quantity;

        [Column(Storage = "_Quantity", DbType = "Float NOT NULL")]
        public double Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity != value)
                {
                    this._Quantity = value;
                }
            }
        }

        /// <summary>
        /// Money maps to decimal, so CostPrice, Markup and Price carry exact base-ten values rather
        /// than double approximations; nothing in this class derives Price from CostPrice and
        /// Markup, all three are read as the view supplies them.
        /// </summary>
        private decimal _CostPrice;

        [Column(Storage = "_CostPrice", DbType = "Money NOT NULL")]
        public decimal CostPrice
        {
            get { return _CostPrice; }
            set
            {
                // Decimal equality ignores scale: with 2.5 stored, assigning 2.50 fails this check
                // and the field keeps 2.5, which changes how the value prints.
                if (_CostPrice != value)
                {
                    this._CostPrice = value;
                }
            }
        }

        private decimal _Markup;

        [Column(Storage = "_Markup", DbType = "Money NOT NULL")]
        public decimal Markup
        {
            get { return _Markup; }
            set
            {
                if (_Markup != value)
                {
                    this._Markup = value;
                }
            }
        }

        private decimal _Price;

        [Column(Storage = "_Price", DbType = "Money NOT NULL")]
        public decimal Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value)
                {
                    this._Price = value;
                }
            }
        }

        private string _Unit;

        [Column(Storage = "_Unit", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value)
                {
                    this._Unit = value;
                }
            }
        }

        private int _ManufacturerId;

        [Column(Storage = "_ManufacturerId", DbType = "Int NOT NULL")]
        public int ManufacturerId
        {
            get { return _ManufacturerId; }
            set
            {
                if (_ManufacturerId != value)
                {
                    this._ManufacturerId = value;
                }
            }
        }

        private string _Manufacturer;

        [Column(Storage = "_Manufacturer", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                if (_Manufacturer != value)
                {
                    this._Manufacturer = value;
                }
            }
        }

        private int _CategoryId;

        [Column(Storage = "_CategoryId", DbType = "Int NOT NULL")]
        public int CategoryId
        {
            get { return _CategoryId; }
            set
            {
                if (_CategoryId != value)
                {
                    this._CategoryId = value;
                }
            }
        }

        private string _Category;

        [Column(Storage = "_Category", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Category
        {
            get { return _Category; }
            set
            {
                if (_Category != value)
                {
                    this._Category = value;
                }
            }
        }

        private int _DepartmentId;

        [Column(Storage = "_DepartmentId", DbType = "Int NOT NULL")]
        public int DepartmentId
        {
            get { return _DepartmentId; }
            set
            {
                if (_DepartmentId != value)
                {
                    this._DepartmentId = value;
                }
            }
        }

        private string _Department;

        [Column(Storage = "_Department", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Department
        {
            get { return _Department; }
            set
            {
                if (_Department != value)
                {
                    this._Department = value;
                }
            }
        }

        /// <summary>
        /// Bit NOT NULL maps to bool, so a row supplies true or false for AllowFractions, Active,
        /// Taxable, Watched and Online.
        /// </summary>
        private bool _AllowFractions;

        [Column(Storage = "_AllowFractions", DbType = "Bit NOT NULL")]
        public bool AllowFractions
        {
            get { return _AllowFractions; }
            set
            {
                if (_AllowFractions != value)
                {
                    this._AllowFractions = value;
                }
            }
        }

        private string _GenericName;

        [Column(Storage = "_GenericName", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string GenericName
        {
            get { return _GenericName; }
            set
            {
                if (_GenericName != value)
                {
                    this._GenericName = value;
                }
            }
        }

        /// <summary>
        /// ReorderLevel and OrderQuantity are Int columns, unlike the Float Quantity above, so they
        /// hold whole numbers only.
        /// </summary>
        private int _ReorderLevel;

        [Column(Storage = "_ReorderLevel", DbType = "Int NOT NULL")]
        public int ReorderLevel
        {
            get { return _ReorderLevel; }
            set
            {
                if (_ReorderLevel != value)
                {
                    this._ReorderLevel = value;
                }
            }
        }

        private int _OrderQuantity;

        [Column(Storage = "_OrderQuantity", DbType = "Int NOT NULL")]
        public int OrderQuantity
        {
            get { return _OrderQuantity; }
            set
            {
                if (_OrderQuantity != value)
                {
                    this._OrderQuantity = value;
                }
            }
        }

        private bool _Active;

        [Column(Storage = "_Active", DbType = "Bit NOT NULL")]
        public bool Active
        {
            get { return _Active; }
            set
            {
                if (_Active != value)
                {
                    this._Active = value;
                }
            }
        }

        private bool _Taxable;

        [Column(Storage = "_Taxable", DbType = "Bit NOT NULL")]
        public bool Taxable
        {
            get { return _Taxable; }
            set
            {
                if (_Taxable != value)
                {
                    this._Taxable = value;
                }
            }
        }

        private bool _Watched;

        [Column(Storage = "_Watched", DbType = "Bit NOT NULL")]
        public bool Watched
        {
            get { return _Watched; }
            set
            {
                if (_Watched != value)
                {
                    this._Watched = value;
                }
            }
        }

        private bool _Online;

        [Column(Storage = "_Online", DbType = "Bit NOT NULL")]
        public bool Online
        {
            get { return _Online; }
            set
            {
                if (_Online != value)
                {
                    this._Online = value;
                }
            }
        }

        private string _UniversalId;

        [Column(Storage = "_UniversalId", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string UniversalId
        {
            get { return _UniversalId; }
            set
            {
                if (_UniversalId != value)
                {
                    this._UniversalId = value;
                }
            }
        }

        private string _Tags;

        /// <summary>
        /// Tags is one VarChar(375) string; this class applies no splitting or parsing to it.
        /// </summary>
        [Column(Storage = "_Tags", DbType = "VarChar(375) NOT NULL", CanBeNull = false)]
        public string Tags
        {
            get { return _Tags; }
            set
            {
                if (_Tags != value)
                {
                    this._Tags = value;
                }
            }
        }

        #endregion
    }

    #region Lab Results

    /// <summary>
    /// Maps the dbo.LabResults table for reading and writing. Id is the primary key and also the
    /// foreign key to JournalService on the same Id, so each LabResult pairs one-to-one with a
    /// JournalService; Id is not database-generated and comes from that JournalService or from the
    /// caller.
    /// </summary>
    [Table(Name = "dbo.LabResults")]
    public class LabResult : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Properties 

        private int _Id;

        [Column(Storage = "_Id", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    // Once the JournalService reference has been loaded or assigned, the key has
                    // to follow that entity; changing Id directly would split the two, so it
                    // throws ForeignKeyReferenceAlreadyHasValueException. Assign JournalService
                    // instead, which copies its Id.
                    if (_JournalService.HasLoadedOrAssignedValue)
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    // Changing is raised before the field moves so a tracking DataContext can
                    // record the entity as modified while it still holds the old value; Changed
                    // follows with the property name.
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        private string _LabNo;

        [Column(Storage = "_LabNo", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string LabNo
        {
            get { return _LabNo; }
            set
            {
                if (_LabNo != value)
                {
                    this.SendPropertyChanging();
                    this._LabNo = value;
                    this.SendPropertyChanged("LabNo");
                }
            }
        }

        private string _Request;

        [Column(Storage = "_Request", DbType = "VarChar(150) NOT NULL", CanBeNull = false)]
        public string Request
        {
            get { return _Request; }
            set
            {
                if (_Request != value)
                {
                    this.SendPropertyChanging();
                    this._Request = value;
                    this.SendPropertyChanged("Request");
                }
            }
        }

        private string _Sample;

        [Column(Storage = "_Sample", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Sample
        {
            get { return _Sample; }
            set
            {
                if (_Sample != value)
                {
                    this.SendPropertyChanging();
                    this._Sample = value;
                    this.SendPropertyChanged("Sample");
                }
            }
        }

        private bool _Completed;

        [Column(Storage = "_Completed", DbType = "Bit NOT NULL")]
        public bool Completed
        {
            get { return _Completed; }
            set
            {
                if (_Completed != value)
                {
                    this.SendPropertyChanging();
                    this._Completed = value;
                    this.SendPropertyChanged("Completed");
                }
            }
        }

        private System.DateTime _Date;

        [Column(Storage = "_Date", DbType = "DateTime NOT NULL")]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                {
                    this.SendPropertyChanging();
                    this._Date = value;
                    this.SendPropertyChanged("Date");
                }
            }
        }

        private string _Details;

        /// <summary>
        /// Details is the only LabResult column without NOT NULL, so it may be null after loading;
        /// VarChar(MAX) puts no practical length limit on it.
        /// </summary>
        [Column(Storage = "_Details", DbType = "VarChar(MAX)")]
        public string Details
        {
            get { return _Details; }
            set
            {
                if (_Details != value)
                {
                    this.SendPropertyChanging();
                    this._Details = value;
                    this.SendPropertyChanged("Details");
                }
            }
        }

        private EntitySet<LabResultItem> _LabResultItems;

        /// <summary>
        /// One-to-many link to LabResultItem rows whose ResultId equals this Id. The setter hands
        /// the new sequence to Assign instead of replacing the field, so the same EntitySet and its
        /// attach and detach callbacks stay in place and each item's back reference is updated.
        /// </summary>
        [Association(Name = "LabResult_LabResultItem", Storage = "_LabResultItems", ThisKey = "Id", OtherKey = "ResultId")]
        public EntitySet<LabResultItem> LabResultItems
        {
            get { return this._LabResultItems; }
            set { this._LabResultItems.Assign(value); }
        }

        private EntityRef<JournalService> _JournalService;

        [Association(Name = "JournalService_LabResult", Storage = "_JournalService", ThisKey = "Id", OtherKey = "Id", IsForeignKey = true)]
        public JournalService JournalService
        {
            get { return _JournalService.Entity; }
            set
            {
                JournalService previousValue = _JournalService.Entity;
                // The second condition lets the first assignment through even when the value
                // equals the current one, for example null on a new object, so the reference
                // becomes marked as assigned and later Id writes are guarded.
                if (((previousValue != value) || (_JournalService.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // This side is cleared before previousValue.LabResult is reset, so if that
                        // call comes back into this setter it finds no previous value and does not
                        // detach again.
                        _JournalService.Entity = null;
                        previousValue.LabResult = null;
                    }
                    _JournalService.Entity = value;
                    if ((value != null))
                    {
                        value.LabResult = this;
                        // The key is written to the field, not through Id, because the Id setter
                        // would throw now that the reference is assigned; no Id change event is
                        // raised. Example: assigning a JournalService whose Id is 42 sets Id to
                        // 42, and assigning null sets it to 0.
                        _Id = value.Id;
                    }
                    else
                        _Id = default(int);
                    this.SendPropertyChanged("JournalService");
                }
            }
        }

        #endregion
        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// One shared instance with an empty property name serves every changing event, so handlers
        /// learn only that something on this object is about to change, not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
                this.PropertyChanging(this, emptyChangingEventArgs);
        }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// LINQ to SQL calls this parameterless constructor when materializing rows, so the
        /// EntitySet is created here with its callbacks before any association is used; the default
        /// EntityRef starts with nothing loaded or assigned.
        /// </summary>
        public LabResult()
        {
            this._LabResultItems = new EntitySet<LabResultItem>(new Action<LabResultItem>(this.attach_LabResultItems), new Action<LabResultItem>(this.detach_LabResultItems));
            this._JournalService = default(EntityRef<JournalService>);
        }

        /// <summary>
        /// Runs when an item is added to LabResultItems: raises changing on this LabResult, then
        /// points the item's LabResult back here so both ends agree.
        /// </summary>
        private void attach_LabResultItems(LabResultItem entity)
        {
            this.SendPropertyChanging();
            entity.LabResult = this;
        }

        /// <summary>
        /// Runs when an item leaves the set: raises changing here, then clears the item's back
        /// reference.
        /// </summary>
        private void detach_LabResultItems(LabResultItem entity)
        {
            this.SendPropertyChanging();
            entity.LabResult = null;
        }
    }

    #endregion
}
