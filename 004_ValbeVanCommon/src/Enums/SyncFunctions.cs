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
        AddInfraction = Insert,
        Upgrade = 8,
        Switch = 9,
        Save = 10,
        Add = 11,
        Post = 12,
        Put = Update,
        Remote = 14,
        Local = 15,
        AddInvoice = Insert,
        INSERT = Insert
    }
}
