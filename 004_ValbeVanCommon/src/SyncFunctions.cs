/*
 * Seven sync operations: single forms 0 to 3, bulk forms 4 to 6.
 */
namespace ValbeVan.Common
{
    public enum SyncFunctions
    {
        Insert = 0,
        Update = 1,
        Delete = 2,
        Merge = 3,
        BulkInsert = 4,
        BulkUpdate = 5,
        BulkDelete = 6
    }
}
