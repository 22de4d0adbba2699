/*
 * Packages a request to check one invoice item as a business event with its version fixed at
 * "1.0". The command's constructor is private, so it is built only through Create. The payload's
 * constructor is public, so the payload can be built either directly or through its Create. All
 * payload values are read-only once set.
 */
using ValbeVan.Common.Events.Common;
using System;

namespace ValbeVan.Common
{
    public class CheckInvoiceItemCommand : BusinessEvent<CheckInvoiceItemCommandPayload>
    {
        private CheckInvoiceItemCommand(string businessId, int outletId, DateTime date, CheckInvoiceItemCommandPayload payload)
             : base(businessId, outletId, "1.0", date, payload)
        {

        }

        public static CheckInvoiceItemCommand Create(string businessId, int outletId, DateTime date, CheckInvoiceItemCommandPayload payload) => 
            new CheckInvoiceItemCommand(businessId, outletId, date, payload);
    }

    public class CheckInvoiceItemCommandPayload : IBusinessEventPayload
    {
        public CheckInvoiceItemCommandPayload(int itemId, string universalId, string description, decimal quantity, int storeId, string username)
        {
            this.ItemId = itemId;
            // The universalId argument is stored here. Through Create it is the argument named
            // productId, because the two names are passed by position.
            this.ProductUId = universalId;
            this.Description = description;
            this.Quantity = quantity;
            this.StoreId = storeId;
            this.Username = username;
        }

        public int ItemId { get; }
        public string ProductUId { get; }
        public string Description { get; }
        public decimal Quantity { get; }
        public int StoreId { get; }
        public string Username { get; }

        public static CheckInvoiceItemCommandPayload Create(int itemId, string productId, string description, decimal quantity, int storeId, string username) => 
            new CheckInvoiceItemCommandPayload(itemId, productId, description, quantity, storeId, username);
    }
}
