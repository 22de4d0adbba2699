/*
 * Maps a Stores row: its active, sales and controlled flags, its name, its outlet and who last
 * updated it and when. It owns three collections, location groups, locations and stocks, each
 * joined on StoreId. The constructor wires every collection so that adding an item sets that
 * item's Store to this store, and removing it sets Store to null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Stores")]
    public class Store
    {
        // an IDENTITY column: Stores.Save and the store migration script insert without it
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StoreId { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public bool AllowSales { get; set; }

        [Column]
        public bool IsControlled { get; set; }

        [Column]
        public string Name { get; set; }

        /// <summary>
        /// Shows the store by its Name, so a store without a name yields null.
        /// </summary>
        public override string ToString() => Name;

        [Column]
        public int OutletId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntitySet<LocationGroup> _LocationGroups;
        /// <summary>
        /// The setter calls Assign on the existing set rather than replacing the field, so the
        /// callbacks made in the constructor keep working.
        /// </summary>
        [Association(Storage = "_LocationGroups", ThisKey = "StoreId", OtherKey = "StoreId")]
        public EntitySet<LocationGroup> LocationGroups { get => _LocationGroups; set => _LocationGroups.Assign(value); }

        public Store()
        {
            _LocationGroups = new EntitySet<LocationGroup>(x => x.Store = this, x => x.Store = null);
            _Locations = new EntitySet<Location>(x => x.Store = this, x => x.Store = null);
            _Stocks = new EntitySet<Stock>(x => x.Store = this, x => x.Store = null);
        }

        private EntitySet<Location> _Locations;
        [Association(Storage = "_Locations", ThisKey = "StoreId", OtherKey = "StoreId")]
        public EntitySet<Location> Locations { get => _Locations; set => _Locations.Assign(value); }

        private EntitySet<Stock> _Stocks;
        [Association(Storage = "_Stocks", ThisKey = "StoreId", OtherKey = "StoreId")]
        public EntitySet<Stock> Stocks { get => _Stocks; set => _Stocks.Assign(value); }
    }
}
