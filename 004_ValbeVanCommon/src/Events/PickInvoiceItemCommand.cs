/*
 * Defines the command to pick an invoice item: a payload naming the item, product, quantity, store
 * and user, wrapped in a business event fixed at version 1. Its payload has the same members as
 * CheckInvoiceItemCommandPayload, and both constructors here are public, so Create is optional.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class PickInvoiceItemCommand : BusinessEvent<PickInvoiceItemCommandPayload>
    {
        /// <summary>
        /// The version is always Version1; only the ids, date and payload vary between instances.
        /// </summary>
        public PickInvoiceItemCommand(string businessId, int outletId, DateTime date, PickInvoiceItemCommandPayload payload) : base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static PickInvoiceItemCommand Create(string businessId, int outletId, DateTime date, PickInvoiceItemCommandPayload payload)
        {
            return new PickInvoiceItemCommand(businessId, outletId, date, payload);
        }
    }

    public class PickInvoiceItemCommandPayload : IEventPayload
    {
        /// <summary>
        /// universalId is stored as ProductUId, and Create calls the same argument productId.
        /// Nothing is validated.
        /// </summary>
        public PickInvoiceItemCommandPayload(int itemId, string universalId, string description, decimal quantity, int storeId, string username)
        {
            ItemId = itemId;
            ProductUId = universalId;
            Description = description;
            Quantity = quantity;
            StoreId = storeId;
            Username = username;
        }

        public int ItemId { get; }
        
        public string ProductUId { get; }
        
        public string Description { get; }

        public decimal Quantity { get; }

        public int StoreId { get; }

        public string Username { get; }

        public static PickInvoiceItemCommandPayload Create(int itemId, string productId, string description, decimal quantity, int storeId, string username)
        {
            return new PickInvoiceItemCommandPayload(itemId, productId, description, quantity, storeId, username);
        }
    }
}
