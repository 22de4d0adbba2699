/*
 * Declares six staff score categories, numbered zero (General) through five (Picking).
 */
namespace ValbeVan.Objects
{
    public enum StaffScoreTypes
    {
        General,
        Sales,
        Posting,
        Dispensing,
        Presales,
        Picking
    }
}
