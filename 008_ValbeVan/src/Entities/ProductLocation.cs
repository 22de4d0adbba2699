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
        public Location Location { get => _Location.Entity; set => _Location.Entity = value; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product { get => _Product.Entity; set => _Product.Entity = value; }
    }
}
