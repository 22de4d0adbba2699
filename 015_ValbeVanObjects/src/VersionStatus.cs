/*
 * Version state, explicitly numbered: UpToDate 0, Expiring 1, OutOfDate 2.
 */
namespace ValbeVan.Objects
{
    public enum VersionStatus
    {
        UpToDate = 0,
        Expiring = 1,
        OutOfDate = 2
    }
}
