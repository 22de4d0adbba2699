/*
 * Maps each row of the dbo.vw_Refunds database view onto a RefundView object through LINQ to SQL
 * attribute mapping. When a row loads, each mapped column is written straight into the private
 * field named in its Storage setting. Three computed properties are not mapped to any column:
 * Status, AuthorizedOrRejected and Highlight. They derive display text and a flag from the loaded
 * values each time they are read. The class has no change notification, so its setters only store
 * the new value.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ValbeVan.Common.Extensions;
namespace ValbeVan.Entities
{
    /// <summary>
    /// No column is marked IsPrimaryKey, so LINQ to SQL can read these rows but will not insert,
    /// update or delete them through a DataContext.
    /// </summary>
    [Table(Name = "dbo.vw_Refunds")]
    public class RefundView
    {
        /// <summary>
        /// LINQ to SQL builds each row's object through this public parameterless constructor
        /// before it fills the column fields.
        /// </summary>
        public RefundView()
        {
        }
        
        /// <summary>
        /// Because Storage is set, loading writes _RefundId directly and skips this setter.
        /// Renaming the field therefore also requires changing the Storage string.
        /// </summary>
        [Column(Storage = "_RefundId", DbType = "Int NOT NULL")]
        public int RefundId
        {
            get
            {
                return _RefundId;
            }
            set
            {
                // The inequality guard only skips a redundant write. Nothing is raised on change,
                // so the result is the same either way; every setter below follows this pattern.
                if ((_RefundId != value))
                {
                    _RefundId = value;
                }
            }
        }
        
        /// <summary>
        /// CanBeNull = false declares the column non-null to LINQ to SQL. The setter itself still
        /// accepts null when code assigns it.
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
        
        [Column(Storage = "_Description", DbType = "VarChar(60) NOT NULL", CanBeNull = false)]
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

        /// <summary>
        /// Casts the stored integer to RefundStatus and asks the GetName extension for its text.
        /// This property has no column, so LINQ to SQL cannot translate a query that filters or
        /// sorts on Status to SQL; query on StatusId instead.
        /// </summary>
        public string Status => ((RefundStatus)StatusId).GetName();

        /// <summary>
        /// StatusId is the raw value behind Status. Any integer casts to the enum without error,
        /// even one with no named member.
        /// </summary>
        [Column(Storage = "_StatusId", DbType = "Int NOT NULL")]
        public int StatusId
        {
            get
            {
                return _StatusId;
            }
            set
            {
                if ((_StatusId != value))
                {
                    _StatusId = value;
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
        /// The column is declared Float while the property is decimal, so LINQ to SQL converts the
        /// value on load. Discount and Net below use the same mapping.
        /// </summary>
        [Column(Storage = "_Gross", DbType = "Float")]
        public decimal Gross
        {
            get
            {
                return _Gross;
            }
            set
            {
                if ((_Gross != value))
                {
                    _Gross = value;
                }
            }
        }
        
        [Column(Storage = "_Discount", DbType = "Float")]
        public decimal Discount
        {
            get
            {
                return _Discount;
            }
            set
            {
                if ((_Discount != value))
                {
                    _Discount = value;
                }
            }
        }
        
        [Column(Storage = "_Net", DbType = "Float")]
        public decimal Net
        {
            get
            {
                return _Net;
            }
            set
            {
                if ((_Net != value))
                {
                    _Net = value;
                }
            }
        }
        
        /// <summary>
        /// EnteredBy is a NOT NULL column. Highlight relies on this, because a null AuthorizedBy or
        /// PaidBy can then never equal it.
        /// </summary>
        [Column(Storage = "_EnteredBy", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string EnteredBy
        {
            get
            {
                return _EnteredBy;
            }
            set
            {
                if ((_EnteredBy != value))
                {
                    _EnteredBy = value;
                }
            }
        }
        
        [Column(Storage = "_EnteredOn", DbType = "DateTime NOT NULL")]
        public System.DateTime EnteredOn
        {
            get
            {
                return _EnteredOn;
            }
            set
            {
                if ((_EnteredOn != value))
                {
                    _EnteredOn = value;
                }
            }
        }
        
        [Column(Storage = "_Rejection", DbType = "NVarChar(4000)")]
        public string Rejection
        {
            get
            {
                return _Rejection;
            }
            set
            {
                if ((_Rejection != value))
                {
                    _Rejection = value;
                }
            }
        }
        
        [Column(Storage = "_RejectedBy", DbType = "VarChar(50)")]
        public string RejectedBy
        {
            get
            {
                return _RejectedBy;
            }
            set
            {
                if ((_RejectedBy != value))
                {
                    _RejectedBy = value;
                }
            }
        }
        
        /// <summary>
        /// RejectedOn, like the authorization and payment date columns, is nullable and stays null
        /// when the view returns no value.
        /// </summary>
        [Column(Storage = "_RejectedOn", DbType = "DateTime")]
        public System.Nullable<System.DateTime> RejectedOn
        {
            get
            {
                return _RejectedOn;
            }
            set
            {
                if ((_RejectedOn != value))
                {
                    _RejectedOn = value;
                }
            }
        }
        
        /// <summary>
        /// The column name is bracketed because AUTHORIZATION is a reserved word in SQL Server, so
        /// the generated SQL must quote it.
        /// </summary>
        [Column(Name = "[Authorization]", Storage = "_Authorization", DbType = "NVarChar(4000)")]
        public string Authorization
        {
            get
            {
                return _Authorization;
            }
            set
            {
                if ((_Authorization != value))
                {
                    _Authorization = value;
                }
            }
        }
        
        [Column(Storage = "_AuthorizedBy", DbType = "VarChar(50)")]
        public string AuthorizedBy
        {
            get
            {
                return _AuthorizedBy;
            }
            set
            {
                if ((_AuthorizedBy != value))
                {
                    _AuthorizedBy = value;
                }
            }
        }
        
        [Column(Storage = "_AuthorizedOn", DbType = "DateTime")]
        public System.Nullable<System.DateTime> AuthorizedOn
        {
            get
            {
                return _AuthorizedOn;
            }
            set
            {
                if ((_AuthorizedOn != value))
                {
                    _AuthorizedOn = value;
                }
            }
        }

        /// <summary>
        /// Summarises the decision from AuthorizedBy alone. Whether a refund counts as authorized
        /// depends on AuthorizedBy being non-null, not on the Authorization text.
        /// </summary>
        public string AuthorizedOrRejected
        {
            get
            {
                try
                {
                    // For example, with AuthorizedBy null and Rejection "Duplicate Receipt" the
                    // result is "Rejected duplicate receipt". With AuthorizedBy set and
                    // Authorization "Approved" it is "Authorized approved". ToLower uses the
                    // current culture.
                    return AuthorizedBy == null ? $"Rejected {Rejection.ToLower()}" : $"Authorized {Authorization.ToLower()}";
                }
                catch (Exception)
                {
                    // This branch is reached when the chosen text is null and ToLower throws. A
                    // row with neither an authorizer nor a rejection reason therefore reads
                    // "Pending", and so does a row whose AuthorizedBy is set but whose
                    // Authorization is null.
                    return "Pending";
                }
            }
        }

        /// <summary>
        /// Payment, PaidBy and PaidOn are nullable columns, so a refund that has not been paid
        /// simply loads them as null.
        /// </summary>
        [Column(Storage = "_Payment", DbType = "NVarChar(4000)")]
        public string Payment
        {
            get
            {
                return _Payment;
            }
            set
            {
                if ((_Payment != value))
                {
                    _Payment = value;
                }
            }
        }
        
        [Column(Storage = "_PaidBy", DbType = "VarChar(50)")]
        public string PaidBy
        {
            get
            {
                return _PaidBy;
            }
            set
            {
                if ((_PaidBy != value))
                {
                    _PaidBy = value;
                }
            }
        }
        
        [Column(Storage = "_PaidOn", DbType = "DateTime")]
        public System.Nullable<System.DateTime> PaidOn
        {
            get
            {
                return _PaidOn;
            }
            set
            {
                if ((_PaidOn != value))
                {
                    _PaidOn = value;
                }
            }
        }
        
        /// <summary>
        /// JournalId is a nullable int, so null means the view returned no journal for this row
        /// rather than id 0.
        /// </summary>
        [Column(Storage = "_JournalId", DbType = "Int")]
        public System.Nullable<int> JournalId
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
        
        [Column(Storage = "_PaymentReceiptNo", DbType = "VarChar(50)")]
        public string PaymentReceiptNo
        {
            get
            {
                return _PaymentReceiptNo;
            }
            set
            {
                if ((_PaymentReceiptNo != value))
                {
                    _PaymentReceiptNo = value;
                }
            }
        }
        
        /// <summary>
        /// AmountPaid and CashPaid are mapped from Money columns to nullable decimals. Null means
        /// no value, and it is never treated as zero here.
        /// </summary>
        [Column(Storage = "_AmountPaid", DbType = "Money")]
        public System.Nullable<decimal> AmountPaid
        {
            get
            {
                return _AmountPaid;
            }
            set
            {
                if ((_AmountPaid != value))
                {
                    _AmountPaid = value;
                }
            }
        }
        
        [Column(Storage = "_CashPaid", DbType = "Money")]
        public System.Nullable<decimal> CashPaid
        {
            get
            {
                return _CashPaid;
            }
            set
            {
                if ((_CashPaid != value))
                {
                    _CashPaid = value;
                }
            }
        }
        
        /// <summary>
        /// The view supplies both the id and the Transactor text column. Nothing in this class
        /// keeps the two consistent; the same holds for StaffId with Staff and PointOfSaleId with
        /// PointOfSale.
        /// </summary>
        [Column(Storage = "_TransactorId", DbType = "Int")]
        public System.Nullable<int> TransactorId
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
        
        [Column(Storage = "_StaffId", DbType = "Int")]
        public System.Nullable<int> StaffId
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
        
        [Column(Storage = "_PointOfSaleId", DbType = "Int")]
        public System.Nullable<int> PointOfSaleId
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
        
        [Column(Storage = "_PointOfSale", DbType = "VarChar(50)")]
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
        /// PaymentRemarks is a nullable VarChar(450) column and is not used by any computed
        /// property.
        /// </summary>
        [Column(Storage = "_PaymentRemarks", DbType = "VarChar(450)")]
        public string PaymentRemarks
        {
            get
            {
                return _PaymentRemarks;
            }
            set
            {
                if ((_PaymentRemarks != value))
                {
                    _PaymentRemarks = value;
                }
            }
        }

        /// <summary>
        /// True when one user filled two roles: EnteredBy equals AuthorizedBy, EnteredBy equals
        /// PaidBy, or PaidBy equals AuthorizedBy. String == compares values ordinally and
        /// case-sensitively. For example, EnteredBy "clerk1" with AuthorizedBy "clerk1" gives true,
        /// while "clerk1" against "Clerk1" gives false.
        /// </summary>
        public bool Highlight => EnteredBy == AuthorizedBy || EnteredBy == PaidBy ||
            (PaidBy == AuthorizedBy && (!string.IsNullOrEmpty(PaidBy) && !string.IsNullOrEmpty(AuthorizedBy)));

        /// <summary>
        /// These backing fields are the targets that LINQ to SQL writes through the Storage names.
        /// Each one keeps its type default, such as 0 or null, until a row is loaded or a setter
        /// runs.
        /// </summary>
        private int _RefundId;
        private string _ReceiptNo;
        private string _Description;
        private int _StatusId;
        private int _TypeId;
        private decimal _Gross;
        private decimal _Discount;
        private decimal _Net;
        private string _EnteredBy;
        private System.DateTime _EnteredOn;
        private string _Rejection;
        private string _RejectedBy;
        /// <summary>
        /// Nullable date fields hold null for a missing value instead of DateTime.MinValue.
        /// _EnteredOn, by contrast, is a plain DateTime matching its NOT NULL column.
        /// </summary>
        private System.Nullable<System.DateTime> _RejectedOn;
        private string _Authorization;
        private string _AuthorizedBy;
        private System.Nullable<System.DateTime> _AuthorizedOn;
        private string _Payment;
        private string _PaidBy;
        private System.Nullable<System.DateTime> _PaidOn;
        private System.Nullable<int> _JournalId;
        private string _PaymentReceiptNo;
        /// <summary>
        /// Like the other nullable numeric fields, these distinguish an absent amount from a zero
        /// amount.
        /// </summary>
        private System.Nullable<decimal> _AmountPaid;
        private System.Nullable<decimal> _CashPaid;
        private System.Nullable<int> _TransactorId;
        private string _Transactor;
        private System.Nullable<int> _StaffId;
        private string _Staff;
        private System.Nullable<int> _PointOfSaleId;
        private string _PointOfSale;
        private string _PaymentRemarks;
    }
}
