/*
 * Lists sync operations; Insert is 0 and each later member counts up by one.
 */
namespace ValbeVan.Objects
{
    public enum SyncFunctions
    {
        Insert = 0,
        Update,
        Delete,
        Merge,
        BulkInsert,
        BulkUpdate,
        BulkDelete
    }
}
