namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Return actual index on the data collected
    /// </summary>
    public enum ItemCountDataIndex{
        /// <summary>
        /// -1 marks a column that is not read.
        /// </summary>
        Skip = -1,
        /// <summary>
        /// Code can also  be Id
        /// </summary>
        Code = 0,
        Quantity = 1,
        Expiry = 2,
        TimeStamp = 3,
        Key = 4
    }
}
