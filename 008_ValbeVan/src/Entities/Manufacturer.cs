/*
 * Maps dbo.Manufacturers, a named maker with a universal id and last-update fields, and the
 * products it makes. The constructor wires Products so adding a product sets its Manufacturer here
 * and removing one sets it to null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Manufacturers")]
    public class Manufacturer
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ManufacturerId { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        public Manufacturer()
        {
            _Products = new EntitySet<Product>(x => x.Manufacturer = this, x => x.Manufacturer = null);
        }

        /// <summary>
        /// Assigning Products replaces the contents of this set rather than the set object.
        /// </summary>
        private EntitySet<Product> _Products;
        [Association(Storage = "_Products", ThisKey = "ManufacturerId", OtherKey = "ManufacturerId")]
        public EntitySet<Product> Products { get => _Products; set => _Products.Assign(value); }
    }
}
