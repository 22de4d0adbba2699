/*
 * Maps a product brand in dbo.Brands with references to its Category and Manufacturer and the set
 * of its Products keyed by BrandId. The constructor wires the product set, so adding a product
 * sets that product's Brand to this one and removing it clears it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Brands")]
    public class Brand
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int ManufacturerId { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntityRef<Category> _Category;
        /// <summary>
        /// The setter only replaces the reference; it does not change CategoryId or touch the
        /// category's Products.
        /// </summary>
        [Association(Storage = "_Category", ThisKey = "CategoryId", OtherKey = "CategoryId", IsForeignKey = true)]
        public Category Category { get => _Category.Entity; set => _Category.Entity = value; }

        private EntityRef<Manufacturer> _Manufacturer;
        /// <summary>
        /// As with Category, the setter does not change ManufacturerId.
        /// </summary>
        [Association(Storage = "_Manufacturer", ThisKey = "ManufacturerId", OtherKey = "ManufacturerId", IsForeignKey = true)]
        public Manufacturer Manufacturer { get => _Manufacturer.Entity; set => _Manufacturer.Entity = value; }

        public Brand()
        {
            // Created in the constructor, so Products is never null on a new Brand.
            _Products = new EntitySet<Product>(x => x.Brand = this, x => x.Brand = null);
        }

        private EntitySet<Product> _Products;
        /// <summary>
        /// The setter calls Assign, which replaces the contents of the existing set and keeps its
        /// callbacks.
        /// </summary>
        [Association(Storage = "_Products", ThisKey = "Id", OtherKey = "BrandId")]
        public EntitySet<Product> Products { get => _Products; set => _Products.Assign(value); }
    }
}
