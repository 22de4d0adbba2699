/*
 * Defines the reply to a pick request, wrapped in a business event fixed at version 1. Its payload
 * says whether the pick succeeded and gives a quantity, a message and the item and product
 * concerned. Both constructors are public, and Create only forwards to them.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class PickInvoiceItemCommandResponse : BusinessEvent<PickInvoiceItemCommandResponsePayload>
    {
        public PickInvoiceItemCommandResponse(string businessId, int outletId, DateTime date, PickInvoiceItemCommandResponsePayload payload) : base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static PickInvoiceItemCommandResponse Create(string businessId, int outletId, DateTime date, PickInvoiceItemCommandResponsePayload payload)
        {
            return new PickInvoiceItemCommandResponse(businessId, outletId, date, payload);
        }
    }

    public class PickInvoiceItemCommandResponsePayload : IEventPayload
    {
        /// <summary>
        /// The parameters come in a different order from the properties: successful, quantity,
        /// message, then itemId, universalId, description. Create repeats that order, so match it
        /// when calling.
        /// </summary>
        public PickInvoiceItemCommandResponsePayload(bool successful, decimal quantity, string message, int itemId, string universalId, string description)
        {
            ItemId = itemId;
            ProductUId = universalId;
            Description = description;
            Quantity = quantity;
            Successful = successful;
            Message = message;
        }

        public int ItemId { get; }
        
        public string ProductUId { get; }
        
        public string Description { get; }

        public decimal Quantity { get; }

        public bool Successful { get; }

        public string Message { get; }

        public static PickInvoiceItemCommandResponsePayload Create(bool successful, decimal quantity, string message, int itemId, string productId, string description)
        {
            return new PickInvoiceItemCommandResponsePayload(successful, quantity, message, itemId, productId, description);
        }
    }
}
