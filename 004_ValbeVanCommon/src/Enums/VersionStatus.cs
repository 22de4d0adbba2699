/*
 * Version freshness: UpToDate 0, Expiring 1, OutOfDate 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum VersionStatus
    {
        UpToDate,
        Expiring,
        OutOfDate,
    }
}
