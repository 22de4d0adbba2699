/*
 * Defines the stock purchase command. Its payload names a store, supplier, amount paid and date,
 * along with a list of purchased lines, each carrying a product, quantity, unit price, optional
 * expiry and batch number. The command and payload constructors are private, so each is built only
 * through Create, while the line item's constructor is public.
 */
using System;
using System.Collections.Generic;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class PurchaseStockCommand : BusinessEvent<PurchaseStockCommandPayload>
    {
        private PurchaseStockCommand(string businessId, int outletId, DateTime date, PurchaseStockCommandPayload payload) :
            base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static PurchaseStockCommand Create(string businessId, int outletId, DateTime date, PurchaseStockCommandPayload payload)
        {
            return new PurchaseStockCommand(businessId, outletId, date, payload);
        }
    }

    public class PurchaseStockCommandPayload : IEventPayload
    {
        private PurchaseStockCommandPayload(int storeId, int supplierId, List<PurchaseStockCommandItem> items, decimal amountPaid, DateTime date)
        {
            StoreId = storeId;
            SupplierId = supplierId;
            // The list is kept by reference, not copied, so later changes to the caller's list
            // show through Items.
            Items = items;
            AmountPaid = amountPaid;
            Date = date;
        }

        public int StoreId { get; }
        public int SupplierId { get; }

        public List<PurchaseStockCommandItem> Items { get; }

        /// <summary>
        /// AmountPaid is stored as given and is not compared with the sum of each line's quantity
        /// times price.
        /// </summary>
        public decimal AmountPaid { get; }

        public DateTime Date { get; }

        public static PurchaseStockCommandPayload Create(int storeId, int supplierId, List<PurchaseStockCommandItem> items, decimal amountPaid, DateTime date)
        {
            return new PurchaseStockCommandPayload(storeId, supplierId, items, amountPaid, date);
        }
    }

    public class PurchaseStockCommandItem
    {
        public PurchaseStockCommandItem(string productId, decimal quantity, decimal price, DateTime? expiry, string batchNumber)
        {
            ProductId = productId;
            Quantity = quantity;
            Price = price;
            Expiry = expiry;
            BatchNumber = batchNumber;
        }

        public string ProductId { get; }

        public decimal Quantity { get; }

        /// <summary>
        /// Price is the only settable member in this file, so a line's price can change after the
        /// command is created.
        /// </summary>
        public decimal Price { get; set; }

        public DateTime? Expiry { get; }

        public string BatchNumber { get; }
        
        public static PurchaseStockCommandItem Create(string productId, decimal quantity, decimal price, DateTime? expiry, string batchNumber)
        {
            return new PurchaseStockCommandItem(productId, quantity, price, expiry, batchNumber);
        }
    }
}
