/*
 * Shift values 0 to 3, with OffDay as 3.
 */
namespace ValbeVan.Common
{
    public enum Shifts
    {
        Morning = 0,
        Afternoon = 1,
        Night = 2,
        OffDay = 3
    }
}
