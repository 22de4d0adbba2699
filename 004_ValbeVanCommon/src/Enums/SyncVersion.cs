/*
 * Version slots Major 0, LocalDB 1, CloudDB 2, WebDB 3.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncVersion
    {
        Major,
        LocalDB,
        CloudDB,
        WebDB
    }
}
