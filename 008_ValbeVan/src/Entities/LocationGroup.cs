/*
 * LINQ to SQL entity for dbo.LocationGroups, with a database-generated Id, a Description and a
 * StoreId foreign key. It keeps both sides of its relations in step. Setting Store moves this
 * group between stores' LocationGroups collections and copies the key, while adding a Location to
 * or removing one from Locations sets or clears that Location's back reference. Every setter
 * raises PropertyChanging before it writes and PropertyChanged after, which lets the data context
 * track the change.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LocationGroups")]
    public class LocationGroup : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private int _Id;
        private string _Description;
        private int _StoreId;
        private EntitySet<Location> _Locations;
        private EntityRef<Store> _Store;

        public LocationGroup()
        {
            // The set calls these callbacks whenever a Location is added to or removed from it.
            this._Locations = new EntitySet<Location>(
                new System.Action<Location>(this.attach_Locations),
                new System.Action<Location>(this.detach_Locations));
            this._Store = default(EntityRef<Store>);
        }

        /// <summary>
        /// AutoSync.OnInsert reads the generated identity back into Id after an insert.
        /// </summary>
        [Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get => this._Id;
            set
            {
                // Assigning an equal value raises neither event.
                if (this._Id != value)
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        [Column(Storage = "_Description", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get => this._Description;
            set
            {
                if (this._Description != value)
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        [Column(Storage = "_StoreId", DbType = "Int NOT NULL")]
        public int StoreId
        {
            get => this._StoreId;
            set
            {
                if (this._StoreId != value)
                {
                    // Once a Store object has been loaded or assigned, the key can change only
                    // through the Store property. Setting StoreId directly then throws, which
                    // keeps the key and the reference consistent.
                    if (this._Store.HasLoadedOrAssignedValue)
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._StoreId = value;
                    this.SendPropertyChanged("StoreId");
                }
            }
        }

        [Association(Name = "LocationGroup_Location", Storage = "_Locations", ThisKey = "Id", OtherKey = "LocationGroupId")]
        public EntitySet<Location> Locations
        {
            get => this._Locations;
            set => this._Locations.Assign(value);
        }

        [Association(Name = "Store_LocationGroup", Storage = "_Store", ThisKey = "StoreId", OtherKey = "StoreId", IsForeignKey = true)]
        public Store Store
        {
            get => this._Store.Entity;
            set
            {
                Store entity = this._Store.Entity;
                // Assigning the store that is already loaded or assigned does nothing. Because of
                // the HasLoadedOrAssignedValue check, assigning null to a reference that was never
                // loaded still runs the body.
                if ((entity == value) && this._Store.HasLoadedOrAssignedValue)
                    return;
                this.SendPropertyChanging();
                if (entity != null)
                {
                    // The reference is cleared before this group is removed from the old store's
                    // collection.
                    this._Store.Entity = null;
                    entity.LocationGroups.Remove(this);
                }
                this._Store.Entity = value;
                if (value != null)
                {
                    value.LocationGroups.Add(this);
                    // Writes the backing field rather than StoreId, because the StoreId setter
                    // would throw now that the reference holds an assigned value.
                    this._StoreId = value.StoreId;
                }
                else
                    this._StoreId = 0;
                this.SendPropertyChanged("Store");
            }
        }

        /// <summary>
        /// One shared argument object with an empty property name is reused for every
        /// PropertyChanging event, so handlers are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging == null)
                return;
            this.PropertyChanging(this, LocationGroup.emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged == null)
                return;
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void attach_Locations(Location entity)
        {
            this.SendPropertyChanging();
            // Setting the back reference runs the Location's own association logic, which links it
            // to this group.
            entity.LocationGroup = this;
        }

        private void detach_Locations(Location entity)
        {
            this.SendPropertyChanging();
            entity.LocationGroup = null;
        }
    }
}
