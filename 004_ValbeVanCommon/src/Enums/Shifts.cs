/*
 * Work shifts Morning 0 to FullDay 5; DayOff and Nightly both carry Night's value, 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum Shifts
    {
        Morning,
        Afternoon,
        Night,
        OffDay,
        Casual,
        FullDay,
        DayOff = Night,
        Nightly = Night
    }
}
