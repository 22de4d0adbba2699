/*
 * Maps dbo.RoomProductions for LINQ to SQL; each row links one Production to one ReservedRoom.
 * ProductionId is both the primary key and the foreign key to Production, so a production appears
 * in at most one row. Production therefore holds a single RoomProduction back-reference, while
 * ReservedRoom holds a RoomProductions collection. Both reference setters copy the other side's Id
 * into the matching key, and each key setter throws once its reference is loaded or assigned.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RoomProductions")]
	public class RoomProduction : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument with an empty name is reused for every PropertyChanging event, so
		/// raising it allocates nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ProductionId;
		
		private int _RoomId;
		
		private EntityRef<Production> _Production;
		
		private EntityRef<ReservedRoom> _ReservedRoom;
		
		public RoomProduction()
		{
			this._Production = default(EntityRef<Production>);
			this._ReservedRoom = default(EntityRef<ReservedRoom>);
		}
		
		/// <summary>
		/// The primary key is not database-generated, so its value must come from the linked
		/// Production, either through the Production property or by setting it directly before that
		/// reference is loaded.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductionId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int ProductionId
		{
			get
			{
				return this._ProductionId;
			}
			set
			{
				if ((this._ProductionId != value))
				{
					// A loaded or assigned Production owns this key, so a direct change throws;
					// set Production instead.
					if (this._Production.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProductionId = value;
					this.SendPropertyChanged("ProductionId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoomId", DbType="Int NOT NULL")]
		public int RoomId
		{
			get
			{
				return this._RoomId;
			}
			set
			{
				if ((this._RoomId != value))
				{
					// The room key follows the same rule with respect to ReservedRoom.
					if (this._ReservedRoom.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RoomId = value;
					this.SendPropertyChanged("RoomId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Production_RoomProduction", Storage="_Production", ThisKey="ProductionId", OtherKey="Id", IsForeignKey=true)]
		public Production Production
		{
			get
			{
				return this._Production.Entity;
			}
			set
			{
				Production previousValue = this._Production.Entity;
				// The block also runs when the value is unchanged but never loaded, so a first
				// assignment of null still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._Production.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Production.Entity = null;
						// The link is one-to-one, so the old production's single back-reference is
						// set to null rather than removed from a collection. The field is cleared
						// first, so any call back into this setter finds nothing to undo.
						previousValue.RoomProduction = null;
					}
					this._Production.Entity = value;
					if ((value != null))
					{
						// For example, a production with Id 5 gets this row as its RoomProduction,
						// and ProductionId becomes 5; null resets the key to 0.
						value.RoomProduction = this;
						this._ProductionId = value.Id;
					}
					else
					{
						this._ProductionId = default(int);
					}
					this.SendPropertyChanged("Production");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ReservedRoom_RoomProduction", Storage="_ReservedRoom", ThisKey="RoomId", OtherKey="Id", IsForeignKey=true)]
		public ReservedRoom ReservedRoom
		{
			get
			{
				return this._ReservedRoom.Entity;
			}
			set
			{
				ReservedRoom previousValue = this._ReservedRoom.Entity;
				if (((previousValue != value) 
							|| (this._ReservedRoom.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ReservedRoom.Entity = null;
						// The room side is one-to-many, so this row leaves the old room's
						// RoomProductions and joins the new room's collection.
						previousValue.RoomProductions.Remove(this);
					}
					this._ReservedRoom.Entity = value;
					if ((value != null))
					{
						value.RoomProductions.Add(this);
						// RoomId takes the room's Id, or 0 when the reference is cleared.
						this._RoomId = value.Id;
					}
					else
					{
						this._RoomId = default(int);
					}
					this.SendPropertyChanged("ReservedRoom");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// The handler is copied to a local before the null check, so a concurrent unsubscribe
			// cannot null it between the check and the call.
			System.ComponentModel.PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				// A new argument object is created on each call and carries the changed property's
				// name.
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
