using System;
using ValbeVan.Data;

namespace ValbeVan.Data
{
    /// <summary>
    /// Read model for a product row joined with its manufacturer, category, department, brand and
    /// last supplier. Each parent comes as an id, a 36-character universal id and a display name.
    /// </summary>
    public sealed class ProductView
    {
        public int ProductId { get; set; } // ProductId (Primary key)
        public string UniversalId { get; set; } // UID (length: 36)
        public string Code { get; set; } // Code (length: 20)
        public string Description { get; set; } // Description (length: 200)
        public decimal CostPrice { get; set; } // CostPrice (Primary key)
        public decimal Markup { get; set; } // Markup (Primary key)
        public decimal Price { get; set; } // Price (Primary key)
        public decimal Margin { get; set; } // Margin (Primary key)
        public decimal Profit { get; set; } // Profit (Primary key)
        public string Unit { get; set; } // Unit (Primary key) (length: 50)
        public int ManufacturerId { get; set; } // CompanyId (Primary key)
        public string ManufacturerUId { get; set; } // ManufacturerUId (length: 36)
        public string Manufacturer { get; set; } // ManufacturerName (Primary key) (length: 100)
        public int CategoryId { get; set; } // CategoryId (Primary key)
        public string CategoryUId { get; set; } // CategoryUId (length: 36)
        public string Category { get; set; } // Category (Primary key) (length: 100)
        public int DepartmentId { get; set; } // DepartmentId (Primary key)
        public string DepartmentUId { get; set; } // DepartmentUId (length: 36)
        public string Department { get; set; } // Department (Primary key) (length: 100)
        /// <summary>
        /// Nullable because a product may have no brand; the brand code and name can then be null
        /// too.
        /// </summary>
        public int? BrandId { get; set; } // BrandId (Primary key)
        public string BrandUId { get; set; } // BrandUId (length: 36)
        public string BrandCode { get; set; } // BrandCode (length: 50)
        public string Brand { get; set; } // Brand (Primary key) (length: 100)
        public bool AllowFractions { get; set; } // AllowFractions (Primary key)
        public string GenericName { get; set; } // GenericName (Primary key) (length: 200)
        public int ReorderLevel { get; set; } // ReorderLevel (Primary key)
        public int OrderQuantity { get; set; } // OrderQuantity (Primary key)
        public bool RawMaterial { get; set; } // RawMaterial (Primary key)
        public bool Taxable { get; set; } // Taxable (Primary key)
        public bool Watched { get; set; } // Watched (Primary key)
        public bool Online { get; set; } // Online (Primary key)
        public bool Produce { get; set; } // Produce (Primary key)
        public int RecurringQty { get; set; } // RecurringQty (Primary key)
        /// <summary>
        /// Null when no date is recorded; ValidityDescription then shows "--".
        /// </summary>
        public DateTime? LastDate { get; set; } // LastDate (Primary key)
        public int Validity { get; set; } // Validity (Primary key)
        public int LastSupplierId { get; set; } // LastSupplierId (Primary key)
        public string LastSupplierUId { get; set; } // LastSupplierUId (length: 36)
        public string LastSupplier { get; set; } // LastSupplier (Primary key) (length: 100)
        public int ValbeVanId { get; set; } // ValbeVanId (Primary key)
        public int ValbeVanNum { get; set; } // ValbeVanNum (Primary key)
        public int ValbeVanDen { get; set; } // ValbeVanDen (Primary key)
        public string GlobalDescription { get; set; } // GlobalDescription (Primary key) (length: 200)
        public bool Active { get; set; } // Active (Primary key)
        public string UpdatedBy { get; set; } // UpdatedBy (Primary key) (length: 50)
        public DateTime UpdatedOn { get; set; } // UpdatedOn (Primary key)
        public string Tags { get; set; } // Tags (length: 200)

	    /// <summary>
	    /// Shown as "Deleted" when Active is false and "Active" otherwise, so an inactive product
	    /// reads as deleted in lists.
	    /// </summary>
	    public string ActiveDescription { get { if(!Active) { return "Deleted"; } return "Active"; } }

        /// <summary>
        /// Relative age of LastDate for display, or "--" when no date is set.
        /// </summary>
        public string ValidityDescription
        {
            get
            {
                if(LastDate.HasValue)
                {
                    // Strips the word "about" from the relative-time text and trims the space it
                    // leaves, so "about 3 days ago" reads "3 days ago".
                    return ValbeVan.Shared.TimeAgo(LastDate.Value).Replace("about" ,"").Trim();
                }
                return "--";
            }
        }

         /// <summary>
         /// Lookups and combo boxes show the product by its description; a null Description yields
         /// null text.
         /// </summary>
         public override string ToString()
        {
            return Description;
        }
    }
}
