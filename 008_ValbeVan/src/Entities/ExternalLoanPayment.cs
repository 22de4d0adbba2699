/*
 * Maps one row of dbo.ExternalLoanPayments for LINQ to SQL. Each row is a payment on an external
 * loan that carries two nullable journal keys. LoanId links the row to its ExternalLoan. RepayId
 * is read by both the Journal and Journal2 references, and InterestId by both Journal1 and
 * Journal3, so each nullable key backs two object references. Each reference setter unhooks this
 * payment from the old object's collection, hooks it into the new one and copies the key. Each key
 * setter throws once any reference that uses that key is loaded or assigned. Every real change
 * raises PropertyChanging and then PropertyChanged.
 */
#pragma warning disable 1591
namespace ValbeVan.Entities
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ExternalLoanPayments")]
	public class ExternalLoanPayment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument with an empty name is reused for every PropertyChanging event, so
		/// raising it allocates nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _LoanId;
		
		private decimal _Amount;
		
		private decimal _Interest;
		
		private System.DateTime _Date;
		
		/// <summary>
		/// The Int column allows NULL, so a row may carry no repay journal; the value is null when
		/// neither Journal nor Journal2 supplies one.
		/// </summary>
		private System.Nullable<int> _RepayId;

		/// <summary>
		/// The same applies to the interest key, which Journal1 and Journal3 fill.
		/// </summary>
		private System.Nullable<int> _InterestId;

		private EntityRef<ExternalLoan> _ExternalLoan;
		
		/// <summary>
		/// _Journal and _Journal2 both map to RepayId, and _Journal1 and _Journal3 both map to
		/// InterestId, so each pair reads and writes one shared key field.
		/// </summary>
		private EntityRef<Journal> _Journal;

		private EntityRef<Journal> _Journal1;

		private EntityRef<Journal> _Journal2;

		private EntityRef<Journal> _Journal3;

		public ExternalLoanPayment()
		{
			// A default EntityRef holds no entity and reports no loaded or assigned value, so the
			// key setters may change the keys until a reference is set or loaded.
			this._ExternalLoan = default(EntityRef<ExternalLoan>);
			this._Journal = default(EntityRef<Journal>);
			this._Journal1 = default(EntityRef<Journal>);
			this._Journal2 = default(EntityRef<Journal>);
			this._Journal3 = default(EntityRef<Journal>);
		}
		
		/// <summary>
		/// The database fills the identity on insert, and AutoSync copies it back into the object.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoanId", DbType="Int NOT NULL")]
		public int LoanId
		{
			get
			{
				return this._LoanId;
			}
			set
			{
				if ((this._LoanId != value))
				{
					// The loan reference owns the key once it is loaded or assigned. Set
					// ExternalLoan instead, which writes _LoanId itself.
					if (this._ExternalLoan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._LoanId = value;
					this.SendPropertyChanged("LoanId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", DbType="Money NOT NULL")]
		public decimal Amount
		{
			get
			{
				return this._Amount;
			}
			set
			{
				// An equal amount returns before any event fires, so the row is not marked as
				// changed.
				if ((this._Amount != value))
				{
					this.SendPropertyChanging();
					this._Amount = value;
					this.SendPropertyChanged("Amount");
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
					this.SendPropertyChanging();
					this._Interest = value;
					this.SendPropertyChanged("Interest");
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
					this.SendPropertyChanging();
					this._Date = value;
					this.SendPropertyChanged("Date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepayId", DbType="Int")]
		public System.Nullable<int> RepayId
		{
			get
			{
				return this._RepayId;
			}
			set
			{
				// Nullable comparison decides what counts as a change: null to 5 or 5 to null is a
				// change, while null to null is not.
				if ((this._RepayId != value))
				{
					// Either reference that reads RepayId blocks a direct change to the key,
					// because that reference would otherwise hold a journal the key no longer
					// names.
					if (this._Journal.HasLoadedOrAssignedValue || this._Journal2.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RepayId = value;
					this.SendPropertyChanged("RepayId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InterestId", DbType="Int")]
		public System.Nullable<int> InterestId
		{
			get
			{
				return this._InterestId;
			}
			set
			{
				if ((this._InterestId != value))
				{
					// The interest key follows the same rule, checking both Journal1 and Journal3.
					if (this._Journal1.HasLoadedOrAssignedValue || this._Journal3.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._InterestId = value;
					this.SendPropertyChanged("InterestId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ExternalLoan_ExternalLoanPayment", Storage="_ExternalLoan", ThisKey="LoanId", OtherKey="Id", IsForeignKey=true)]
		public ExternalLoan ExternalLoan
		{
			get
			{
				return this._ExternalLoan.Entity;
			}
			set
			{
				ExternalLoan previousValue = this._ExternalLoan.Entity;
				// The block also runs when the value is unchanged but the reference was never
				// loaded, so assigning null to a fresh payment marks it as assigned and blocks
				// later LoanId changes.
				if (((previousValue != value) 
							|| (this._ExternalLoan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ExternalLoan.Entity = null;
						// The payment leaves the old loan's set, whose detach callback sets this
						// property to null. Because the field was cleared first, that nested call
						// finds nothing changed and returns.
						previousValue.ExternalLoanPayments.Remove(this);
					}
					this._ExternalLoan.Entity = value;
					if ((value != null))
					{
						// The entity is stored before Add, so the attach callback, which sets this
						// property to the same loan, finds it unchanged and returns at once. The
						// key then takes the loan's Id, which is still 0 if the loan has not yet
						// been inserted.
						value.ExternalLoanPayments.Add(this);
						this._LoanId = value.Id;
					}
					else
					{
						// Clearing the loan writes 0, not null, because LoanId is a NOT NULL int.
						this._LoanId = default(int);
					}
					this.SendPropertyChanged("ExternalLoan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_ExternalLoanPayment", Storage="_Journal", ThisKey="RepayId", OtherKey="JournalId", IsForeignKey=true)]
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
						// Each of the four journal references uses its own collection on Journal:
						// ExternalLoanPayments here, and ExternalLoanPayments1, 2 and 3 for
						// Journal1, Journal2 and Journal3.
						previousValue.ExternalLoanPayments.Remove(this);
					}
					this._Journal.Entity = value;
					if ((value != null))
					{
						value.ExternalLoanPayments.Add(this);
						// The value goes straight into RepayId, the field Journal2 also maps to.
						// For example, assigning a journal with JournalId 9 makes RepayId 9, while
						// _Journal2 keeps whatever entity it held.
						this._RepayId = value.JournalId;
					}
					else
					{
						// Clearing writes null here, unlike the loan key, because RepayId is
						// nullable.
						this._RepayId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Journal");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Journal_ExternalLoanPayment1", Storage = "_Journal1", ThisKey = "InterestId", OtherKey = "JournalId", IsForeignKey = true)]
		public Journal Journal1
		{
			get
			{
				return this._Journal1.Entity;
			}
			set
			{
				Journal previousValue = this._Journal1.Entity;
				if (((previousValue != value)
							|| (this._Journal1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Journal1.Entity = null;
						previousValue.ExternalLoanPayments1.Remove(this);
					}
					this._Journal1.Entity = value;
					if ((value != null))
					{
						value.ExternalLoanPayments1.Add(this);
						// InterestId takes the assigned journal's JournalId, or null when the
						// reference is cleared.
						this._InterestId = value.JournalId;
					}
					else
					{
						this._InterestId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Journal1");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Journal_ExternalLoanPayment2", Storage = "_Journal2", ThisKey = "RepayId", OtherKey = "JournalId", IsForeignKey = true)]
		public Journal Journal2
		{
			get
			{
				return this._Journal2.Entity;
			}
			set
			{
				Journal previousValue = this._Journal2.Entity;
				if (((previousValue != value)
							|| (this._Journal2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Journal2.Entity = null;
						previousValue.ExternalLoanPayments2.Remove(this);
					}
					this._Journal2.Entity = value;
					if ((value != null))
					{
						value.ExternalLoanPayments2.Add(this);
						// Journal2 writes the same RepayId field that Journal writes.
						this._RepayId = value.JournalId;
					}
					else
					{
						this._RepayId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Journal2");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Journal_ExternalLoanPayment3", Storage = "_Journal3", ThisKey = "InterestId", OtherKey = "JournalId", IsForeignKey = true)]
		public Journal Journal3
		{
			get
			{
				return this._Journal3.Entity;
			}
			set
			{
				Journal previousValue = this._Journal3.Entity;
				if (((previousValue != value)
							|| (this._Journal3.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Journal3.Entity = null;
						previousValue.ExternalLoanPayments3.Remove(this);
					}
					this._Journal3.Entity = value;
					if ((value != null))
					{
						value.ExternalLoanPayments3.Add(this);
						// Journal3 writes the same InterestId field that Journal1 writes.
						this._InterestId = value.JournalId;
					}
					else
					{
						this._InterestId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Journal3");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot make it null.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			System.ComponentModel.PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				// A fresh argument object is created on each call and carries the changed
				// property's name.
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
