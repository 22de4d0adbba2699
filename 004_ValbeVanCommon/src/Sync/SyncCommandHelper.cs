/*
 * Builds colon-separated keys for stock adjustment, purchase and outlet-transfer sync commands
 * from a timestamp and identifying fields, and maps each SyncCommandType to a display title.
 */
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Common.Sync
{
    public static class SyncCommandHelper
    {
        public static string GetKeyForStockAdjustment(DateTime date, 
            string productId, string storeId, 
            string stockIn, string stockOut, string remarks)
        {
            return string.Format("{0:yyyMMddHHmmssffff}:{1}:{2}:{3:N2}:{4:N2}:{5}", date, productId, storeId, stockIn, stockOut, remarks);
        }

        public static string GetKeyForStockPurchase(DateTime date,
            string supplierId, string storeId, 
            decimal amount, int count)
        {
            // Amount uses N2, so it gets two decimals and the current culture's group separator;
            // with supplierId "S1", storeId "3", amount 1234.5 and count 2 under en-US the key
            // ends ":S1:3:1,234.50:2".
            return string.Format("{0:yyyMMddHHmmssffff}:{1}:{2}:{3:N2}:{4}", date, supplierId, storeId, amount, count);
        }

        public static string GetKeyForOutletTransfer(DateTime date,
            string transferNo, string storeId, 
            int count)
        {
            return string.Format("{0:yyyMMddHHmmssffff}:{1}:{2}:{3}", date, transferNo, storeId, count);
        }

        public static string GetTitle(SyncCommandType type)
        {
            switch (type)
            {
                case SyncCommandType.StockAdjustment:
                    return "Stock Adjustment";
                case SyncCommandType.StockPurchase:
                    return "Stock Purchase";
                case SyncCommandType.OutletTransfer:
                    return "Outlet Transfer";
                default:
                    // Any other SyncCommandType value has no title and throws.
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
