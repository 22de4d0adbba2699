namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        /// <summary>
        /// After 30 minutes a cached internet check is treated as stale.
        /// </summary>
        public static class InternetCache
        {
            //How long to cache for before checking the internet again 
            public const int TtlMinutes = 30;
        }
    }
}
