/*
 * Store ids where NoStore and Transit both equal -1.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Stores
        {
            public const int NoStore = -1;
            public const int Transit = -1;
        }
    }
}
