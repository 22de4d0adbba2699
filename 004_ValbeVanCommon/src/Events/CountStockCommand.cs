/*
 * Defines the stock count command: a payload with item, product, counted quantity, type id, count
 * date, optional expiry and user, wrapped in a business event fixed at version 1. The command's
 * constructor is private, so only Create builds it, while the payload can be built directly or
 * through Create.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class CountStockCommand : BusinessEvent<CountStockCommandPayload>
    {
        private CountStockCommand(string businessId, int outletId, DateTime date, CountStockCommandPayload payload) :
            base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static CountStockCommand Create(string businessId, int outletId, DateTime date, CountStockCommandPayload payload)
        {
            return new CountStockCommand(businessId, outletId, date, payload);
        }
    }

    public class CountStockCommandPayload : IEventPayload
    {
        /// <summary>
        /// universalId is stored as ProductUId. A null expiry is allowed, and nothing is validated.
        /// </summary>
        public CountStockCommandPayload(int itemId, string universalId, string description, decimal quantity, int typeId, DateTime date, DateTime? expiry, string username)
        {
            ItemId = itemId;
            ProductUId = universalId;
            Description = description;
            Quantity = quantity;
            TypeId = typeId;
            // The payload's Date comes from its own argument and is separate from the event date
            // given to the command.
            Date = date;
            Expiry = expiry;
            Username = username;
        }

        public int ItemId { get; }
        
        public string ProductUId { get; }
        
        public string Description { get; }

        public decimal Quantity { get; }
        
        public int TypeId { get; }

        public DateTime Date { get; }

        public DateTime? Expiry { get; }
        
        public string Username { get; }

        public static CountStockCommandPayload Create(int itemId, string productId, string description, decimal quantity, int typeId, DateTime date, DateTime? expiry, string username)
        {
            return new CountStockCommandPayload(itemId, productId, description, quantity, typeId, date, expiry, username);
        }
    }
}
