namespace ValbeVan.Common.Enums
{
    public enum CloudConnectionMode
    {
        /// <summary>
        /// Communicate directly with the DB;
        /// </summary>
        Direct,
        /// <summary>
        /// Communicate through a web api
        /// </summary>
        Proxy,
        Available,
        ProxyServer = Proxy
    }
}
