/*
 * Holds one product's reorder data: its identity, classification, prices, reorder settings, and
 * usage and stock figures kept as parallel Local, Other and Universal sets. UseUniversal decides
 * whether the five switching properties at the end read the Local or the Universal set. The Other
 * set is carried alongside, but none of those properties reads it.
 */
namespace ValbeVan.Entities;

using System;

public class AutoReorderModel
{
    public int ProductId { get; set; }

    public string? Code { get; set; }

    public string? Description { get; set; }

    public int BrandId { get; set; }

    public string? Brand { get; set; }

    public int ManufacturerId { get; set; }

    public string? Manufacturer { get; set; }

    public int CategoryId { get; set; }

    public string? Category { get; set; }

    public int DepartmentId { get; set; }

    public string? Department { get; set; }

    public string? Unit { get; set; }

    public decimal CostPrice { get; set; }

    public decimal SellingPrice { get; set; }

    public int ReorderThreshold { get; set; }

    public int ReorderSaferPeriod { get; set; }

    public int OrderPeriod { get; set; }

    public DateTime ReorderStartDate { get; set; }

    public DateTime ReorderEndDate { get; set; }

    public bool AllowFractions { get; set; }

    public decimal CurrentReorderLevel { get; set; }

    public decimal CurrentOrderQuantity { get; set; }

    public DateTime LastDate { get; set; }

    public int Validity { get; set; }

    public int Days { get; set; }

    public int UsageDays { get; set; }

    public decimal TotalUsage { get; set; }

    public decimal LocalRate { get; set; }

    public decimal LocalDailyAvg { get; set; }

    public decimal LocalReorderQty { get; set; }

    public decimal LocalOrderQty { get; set; }

    public decimal LocalStock { get; set; }

    public decimal OtherOutletsRate { get; set; }

    public decimal OtherDailyAvg { get; set; }

    public decimal OtherReorderQty { get; set; }

    public decimal OtherOrderQty { get; set; }

    public decimal OtherStock { get; set; }

    public decimal UniversalRate { get; set; }

    public decimal UniversalDailyAvg { get; set; }

    public decimal UniversalReorderQty { get; set; }

    public decimal UniversalOrderQty { get; set; }

    public decimal UniversalStock { get; set; }

    public bool UseUniversal { get; set; }

    public int LastSupplierId { get; set; }

    public string? LastSupplier { get; set; }

    public string? Tags { get; set; }

    /// <summary>
    /// Example: with UseUniversal true, UniversalRate 3.5 and LocalRate 1.2, Rate returns 3.5.
    /// Clearing the flag makes it 1.2, and neither stored value changes.
    /// </summary>
    public decimal Rate => UseUniversal ? UniversalRate : LocalRate;

    public decimal DailyAvg => UseUniversal ? UniversalDailyAvg : LocalDailyAvg;

    public decimal ReorderQuantity => UseUniversal ? UniversalReorderQty : LocalReorderQty;

    public decimal OrderQuantity => UseUniversal ? UniversalOrderQty : LocalOrderQty;

    /// <summary>
    /// Stock follows the same switch, so code that reads LocalStock directly can get a different
    /// figure from Stock when UseUniversal is set.
    /// </summary>
    public decimal Stock => UseUniversal ? UniversalStock : LocalStock;
}
