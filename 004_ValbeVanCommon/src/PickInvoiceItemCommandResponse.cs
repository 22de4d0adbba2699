/*
 * Packages the outcome of picking an invoice item as a business event with its version fixed at
 * "1.0". It reports whether the pick succeeded, the quantity, a message and the item's identity.
 * Both the event and its payload have public constructors as well as Create methods, and each
 * Create passes its arguments through unchanged. The payload is read-only after construction.
 */
using ValbeVan.Common.Events.Common;
using System;

namespace ValbeVan.Common
{
    public class PickInvoiceItemCommandResponse : BusinessEvent<PickInvoiceItemCommandResponsePayload>
    {
        public PickInvoiceItemCommandResponse(string businessId, int outletId, DateTime date, PickInvoiceItemCommandResponsePayload payload) 
            : base(businessId, outletId, "1.0", date, payload)
        {
            
        }

        public static PickInvoiceItemCommandResponse Create(string businessId, int outletId, DateTime date, PickInvoiceItemCommandResponsePayload payload) =>
            new PickInvoiceItemCommandResponse(businessId, outletId, date, payload);
    }

    public class PickInvoiceItemCommandResponsePayload :IBusinessEventPayload
    {
        /// <summary>
        /// The parameters take the outcome first (successful, quantity, message) and the item
        /// identity after. This order differs from the order of the properties, so positional
        /// callers must follow it.
        /// </summary>
        public PickInvoiceItemCommandResponsePayload(bool successful, decimal quantity, string message, 
            int itemId, string universalId, string description)
        {
            this.ItemId = itemId;
            this.ProductUId = universalId;
            this.Description = description;
            this.Quantity = quantity;
            this.Successful = successful;
            this.Message = message;
        }

        public int ItemId { get; }
        public string ProductUId { get; }
        public string Description { get; }
        public decimal Quantity { get; }
        public bool Successful { get; }
        public string Message { get; }

        public static PickInvoiceItemCommandResponsePayload Create(bool successful, decimal quantity, string message, int itemId, string productId, string description) =>
            new PickInvoiceItemCommandResponsePayload(successful, quantity, message, itemId, productId, description);
    }
}
