/*
 * Maps a row of the dbo.Rooms table onto a LINQ to SQL entity and keeps its object graph and
 * foreign keys consistent. Every column property raises PropertyChanging before and
 * PropertyChanged after an actual change, so a DataContext can track edits. Child collections
 * (logs, cleans, reserved rooms) are EntitySets whose attach and detach callbacks set or clear
 * each child's Room back-reference. Parent references (RoomType, Floor) are EntityRefs whose
 * setters keep the raw foreign-key id and the parent's Rooms collection in step. Price, Status and
 * StatusDescription carry no mapping attributes and are computed helpers layered over the mapped
 * data.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Entities
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Rooms")]
	public class Room : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Not mapped to any column; a value of zero or less means the room has no price of its
		/// own.
		/// </summary>
		private decimal _price;
		
		private int _Id;
		
		private int _RoomTypeId;
		
		private string _Code;
		
		private string _Description;

		private int _StatusId;
		
		private string _UpdatedBy;
		
		private global::System.DateTime _UpdatedOn;
		
		private int _No;
		
		private int _FloorId;
		
		private EntitySet<RoomLog> _RoomLogs;
		
		private EntitySet<RoomClean> _RoomCleans;
		
		private EntitySet<ReservedRoom> _ReservedRooms;
		
		private EntityRef<RoomType> _RoomType;
		
		private EntityRef<Floor> _Floor;

		public decimal Price
		{
			// Parsed as _price > 0 ? _price : (RoomType?.Price ?? 0). For example, _price 95
			// returns 95; _price 0 with a room type priced 120 returns 120; _price 0 with no room
			// type returns 0. A negative _price also falls back.
			get => _price > 0 ? _price : RoomType?.Price ?? default;
			set { _price = value; }
		}

		/// <summary>
		/// A plain cast in both directions, so an int with no matching RoomStatus member still
		/// converts without error.
		/// </summary>
		public RoomStatus Status { get => (RoomStatus) StatusId; set => StatusId = (int) value; }
		public string StatusDescription
		{
			get
			{
				// Three statuses get fixed wording; every other status falls through to the
				// GetName extension.
				switch (Status)
				{
					case RoomStatus.OnHouseUse:
						return "on house use";
					case RoomStatus.OutOfOrder:
						return "Out of Order";
					case RoomStatus.OutOfService:
						return "Out of Service";
					default:
						return Status.GetName();
				}
			}

		}

		/// <summary>
		/// Returns Description unchanged, so it is null on a freshly constructed room.
		/// </summary>
		public override string ToString() { return this.Description; }

		/// <summary>
		/// Each EntitySet is built with attach and detach callbacks so that adding or removing a
		/// child updates that child's Room reference. The default EntityRefs start with no loaded
		/// or assigned value.
		/// </summary>
		public Room()
		{
			this._RoomLogs = new EntitySet<RoomLog>(new Action<RoomLog>(this.attach_RoomLogs), new Action<RoomLog>(this.detach_RoomLogs));
			this._RoomCleans = new EntitySet<RoomClean>(new Action<RoomClean>(this.attach_RoomCleans), new Action<RoomClean>(this.detach_RoomCleans));
			this._ReservedRooms = new EntitySet<ReservedRoom>(new Action<ReservedRoom>(this.attach_ReservedRooms), new Action<ReservedRoom>(this.detach_ReservedRooms));
			this._RoomType = default(EntityRef<RoomType>);
			this._Floor = default(EntityRef<Floor>);
		}
		
		/// <summary>
		/// The database generates the identity value, and AutoSync.OnInsert reads it back into _Id
		/// after an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get => this._Id;
			set
			{
				// The equality guard means assigning the current value raises no notifications and
				// is not recorded as a change.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoomTypeId", DbType="Int NOT NULL")]
		public int RoomTypeId
		{
			get => this._RoomTypeId;
			set
			{
				if ((this._RoomTypeId != value))
				{
					// Once the RoomType reference has been loaded or assigned, the raw id can no
					// longer be changed directly; it has to be changed through the RoomType
					// property instead.
					if (this._RoomType.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RoomTypeId = value;
					this.SendPropertyChanged("RoomTypeId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
		public string Code
		{
			get => this._Code;
			set
			{
				if ((this._Code != value))
				{
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string Description
		{
			get => this._Description;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusId", DbType="Int NOT NULL")]
		public int StatusId
		{
			get => this._StatusId;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatedBy", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string UpdatedBy
		{
			get => this._UpdatedBy;
			set
			{
				if ((this._UpdatedBy != value))
				{
					this.SendPropertyChanging();
					this._UpdatedBy = value;
					this.SendPropertyChanged("UpdatedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatedOn", DbType="DateTime NOT NULL")]
		public global::System.DateTime UpdatedOn
		{
			get => this._UpdatedOn;
			set
			{
				if ((this._UpdatedOn != value))
				{
					this.SendPropertyChanging();
					this._UpdatedOn = value;
					this.SendPropertyChanged("UpdatedOn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_No", DbType="Int NOT NULL")]
		public int No
		{
			get => this._No;
			set
			{
				if ((this._No != value))
				{
					this.SendPropertyChanging();
					this._No = value;
					this.SendPropertyChanged("No");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FloorId", DbType="Int NOT NULL")]
		public int FloorId
		{
			get => this._FloorId;
			set
			{
				if ((this._FloorId != value))
				{
					// The same rule as RoomTypeId: after Floor is loaded or assigned, change the
					// floor through the Floor property.
					if (this._Floor.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FloorId = value;
					this.SendPropertyChanged("FloorId");
				}
			}
		}
		
		/// <summary>
		/// Links Room.Id to RoomLog.RoomId; the setter replaces the set's contents through Assign
		/// and keeps the same EntitySet instance.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Room_RoomLog", Storage="_RoomLogs", ThisKey="Id", OtherKey="RoomId")]
		public EntitySet<RoomLog> RoomLogs
		{
			get => this._RoomLogs;
			set => this._RoomLogs.Assign(value);
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Room_RoomClean", Storage="_RoomCleans", ThisKey="Id", OtherKey="RoomId")]
		public EntitySet<RoomClean> RoomCleans
		{
			get => this._RoomCleans;
			set => this._RoomCleans.Assign(value);
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Room_ReservedRoom", Storage="_ReservedRooms", ThisKey="Id", OtherKey="RoomId")]
		public EntitySet<ReservedRoom> ReservedRooms
		{
			get => this._ReservedRooms;
			set => this._ReservedRooms.Assign(value);
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RoomType_Room", Storage="_RoomType", ThisKey="RoomTypeId", OtherKey="Id", IsForeignKey=true)]
		public RoomType RoomType
		{
			get => this._RoomType.Entity;
			set
			{
				RoomType previousValue = this._RoomType.Entity;
				// The second condition lets even a null assignment run when the reference was
				// never loaded, which marks it as assigned.
				if (((previousValue != value) 
							|| (this._RoomType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Unlinks the old parent first: the reference is cleared, then this room
						// is removed from that parent's Rooms.
						this._RoomType.Entity = null;
						previousValue.Rooms.Remove(this);
					}
					this._RoomType.Entity = value;
					if ((value != null))
					{
						value.Rooms.Add(this);
						// Writes the backing field rather than RoomTypeId, because that setter
						// would throw now that the reference holds a value. Assigning a type with
						// Id 3 sets the id to 3; assigning null sets it to 0.
						this._RoomTypeId = value.Id;
					}
					else
					{
						this._RoomTypeId = default(int);
					}
					this.SendPropertyChanged("RoomType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Floor_Room", Storage="_Floor", ThisKey="FloorId", OtherKey="Id", IsForeignKey=true)]
		public Floor Floor
		{
			get => this._Floor.Entity;
			set
			{
				Floor previousValue = this._Floor.Entity;
				if (((previousValue != value) 
							|| (this._Floor.HasLoadedOrAssignedValue == false)))
				{
					// Follows the same order as RoomType: notify, unlink the old floor, link the
					// new one, then sync _FloorId (the floor's Id, or 0 for null).
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Floor.Entity = null;
						previousValue.Rooms.Remove(this);
					}
					this._Floor.Entity = value;
					if ((value != null))
					{
						value.Rooms.Add(this);
						this._FloorId = value.Id;
					}
					else
					{
						this._FloorId = default(int);
					}
					this.SendPropertyChanged("Floor");
				}
			}
		}
		
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sends one shared argument object with an empty property name instead of naming the
		/// property that is about to change.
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
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a RoomLog is added to RoomLogs. It raises this room's changing notification
		/// before pointing the log's Room at this room.
		/// </summary>
		private void attach_RoomLogs(RoomLog entity)
		{
			this.SendPropertyChanging();
			entity.Room = this;
		}
		
		/// <summary>
		/// Runs when a RoomLog is removed from RoomLogs and clears the log's Room reference.
		/// </summary>
		private void detach_RoomLogs(RoomLog entity)
		{
			this.SendPropertyChanging();
			entity.Room = null;
		}
		
		/// <summary>
		/// The RoomCleans and ReservedRooms callbacks below follow the same attach and detach
		/// pattern as the RoomLogs pair.
		/// </summary>
		private void attach_RoomCleans(RoomClean entity)
		{
			this.SendPropertyChanging();
			entity.Room = this;
		}
		
		private void detach_RoomCleans(RoomClean entity)
		{
			this.SendPropertyChanging();
			entity.Room = null;
		}
		
		private void attach_ReservedRooms(ReservedRoom entity)
		{
			this.SendPropertyChanging();
			entity.Room = this;
		}
		
		private void detach_ReservedRooms(ReservedRoom entity)
		{
			this.SendPropertyChanging();
			entity.Room = null;
		}

		/// <summary>
		/// A single static instance is reused for every PropertyChanging event raised by any Room.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
