namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Activities a staff score can be recorded for; append new kinds at the end.
    /// </summary>
    public enum StaffScoreType
    {
        StockPosting,
        Sales,
        Presales,
        Dispense,
        PickItems,
        CheckItems,
        PrepareMeal,
        ServeMeal,
        TidyUpPlate,
        Cleaning,
        Adjust,
        PickingOrder,
        Business,
        Finalization,
        Packing,
        Deduction,
        Sold,
        Entered,
        Packed,
        Cooked,
        Generated,
        PointOfSale,
        Invoice,
        Topup,
        Delivery,
        Dispensed = Dispense,
        Dispensing = Dispense,
        Picked = PickItems,
        Pick = PickItems,
        Picking = PickItems,
        Checked = CheckItems,
        Checking = CheckItems,
        PreSale = Presales,
        PreSales = Presales
    }
}
