/*
 * Maps one row of the dbo.PensionManagers table for LINQ to SQL, with change notification on each
 * mapped column and a one-to-many link to PayrollStaff rows whose PensionManagerId equals this Id.
 * A column setter does nothing when the new value equals the stored one. Otherwise it runs the
 * partial Changing hook, raises PropertyChanging, stores the value, raises PropertyChanged with
 * the property name, then runs the partial Changed hook. The staff set's attach and detach
 * callbacks keep each PayrollStaff's back-reference in step with the collection.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace ValbeVan.Entities
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PensionManagers")]
	public partial class PensionManager : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _Id;
		
		private string _Code;
		
		private string _Name;
		
		private string _UpdatedBy;
		
		private System.DateTime _UpdatedOn;
		
		/// <summary>
		/// Created once in the constructor and never replaced; the PayrollStaffs setter changes its
		/// contents, so the callbacks stay wired.
		/// </summary>
		private EntitySet<PayrollStaff> _PayrollStaffs;

		/// <summary>
		/// Partial hooks that another part of this partial class may implement; any left without a
		/// body do nothing when called.
		/// </summary>
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnCodeChanging(string value);
		partial void OnCodeChanged();
		partial void OnNameChanging(string value);
		partial void OnNameChanged();
		partial void OnUpdatedByChanging(string value);
		partial void OnUpdatedByChanged();
		partial void OnUpdatedOnChanging(System.DateTime value);
		partial void OnUpdatedOnChanged();

        /// <summary>
        /// Returns Name, which is null on a new instance until it is set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

		public PensionManager()
		{
			this._PayrollStaffs = new EntitySet<PayrollStaff>(new Action<PayrollStaff>(this.attach_PayrollStaffs), new Action<PayrollStaff>(this.detach_PayrollStaffs));
			// Runs after the staff set exists, so an OnCreated body can use PayrollStaffs.
			OnCreated();
		}
		
		/// <summary>
		/// Identity key filled by the database; AutoSync.OnInsert reads the generated value back
		/// after insert, so it stays 0 until then.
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
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				// String != compares contents, so assigning an equal string raises no events.
				if ((this._Code != value))
				{
					this.OnCodeChanging(value);
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
					this.OnCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.OnNameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatedBy", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
		public string UpdatedBy
		{
			get
			{
				return this._UpdatedBy;
			}
			set
			{
				if ((this._UpdatedBy != value))
				{
					this.OnUpdatedByChanging(value);
					this.SendPropertyChanging();
					this._UpdatedBy = value;
					this.SendPropertyChanged("UpdatedBy");
					this.OnUpdatedByChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatedOn", DbType="DateTime NOT NULL")]
		public System.DateTime UpdatedOn
		{
			get
			{
				return this._UpdatedOn;
			}
			set
			{
				if ((this._UpdatedOn != value))
				{
					this.OnUpdatedOnChanging(value);
					this.SendPropertyChanging();
					this._UpdatedOn = value;
					this.SendPropertyChanged("UpdatedOn");
					this.OnUpdatedOnChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PensionManager_PayrollStaff", Storage="_PayrollStaffs", ThisKey="Id", OtherKey="PensionManagerId")]
		public EntitySet<PayrollStaff> PayrollStaffs
		{
			get
			{
				return this._PayrollStaffs;
			}
			set
			{
				// Keeps this same set instance and loads it with the items of value in place of
				// the current ones.
				this._PayrollStaffs.Assign(value);
			}
		}

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // Shares one args object with an empty property name, so listeners learn that the
                // entity is about to change but not which property.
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

        private void attach_PayrollStaffs(PayrollStaff entity)
        {
            // Marks this manager as changing before the staff member's back-reference is set.
            this.SendPropertyChanging();
            entity.PensionManager = this;
        }

        private void detach_PayrollStaffs(PayrollStaff entity)
        {
            this.SendPropertyChanging();
            entity.PensionManager = null;
        }

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
