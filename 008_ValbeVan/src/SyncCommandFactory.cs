/*
 * Builds transfer sync command data from outlet transfer views, giving each item the earliest
 * expiry date recorded for its stock id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Sync;
using ValbeVan.Data;
using ValbeVan.Entities;
using OutletTransferView = ValbeVan.Data.OutletTransferView;
using OutletTransferItemView = ValbeVan.Data.OutletTransferItemView;

namespace ValbeVan
{
    public static class SyncCommandFactory
    {
        /// <summary>
        /// Copies the item's fields into TransferCommandItem.Create in its parameter order and
        /// passes expiryDate unchanged.
        /// </summary>
        public static TransferCommandItem CreateTransferItem(OutletTransferItemView item, DateTime? expiryDate)
        {
            return TransferCommandItem.Create(
                item.ProductUId,
                item.Description,
                item.Quantity,
                item.Price,
                expiryDate,
                item.StaffUId,
                item.Staff,
                item.EnteredBy);
        }

        /// <summary>
        /// storeId and storeName come from the caller, not from the transfer view.
        /// </summary>
        public static TransferCommandData CreateTransfer(
            OutletTransferView transfer,
            IEnumerable<OutletTransferItemView> items,
            int storeId,
            string storeName,
            List<TransferStockExpiry> expiries)
        {
            // Items keep their input order, and the expiry list is scanned once per item to find
            // that item's earliest date.
            return TransferCommandData.Create(
                transfer.UniversalId,
                transfer.TransferNo,
                transfer.OriginatingId,
                transfer.OriginatingOutlet,
                transfer.DestinationId,
                transfer.DestinationOutlet,
                storeId,
                storeName,
                transfer.Username,
                transfer.Date,
                items.Select(item => CreateTransferItem(item, GetFirstExpiry(item.StockId, expiries))).ToList());
        }

        /// <summary>
        /// Ignores rows for other stock ids and returns the smallest Date among those that match.
        /// </summary>
        private static DateTime? GetFirstExpiry(int stockId, List<TransferStockExpiry> expiries)
        {
            return expiries
                .Where(e => e.StockId == stockId)
                .OrderBy(e => e.Date)
                .Select(e => e.Date)
                .FirstOrDefault();
        }
    }
}
