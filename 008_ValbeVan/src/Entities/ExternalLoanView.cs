/*
 * Maps rows of the dbo.vw_ExternalLoans view for LINQ to SQL queries. Each row combines a loan's
 * own columns with related fields such as receipt number, type, transactor, staff, point of sale,
 * entry details, sync flag and tags. Unlike the table entities, this class raises no change events
 * and declares no primary key or associations, so a DataContext has no key by which to track or
 * update these objects. Each setter only stores its value when it differs from the current one.
 */
#pragma warning disable 1591
namespace ValbeVan.Entities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vw_ExternalLoans")]
	public class ExternalLoanView
	{
		
		/// <summary>
		/// These are plain backing fields. A setter changes only this object in memory and notifies
		/// no one.
		/// </summary>
		private int _Id;
		
		private int _Schedule;
		
		private decimal _Interest;
		
		private System.DateTime _StartDate;
		
		private int _JournalId;
		
		/// <summary>
		/// Every string field whose column is NOT NULL carries CanBeNull=false in its mapping. The
		/// others (Transactor, Staff, UniversalId and Tags) may come back null.
		/// </summary>
		private string _ReceiptNo;
		
		private int _TypeId;
		
		private string _Type;
		
		private int _TransactorId;
		
		private string _TransactorUId;
		
		private string _Transactor;
		
		/// <summary>
		/// The view declares Amount as nullable Money, unlike the plain decimal in the ExternalLoan
		/// table entity, so readers must handle a null Amount.
		/// </summary>
		private System.Nullable<decimal> _Amount;
		
		/// <summary>
		/// Cash is NOT NULL and maps to a plain decimal, so it always holds a number.
		/// </summary>
		private decimal _Cash;
		
		private int _StaffId;
		
		private string _StaffUId;
		
		private string _Staff;
		
		private int _PointOfSaleId;
		
		private string _PointOfSale;
		
		private string _Remarks;
		
		private System.DateTime _Date;
		
		private System.DateTime _EnteredOn;
		
		private string _EnteredBy;
		
		private string _UniversalId;
		
		private bool _Synced;
		
		private string _Tags;
		
		public ExternalLoanView()
		{
		}
		
		/// <summary>
		/// No IsPrimaryKey is set here; Id is an ordinary NOT NULL column of the view.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="Int NOT NULL")]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// The equality check only avoids a redundant store; no event follows either way.
				if ((this._Id != value))
				{
					this._Id = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Schedule", DbType="Int NOT NULL")]
		public int Schedule
		{
			get
			{
				return this._Schedule;
			}
			set
			{
				if ((this._Schedule != value))
				{
					this._Schedule = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Interest", DbType="Money NOT NULL")]
		public decimal Interest
		{
			get
			{
				return this._Interest;
			}
			set
			{
				if ((this._Interest != value))
				{
					this._Interest = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartDate", DbType="DateTime NOT NULL")]
		public System.DateTime StartDate
		{
			get
			{
				return this._StartDate;
			}
			set
			{
				if ((this._StartDate != value))
				{
					this._StartDate = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalId", DbType="Int NOT NULL")]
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
					this._JournalId = value;
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the string as non-nullable, matching VarChar(50) NOT NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiptNo", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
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
					this._ReceiptNo = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeId", DbType="Int NOT NULL")]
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
					this._TypeId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				// String != compares by value, so the same text in a different string instance is
				// not stored again.
				if ((this._Type != value))
				{
					this._Type = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactorId", DbType="Int NOT NULL")]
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
					this._TransactorId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransactorUId", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
		public string TransactorUId
		{
			get
			{
				return this._TransactorUId;
			}
			set
			{
				if ((this._TransactorUId != value))
				{
					this._TransactorUId = value;
				}
			}
		}
		
		/// <summary>
		/// The column is nullable VarChar(101) with no CanBeNull setting, so Transactor may be null
		/// even when TransactorId and TransactorUId hold values.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transactor", DbType="VarChar(101)")]
		public string Transactor
		{
			get
			{
				return this._Transactor;
			}
			set
			{
				if ((this._Transactor != value))
				{
					this._Transactor = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", DbType="Money")]
		public System.Nullable<decimal> Amount
		{
			get
			{
				return this._Amount;
			}
			set
			{
				// Lifted comparison on the nullable decimal treats null and any number as
				// different, and null and null as equal.
				if ((this._Amount != value))
				{
					this._Amount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cash", DbType="Money NOT NULL")]
		public decimal Cash
		{
			get
			{
				return this._Cash;
			}
			set
			{
				if ((this._Cash != value))
				{
					this._Cash = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StaffId", DbType="Int NOT NULL")]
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
					this._StaffId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StaffUId", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
		public string StaffUId
		{
			get
			{
				return this._StaffUId;
			}
			set
			{
				if ((this._StaffUId != value))
				{
					this._StaffUId = value;
				}
			}
		}
		
		/// <summary>
		/// Staff may be null in the same way as Transactor, even though StaffId and StaffUId are
		/// NOT NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Staff", DbType="VarChar(101)")]
		public string Staff
		{
			get
			{
				return this._Staff;
			}
			set
			{
				if ((this._Staff != value))
				{
					this._Staff = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PointOfSaleId", DbType="Int NOT NULL")]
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
					this._PointOfSaleId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PointOfSale", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string PointOfSale
		{
			get
			{
				return this._PointOfSale;
			}
			set
			{
				if ((this._PointOfSale != value))
				{
					this._PointOfSale = value;
				}
			}
		}
		
		/// <summary>
		/// Remarks is NOT NULL VarChar(450), so the mapping expects a string on every row.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Remarks", DbType="VarChar(450) NOT NULL", CanBeNull=false)]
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
					this._Remarks = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DateTime NOT NULL")]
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
					this._Date = value;
				}
			}
		}
		
		/// <summary>
		/// Date, EnteredOn and StartDate are three separate NOT NULL DateTime columns; none is
		/// computed from another here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnteredOn", DbType="DateTime NOT NULL")]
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
					this._EnteredOn = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnteredBy", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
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
					this._EnteredBy = value;
				}
			}
		}
		
		/// <summary>
		/// UniversalId is nullable VarChar(20), unlike TransactorUId and StaffUId, which are NOT
		/// NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UniversalId", DbType="VarChar(20)")]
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
					this._UniversalId = value;
				}
			}
		}
		
		/// <summary>
		/// Bit NOT NULL maps to a plain bool, so Synced is never null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Synced", DbType="Bit NOT NULL")]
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
					this._Synced = value;
				}
			}
		}
		
		/// <summary>
		/// Tags is a nullable VarChar(969) column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tags", DbType="VarChar(969)")]
		public string Tags
		{
			get
			{
				return this._Tags;
			}
			set
			{
				if ((this._Tags != value))
				{
					this._Tags = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
