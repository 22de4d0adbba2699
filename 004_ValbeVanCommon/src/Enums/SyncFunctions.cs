/*
 * Sync operations Insert 0 through BulkDelete 6, with Upgrade 8, Switch 9 and Local 15 pinned and
 * the rest as aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncFunctions
    {
        Insert,
        Update,
        Delete,
        Merge,
        BulkInsert,
        BulkUpdate,
        BulkDelete,
        AddInfraction = Insert,
        Upgrade = 8,
        Switch = 9,
        Save = Insert,
        Add = Insert,
        Post = Insert,
        Put = Update,
        Remote = Delete,
        Local = 15,
        AddInvoice = Insert,
        /// <summary>
        /// INSERT carries Update's value 1 while Insert is 0, so these two names compare unequal.
        /// </summary>
        INSERT = Update
    }
}
