using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Per-outlet stock and demand statistics for one product as of StatDate, including profit
    /// ranking and demand categories.
    /// </summary>
    public sealed class OutletStock
    {
        public int ProductId { get; set; } // ProductId (Primary key)
        public string UniversalId { get; set; } // UniversalId (Primary key) (length: 36)
        public string Code { get; set; } // Code (Primary key) (length: 20)
        public string Description { get; set; } // Description (Primary key) (length: 200)
        public string GenericName { get; set; } // GenericName (Primary key) (length: 200)
        public int? BrandId { get; set; } // BrandId (Primary key)
        public string BrandUId { get; set; } // BrandUId (length: 36)
        public string BrandCode { get; set; } // BrandCode (length: 50)
        public string Brand { get; set; } // Brand (Primary key) (length: 100)
        public int ManufacturerId { get; set; } // ManufacturerId (Primary key)
        public string ManufacturerUId { get; set; } // ManufacturerUId (Primary key) (length: 36)
        public string Manufacturer { get; set; } // Manufacturer (Primary key) (length: 100)
        public int CategoryId { get; set; } // CategoryId (Primary key)
        public string CategoryUId { get; set; } // CategoryUId (length: 36)
        public string Category { get; set; } // Category (Primary key) (length: 100)
        public int DepartmentId { get; set; } // DepartmentId (Primary key)
        public string DepartmentUId { get; set; } // DepartmentUId (length: 36)
        public string Department { get; set; } // Department (Primary key) (length: 100)
        public decimal Price { get; set; } // Price (Primary key)
        /// <summary>
        /// Double because products with AllowFractions can hold part units.
        /// </summary>
        public double Quantity { get; set; } // Quantity (Primary key)
        public string Unit { get; set; } // Unit (Primary key) (length: 50)
        public double Rate { get; set; } // Rate (Primary key)
        public double DailyRate { get; set; } // DailyRate (Primary key)
        /// <summary>
        /// Read as stock on hand divided by DailyRate.
        /// </summary>
        public int DaysToLast { get; set; } // DaysToLast (Primary key)
        public int OutletId { get; set; } // OutletId (Primary key)
        public string Outlet { get; set; } // Outlet (Primary key) (length: 50)
        public decimal CostPrice { get; set; } // CostPrice (Primary key)
        public bool AllowFractions { get; set; } // AllowFractions (Primary key)
        public bool Taxable { get; set; } // Taxable (Primary key)
        public bool Watched { get; set; } // Watched (Primary key)
        public DateTime LastDate { get; set; } // LastDate (Primary key)
        public int Validity { get; set; } // Validity (Primary key)
        public decimal Markup { get; set; } // Markup (Primary key)
        public decimal Margin { get; set; } // Margin (Primary key)
        public decimal Profit { get; set; } // Profit (Primary key)
        public bool Online { get; set; } // Online (Primary key)
        public bool RawMaterial { get; set; } // RawMaterial (Primary key)
        public bool Produce { get; set; } // Produce (Primary key)
        /// <summary>
        /// Double here although ProductView uses int for the same name, so mapping between the two
        /// can lose fractions.
        /// </summary>
        public double RecurringQty { get; set; } // RecurringQty (Primary key)
        public int ValbeVanId { get; set; } // ValbeVanId (Primary key)
        public int LastSupplierId { get; set; } // LastSupplierId (Primary key)
        public string LastSupplierUId { get; set; } // LastSupplierUId (length: 36)
        public string LastSupplier { get; set; } // LastSupplier (Primary key) (length: 100)
        public int Days { get; set; } // Days (Primary key)
        public int DemandDays { get; set; } // DemandDays (Primary key)
        public double DemandDaysPercent { get; set; } // DemandDaysPercent (Primary key)
        public double TotalDemand { get; set; } // TotalDemand (Primary key)
        public double MaxDemand { get; set; } // MaxDemand (Primary key)
        public double MeanDemand { get; set; } // MeanDemand (Primary key)
        public double FlatMode { get; set; } // FlatMode (Primary key)
        public int FlatModeDays { get; set; } // FlatModeDays (Primary key)
        public double FlatModeDaysPercent { get; set; } // FlatModeDaysPercent (Primary key)
        public double FlatAverage { get; set; } // FlatAverage (Primary key)
        public double FlatMax { get; set; } // FlatMax (Primary key)
        public decimal TotalProfit { get; set; } // TotalProfit (Primary key)
        public decimal OverallProfit { get; set; } // OverallProfit (Primary key)
        public double PercentageProfit { get; set; } // PercentageProfit (Primary key)
        /// <summary>
        /// Running profit share used for CumulativeCategory.
        /// </summary>
        public double AccumulatedPercentageProfit { get; set; } // AccumulatedPercentageProfit (Primary key)
        /// <summary>
        /// Column is spelled "CumuliativeCategory"; mapping by name needs an alias for this
        /// property.
        /// </summary>
        public string CumulativeCategory { get; set; } // CumuliativeCategory (Primary key) (length: 10)
        public string DemandDaysCategory { get; set; } // DemandDaysCategory (Primary key) (length: 10)
        public DateTime StatDate { get; set; } // StatDate (Primary key)
        public DateTime StartDate { get; set; } // StartDate (Primary key)
        public string Tags { get; set; } // Tags (length: 200)
        /// <summary>
        /// Not a mapped column; set outside the query.
        /// </summary>
        public bool IsFranchise { get; set; }
    }

}
