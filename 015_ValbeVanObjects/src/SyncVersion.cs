namespace ValbeVan.Objects
{
    /// <summary>
    /// Specifies the SyncVersion for a SyncRequest
    /// </summary>
    public enum SyncVersion
    {
        /// <summary>
        /// Explicit values keep each version stable if members are reordered.
        /// </summary>
        Major = 0,
        LocalDB = 1,
        CloudDB = 2,
        WebDB = 3
    }
}
