/*
 * Maps a row of dbo.ChequeLogs to a change-tracked object that holds a cheque ID, a status ID,
 * remarks, and who entered the row and when. It has no association properties: ChequeId and
 * StatusId are plain integer columns, so setting them changes only the stored number and never
 * loads or checks a related row. Each setter raises PropertyChanging and PropertyChanged only
 * around a real change.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ChequeLogs")]
	public class ChequeLog : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _LogId;
		
		private int _ChequeId;
		
		private int _StatusId;
		
		private string _Remarks;
		
		private string _EnteredBy;
		
		private System.DateTime _EnteredOn;

		public ChequeLog()
		{
		}

		/// <summary>
		/// The database supplies this value on insert and AutoSync.OnInsert copies it back, so a
		/// value set here before the insert is not the one stored.
		/// </summary>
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChequeId", DbType="Int NOT NULL")]
		public int ChequeId
		{
			get
			{
				return this._ChequeId;
			}
			set
			{
				// Unlike the foreign key setters in the other entity classes, this one has no
				// EntityRef guard, so it accepts any value and checks no referenced cheque.
				if ((this._ChequeId != value))
				{
					this.SendPropertyChanging();
					this._ChequeId = value;
					this.SendPropertyChanged("ChequeId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusId", DbType="Int NOT NULL")]
		public int StatusId
		{
			get
			{
				return this._StatusId;
			}
			set
			{
				if ((this._StatusId != value))
				{
					this.SendPropertyChanging();
					this._StatusId = value;
					this.SendPropertyChanged("StatusId");
				}
			}
		}

		/// <summary>
		/// CanBeNull=false and the VarChar(670) size are declared only in the mapping; the setter
		/// itself stores any string, including null or longer text.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Remarks", DbType="VarChar(670) NOT NULL", CanBeNull=false)]
		public string Remarks
		{
			get
			{
				return this._Remarks;
			}
			set
			{
				// String != compares contents, so assigning an equal but distinct string raises no
				// events.
				if ((this._Remarks != value))
				{
					this.SendPropertyChanging();
					this._Remarks = value;
					this.SendPropertyChanged("Remarks");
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
