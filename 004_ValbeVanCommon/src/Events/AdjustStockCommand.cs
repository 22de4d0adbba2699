/*
 * Defines the stock adjustment command sent as a business event. The payload carries the store,
 * product, adjust factor, quantity, remarks, category and optional expiry, and the command wraps
 * it with business and outlet ids at event version 1. Both constructors are private, so Create is
 * the only way to build either.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class AdjustStockCommand : BusinessEvent<AdjustStockCommandPayload>
    {
        private AdjustStockCommand(string businessId, int outletId, DateTime date, AdjustStockCommandPayload payload) :
            base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static AdjustStockCommand Create(string businessId, int outletId, DateTime date, AdjustStockCommandPayload payload)
        {
            return new AdjustStockCommand(businessId, outletId, date, payload);
        }
    }

    public class AdjustStockCommandPayload : IEventPayload
    {
        /// <summary>
        /// No argument is checked, and a null Expiry is allowed.
        /// </summary>
        private AdjustStockCommandPayload(int storeId, string productId, string description, StockAdjustFactor adjustFactor, decimal quantity, string remarks, int categoryId, DateTime? expiry)
        {
            StoreId = storeId;
            ProductId = productId;
            Description = description;
            AdjustFactor = adjustFactor;
            Quantity = quantity;
            Remarks = remarks;
            CategoryId = categoryId;
            Expiry = expiry;
        }

        public int StoreId { get; }

        public string ProductId { get; }
        
        public string Description { get; }

        public StockAdjustFactor AdjustFactor { get; }

        public decimal Quantity { get; }

        public string Remarks { get; }
        
        public int CategoryId { get; }

        public DateTime? Expiry { get; }

        /// <summary>
        /// The enum's numeric value is used as a multiplier, so a member valued -1 with Quantity 5
        /// gives -5. Nothing checks the sign of Quantity.
        /// </summary>
        public decimal AdjustQuantity => (decimal)AdjustFactor * Quantity;

        public static AdjustStockCommandPayload Create(int storeId, string productId, string description, StockAdjustFactor adjustFactor, decimal quantity, string remarks, int categoryId, DateTime? expiry)
        {
            return new AdjustStockCommandPayload(storeId, productId, description, adjustFactor, quantity, remarks, categoryId, expiry);
        }
    }
}
