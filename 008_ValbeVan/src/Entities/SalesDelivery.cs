/*
 * Maps a row of dbo.SalesDeliveries holding the delivery state of one Journal: a flag, an optional
 * time and an optional name. It shares its primary key with its Journal in a one-to-one link. The
 * Journal setter keeps Journal.SalesDelivery pointing at this object and copies the journal key
 * in, and after that JournalId cannot be set directly.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SalesDeliveries")]
	public class SalesDelivery : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _JournalId;

		private bool _Delivered;

		/// <summary>
		/// Nullable to match a DateTime column that allows NULL, so a row can have no delivery
		/// time.
		/// </summary>
		private System.Nullable<System.DateTime> _DeliveredOn;

		private string _DeliveredBy;

		private EntityRef<Journal> _Journal;

		public SalesDelivery()
		{
			this._Journal = default(EntityRef<Journal>);
		}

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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Delivered", DbType="Bit NOT NULL")]
		public bool Delivered
		{
			get
			{
				return this._Delivered;
			}
			set
			{
				// Delivered, DeliveredOn and DeliveredBy are set independently; nothing here ties
				// the flag to the time or the name.
				if ((this._Delivered != value))
				{
					this.SendPropertyChanging();
					this._Delivered = value;
					this.SendPropertyChanged("Delivered");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveredOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> DeliveredOn
		{
			get
			{
				return this._DeliveredOn;
			}
			set
			{
				// In a Nullable comparison, null against null counts as equal and raises nothing,
				// while null against any date counts as a change.
				if ((this._DeliveredOn != value))
				{
					this.SendPropertyChanging();
					this._DeliveredOn = value;
					this.SendPropertyChanged("DeliveredOn");
				}
			}
		}

		/// <summary>
		/// Neither NOT NULL nor CanBeNull=false is declared, so null is a valid stored value; the
		/// 50-character size exists only in the mapping.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveredBy", DbType="VarChar(50)")]
		public string DeliveredBy
		{
			get
			{
				return this._DeliveredBy;
			}
			set
			{
				if ((this._DeliveredBy != value))
				{
					this.SendPropertyChanging();
					this._DeliveredBy = value;
					this.SendPropertyChanged("DeliveredBy");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_SalesDelivery", Storage="_Journal", ThisKey="JournalId", OtherKey="JournalId", IsForeignKey=true)]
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
						// Clearing the old Journal's back-reference stops that Journal from
						// pointing at a delivery row that is now tied to another Journal.
						previousValue.SalesDelivery = null;
					}
					this._Journal.Entity = value;
					if ((value != null))
					{
						value.SalesDelivery = this;
						// Set after the back-reference so the key matches the newly linked
						// Journal; assigning null instead resets the key to 0.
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
