/*
 * Maps a row of dbo.Services: a priced service under one department, with an optional lab test and
 * a set of products it uses. The constructor wires ServiceProducts so each product row added or
 * removed has its Service set to this one or to null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Services")]
    public class Service
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ServiceId { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public int DepartmentId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntityRef<Department> _Department;
        /// <summary>
        /// Setting Department stores only the reference; DepartmentId is not changed by it.
        /// </summary>
        [Association(Storage = "_Department", ThisKey = "DepartmentId", OtherKey = "DepartmentId", IsForeignKey = true)]
        public Department Department { get => _Department.Entity; set => _Department.Entity = value; }

        private EntityRef<LabTest> _LabTest;
        /// <summary>
        /// One-to-one on ServiceId against the lab test's Id. Setting a lab test also sets its
        /// Service to this one, while setting null touches nothing on the old lab test.
        /// </summary>
        [Association(Storage = "_LabTest", ThisKey = "ServiceId", OtherKey = "Id", IsUnique = true)]
        public LabTest LabTest { get => _LabTest.Entity; set { _LabTest.Entity = value; if (value != null) value.Service = this; } }

        public Service()
        {
            _ServiceProducts = new EntitySet<ServiceProduct>(x => x.Service = this, x => x.Service = null);
        }

        private EntitySet<ServiceProduct> _ServiceProducts;
        [Association(Storage = "_ServiceProducts", ThisKey = "ServiceId", OtherKey = "ServiceId")]
        public EntitySet<ServiceProduct> ServiceProducts { get => _ServiceProducts; set => _ServiceProducts.Assign(value); }
    }
}
