/*
 * Maps a row of dbo.StaffLogs: a dated entry with a description that belongs to one Staff member
 * and one StaffLogCategory. Each parent is held in its own EntityRef. Its setter moves this log
 * between the old and new parent's StaffLogs collections and copies the parent's key into StaffId
 * or CategoryId. Once a parent reference is loaded or assigned, the matching key can no longer be
 * set directly, and the two keys are guarded separately.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.StaffLogs")]
	public class StaffLog : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _LogId;

		private int _StaffId;

		private int _CategoryId;

		private string _Description;

		private System.DateTime _EnteredOn;

		private string _EnteredBy;

		private System.DateTime _Date;

		/// <summary>
		/// Both references start unassigned. Each one's HasLoadedOrAssignedValue flag guards only
		/// its own key, CategoryId or StaffId.
		/// </summary>
		private EntityRef<StaffLogCategory> _StaffLogCategory;

		private EntityRef<Staff> _Staff;

		public StaffLog()
		{
			this._StaffLogCategory = default(EntityRef<StaffLogCategory>);
			this._Staff = default(EntityRef<Staff>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LogId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int LogId
		{
			get
			{
				return this._LogId;
			}
			set
			{
				if ((this._LogId != value))
				{
					this.SendPropertyChanging();
					this._LogId = value;
					this.SendPropertyChanged("LogId");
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
					// Guarded by the Staff reference alone: a loaded category does not block
					// changing StaffId, and a loaded staff member does not block changing
					// CategoryId.
					if (this._Staff.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StaffId = value;
					this.SendPropertyChanged("StaffId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CategoryId", DbType="Int NOT NULL")]
		public int CategoryId
		{
			get
			{
				return this._CategoryId;
			}
			set
			{
				if ((this._CategoryId != value))
				{
					if (this._StaffLogCategory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CategoryId = value;
					this.SendPropertyChanged("CategoryId");
				}
			}
		}

		/// <summary>
		/// Up to 1050 characters is declared only in the mapping; the setter stores a string of any
		/// length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="VarChar(1050) NOT NULL", CanBeNull=false)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnteredBy", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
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
		/// Date is a separate column from EnteredOn, and the setters keep no relation between the
		/// two.
		/// </summary>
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="StaffLogCategory_StaffLog", Storage="_StaffLogCategory", ThisKey="CategoryId", OtherKey="CategoryId", IsForeignKey=true)]
		public StaffLogCategory StaffLogCategory
		{
			get
			{
				return this._StaffLogCategory.Entity;
			}
			set
			{
				StaffLogCategory previousValue = this._StaffLogCategory.Entity;
				// Passes when the category differs or has never been set, so even assigning null
				// to a fresh log goes through and marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._StaffLogCategory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before the log leaves the old category's StaffLogs. If that
						// removal calls back into this setter, the old category already reads null
						// and the equality check stops further work.
						this._StaffLogCategory.Entity = null;
						previousValue.StaffLogs.Remove(this);
					}
					this._StaffLogCategory.Entity = value;
					if ((value != null))
					{
						value.StaffLogs.Add(this);
						// Copied into the field because the CategoryId setter would throw now that
						// the reference holds a value. For a category whose CategoryId is 4, the
						// log's CategoryId becomes 4.
						this._CategoryId = value.CategoryId;
					}
					else
					{
						// Removing the category resets CategoryId to 0.
						this._CategoryId = default(int);
					}
					this.SendPropertyChanged("StaffLogCategory");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Staff_StaffLog", Storage="_Staff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
		public Staff Staff
		{
			get
			{
				return this._Staff.Entity;
			}
			set
			{
				Staff previousValue = this._Staff.Entity;
				if (((previousValue != value) 
							|| (this._Staff.HasLoadedOrAssignedValue == false)))
				{
					// Follows the same steps as the category setter, applied to the Staff
					// reference, the staff member's StaffLogs and StaffId.
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Staff.Entity = null;
						previousValue.StaffLogs.Remove(this);
					}
					this._Staff.Entity = value;
					if ((value != null))
					{
						value.StaffLogs.Add(this);
						this._StaffId = value.StaffId;
					}
					else
					{
						// With no staff member, StaffId falls back to 0 rather than keeping the
						// old key.
						this._StaffId = default(int);
					}
					this.SendPropertyChanged("Staff");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before each change with the shared empty-name args, so a DataContext listening
		/// here can copy the original values before the first edit.
		/// </summary>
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
