/*
 * Enum of three version statuses; UpToDate is 0 and therefore the default.
 */
namespace ValbeVan.Common
{
    public enum VersionStatus
    {
        UpToDate,
        Expiring,
        OutOfDate
    }
}
