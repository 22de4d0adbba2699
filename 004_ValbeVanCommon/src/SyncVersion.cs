/*
 * Enum of four sync versions numbered 0 to 3, Major first.
 */
namespace ValbeVan.Common
{
    public enum SyncVersion
    {
        Major = 0,
        LocalDB,
        CloudDB,
        WebDB
    }
}
