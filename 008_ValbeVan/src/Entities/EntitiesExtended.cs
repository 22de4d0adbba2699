/*
 * Declares LINQ to SQL row classes mapped onto database objects through Table and Column
 * attributes, so a DataContext can turn query results into typed objects. Each Column names a
 * Storage field, which LINQ to SQL fills directly when it reads a row, so the property setters run
 * only when other code assigns values. Five of the six classes declare no primary key and raise no
 * change events, so LINQ to SQL reads them but cannot submit inserts, updates or deletes for them.
 * Beacon alone has a key and change notifications. It ties its Id to a Journal's JournalId through
 * a foreign-key association and keeps both ends of that link in step.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    /// <summary>
    /// Flat row shape for dbo.RPTSupplyRefunds: each related record (product, category, department,
    /// staff) appears as an id plus its display text on the same row. No member is marked
    /// IsPrimaryKey, so the DataContext cannot track these objects for changes. Two queries over
    /// the same row therefore yield two separate instances rather than one shared object.
    /// </summary>
    [Table(Name = "dbo.RPTSupplyRefunds")]
    public class RPTSupplyRefund
    {
        /// <summary>
        /// The constructor sets nothing, so a hand-built instance starts with ints at 0, strings at
        /// null and EnteredOn at DateTime.MinValue until assigned. Rows read from the database get
        /// their values written straight into the Storage fields.
        /// </summary>
        public RPTSupplyRefund() { }

        /// <summary>
        /// Backing field named by the Storage string below. LINQ to SQL finds it by that exact
        /// name, so renaming the field without updating the attribute breaks the mapping when the
        /// DataContext builds its model.
        /// </summary>
        int _StockId;
        [Column(DbType = "Int NOT NULL", Storage = "_StockId")]
        public int StockId
        {
            get { return _StockId; }
            // Setters in these row classes only compare and assign; they raise no events. The
            // inequality check just skips writes of an equal value, so callers see the same result
            // either way.
            set
            {
                if (_StockId != value) { _StockId = value; }
            }
        }

        int _ProductId;
        [Column(DbType = "Int NOT NULL", Storage = "_ProductId")]
        public int ProductId
        {
            get { return _ProductId; }
            set
            {
                if (_ProductId != value) { _ProductId = value; }
            }
        }

        string _Code;
        /// <summary>
        /// CanBeNull = false only describes the column to LINQ to SQL. Nothing in this class stops
        /// the C# string from being null, and a freshly constructed object has null here until it
        /// is set.
        /// </summary>
        [Column(DbType = "VarChar(20) NOT NULL", CanBeNull = false, Storage = "_Code")]
        public string Code
        {
            get { return _Code; }
            set
            {
                if (_Code != value) { _Code = value; }
            }
        }

        string _Product;
        [Column(DbType = "VarChar(150) NOT NULL", CanBeNull = false, Storage = "_Product")]
        public string Product
        {
            get { return _Product; }
            set
            {
                if (_Product != value) { _Product = value; }
            }
        }

        int _CategoryId;
        [Column(DbType = "Int NOT NULL", Storage = "_CategoryId")]
        public int CategoryId
        {
            get { return _CategoryId; }
            set
            {
                if (_CategoryId != value) { _CategoryId = value; }
            }
        }

        string _Category;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Category")]
        public string Category
        {
            get { return _Category; }
            set
            {
                if (_Category != value) { _Category = value; }
            }
        }

        int _DepartmentId;
        [Column(DbType = "Int NOT NULL", Storage = "_DepartmentId")]
        public int DepartmentId
        {
            get { return _DepartmentId; }
            set
            {
                if (_DepartmentId != value) { _DepartmentId = value; }
            }
        }

        string _Department;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Department")]
        public string Department
        {
            get { return _Department; }
            set
            {
                if (_Department != value) { _Department = value; }
            }
        }

        decimal _Price;
        /// <summary>
        /// Money maps to decimal, so sums of Price stay exact in base ten. Because decimal equality
        /// ignores scale, assigning 2.50m when the field holds 2.5m is treated as no change and
        /// keeps 2.5m.
        /// </summary>
        [Column(DbType = "Money NOT NULL", Storage = "_Price")]
        public decimal Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value) { _Price = value; }
            }
        }

        double _Quantity;
        /// <summary>
        /// Quantity is a double, so fractional amounts such as 0.25 units can be held. Like any
        /// binary floating value, it can pick up rounding error when summed.
        /// </summary>
        [Column(DbType = "Float NOT NULL", Storage = "_Quantity")]
        public double Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity != value) { _Quantity = value; }
            }
        }

        decimal _Amount;
        [Column(DbType = "Float", Storage = "_Amount")]
        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value) { _Amount = value; }
            }
        }

        string _Remarks;
        [Column(DbType = "VarChar(450) NOT NULL", CanBeNull = false, Storage = "_Remarks")]
        public string Remarks
        {
            get { return _Remarks; }
            set
            {
                if (_Remarks != value) { _Remarks = value; }
            }
        }

        int _StaffId;
        [Column(DbType = "Int NOT NULL", Storage = "_StaffId")]
        public int StaffId
        {
            get { return _StaffId; }
            set
            {
                if (_StaffId != value) { _StaffId = value; }
            }
        }

        string _StaffName;
        /// <summary>
        /// A NOT NULL varchar of fixed width. Text longer than the declared width is not trimmed by
        /// this class and depends on the database when written.
        /// </summary>
        [Column(DbType = "VarChar(101) NOT NULL", CanBeNull = false, Storage = "_StaffName")]
        public string StaffName
        {
            get { return _StaffName; }
            set
            {
                if (_StaffName != value) { _StaffName = value; }
            }
        }

        string _EnteredBy;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_EnteredBy")]
        public string EnteredBy
        {
            get { return _EnteredBy; }
            set
            {
                if (_EnteredBy != value) { _EnteredBy = value; }
            }
        }

        DateTime _EnteredOn;
        /// <summary>
        /// EnteredOn is non-nullable. Code filtering by date should compare against real dates,
        /// because an unset instance holds DateTime.MinValue rather than null.
        /// </summary>
        [Column(DbType = "DateTime NOT NULL", Storage = "_EnteredOn")]
        public DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value) { _EnteredOn = value; }
            }
        }

        int _Returned;
        /// <summary>
        /// Returned is held as a plain int rather than a bool, so any integer stored in the column
        /// comes through unchanged. Callers decide how to read it.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_Returned")]
        public int Returned
        {
            get { return _Returned; }
            set
            {
                if (_Returned != value) { _Returned = value; }
            }
        }

        DateTime? _ReturnedOn;
        /// <summary>
        /// ReturnedOn is the only nullable date in this class, and null stands for a NULL column.
        /// The lifted != in the setter treats null and null as equal, and null and any date as
        /// unequal, so clearing a set date does assign.
        /// </summary>
        [Column(DbType = "DateTime", Storage = "_ReturnedOn")]
        public DateTime? ReturnedOn
        {
            get { return _ReturnedOn; }
            set
            {
                if (_ReturnedOn != value) { _ReturnedOn = value; }
            }
        }

        string _UpdatedBy;
        /// <summary>
        /// UpdatedBy has neither NOT NULL nor CanBeNull = false, so null is a legal value here,
        /// unlike EnteredBy above.
        /// </summary>
        [Column(DbType = "VarChar(50)", Storage = "_UpdatedBy")]
        public string UpdatedBy
        {
            get { return _UpdatedBy; }
            set
            {
                if (_UpdatedBy != value) { _UpdatedBy = value; }
            }
        }
    }

    /// <summary>
    /// Beacon is the one entity here that LINQ to SQL can track and save. Id is both its primary
    /// key and the foreign key that points to Journal.JournalId. The PropertyChanging and
    /// PropertyChanged events let the DataContext and any UI binding learn about edits before and
    /// after they happen.
    /// </summary>
    [Table(Name = "dbo.Beacons")]
    public class Beacon : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public Beacon() { }

        int _Id;
        /// <summary>
        /// IsPrimaryKey lets the DataContext give each Id one identity-cached instance and submit
        /// changes keyed on it. The same field is the ThisKey of the Journal association below, so
        /// it carries two roles at once.
        /// </summary>
        [Column(DbType = "Int NOT NULL", IsPrimaryKey = true, Storage = "_Id")]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    // Once the Journal reference has been loaded or assigned, Id must match that
                    // journal's JournalId. Changing Id directly would break that match, so the
                    // setter throws before raising any event or touching _Id, and the object stays
                    // as it was.
                    if (_Journal.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    // Changing fires before the write and Changed after it. A listener that copies
                    // the old state on PropertyChanging therefore sees the value before the new Id
                    // is stored.
                    SendPropertyChanging();
                    _Id = value;
                    SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// EntityRef holds the related Journal and remembers whether it has been loaded or
        /// assigned. The Id setter relies on HasLoadedOrAssignedValue to refuse direct key edits
        /// once a journal is attached.
        /// </summary>
        EntityRef<Journal> _Journal;
        /// <summary>
        /// Association maps Id to Journal.JournalId, with IsForeignKey marking Beacon as the
        /// dependent side. The name Journal_Beacon must match the association on Journal for LINQ
        /// to SQL to pair the two ends.
        /// </summary>
        [Association(Name = "Journal_Beacon", Storage = "_Journal", ThisKey = "Id", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            // Reading Entity returns the current journal. If nothing has been loaded yet,
            // EntityRef fetches it on first access when deferred loading is enabled on the
            // DataContext.
            get { return this._Journal.Entity; }
            set
            {
                Journal previousValue = this._Journal.Entity;
                // The block runs when the journal differs, or when the reference has never been
                // loaded or assigned. For example, setting Journal = null on a new Beacon still
                // enters the block: Entity is assigned null, which marks the reference as
                // assigned, and _Id becomes 0. After that, setting Id to 5 throws.
                if (((previousValue != value) || (this._Journal.HasLoadedOrAssignedValue == false)))
                {
                    SendPropertyChanging();
                    // This end is detached before the old journal's Beacon is cleared. When
                    // previousValue.Beacon is set to null, this Beacon no longer points at that
                    // journal, so the two ends agree at each step.
                    if ((previousValue != null))
                    {
                        _Journal.Entity = null;
                        previousValue.Beacon = null;
                    }

                    // The new journal is stored before its Beacon is set to this. The
                    // back-reference therefore finds this end already updated.
                    _Journal.Entity = value;
                    if ((value != null))
                    {
                        value.Beacon = this;
                        // _Id is written directly rather than through Id. The guard in the Id
                        // setter would throw here, because the reference was just assigned, and no
                        // separate Id event is raised; only Journal is reported. Example:
                        // attaching a journal whose JournalId is 12 leaves Id at 12.
                        _Id = value.JournalId;
                    }
                    else
                    {
                        // Clearing the journal resets the key to default(int), which is 0, rather
                        // than keeping the old journal's id. A detached Beacon then shows Id 0.
                        _Id = default(int);
                    }
                    SendPropertyChanged("Journal");
                }
            }
        }

        /// <summary>
        /// The DataContext subscribes to these events to track changes, and UI binding can use them
        /// too. Both are null until a handler is attached.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The null check skips the call when nothing has subscribed. The shared empty-name args
        /// mean listeners learn that a change is coming, but not which property.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// A new args object is built for each call, carrying the property name passed in, such as
        /// Id or Journal, so listeners can tell which property changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One static instance is reused for every PropertyChanging raised by any Beacon. Its
        /// property name is String.Empty, so no per-call allocation is needed.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }

    /// <summary>
    /// Read-only row shape for dbo.vw_LocationProducts, combining product text and ids, pricing and
    /// store data with an optional location. With no primary key, the DataContext returns fresh
    /// objects per query and will not save edits made to them.
    /// </summary>
    [Table(Name = "dbo.vw_LocationProducts")]
    public class LocationProduct
    {
        /// <summary>
        /// Nothing is set here, so a new instance has null strings, zero ids and prices, and null
        /// LocationId.
        /// </summary>
        public LocationProduct() { }

        int _ProductId;
        [Column(DbType = "Int NOT NULL", Storage = "_ProductId")]
        public int ProductId
        {
            get { return _ProductId; }
            set
            {
                if (_ProductId != value) { _ProductId = value; }
            }
        }

        string _Code;
        [Column(DbType = "VarChar(20) NOT NULL", CanBeNull = false, Storage = "_Code")]
        public string Code
        {
            get { return _Code; }
            set
            {
                if (_Code != value) { _Code = value; }
            }
        }

        string _Description;
        [Column(DbType = "VarChar(150) NOT NULL", CanBeNull = false, Storage = "_Description")]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value) { _Description = value; }
            }
        }

        string _Unit;
        [Column(DbType = "VarChar(20) NOT NULL", CanBeNull = false, Storage = "_Unit")]
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit != value) { _Unit = value; }
            }
        }

        int _ManufacturerId;
        [Column(DbType = "Int NOT NULL", Storage = "_ManufacturerId")]
        public int ManufacturerId
        {
            get { return _ManufacturerId; }
            set
            {
                if (_ManufacturerId != value) { _ManufacturerId = value; }
            }
        }

        string _Manufacturer;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Manufacturer")]
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                if (_Manufacturer != value) { _Manufacturer = value; }
            }
        }

        int _CategoryId;
        [Column(DbType = "Int NOT NULL", Storage = "_CategoryId")]
        public int CategoryId
        {
            get { return _CategoryId; }
            set
            {
                if (_CategoryId != value) { _CategoryId = value; }
            }
        }

        string _Category;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Category")]
        public string Category
        {
            get { return _Category; }
            set
            {
                if (_Category != value) { _Category = value; }
            }
        }

        int _DepartmentId;
        [Column(DbType = "Int NOT NULL", Storage = "_DepartmentId")]
        public int DepartmentId
        {
            get { return _DepartmentId; }
            set
            {
                if (_DepartmentId != value) { _DepartmentId = value; }
            }
        }

        string _Department;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Department")]
        public string Department
        {
            get { return _Department; }
            set
            {
                if (_Department != value) { _Department = value; }
            }
        }

        double _Quantity;
        /// <summary>
        /// Quantity is read into a double, so stock counts such as 3.5 keep their fraction.
        /// Comparing it with exact values is subject to floating-point rounding.
        /// </summary>
        [Column(DbType = "Money NOT NULL", Storage = "_Quantity")]
        public double Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity != value) { _Quantity = value; }
            }
        }

        decimal _CostPrice;
        /// <summary>
        /// CostPrice and Price are separate decimals on the same row. A margin can be computed per
        /// row, e.g. Price 12.00 with CostPrice 9.50 gives 2.50.
        /// </summary>
        [Column(DbType = "Money NOT NULL", Storage = "_CostPrice")]
        public decimal CostPrice
        {
            get { return _CostPrice; }
            set
            {
                if (_CostPrice != value) { _CostPrice = value; }
            }
        }


        decimal _Price;
        [Column(DbType = "Money NOT NULL", Storage = "_Price")]
        public decimal Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value) { _Price = value; }
            }
        }

        int _StoreId;
        /// <summary>
        /// StoreId and Store travel together as id and text. Grouping by StoreId is unaffected by
        /// two stores that share a display name.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_StoreId")]
        public int StoreId
        {
            get { return _StoreId; }
            set
            {
                if (_StoreId != value) { _StoreId = value; }
            }
        }

        string _Store;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Store")]
        public string Store
        {
            get { return _Store; }
            set
            {
                if (_Store != value) { _Store = value; }
            }
        }

        string _Tags;
        /// <summary>
        /// Tags is one NOT NULL varchar rather than a list. Any split into separate tags has to be
        /// done by the caller.
        /// </summary>
        [Column(DbType = "VarChar(375) NOT NULL", CanBeNull = false, Storage = "_Tags")]
        public string Tags
        {
            get { return _Tags; }
            set
            {
                if (_Tags != value) { _Tags = value; }
            }
        }

        string _Location;
        /// <summary>
        /// Location is nullable text, unlike the other name columns in this class, which are all
        /// NOT NULL.
        /// </summary>
        [Column(DbType = "VarChar(50)", Storage = "_Location")]
        public string Location
        {
            get { return _Location; }
            set
            {
                if (_Location != value) { _Location = value; }
            }
        }

        int? _LocationId;
        /// <summary>
        /// LocationId is the only nullable id in this class. Readers must check HasValue, or use
        /// ??, before reading Value, because Value throws InvalidOperationException when null.
        /// </summary>
        [Column(DbType = "Int", Storage = "_LocationId")]
        public int? LocationId
        {
            get { return _LocationId; }
            set
            {
                if (_LocationId != value) { _LocationId = value; }
            }
        }
    }

    /// <summary>
    /// Read-only row shape for dbo.RPTTransactions: one record per transaction, with its type,
    /// receipt number, total and a breakdown of how it was paid. With no primary key, these objects
    /// are for reading and reporting, not for saving back.
    /// </summary>
    [Table(Name = "dbo.RPTTransactions")]
    public class RPTTransaction
    {
        public RPTTransaction() { }

        int _JournalId;
        /// <summary>
        /// JournalId is a non-nullable int here. Every row read carries one, and rows can be
        /// matched against other journal-keyed data on it.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_JournalId")]
        public int JournalId
        {
            get { return _JournalId; }
            set
            {
                if (_JournalId != value) { _JournalId = value; }
            }
        }

        int _TypeId;
        [Column(DbType = "Int NOT NULL", Storage = "_TypeId")]
        public int TypeId
        {
            get { return _TypeId; }
            set
            {
                if (_TypeId != value) { _TypeId = value; }
            }
        }

        string _Type;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Type")]
        public string Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value) { _Type = value; }
            }
        }

        string _ReceiptNo;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_ReceiptNo")]
        public string ReceiptNo
        {
            get { return _ReceiptNo; }
            set
            {
                if (_ReceiptNo != value) { _ReceiptNo = value; }
            }
        }

        decimal _Amount;
        /// <summary>
        /// Amount is the transaction total as a decimal. This class does not relate it to the
        /// payment columns below; any sum or check across them is left to callers.
        /// </summary>
        [Column(DbType = "Money", Storage = "_Amount")]
        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value) { _Amount = value; }
            }
        }

        decimal _Cash;
        /// <summary>
        /// Cash and the *Payment columns below are all decimal and NOT NULL. Each row therefore has
        /// a number, possibly 0, for every payment kind, and a simple sum over any one column needs
        /// no null handling.
        /// </summary>
        [Column(DbType = "Money NOT NULL", Storage = "_Cash")]
        public decimal Cash
        {
            get { return _Cash; }
            set
            {
                if (_Cash != value) { _Cash = value; }
            }
        }

        decimal _CashPayment;
        [Column(DbType = "Money NOT NULL", Storage = "_CashPayment")]
        public decimal CashPayment
        {
            get { return _CashPayment; }
            set
            {
                if (_CashPayment != value) { _CashPayment = value; }
            }
        }

        decimal _ChequePayment;
        [Column(DbType = "Money NOT NULL", Storage = "_ChequePayment")]
        public decimal ChequePayment
        {
            get { return _ChequePayment; }
            set
            {
                if (_ChequePayment != value) { _ChequePayment = value; }
            }
        }

        decimal _CardPayment;
        [Column(DbType = "Money NOT NULL", Storage = "_CardPayment")]
        public decimal CardPayment
        {
            get { return _CardPayment; }
            set
            {
                if (_CardPayment != value) { _CardPayment = value; }
            }
        }

        decimal _CreditPayment;
        [Column(DbType = "Money NOT NULL", Storage = "_CreditPayment")]
        public decimal CreditPayment
        {
            get { return _CreditPayment; }
            set
            {
                if (_CreditPayment != value) { _CreditPayment = value; }
            }
        }

        decimal _BankPayment;
        [Column(DbType = "Money NOT NULL", Storage = "_BankPayment")]
        public decimal BankPayment
        {
            get { return _BankPayment; }
            set
            {
                if (_BankPayment != value) { _BankPayment = value; }
            }
        }

        decimal _WebPayment;
        [Column(DbType = "Money NOT NULL", Storage = "_WebPayment")]
        public decimal WebPayment
        {
            get { return _WebPayment; }
            set
            {
                if (_WebPayment != value) { _WebPayment = value; }
            }
        }

        int _TransactorId;
        [Column(DbType = "Int NOT NULL", Storage = "_TransactorId")]
        public int TransactorId
        {
            get { return _TransactorId; }
            set
            {
                if (_TransactorId != value) { _TransactorId = value; }
            }
        }

        string _Transactor;
        /// <summary>
        /// Transactor is nullable text while TransactorId is a required int. A row can carry an id
        /// whose display text is null, so display code should expect that.
        /// </summary>
        [Column(DbType = "VarChar(101)", Storage = "_Transactor")]
        public string Transactor
        {
            get { return _Transactor; }
            set
            {
                if (_Transactor != value) { _Transactor = value; }
            }
        }

        string _CustomerName;
        /// <summary>
        /// CustomerName is nullable, so it can be null even when other text columns on the row are
        /// filled.
        /// </summary>
        [Column(DbType = "VarChar(150)", Storage = "_CustomerName")]
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                if (_CustomerName != value) { _CustomerName = value; }
            }
        }

        int _StaffId;
        [Column(DbType = "Int NOT NULL", Storage = "_StaffId")]
        public int StaffId
        {
            get { return _StaffId; }
            set
            {
                if (_StaffId != value) { _StaffId = value; }
            }
        }

        string _Staff;
        [Column(DbType = "VarChar(101)", Storage = "_Staff")]
        public string Staff
        {
            get { return _Staff; }
            set
            {
                if (_Staff != value) { _Staff = value; }
            }
        }


        int _PointOfSaleId;
        /// <summary>
        /// PointOfSaleId and PointOfSale are both required. Every row names the point of sale it
        /// came from, as id and text.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_PointOfSaleId")]
        public int PointOfSaleId
        {
            get { return _PointOfSaleId; }
            set
            {
                if (_PointOfSaleId != value) { _PointOfSaleId = value; }
            }
        }

        string _PointOfSale;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_PointOfSale")]
        public string PointOfSale
        {
            get { return _PointOfSale; }
            set
            {
                if (_PointOfSale != value) { _PointOfSale = value; }
            }
        }

        string _Remarks;
        [Column(DbType = "VarChar(450) NOT NULL", CanBeNull = false, Storage = "_Remarks")]
        public string Remarks
        {
            get { return _Remarks; }
            set
            {
                if (_Remarks != value) { _Remarks = value; }
            }
        }

        DateTime _Date;
        /// <summary>
        /// Date and EnteredOn are separate required DateTimes. Filtering on one does not filter on
        /// the other, so reports must pick the intended field.
        /// </summary>
        [Column(DbType = "DateTime NOT NULL", Storage = "_Date")]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value) { _Date = value; }
            }
        }

        DateTime _EnteredOn;
        [Column(DbType = "DateTime NOT NULL", Storage = "_EnteredOn")]
        public DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value) { _EnteredOn = value; }
            }
        }

        string _EnteredBy;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_EnteredBy")]
        public string EnteredBy
        {
            get { return _EnteredBy; }
            set
            {
                if (_EnteredBy != value) { _EnteredBy = value; }
            }
        }
    }

    /// <summary>
    /// Read-only row shape for dbo.vw_PresaleTransactions. It has the same columns as
    /// RPTTransaction up to Cash, but no per-method payment split, and adds PresellerId and
    /// Preseller. With no primary key, it is used only for reading.
    /// </summary>
    [Table(Name = "dbo.vw_PresaleTransactions")]
    public class PresaleTransaction
    {
        public PresaleTransaction() { }

        int _JournalId;
        [Column(DbType = "Int NOT NULL", Storage = "_JournalId")]
        public int JournalId
        {
            get { return _JournalId; }
            set
            {
                if (_JournalId != value) { _JournalId = value; }
            }
        }

        int _TypeId;
        [Column(DbType = "Int NOT NULL", Storage = "_TypeId")]
        public int TypeId
        {
            get { return _TypeId; }
            set
            {
                if (_TypeId != value) { _TypeId = value; }
            }
        }

        string _Type;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Type")]
        public string Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value) { _Type = value; }
            }
        }


        string _ReceiptNo;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_ReceiptNo")]
        public string ReceiptNo
        {
            get { return _ReceiptNo; }
            set
            {
                if (_ReceiptNo != value) { _ReceiptNo = value; }
            }
        }

        decimal _Amount;
        /// <summary>
        /// Amount and Cash are the only money columns here. Code written against RPTTransaction's
        /// payment fields has no counterpart in this class.
        /// </summary>
        [Column(DbType = "Money", Storage = "_Amount")]
        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value) { _Amount = value; }
            }
        }


        decimal _Cash;
        [Column(DbType = "Money NOT NULL", Storage = "_Cash")]
        public decimal Cash
        {
            get { return _Cash; }
            set
            {
                if (_Cash != value) { _Cash = value; }
            }
        }

        int _TransactorId;
        [Column(DbType = "Int NOT NULL", Storage = "_TransactorId")]
        public int TransactorId
        {
            get { return _TransactorId; }
            set
            {
                if (_TransactorId != value) { _TransactorId = value; }
            }
        }

        string _Transactor;
        [Column(DbType = "VarChar(101)", Storage = "_Transactor")]
        public string Transactor
        {
            get { return _Transactor; }
            set
            {
                if (_Transactor != value) { _Transactor = value; }
            }
        }

        string _CustomerName;
        [Column(DbType = "VarChar(150)", Storage = "_CustomerName")]
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                if (_CustomerName != value) { _CustomerName = value; }
            }
        }

        int _PresellerId;
        /// <summary>
        /// PresellerId is a required int, while Preseller is nullable text. As with Transactor, a
        /// row can hold an id whose display text is null.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_PresellerId")]
        public int PresellerId
        {
            get { return _PresellerId; }
            set
            {
                if (_PresellerId != value) { _PresellerId = value; }
            }
        }

        string _Preseller;
        [Column(DbType = "VarChar(101)", Storage = "_Preseller")]
        public string Preseller
        {
            get { return _Preseller; }
            set
            {
                if (_Preseller != value) { _Preseller = value; }
            }
        }

        int _StaffId;
        /// <summary>
        /// StaffId and Staff sit beside PresellerId and Preseller as a second person on the same
        /// row. Each pair is mapped to its own columns.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_StaffId")]
        public int StaffId
        {
            get { return _StaffId; }
            set
            {
                if (_StaffId != value) { _StaffId = value; }
            }
        }

        string _Staff;
        [Column(DbType = "VarChar(101)", Storage = "_Staff")]
        public string Staff
        {
            get { return _Staff; }
            set
            {
                if (_Staff != value) { _Staff = value; }
            }
        }


        int _PointOfSaleId;
        [Column(DbType = "Int NOT NULL", Storage = "_PointOfSaleId")]
        public int PointOfSaleId
        {
            get { return _PointOfSaleId; }
            set
            {
                if (_PointOfSaleId != value) { _PointOfSaleId = value; }
            }
        }

        string _PointOfSale;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_PointOfSale")]
        public string PointOfSale
        {
            get { return _PointOfSale; }
            set
            {
                if (_PointOfSale != value) { _PointOfSale = value; }
            }
        }

        string _Remarks;
        [Column(DbType = "VarChar(450) NOT NULL", CanBeNull = false, Storage = "_Remarks")]
        public string Remarks
        {
            get { return _Remarks; }
            set
            {
                if (_Remarks != value) { _Remarks = value; }
            }
        }

        DateTime _Date;
        /// <summary>
        /// Date and EnteredOn are both required. New instances hold DateTime.MinValue in each until
        /// a row or caller fills them.
        /// </summary>
        [Column(DbType = "DateTime NOT NULL", Storage = "_Date")]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value) { _Date = value; }
            }
        }

        DateTime _EnteredOn;
        [Column(DbType = "DateTime NOT NULL", Storage = "_EnteredOn")]
        public DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value) { _EnteredOn = value; }
            }
        }

        string _EnteredBy;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_EnteredBy")]
        public string EnteredBy
        {
            get { return _EnteredBy; }
            set
            {
                if (_EnteredBy != value) { _EnteredBy = value; }
            }
        }
    }

    /// <summary>
    /// Read-only row shape for dbo.vw_LoyalTransactions: per-customer entries with separate Credit
    /// and Debit amounts and an optional link to a receipt and journal. With no primary key, these
    /// rows are not tracked or saved.
    /// </summary>
    [Table(Name = "dbo.vw_LoyalTransactions")]
    public class LoyalTransaction
    {
        public LoyalTransaction() { }

        int _CustomerId;
        /// <summary>
        /// CustomerId is required, so each row belongs to one customer id. Code, FullName and the
        /// amounts sit beside it on the same row.
        /// </summary>
        [Column(DbType = "Int NOT NULL", Storage = "_CustomerId")]
        public int CustomerId
        {
            get { return _CustomerId; }
            set
            {
                if (_CustomerId != value) { _CustomerId = value; }
            }
        }


        string _Code;
        [Column(DbType = "VarChar(20) NOT NULL", CanBeNull = false, Storage = "_Code")]
        public string Code
        {
            get { return _Code; }
            set
            {
                if (_Code != value) { _Code = value; }
            }
        }

        string _FullName;
        [Column(DbType = "VarChar(101)", Storage = "_FullName")]
        public string FullName
        {
            get { return _FullName; }
            set
            {
                if (_FullName != value) { _FullName = value; }
            }
        }

        decimal _Credit;
        /// <summary>
        /// Credit and Debit are separate NOT NULL decimals, not one signed amount. A running
        /// balance is therefore Credit minus Debit summed over rows, e.g. rows (10, 0) and (0, 4)
        /// give 6.
        /// </summary>
        [Column(DbType = "Money NOT NULL", Storage = "_Credit")]
        public decimal Credit
        {
            get { return _Credit; }
            set
            {
                if (_Credit != value) { _Credit = value; }
            }
        }

        decimal _Debit;
        [Column(DbType = "Money NOT NULL", Storage = "_Debit")]
        public decimal Debit
        {
            get { return _Debit; }
            set
            {
                if (_Debit != value) { _Debit = value; }
            }
        }

        string _Description;
        [Column(DbType = "VarChar(50) NOT NULL", CanBeNull = false, Storage = "_Description")]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value) { _Description = value; }
            }
        }

        DateTime _Date;
        [Column(DbType = "DateTime NOT NULL", Storage = "_Date")]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value) { _Date = value; }
            }
        }

        string _ReceiptNo;
        /// <summary>
        /// ReceiptNo is nullable here, unlike in the transaction classes above, so a loyalty row
        /// can exist without a receipt number.
        /// </summary>
        [Column(DbType = "VarChar(50)", Storage = "_ReceiptNo")]
        public string ReceiptNo
        {
            get { return _ReceiptNo; }
            set
            {
                if (_ReceiptNo != value) { _ReceiptNo = value; }
            }
        }

        int? _JournalId;
        /// <summary>
        /// JournalId is a nullable int, so a row can carry no journal. A join or lookup on it must
        /// handle null, for example by checking HasValue first.
        /// </summary>
        [Column(DbType = "Int", Storage = "_JournalId")]
        public int? JournalId
        {
            get { return _JournalId; }
            set
            {
                if (_JournalId != value) { _JournalId = value; }
            }
        }
    }
}
