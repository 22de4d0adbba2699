/*
 * Sync interval constants in minutes: cloud 10, web store 15.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Sync
        {
            public const int CloudIntervalMinutes = 10;
            public const int WebStoreIntervalMinutes = 15;
        }
    }
}
