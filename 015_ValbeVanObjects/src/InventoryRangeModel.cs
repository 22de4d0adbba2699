namespace ValbeVan.Objects
{
    /// <summary>
    /// Inventory range object
    /// </summary>
    public class InventoryRangeModel
    {
        /// <summary>
        /// Line number end
        /// </summary>
        public int MaxId { get; set; }

        /// <summary>
        /// Line number start
        /// </summary>
        public int MinId { get; set; }
    }
}
