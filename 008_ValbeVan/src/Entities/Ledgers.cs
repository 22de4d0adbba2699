/*
 * Maps four reporting views for LINQ to SQL reads: daily rows per transactor, daily rows per
 * account, individual cash entries, and daily cash rows per account. None declares a primary key
 * or raises change events, so they can be queried but not written back through a DataContext. Each
 * property's Storage attribute makes LINQ to SQL fill the private field directly on load; the
 * guarded setters run only when application code assigns, and they do nothing beyond storing the
 * value.
 */
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    /// <summary>
    /// Rows from dbo.vw_DailyTransactorLedgers identified by date and transactor id and name, with
    /// Credit, Debit, Count and EnteredOn columns and no running balance column.
    /// </summary>
    [Table(Name = "dbo.vw_DailyTransactorLedgers")]
    public class DailyTransactorLedger
    {
        #region Properties

        private System.DateTime _Date;

        /// <summary>
        /// The SQL date type carries no time of day, so Date loads as a DateTime at midnight,
        /// unlike EnteredOn, which is a full DateTime.
        /// </summary>
        [Column(Storage = "_Date", DbType = "Date")]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind is skipped and the stored Kind remains.
                if (_Date != value)
                    _Date = value;
            }
        }

        private int _TransactorId;

        [Column(Storage = "_TransactorId", DbType = "Int NOT NULL")]
        public int TransactorId
        {
            get { return _TransactorId; }
            set
            {
                if (_TransactorId != value)
                    _TransactorId = value;
            }
        }

        private string _Transactor;

        /// <summary>
        /// VarChar(101) holds the transactor text; CanBeNull = false tells LINQ to SQL to treat it
        /// as non-null even though the DbType does not say NOT NULL.
        /// </summary>
        [Column(Storage = "_Transactor", DbType = "VarChar(101)", CanBeNull = false)]
        public string Transactor
        {
            get { return _Transactor; }
            set
            {
                if (_Transactor != value)
                    _Transactor = value;
            }
        }

        private decimal _Credit;

        /// <summary>
        /// Money maps to decimal, so amounts stay exact in base ten; for instance 0.10 plus 0.20
        /// gives exactly 0.30, which double arithmetic would not.
        /// </summary>
        [Column(Storage = "_Credit", DbType = "Money")]
        public decimal Credit
        {
            get { return _Credit; }
            set
            {
                // Decimal equality ignores trailing zeros, so replacing 10.5 with 10.50 is skipped
                // and the stored value keeps its original scale.
                if (_Credit != value)
                    _Credit = value;
            }
        }

        private decimal _Debit;

        [Column(Storage = "_Debit", DbType = "Money")]
        public decimal Debit
        {
            get { return _Debit; }
            set
            {
                if (_Debit != value)
                    _Debit = value;
            }
        }

        private int _Count;

        /// <summary>
        /// Count is a value read from the view, not computed by this class.
        /// </summary>
        [Column(Storage = "_Count", DbType = "Int")]
        public int Count
        {
            get { return _Count; }
            set
            {
                if (_Count != value)
                    _Count = value;
            }
        }

        private System.DateTime _EnteredOn;

        [Column(Storage = "_EnteredOn", DbType = "DateTime")]
        public System.DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value)
                    _EnteredOn = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Same columns as DailyTransactorLedger, but identified by account instead of transactor: rows
    /// from dbo.vw_DailyLedgers with Date, AccountId, the Account name, Credit, Debit, Count and
    /// EnteredOn.
    /// </summary>
    [Table(Name = "dbo.vw_DailyLedgers")]
    public class DailyLedger
    {
        #region Properties 

        private System.DateTime _Date;

        [Column(Storage = "_Date", DbType = "Date")]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                    _Date = value;
            }
        }

        private int _AccountId;

        [Column(Storage = "_AccountId", DbType = "Int NOT NULL")]
        public int AccountId
        {
            get { return _AccountId; }
            set
            {
                if (_AccountId != value)
                    _AccountId = value;
            }
        }

        private string _Account;

        /// <summary>
        /// Unlike Transactor above, the Account name is declared NOT NULL in its DbType as well as
        /// CanBeNull = false.
        /// </summary>
        [Column(Storage = "_Account", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                    _Account = value;
            }
        }

        private decimal _Credit;

        [Column(Storage = "_Credit", DbType = "Money")]
        public decimal Credit
        {
            get { return _Credit; }
            set
            {
                if (_Credit != value)
                    _Credit = value;
            }
        }

        private decimal _Debit;

        [Column(Storage = "_Debit", DbType = "Money")]
        public decimal Debit
        {
            get { return _Debit; }
            set
            {
                if (_Debit != value)
                    _Debit = value;
            }
        }

        private int _Count;

        [Column(Storage = "_Count", DbType = "Int")]
        public int Count
        {
            get { return _Count; }
            set
            {
                if (_Count != value)
                    _Count = value;
            }
        }

        private System.DateTime _EnteredOn;

        [Column(Storage = "_EnteredOn", DbType = "DateTime")]
        public System.DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value)
                    _EnteredOn = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Individual cash entries from dbo.vw_CashLedgers rather than daily rows: each carries its own
    /// Id and JournalId, a Type, ReceiptNo and Remarks, who entered it and when. Id is mapped as a
    /// plain column, not IsPrimaryKey, so this class stays read-only like the daily views.
    /// </summary>
    [Table(Name = "dbo.vw_CashLedgers")]
    public class CashLedger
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
                    _Id = value;
            }
        }

        private decimal _Credit;

        /// <summary>
        /// Here Credit and Debit are Money NOT NULL, whereas the daily views leave them without NOT
        /// NULL, so every cash entry row supplies both amounts.
        /// </summary>
        [Column(Storage = "_Credit", DbType = "Money NOT NULL")]
        public decimal Credit
        {
            get { return _Credit; }
            set
            {
                if (_Credit != value)
                    _Credit = value;
            }
        }

        private decimal _Debit;

        [Column(Storage = "_Debit", DbType = "Money NOT NULL")]
        public decimal Debit
        {
            get { return _Debit; }
            set
            {
                if (_Debit != value)
                    _Debit = value;
            }
        }

        private int _AccountId;

        [Column(Storage = "_AccountId", DbType = "Int NOT NULL")]
        public int AccountId
        {
            get { return _AccountId; }
            set
            {
                if (_AccountId != value)
                    _AccountId = value;
            }
        }

        private string _Account;

        [Column(Storage = "_Account", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                    _Account = value;
            }
        }

        private int _JournalId;

        /// <summary>
        /// JournalId is a plain integer column with no association declared, so reaching the
        /// journal takes a separate query on that id.
        /// </summary>
        [Column(Storage = "_JournalId", DbType = "Int NOT NULL")]
        public int JournalId
        {
            get { return _JournalId; }
            set
            {
                if (_JournalId != value)
                    _JournalId = value;
            }
        }

        private string _Type;

        [Column(Storage = "_Type", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Type
        {
            get { return _Type; }
            set
            {
                if (_Type != value)
                    _Type = value;
            }
        }

        private string _ReceiptNo;

        [Column(Storage = "_ReceiptNo", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string ReceiptNo
        {
            get { return _ReceiptNo; }
            set
            {
                if (_ReceiptNo != value)
                    _ReceiptNo = value;
            }
        }

        private string _Remarks;

        [Column(Storage = "_Remarks", DbType = "VarChar(450) NOT NULL", CanBeNull = false)]
        public string Remarks
        {
            get { return _Remarks; }
            set
            {
                if (_Remarks != value)
                    _Remarks = value;
            }
        }

        private System.DateTime _Date;

        /// <summary>
        /// Date here is DateTime NOT NULL and keeps a time of day, unlike the Date columns of the
        /// daily views; EnteredOn records a separate timestamp.
        /// </summary>
        [Column(Storage = "_Date", DbType = "DateTime NOT NULL")]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                    _Date = value;
            }
        }

        private string _EnteredBy;

        /// <summary>
        /// EnteredBy is stored as text of up to 50 characters, not as a numeric user id.
        /// </summary>
        [Column(Storage = "_EnteredBy", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string EnteredBy
        {
            get { return _EnteredBy; }
            set
            {
                if (_EnteredBy != value)
                    _EnteredBy = value;
            }
        }

        private System.DateTime _EnteredOn;

        [Column(Storage = "_EnteredOn", DbType = "DateTime NOT NULL")]
        public System.DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value)
                    _EnteredOn = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Daily rows from dbo.vw_DailyCashLedgers with the same columns and DbTypes as DailyLedger:
    /// Date, AccountId, Account, Credit, Debit, Count and EnteredOn; only the view it maps to
    /// differs.
    /// </summary>
    [Table(Name = "dbo.vw_DailyCashLedgers")]
    public class DailyCashLedger
    {
        #region Properties 

        private System.DateTime _Date;

        /// <summary>
        /// Because Date is date-only, rows for one day compare equal on Date, so filtering a single
        /// day can match Date exactly at midnight instead of using a range.
        /// </summary>
        [Column(Storage = "_Date", DbType = "Date")]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                    _Date = value;
            }
        }

        private int _AccountId;

        [Column(Storage = "_AccountId", DbType = "Int NOT NULL")]
        public int AccountId
        {
            get { return _AccountId; }
            set
            {
                if (_AccountId != value)
                    _AccountId = value;
            }
        }

        private string _Account;

        [Column(Storage = "_Account", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                    _Account = value;
            }
        }

        private decimal _Credit;

        [Column(Storage = "_Credit", DbType = "Money")]
        public decimal Credit
        {
            get { return _Credit; }
            set
            {
                if (_Credit != value)
                    _Credit = value;
            }
        }

        private decimal _Debit;

        [Column(Storage = "_Debit", DbType = "Money")]
        public decimal Debit
        {
            get { return _Debit; }
            set
            {
                if (_Debit != value)
                    _Debit = value;
            }
        }

        private int _Count;

        [Column(Storage = "_Count", DbType = "Int")]
        public int Count
        {
            get { return _Count; }
            set
            {
                if (_Count != value)
                    _Count = value;
            }
        }

        private System.DateTime _EnteredOn;

        /// <summary>
        /// EnteredOn keeps a time of day, so two rows with the same Date can still differ here.
        /// </summary>
        [Column(Storage = "_EnteredOn", DbType = "DateTime")]
        public System.DateTime EnteredOn
        {
            get { return _EnteredOn; }
            set
            {
                if (_EnteredOn != value)
                    _EnteredOn = value;
            }
        }

        #endregion
    }
}
