/*
 * Defines the business commands sent as BusinessEvent messages: counting stock, picking an invoice
 * item, purchasing stock and updating a payment. Each command passes its business id, outlet id,
 * date and payload to the BusinessEvent base together with the literal "1.0", and each has a
 * static Create that calls the constructor. Payload classes cannot change after construction,
 * except for PurchaseStockCommandItem.Price. UpdatePaymentCommand reuses
 * PaymentCompletedEventPayload instead of having a payload of its own.
 */
namespace ValbeVan.Common
{
    using System;
    using System.Collections.Generic;
    using Events.Common;
    using global::Common.Events.Common;

    /// <summary>
    /// The constructor is private, so Create is the only way to build one. PickInvoiceItemCommand
    /// and UpdatePaymentCommand expose public constructors as well.
    /// </summary>
    public class CountStockCommand : BusinessEvent<CountStockCommandPayload>
    {
        private CountStockCommand(string businessId, int outletId, DateTime date, CountStockCommandPayload payload)
          : base(businessId, outletId, "1.0", date, payload)
        {
        }

        public static CountStockCommand Create(string businessId, int outletId, DateTime date, CountStockCommandPayload payload) => new CountStockCommand(businessId, outletId, date, payload);
    }

    public class CountStockCommandPayload : IBusinessEventPayload, IEventPayload
    {
        /// <summary>
        /// The universalId argument is stored as ProductUId. Expiry is nullable, so a count may
        /// carry no expiry.
        /// </summary>
        public CountStockCommandPayload(int itemId, string universalId, string description, decimal quantity, int typeId, DateTime date, DateTime? expiry, string username)
        {
            ItemId = itemId;
            ProductUId = universalId;
            Description = description;
            Quantity = quantity;
            TypeId = typeId;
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

        /// <summary>
        /// The productId argument here ends up in ProductUId through the constructor's universalId
        /// parameter.
        /// </summary>
        public static CountStockCommandPayload Create(int itemId, string productId, string description, decimal quantity, int typeId, DateTime date, DateTime? expiry, string username) => new CountStockCommandPayload(itemId, productId, description, quantity, typeId, date, expiry, username);
    }

    public class PickInvoiceItemCommand : BusinessEvent<PickInvoiceItemCommandPayload>
    {
        public PickInvoiceItemCommand(string businessId, int outletId, DateTime date, PickInvoiceItemCommandPayload payload)
          : base(businessId, outletId, "1.0", date, payload)
        {
        }

        public static PickInvoiceItemCommand Create(string businessId, int outletId, DateTime date, PickInvoiceItemCommandPayload payload) => new PickInvoiceItemCommand(businessId, outletId, date, payload);
    }

    public class PickInvoiceItemCommandPayload : IBusinessEventPayload, IEventPayload
    {
        /// <summary>
        /// The product is stored under the same ItemId and ProductUId pair as in
        /// CountStockCommandPayload, with StoreId in place of that class's type and date fields.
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

        public static PickInvoiceItemCommandPayload Create(int itemId, string productId, string description, decimal quantity, int storeId, string username) => new PickInvoiceItemCommandPayload(itemId, productId, description, quantity, storeId, username);
    }

    public class PurchaseStockCommand : BusinessEvent<PurchaseStockCommandPayload>
    {
        private PurchaseStockCommand(string businessId, int outletId, DateTime date, PurchaseStockCommandPayload payload)
          : base(businessId, outletId, "1.0", date, payload)
        {
        }

        public static PurchaseStockCommand Create(string businessId, int outletId, DateTime date, PurchaseStockCommandPayload payload) => new PurchaseStockCommand(businessId, outletId, date, payload);
    }

    /// <summary>
    /// The constructor is private, so Create is the way in. The items list is held by reference,
    /// and AmountPaid is stored separately from the item prices with no check between them.
    /// </summary>
    public class PurchaseStockCommandPayload : IBusinessEventPayload, IEventPayload
    {
        private PurchaseStockCommandPayload(int storeId, int supplierId, List<PurchaseStockCommandItem> items, decimal amountPaid, DateTime date)
        {
            StoreId = storeId;
            SupplierId = supplierId;
            Items = items;
            AmountPaid = amountPaid;
            Date = date;
        }

        public int StoreId { get; }

        public int SupplierId { get; }

        public List<PurchaseStockCommandItem> Items { get; }

        public decimal AmountPaid { get; }

        public DateTime Date { get; }

        public static PurchaseStockCommandPayload Create(int storeId, int supplierId, List<PurchaseStockCommandItem> items, decimal amountPaid, DateTime date) => new PurchaseStockCommandPayload(storeId, supplierId, items, amountPaid, date);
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
        /// Price alone has a setter, so it can change after construction while the other item
        /// fields cannot.
        /// </summary>
        public decimal Price { get; set; }

        public DateTime? Expiry { get; }

        public string BatchNumber { get; }

        public static PurchaseStockCommandItem Create(string productId, decimal quantity, decimal price, DateTime? expiry, string batchNumber) => new PurchaseStockCommandItem(productId, quantity, price, expiry, batchNumber);
    }

    /// <summary>
    /// The payload type is PaymentCompletedEventPayload, so any change to that type also changes
    /// what this command carries.
    /// </summary>
    public class UpdatePaymentCommand : BusinessEvent<PaymentCompletedEventPayload>
    {
        public UpdatePaymentCommand(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload)
          : base(businessId, outletId, "1.0", date, payload)
        {
        }

        public static UpdatePaymentCommand Create(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload) => new UpdatePaymentCommand(businessId, outletId, date, payload);
    }
}
