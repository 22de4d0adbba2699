/*
 * Location ids for stock counts: AllLocations -1, NoLocation 0.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class StockCounts
        {
            public const int AllLocations = -1;
            public const int NoLocation = 0;
        }
    }
}
