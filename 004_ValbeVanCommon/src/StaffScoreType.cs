/*
 * Eleven scored staff activities numbered 0 to 10, from StockPosting through Adjust, each
 * explicit.
 */
namespace ValbeVan.Common
{
    public enum StaffScoreType
    {
        StockPosting = 0,
        Sales = 1,
        Presales = 2,
        Dispense = 3,
        PickItems = 4,
        CheckItems = 5,
        PrepareMeal = 6,
        ServeMeal = 7,
        TidyUpPlate = 8,
        Cleaning = 9,
        Adjust = 10,
    }
}
