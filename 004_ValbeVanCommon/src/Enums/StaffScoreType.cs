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
        Checked,
        Packed,
        Picked,
        Cooked,
        Generated,
        Dispensed,
        PreSale,
        PointOfSale,
        Pick,
        Invoice,
        PreSales,
        Topup,
        Dispensing,
        Picking,
        Checking,
        Delivery
    }
}
