/*
 * Holds one adjustment type constant, GeneralStockTaking, with value zero.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class AdjustmentType
        {
            public const int GeneralStockTaking = 0;
        }
    }
}
