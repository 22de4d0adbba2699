namespace ValbeVan.Common.Database
{
    /// <summary>
    /// What is used to match records when merging.
    /// </summary>
    public enum MergeSource
    {
        /// <summary>
        /// Status value: For more reliable uniqueness
        /// </summary>
        Ids,
        /// <summary>
        /// OutletId-Id: For further reliable uniqueness
        /// </summary>
        UniversalIds,
        /// <summary>
        /// Status lists: An advance consolidating method focusing on stock counts, using their Ids as identities.
        /// </summary>
        StockCountItems,

        /// <summary>
        /// Status lists: Profiles that have not beed linked for a while
        /// </summary>
        StaleProfiles
    }
}
