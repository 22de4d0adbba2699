/*
 * Helpers that give DateTime values at whole-second precision, dropping milliseconds and smaller
 * ticks.
 */
namespace ValbeVan.Sync.Factories;

public static class SqlDateTimeFactory
{
    public static DateTime Now => Truncate(DateTime.Now);

    public static DateTime UtcNow => Truncate(DateTime.UtcNow);

    /// <summary>
    /// Kind is kept; for example 12:30:45.678 becomes 12:30:45.000.
    /// </summary>
    public static DateTime Truncate(DateTime value)
    {
        return new DateTime(
            value.Year,
            value.Month,
            value.Day,
            value.Hour,
            value.Minute,
            value.Second,
            value.Kind);
    }
}
