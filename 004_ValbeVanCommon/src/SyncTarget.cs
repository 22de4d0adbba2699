/*
 * Enum with two sync targets, Database as 0 and Api as 1.
 */
namespace ValbeVan.Common
{
    public enum SyncTarget
    {
        Database = 0,
        Api
    }
}
