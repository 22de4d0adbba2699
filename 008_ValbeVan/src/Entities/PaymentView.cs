/*
 * Maps rows of the dbo.vw_Payments database view onto objects for LINQ to SQL. Each row joins a
 * payment with its journal transaction, the person transacting, the staff member and the point of
 * sale, giving ids and display text side by side. Each column is a private field with a property,
 * and the Column attribute's Storage names that field. Setters only assign when the value changes.
 * No setter raises a change event, so this type only carries data read from the view.
 */
using System;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    /// <summary>
    /// LINQ to SQL turns queries over this type into SELECT statements against the named view.
    /// </summary>
    [Table(Name = "dbo.vw_Payments")]
    public class PaymentView
    {
        /// <summary>
        /// Each Column's Storage names one of these fields, so LINQ to SQL writes them directly
        /// when it builds an object from a row, without calling the setters. Renaming a field
        /// without changing its Storage string breaks the mapping.
        /// </summary>
        private int _PaymentId;

        private int _TypeId;

        private string _Type;

        private decimal _Amount;

        private decimal _Cash;

        private string _Ref;

        private string _Description;

        private int _JournalId;

        private int _TransactionTypeId;

        private string _TransactionType;

        private string _ReceiptNo;

        private decimal _TransactionAmount;

        private decimal _TransactionCash;

        private int _TransactorId;

        private string _Transactor;

        private string _CustomerName;

        private int _StaffId;

        private string _Staff;

        private int _PointOfSaleId;

        private string _PointOfSale;

        private System.DateTime _Date;

        /// <summary>
        /// LINQ to SQL needs a parameterless constructor to create the object before filling its
        /// fields.
        /// </summary>
        public PaymentView()
        {
        }

        /// <summary>
        /// An Int NOT NULL column maps to a plain int, because the database always returns a value
        /// for it.
        /// </summary>
        [Column(Storage = "_PaymentId", DbType = "Int NOT NULL")]
        public int PaymentId
        {
            get
            {
                return _PaymentId;
            }
            set
            {
                // Every setter in this class uses the same inequality check. Since nothing else
                // happens in the setter, skipping an equal value has no visible effect.
                if ((_PaymentId != value))
                {
                    _PaymentId = value;
                }
            }
        }

        [Column(Storage = "_TypeId", DbType = "Int NOT NULL")]
        public int TypeId
        {
            get
            {
                return _TypeId;
            }
            set
            {
                if ((_TypeId != value))
                {
                    _TypeId = value;
                }
            }
        }

        /// <summary>
        /// VarChar(14) has no NOT NULL, so the view may return null here. Code that reads Type must
        /// handle null. The same is true of Ref, Transactor, CustomerName and Staff.
        /// </summary>
        [Column(Storage = "_Type", DbType = "VarChar(14)")]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if ((_Type != value))
                {
                    _Type = value;
                }
            }
        }

        /// <summary>
        /// SQL money keeps four decimal places. It maps to decimal, so amounts such as 12.3456 come
        /// through without binary rounding.
        /// </summary>
        [Column(Storage = "_Amount", DbType = "Money NOT NULL")]
        public decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                if ((_Amount != value))
                {
                    _Amount = value;
                }
            }
        }

        [Column(Storage = "_Cash", DbType = "Money NOT NULL")]
        public decimal Cash
        {
            get
            {
                return _Cash;
            }
            set
            {
                if ((_Cash != value))
                {
                    _Cash = value;
                }
            }
        }

        [Column(Storage = "_Ref", DbType = "VarChar(150)")]
        public string Ref
        {
            get
            {
                return _Ref;
            }
            set
            {
                if ((_Ref != value))
                {
                    _Ref = value;
                }
            }
        }

        /// <summary>
        /// CanBeNull = false matches the NOT NULL in DbType and tells LINQ to SQL that this string
        /// is never null. String columns that allow null leave out the flag and keep the default.
        /// </summary>
        [Column(Storage = "_Description", DbType = "VarChar(750) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if ((_Description != value))
                {
                    _Description = value;
                }
            }
        }

        [Column(Storage = "_JournalId", DbType = "Int NOT NULL")]
        public int JournalId
        {
            get
            {
                return _JournalId;
            }
            set
            {
                if ((_JournalId != value))
                {
                    _JournalId = value;
                }
            }
        }

        /// <summary>
        /// This is the key for TransactionType. TypeId/Type, TransactorId/Transactor, StaffId/Staff
        /// and PointOfSaleId/PointOfSale are paired the same way, so filters can use the key while
        /// displays use the text.
        /// </summary>
        [Column(Storage = "_TransactionTypeId", DbType = "Int NOT NULL")]
        public int TransactionTypeId
        {
            get
            {
                return _TransactionTypeId;
            }
            set
            {
                if ((_TransactionTypeId != value))
                {
                    _TransactionTypeId = value;
                }
            }
        }

        [Column(Storage = "_TransactionType", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string TransactionType
        {
            get
            {
                return _TransactionType;
            }
            set
            {
                if ((_TransactionType != value))
                {
                    _TransactionType = value;
                }
            }
        }

        /// <summary>
        /// ReceiptNo is declared NOT NULL and CanBeNull = false, so every row in the view has a
        /// receipt number string.
        /// </summary>
        [Column(Storage = "_ReceiptNo", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string ReceiptNo
        {
            get
            {
                return _ReceiptNo;
            }
            set
            {
                if ((_ReceiptNo != value))
                {
                    _ReceiptNo = value;
                }
            }
        }

        [Column(Storage = "_TransactionAmount", DbType = "Money")]
        public decimal TransactionAmount
        {
            get
            {
                return _TransactionAmount;
            }
            set
            {
                if ((_TransactionAmount != value))
                {
                    _TransactionAmount = value;
                }
            }
        }

        /// <summary>
        /// TransactionCash is Money NOT NULL and maps to decimal, in the same way as Cash on the
        /// payment itself.
        /// </summary>
        [Column(Storage = "_TransactionCash", DbType = "Money NOT NULL")]
        public decimal TransactionCash
        {
            get
            {
                return _TransactionCash;
            }
            set
            {
                if ((_TransactionCash != value))
                {
                    _TransactionCash = value;
                }
            }
        }

        [Column(Storage = "_TransactorId", DbType = "Int NOT NULL")]
        public int TransactorId
        {
            get
            {
                return _TransactorId;
            }
            set
            {
                if ((_TransactorId != value))
                {
                    _TransactorId = value;
                }
            }
        }

        /// <summary>
        /// Transactor allows null but TransactorId does not. A row can therefore have an id of a
        /// person transacting with no name text, and display code should expect that case.
        /// </summary>
        [Column(Storage = "_Transactor", DbType = "VarChar(101)")]
        public string Transactor
        {
            get
            {
                return _Transactor;
            }
            set
            {
                if ((_Transactor != value))
                {
                    _Transactor = value;
                }
            }
        }

        [Column(Storage = "_CustomerName", DbType = "VarChar(150)")]
        public string CustomerName
        {
            get
            {
                return _CustomerName;
            }
            set
            {
                if ((_CustomerName != value))
                {
                    _CustomerName = value;
                }
            }
        }

        [Column(Storage = "_StaffId", DbType = "Int NOT NULL")]
        public int StaffId
        {
            get
            {
                return _StaffId;
            }
            set
            {
                if ((_StaffId != value))
                {
                    _StaffId = value;
                }
            }
        }

        /// <summary>
        /// Staff follows the same rule as Transactor. StaffId is always present, but the name text
        /// may be null.
        /// </summary>
        [Column(Storage = "_Staff", DbType = "VarChar(101)")]
        public string Staff
        {
            get
            {
                return _Staff;
            }
            set
            {
                if ((_Staff != value))
                {
                    _Staff = value;
                }
            }
        }

        [Column(Storage = "_PointOfSaleId", DbType = "Int NOT NULL")]
        public int PointOfSaleId
        {
            get
            {
                return _PointOfSaleId;
            }
            set
            {
                if ((_PointOfSaleId != value))
                {
                    _PointOfSaleId = value;
                }
            }
        }

        /// <summary>
        /// PointOfSale is NOT NULL with CanBeNull = false, so unlike the staff and transactor names
        /// this display text is always set.
        /// </summary>
        [Column(Storage = "_PointOfSale", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string PointOfSale
        {
            get
            {
                return _PointOfSale;
            }
            set
            {
                if ((_PointOfSale != value))
                {
                    _PointOfSale = value;
                }
            }
        }

        /// <summary>
        /// DateTime NOT NULL maps to System.DateTime. The setter's inequality compares ticks only,
        /// so a value that differs only in DateTimeKind is treated as equal and is not written.
        /// </summary>
        [Column(Storage = "_Date", DbType = "DateTime NOT NULL")]
        public System.DateTime Date
        {
            get
            {
                return _Date;
            }
            set
            {
                if ((_Date != value))
                {
                    _Date = value;
                }
            }
        }
    }
}
