/*
 * Maps dbo.Locations, a described place inside a store, optionally in a location group, with the
 * product placements held there. Setting Store moves the location between the stores' Locations
 * sets and copies StoreId. The constructor wires ProductLocations so that adding or removing a
 * placement sets or clears its Location.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Locations")]
    public class Location
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LocationId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Nullable, so a location may belong to no group; setting LocationGroup changes only the
        /// reference, not this id.
        /// </summary>
        [Column]
        public int? LocationGroupId { get; set; }

        [Column]
        public int StoreId { get; set; }

        private EntityRef<LocationGroup> _LocationGroup;
        [Association(Storage = "_LocationGroup", ThisKey = "LocationGroupId", OtherKey = "Id", IsForeignKey = true)]
        public LocationGroup LocationGroup { get => _LocationGroup.Entity; set => _LocationGroup.Entity = value; }

        public Location()
        {
            _ProductLocations = new EntitySet<ProductLocation>(x => x.Location = this, x => x.Location = null);
        }

        private EntitySet<ProductLocation> _ProductLocations;
        [Association(Storage = "_ProductLocations", ThisKey = "LocationId", OtherKey = "LocationId")]
        public EntitySet<ProductLocation> ProductLocations { get => _ProductLocations; set => _ProductLocations.Assign(value); }

        private EntityRef<Store> _Store;
        [Association(Storage = "_Store", ThisKey = "StoreId", OtherKey = "StoreId", IsForeignKey = true)]
        public Store Store
        {
            get => _Store.Entity;
            set
            {
                var previous = _Store.Entity;
                // A repeat of the loaded store returns early, so the location is not added to its
                // Locations twice.
                if (previous == value && _Store.HasLoadedOrAssignedValue) return;
                // Cleared before removal from the old store's set, so code reached from that
                // removal finds no store here.
                _Store.Entity = null;
                previous?.Locations.Remove(this);
                _Store.Entity = value;
                value?.Locations.Add(this);
                // A null store sets StoreId to 0.
                StoreId = value?.StoreId ?? default(int);
            }
        }
    }
}
