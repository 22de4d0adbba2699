using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Read model for a brand with its manufacturer, category and department, each carried as id,
    /// universal id and name.
    /// </summary>
    public class BrandView
    {
        public int Id { get; set; } // BrandId (Primary key)
        public string UniversalId { get; set; } // UID (Primary key) (length: 36)
        public string Code { get; set; } // Code (Primary key) (length: 50)
        public string Description { get; set; } // Description (Primary key) (length: 200)
        public int ManufacturerId { get; set; } // CompanyId (Primary key)
        public string ManufacturerUId { get; set; } // ManufacturerUId (Primary key) (length: 36)
        public string Manufacturer { get; set; } // Manufacturer (Primary key) (length: 100)
        public int CategoryId { get; set; } // CategoryId (Primary key)
        public string CategoryUId { get; set; } // CategoryUId (Primary key) (length: 36)
        public string Category { get; set; } // Category (Primary key) (length: 100)
        public int DepartmentId { get; set; } // DepartmentId (Primary key)
        public string DepartmentUId { get; set; } // DepartmentUId (Primary key) (length: 36)
        public string Department { get; set; } // Department (Primary key) (length: 100)
        public string UpdatedBy { get; set; } // UpdatedBy (Primary key) (length: 50)
        public DateTime UpdatedOn { get; set; } // UpdatedOn (Primary key)
        public string Tags { get; set; } // Tags (length: 200)

        /// <summary>
        /// Displays the brand by its description in lists and combo boxes.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
