/*
 * Activities a staff score can record; StockPosting 0 through Adjust 10 are positional, and later
 * names are either pinned or alias existing values.
 */
namespace ValbeVan.Common.Enums
{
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
        PickingOrder = PickItems,
        /// <summary>
        /// The pinned values leave 11, 16 and 19 to 23 with no member.
        /// </summary>
        Business = 12,
        Finalization = 13,
        Packing = 14,
        Deduction = 15,
        Sold = Sales,
        Entered = 17,
        Packed = 18,
        Cooked = PrepareMeal,
        Generated = Presales,
        PointOfSale = PickItems,
        Invoice = Sales,
        Topup = Sales,
        Delivery = 24,
        Dispensed = Dispense,
        Dispensing = Dispense,
        Picked = PickItems,
        Pick = PickItems,
        Picking = PickItems,
        Checked = CheckItems,
        Checking = CheckItems,
        /// <summary>
        /// PreSale equals Sales (1) while PreSales equals Presales (2), so the two spellings
        /// compare unequal.
        /// </summary>
        PreSale = Sales,
        PreSales = Presales
    }
}
