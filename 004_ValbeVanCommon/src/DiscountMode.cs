namespace ValbeVan.Common
{
    /// <summary>
    /// The mode decides where a discount is stored and what amount it is applied to.
    /// </summary>
    public enum DiscountMode
    {
        /// <summary>
        /// It is applied on the Grandtotal
        /// </summary>
        Total = 0,

        /// <summary>
        /// It is applied at product level
        /// </summary>
        CartItem = 1,

        /// <summary>
        /// It is stored at product level 
        /// but it is applied on the grand total
        /// </summary>
        Item = 2
    }
}
