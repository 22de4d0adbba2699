/*
 * Builds colon-separated keys from the fields of stock adjustment and stock purchase sync
 * commands, and maps the two command types to readable titles.
 */
using System;

namespace ValbeVan.Common
{
    public static class SyncCommandHelper
    {
        public static string GetKeyForStockAdjustment(DateTime date, string productId, string storeId, string stockIn, string stockOut, string remarks)
        {
            // stockIn and stockOut are strings, so the N2 specifier leaves them exactly as passed.
            // With yyy, a four-digit year prints in full.
            return $"{date:yyyMMddHHmmssffff}:{productId}:{storeId}:{stockIn:N2}:{stockOut:N2}:{remarks}";
        }

        public static string GetKeyForStockPurchase(DateTime date, string supplierId, string storeId, decimal amount, int count)
        {
            // The amount uses N2 in the current culture, so under en-US 1234.5 becomes 1,234.50.
            return $"{date:yyyMMddHHmmssffff}:{supplierId}:{storeId}:{amount:N2}:{count}";
        }

        public static string GetTitle(SyncCommandType type)
        {
            switch (type)
            {
                case SyncCommandType.StockAdjustment:
                    return "Stock Adjustment";

                case SyncCommandType.StockPurchase:
                    return "Stock Purchase";
            }

            // Any type other than the two handled cases throws.
            throw new ArgumentOutOfRangeException(nameof(type));
        }
    }
}
