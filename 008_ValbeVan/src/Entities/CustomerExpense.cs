/*
 * Maps one row of dbo.CustomerExpenses through LINQ to SQL, linking two Journal rows.
 * ExpenseJournalId and CreditJournalId together form the composite primary key, and each is also a
 * foreign key with its own association property. Setting an association copies the Journal's
 * JournalId into the key field and moves this entity between the old and new Journal's reverse
 * collections. Setting a key directly is refused once its association has a value, and every
 * change raises PropertyChanging before and PropertyChanged after.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace ValbeVan.Entities
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CustomerExpenses")]
	public class CustomerExpense : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty name serves every changing notification, so listeners
		/// are not told which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ExpenseJournalId;
		
		private int _CreditJournalId;
		
		private EntityRef<Journal> _Journal;
		
		private EntityRef<Journal> _Journal1;

		public CustomerExpense()
		{
			// A default EntityRef has no loaded or assigned value, which lets the key setters
			// accept changes until a Journal is attached.
			this._Journal = default(EntityRef<Journal>);
			this._Journal1 = default(EntityRef<Journal>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpenseJournalId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int ExpenseJournalId
		{
			get
			{
				return this._ExpenseJournalId;
			}
			set
			{
				if ((this._ExpenseJournalId != value))
				{
					// Once the Journal reference has a value, the key must come from it, so a
					// differing key would leave the two disagreeing and is rejected.
					if (this._Journal.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ExpenseJournalId = value;
					this.SendPropertyChanged("ExpenseJournalId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditJournalId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int CreditJournalId
		{
			get
			{
				return this._CreditJournalId;
			}
			set
			{
				if ((this._CreditJournalId != value))
				{
					if (this._Journal1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CreditJournalId = value;
					this.SendPropertyChanged("CreditJournalId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_CustomerExpense", Storage="_Journal", ThisKey="ExpenseJournalId", OtherKey="JournalId", IsForeignKey=true)]
		public Journal Journal
		{
			get
			{
				return this._Journal.Entity;
			}
			set
			{
				Journal previousValue = this._Journal.Entity;
				// The second test lets even a same-value or null assignment on an unloaded
				// reference go through, marking the reference as assigned.
				if (((previousValue != value) 
							|| (this._Journal.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before this entity is removed from the old
						// Journal's collection, so it no longer points there during the removal.
						this._Journal.Entity = null;
						previousValue.CustomerExpenses.Remove(this);
					}
					this._Journal.Entity = value;
					if ((value != null))
					{
						value.CustomerExpenses.Add(this);
						// Writes the field rather than the property, whose setter would throw now
						// that the reference is assigned; a Journal with JournalId 7 gives
						// ExpenseJournalId 7, and null gives 0.
						this._ExpenseJournalId = value.JournalId;
					}
					else
					{
						this._ExpenseJournalId = default(int);
					}
					this.SendPropertyChanged("Journal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_CustomerExpense1", Storage="_Journal1", ThisKey="CreditJournalId", OtherKey="JournalId", IsForeignKey=true)]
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
						// The credit association's reverse side is CustomerExpenses1, kept
						// separate from the expense side's CustomerExpenses.
						previousValue.CustomerExpenses1.Remove(this);
					}
					this._Journal1.Entity = value;
					if ((value != null))
					{
						value.CustomerExpenses1.Add(this);
						this._CreditJournalId = value.JournalId;
					}
					else
					{
						this._CreditJournalId = default(int);
					}
					this.SendPropertyChanged("Journal1");
				}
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
				// A new argument object carries the property name on each call, unlike the shared
				// changing arguments.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
    }
}
