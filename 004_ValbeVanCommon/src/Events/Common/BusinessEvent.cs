/*
 * Supplies the base for events tied to a business and outlet, along with string name tables for
 * event types and a plain wrapper for payment messages. BusinessEvent adds BusinessId and OutletId
 * to the version, date and payload handled by Event<T>, and each subclass fixes the version.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.Events.Common
{
    public abstract class BusinessEvent<T> : Event<T>, IBusinessEvent where T : IEventPayload
    {
        /// <summary>
        /// eventType defaults to null and is handed on unchanged to Event&lt;T&gt;; the derived
        /// commands shown never pass it.
        /// </summary>
        protected BusinessEvent(string businessId, int outletId, string version, DateTime date, T payload, string eventType = null) : base(version, date, payload, eventType)
        {
            BusinessId = businessId;
            OutletId = outletId;
        }

        public string BusinessId { get; }
        
        public int OutletId { get; }
    }

    public static class EventTypes
    {
        // backup
        public static string BackupCompleted = nameof(BackupCompleted);

        // agent
        public static string KBArticleCreated = nameof(KBArticleCreated);
        public static string KBArticleUpdated = nameof(KBArticleUpdated);
        public static string KBArticleDeleted = nameof(KBArticleDeleted);
    }

    /// <summary>
    /// Each value equals its field name through nameof, so AdjustStockCommand holds
    /// "AdjustStockCommand" and renaming a field changes the string. These are static fields, not
    /// constants.
    /// </summary>
    public static class BusinessEventTypes
    {
        // inventory
        public static string PurchaseStockCommand = nameof(PurchaseStockCommand);
        public static string AdjustStockCommand = nameof(AdjustStockCommand);
        public static string CountStockCommand = nameof(CountStockCommand);

        // invoice
        public static string PickInvoiceItemCommand = nameof(PickInvoiceItemCommand);
        public static string CheckInvoiceItemCommand = nameof(CheckInvoiceItemCommand);
        public static string PickInvoiceItemCommandResponse = nameof(PickInvoiceItemCommandResponse);

        // payment
        public static string PaymentCompletedEvent = nameof(PaymentCompletedEvent);
        public static string CreateRoomBookingCommand = nameof(CreateRoomBookingCommand);
    }

    /// <summary>
    /// Unlike the event classes, every property has a public setter and the class has a
    /// parameterless constructor. Payload reuses PaymentCompletedEventPayload.
    /// </summary>
    public class PaymentMessageWrapper
    {
        public string Id { get; set; }
        public string Version { get; set; }
        public string Type { get; set; }
        public DateTime Date { get; set; }
        public PaymentCompletedEventPayload Payload { get; set; }
    }
}
