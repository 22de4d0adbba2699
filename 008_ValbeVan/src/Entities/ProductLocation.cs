/*
 * Maps dbo.ProductLocations: a link row placing a product at a location. Its Location and Product
 * setters each move the row between the two sides' ProductLocations sets and copy the matching id
 * into LocationId or ProductId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ProductLocations")]
    public class ProductLocation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ProductLocationId { get; set; }

        [Column]
        public int LocationId { get; set; }

        [Column]
        public int ProductId { get; set; }

        private EntityRef<Location> _Location;
        [Association(Storage = "_Location", ThisKey = "LocationId", OtherKey = "LocationId", IsForeignKey = true)]
        public Location Location
        {
            get => _Location.Entity;
            // Null is stored before the row is removed from the old location's set, so a callback
            // that nulls this property again finds nothing to do and returns, and no loop forms. A
            // null value leaves LocationId at 0.
            set
            {
                var previous = _Location.Entity;
                if (previous == value && _Location.HasLoadedOrAssignedValue) return;
                _Location.Entity = null;
                previous?.ProductLocations.Remove(this);
                _Location.Entity = value;
                value?.ProductLocations.Add(this);
                LocationId = value?.LocationId ?? default(int);
            }
        }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            // Follows the same order as Location: the row leaves the old product's set and joins
            // the new one, and ProductId becomes the new product's id, or 0.
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.ProductLocations.Remove(this);
                _Product.Entity = value;
                value?.ProductLocations.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
