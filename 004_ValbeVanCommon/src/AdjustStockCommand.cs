/*
 * Packages a stock adjustment as a business event with its version fixed at "1.0". Callers first
 * build an immutable payload through AdjustStockCommandPayload.Create, then pass it with the
 * business id, outlet and date to AdjustStockCommand.Create. Both constructors are private, so
 * these factory methods are the only way to create either type.
 */
using ValbeVan.Common.Events.Common;
using System;

namespace ValbeVan.Common
{
    public class AdjustStockCommand : BusinessEvent<AdjustStockCommandPayload>
    {
        private AdjustStockCommand(string businessId, int outletId, DateTime date, AdjustStockCommandPayload payload)
            :base(businessId, outletId, "1.0", date, payload)
        {
            
        }

        public static AdjustStockCommand Create(string businessId, int outletId, DateTime date, AdjustStockCommandPayload payload) 
            => new AdjustStockCommand(businessId, outletId, date, payload);
    }

    public class AdjustStockCommandPayload : IBusinessEventPayload
    {
        private AdjustStockCommandPayload(int storeId, string productId, string description, StockAdjustFactor adjustFactor, decimal quantity, string remarks, int categoryId, DateTime? expiry)
        {
            this.StoreId = storeId;
            this.ProductId = productId;
            this.Description = description;
            this.AdjustFactor = adjustFactor;
            this.Quantity = quantity;
            this.Remarks = remarks;
            this.CategoryId = categoryId;
            this.Expiry = expiry;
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
        /// The signed change comes from the enum's integer value times Quantity. For example, a
        /// factor whose value is -1 with Quantity 2.5 gives -2.5, and a factor of 0 always gives 0.
        /// </summary>
        public decimal AdjustQuantity { get => (int)AdjustFactor * Quantity; }


        public static AdjustStockCommandPayload Create(int storeId, string productId, string description, StockAdjustFactor adjustFactor, decimal quantity, string remarks, int categoryId, DateTime? expiry) =>
            new AdjustStockCommandPayload(storeId, productId, description, adjustFactor, quantity, remarks, categoryId, expiry);
    }
}
