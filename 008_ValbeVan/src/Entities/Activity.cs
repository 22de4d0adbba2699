/*
 * Maps a row of dbo.Activities to an object a LINQ to SQL DataContext can track. Each setter
 * raises PropertyChanging before storing a changed value and PropertyChanged after it, so the
 * context can snapshot the original row before the first edit. The UserActivities set runs attach
 * and detach callbacks on add and remove, which keep each UserActivity's Activity reference in
 * step with the set.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Activities")]
	public class Activity : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One instance is reused for every changing notification, and its empty property name
		/// tells listeners only that something on this object is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ActivityId;
		
		private string _Description;
		
		private EntitySet<UserActivity> _UserActivities;

		public Activity()
		{
			this._UserActivities = new EntitySet<UserActivity>(new Action<UserActivity>(this.attach_UserActivities), new Action<UserActivity>(this.detach_UserActivities));
		}

		/// <summary>
		/// IsDbGenerated means the database supplies this identity on insert, and AutoSync.OnInsert
		/// copies it back into the field afterwards, so a new object reads 0 until it is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActivityId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ActivityId
		{
			get
			{
				return this._ActivityId;
			}
			set
			{
				if ((this._ActivityId != value))
				{
					this.SendPropertyChanging();
					this._ActivityId = value;
					this.SendPropertyChanged("ActivityId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="VarChar(250) NOT NULL", CanBeNull=false)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Activity_UserActivity", Storage="_UserActivities", ThisKey="ActivityId", OtherKey="ActivityId")]
		public EntitySet<UserActivity> UserActivities
		{
			get
			{
				return this._UserActivities;
			}
			set
			{
				// Assign replaces the contents of the existing set instead of swapping the
				// instance, so the attach and detach callbacks still run for the entries it adds
				// and removes.
				this._UserActivities.Assign(value);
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

		private void attach_UserActivities(UserActivity entity)
		{
			this.SendPropertyChanging();
			entity.Activity = this;
		}

		private void detach_UserActivities(UserActivity entity)
		{
			this.SendPropertyChanging();
			entity.Activity = null;
		}
	}
}
