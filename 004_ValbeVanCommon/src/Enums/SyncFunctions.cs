namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Database operation to apply for a synced object; single and bulk variants.
    /// </summary>
    public enum SyncFunctions
    {
        Insert,
        Update,
        Delete,
        Merge,
        BulkInsert,
        BulkUpdate,
        BulkDelete,
        AddInfraction,
        Upgrade,
        Switch,
        Save,
        Add,
        Post,
        Put,
        Remote,
        Local,
        AddInvoice,
        INSERT = Insert
    }
}
