/*
 * Maps one row of the dbo.ExternalLoans table for LINQ to SQL and keeps the in-memory links of
 * that row consistent. Each column property stores into a private field and raises
 * PropertyChanging before and PropertyChanged after a real change, and a DataContext tracks edits
 * through these events. The Journal reference and the JournalId key move together: assigning a
 * Journal copies its JournalId, and once a Journal is loaded or assigned, JournalId can no longer
 * be set directly. The ExternalLoanPayments set calls back into each payment's ExternalLoan setter
 * as payments are added or removed, so both sides of the link agree.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ExternalLoans")]
	public class ExternalLoan : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument with an empty property name is reused for every PropertyChanging
		/// event, so raising it allocates nothing. Listeners learn only that something is about to
		/// change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private decimal _Amount;
		
		private int _Schedule;
		
		private decimal _Interest;
		
		private System.DateTime _StartDate;
		
		private int _JournalId;
		
		private EntitySet<ExternalLoanPayment> _ExternalLoanPayments;
		
		private EntityRef<Journal> _Journal;
		
		public ExternalLoan()
		{
			// The attach and detach callbacks run whenever a payment enters or leaves this set, so
			// adding a payment here also points that payment's ExternalLoan at this loan.
			this._ExternalLoanPayments = new EntitySet<ExternalLoanPayment>(new Action<ExternalLoanPayment>(this.attach_ExternalLoanPayments), new Action<ExternalLoanPayment>(this.detach_ExternalLoanPayments));
			this._Journal = default(EntityRef<Journal>);
		}
		
		/// <summary>
		/// The database assigns the identity on insert, and AutoSync copies it back afterwards; a
		/// new object holds 0 until then.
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
				// An equal value skips the whole block, so reassigning the same Id raises no
				// events and does not mark the row as changed.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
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
				if ((this._Amount != value))
				{
					this.SendPropertyChanging();
					this._Amount = value;
					this.SendPropertyChanged("Amount");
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
					this.SendPropertyChanging();
					this._Schedule = value;
					this.SendPropertyChanged("Schedule");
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
					this.SendPropertyChanging();
					this._StartDate = value;
					this.SendPropertyChanged("StartDate");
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
					// Once the Journal reference is loaded or assigned, changing only the raw key
					// would leave it naming a different journal than the object, so the setter
					// throws. Change the Journal property instead, which rewrites the key itself.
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ExternalLoan_ExternalLoanPayment", Storage="_ExternalLoanPayments", ThisKey="Id", OtherKey="LoanId")]
		public EntitySet<ExternalLoanPayment> ExternalLoanPayments
		{
			get
			{
				return this._ExternalLoanPayments;
			}
			set
			{
				// Assign fills the existing EntitySet rather than replacing the field, so the set
				// stays wired to the callbacks set up in the constructor.
				this._ExternalLoanPayments.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_ExternalLoan", Storage="_Journal", ThisKey="JournalId", OtherKey="JournalId", IsForeignKey=true)]
		public Journal Journal
		{
			get
			{
				return this._Journal.Entity;
			}
			set
			{
				Journal previousValue = this._Journal.Entity;
				// The block also runs when the value is unchanged but nothing was ever loaded, so
				// a first assignment of null still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._Journal.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The reference is cleared before the old journal's collection drops this
					// loan, so any call back into this setter from that Remove finds the link
					// already gone.
					if ((previousValue != null))
					{
						this._Journal.Entity = null;
						previousValue.ExternalLoans.Remove(this);
					}
					this._Journal.Entity = value;
					if ((value != null))
					{
						value.ExternalLoans.Add(this);
						// The key follows the object: a journal with JournalId 42 sets _JournalId
						// to 42, and null resets it to 0. The field is written directly, which
						// bypasses the throwing check in the JournalId setter.
						this._JournalId = value.JournalId;
					}
					else
					{
						this._JournalId = default(int);
					}
					this.SendPropertyChanged("Journal");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The handler is copied to a local before the null check, so a listener that unsubscribes
		/// between the check and the call cannot cause a null reference.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			System.ComponentModel.PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one names the property, and it builds a new argument
		/// object on each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_ExternalLoanPayments(ExternalLoanPayment entity)
		{
			// Raising the event on the loan records the loan as altered before the payment's
			// ExternalLoan setter links it here and copies this loan's Id into LoanId.
			this.SendPropertyChanging();
			entity.ExternalLoan = this;
		}
		
		private void detach_ExternalLoanPayments(ExternalLoanPayment entity)
		{
			this.SendPropertyChanging();
			// Setting ExternalLoan to null on removal makes that setter reset the payment's LoanId
			// to 0.
			entity.ExternalLoan = null;
		}
	}
}
#pragma warning restore 1591
