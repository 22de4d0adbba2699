/*
 * Defines the command for checking an invoice item: a payload naming the item, product, quantity,
 * store and user, wrapped in a business event fixed at version 1. The command's constructor is
 * private, while the payload's is public, so the payload can be built directly or through Create.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class CheckInvoiceItemCommand : BusinessEvent<CheckInvoiceItemCommandPayload>
    {
        private CheckInvoiceItemCommand(string businessId, int outletId, DateTime date, CheckInvoiceItemCommandPayload payload) :
            base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static CheckInvoiceItemCommand Create(string businessId, int outletId, DateTime date, CheckInvoiceItemCommandPayload payload)
        {
            return new CheckInvoiceItemCommand(businessId, outletId, date, payload);
        }
    }

    public class CheckInvoiceItemCommandPayload : IEventPayload
    {
        /// <summary>
        /// The universalId argument is stored as ProductUId, and nothing is validated.
        /// </summary>
        public CheckInvoiceItemCommandPayload(int itemId, string universalId, string description, decimal quantity, int storeId, string username)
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

        /// <summary>
        /// Here the same value is named productId; both routes fill the same properties in the same
        /// order.
        /// </summary>
        public static CheckInvoiceItemCommandPayload Create(int itemId, string productId, string description, decimal quantity, int storeId, string username)
        {
            return new CheckInvoiceItemCommandPayload(itemId, productId, description, quantity, storeId, username);
        }
    }
}
