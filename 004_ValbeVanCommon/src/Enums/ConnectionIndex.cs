namespace ValbeVan.Common.Enums
{
    public enum ConnectionIndex{
        /// <summary>
        /// Store of origin
        /// </summary>
        Local,
        /// <summary>
        /// Data destination
        /// </summary>
        Cloud,
        /// <summary>
        /// Receivers
        /// </summary>
        Web
    }
}
