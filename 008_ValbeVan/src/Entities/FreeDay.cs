/*
 * Maps a row of dbo.FreeDays, which belongs to one PayrollStaff through StaffId and owns
 * WageFreeDay rows through its Id. Setting PayrollStaff moves this object between the old and new
 * staff member's FreeDays collections and copies the staff key into StaffId. Once that reference
 * is loaded or assigned, StaffId can no longer be set directly. The WageFreeDays set calls back
 * into each added or removed WageFreeDay to set or clear its FreeDay reference.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FreeDays")]
	public class FreeDay : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _StaffId;
		
		private string _Description;
		
		private int _Credit;
		
		private int _Debit;
		
		private bool _IsSpecific;
		
		private System.DateTime _ExpiryDate;
		
		private System.DateTime _EnteredOn;
		
		private string _EnteredBy;
		
		private EntitySet<WageFreeDay> _WageFreeDays;
		
		/// <summary>
		/// Starts empty. HasLoadedOrAssignedValue stays false until the staff member is loaded or
		/// the PayrollStaff setter runs, and that flag decides whether StaffId may be written
		/// directly.
		/// </summary>
		private EntityRef<PayrollStaff> _PayrollStaff;

		public FreeDay()
		{
			this._WageFreeDays = new EntitySet<WageFreeDay>(new Action<WageFreeDay>(this.attach_WageFreeDays), new Action<WageFreeDay>(this.detach_WageFreeDays));
			this._PayrollStaff = default(EntityRef<PayrollStaff>);
		}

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
					// Once the PayrollStaff reference holds a value, the key must follow it. For
					// example, after a staff member whose StaffId is 7 is assigned, setting
					// StaffId to 8 throws, while setting it to 7 is skipped by the equality check
					// above. Change the PayrollStaff property instead.
					if (this._PayrollStaff.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StaffId = value;
					this.SendPropertyChanged("StaffId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="VarChar(150) NOT NULL", CanBeNull=false)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Credit", DbType="Int NOT NULL")]
		public int Credit
		{
			get
			{
				return this._Credit;
			}
			set
			{
				if ((this._Credit != value))
				{
					this.SendPropertyChanging();
					this._Credit = value;
					this.SendPropertyChanged("Credit");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Debit", DbType="Int NOT NULL")]
		public int Debit
		{
			get
			{
				return this._Debit;
			}
			set
			{
				if ((this._Debit != value))
				{
					this.SendPropertyChanging();
					this._Debit = value;
					this.SendPropertyChanged("Debit");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsSpecific", DbType="Bit NOT NULL")]
		public bool IsSpecific
		{
			get
			{
				return this._IsSpecific;
			}
			set
			{
				if ((this._IsSpecific != value))
				{
					this.SendPropertyChanging();
					this._IsSpecific = value;
					this.SendPropertyChanged("IsSpecific");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExpiryDate", DbType="DateTime NOT NULL")]
		public System.DateTime ExpiryDate
		{
			get
			{
				return this._ExpiryDate;
			}
			set
			{
				if ((this._ExpiryDate != value))
				{
					this.SendPropertyChanging();
					this._ExpiryDate = value;
					this.SendPropertyChanged("ExpiryDate");
				}
			}
		}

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
					this.SendPropertyChanging();
					this._EnteredOn = value;
					this.SendPropertyChanged("EnteredOn");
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
					this.SendPropertyChanging();
					this._EnteredBy = value;
					this.SendPropertyChanged("EnteredBy");
				}
			}
		}

		/// <summary>
		/// Links this row's Id to WageFreeDay.FreeDayId. The setter assigns contents into the
		/// existing set, so its callbacks keep running.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FreeDay_WageFreeDay", Storage="_WageFreeDays", ThisKey="Id", OtherKey="FreeDayId")]
		public EntitySet<WageFreeDay> WageFreeDays
		{
			get
			{
				return this._WageFreeDays;
			}
			set
			{
				this._WageFreeDays.Assign(value);
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PayrollStaff_FreeDay", Storage="_PayrollStaff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
		public PayrollStaff PayrollStaff
		{
			get
			{
				return this._PayrollStaff.Entity;
			}
			set
			{
				PayrollStaff previousValue = this._PayrollStaff.Entity;
				// The second condition lets a first assignment through even when both sides are
				// null, so assigning null to a fresh object still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._PayrollStaff.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before this row is removed from the old staff
						// member's collection. If that removal calls back into this setter, the
						// previous value already reads null and the check above stops the loop.
						this._PayrollStaff.Entity = null;
						previousValue.FreeDays.Remove(this);
					}
					this._PayrollStaff.Entity = value;
					if ((value != null))
					{
						value.FreeDays.Add(this);
						// Written to the field rather than through the StaffId property, which
						// would throw now that the reference holds a value.
						this._StaffId = value.StaffId;
					}
					else
					{
						// Clearing the staff member leaves StaffId at 0, not at the old key.
						this._StaffId = default(int);
					}
					this.SendPropertyChanged("PayrollStaff");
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

		/// <summary>
		/// Runs when a WageFreeDay is added to WageFreeDays. PropertyChanging comes first so the
		/// tracker can record this row before the child's FreeDay reference is pointed here.
		/// </summary>
		private void attach_WageFreeDays(WageFreeDay entity)
		{
			this.SendPropertyChanging();
			entity.FreeDay = this;
		}

		private void detach_WageFreeDays(WageFreeDay entity)
		{
			this.SendPropertyChanging();
			// default(FreeDay) is null, so the removed WageFreeDay loses its reference to this
			// row.
			entity.FreeDay = default(FreeDay);
		}
	}
}
