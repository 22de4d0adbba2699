/*
 * Maps a row of dbo.PaymentDates holding one date for a Journal. JournalId is both the primary key
 * and the foreign key, so a Journal has at most one PaymentDate, and both sides keep the link
 * through single references rather than a collection.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PaymentDates")]
	public class PaymentDate : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _JournalId;

		private System.DateTime _Date;

		private EntityRef<Journal> _Journal;

		public PaymentDate()
		{
			this._Journal = default(EntityRef<Journal>);
		}

		/// <summary>
		/// Not database-generated. The key comes from the linked Journal: either it is set here
		/// before any Journal reference exists, or the Journal setter copies it in.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalId", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
					// After a Journal has been loaded or assigned, the key can change only by
					// assigning a different Journal.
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_PaymentDate", Storage="_Journal", ThisKey="JournalId", OtherKey="JournalId", IsForeignKey=true)]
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
						// The old Journal's single PaymentDate reference is cleared, since this
						// row no longer belongs to it.
						previousValue.PaymentDate = null;
					}
					this._Journal.Entity = value;
					if ((value != null))
					{
						value.PaymentDate = this;
						// The key is whatever the Journal holds at this moment, so a Journal whose
						// own key is still 0 gives 0 here.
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
