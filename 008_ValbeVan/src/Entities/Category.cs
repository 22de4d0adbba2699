/*
 * Maps a product category in dbo.Categories with its Department reference, a decimal margin and
 * the set of Products keyed by CategoryId. The constructor wires the product set, so adding a
 * product sets its Category to this one and removing it clears it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Categories")]
    public class Category
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CategoryId { get; set; }

        [Column]
        public int DepartmentId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Margin { get; set; }

        [Column]
        public string UniversalId { get; set; }

        private EntityRef<Department> _Department;
        /// <summary>
        /// The setter only swaps the reference; DepartmentId is not updated by it.
        /// </summary>
        [Association(Storage = "_Department", ThisKey = "DepartmentId", OtherKey = "DepartmentId", IsForeignKey = true)]
        public Department Department { get => _Department.Entity; set => _Department.Entity = value; }

        public Category()
        {
            _Products = new EntitySet<Product>(x => x.Category = this, x => x.Category = null);
        }

        private EntitySet<Product> _Products;
        /// <summary>
        /// Assign replaces the contents of the existing set and keeps its callbacks.
        /// </summary>
        [Association(Storage = "_Products", ThisKey = "CategoryId", OtherKey = "CategoryId")]
        public EntitySet<Product> Products { get => _Products; set => _Products.Assign(value); }
    }
}
