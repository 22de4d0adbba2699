/*
 * Defines the payment update command, which carries the same PaymentCompletedEventPayload as
 * PaymentCompletedEvent at version 1 and differs from it only by its class.
 */
using System;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Events.Common;

namespace ValbeVan.Common.Events
{
    public class UpdatePaymentCommand : BusinessEvent<PaymentCompletedEventPayload>
    {
        /// <summary>
        /// The constructor is public, and Create is an equivalent shortcut.
        /// </summary>
        public UpdatePaymentCommand(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload) : base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static UpdatePaymentCommand Create(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload)
        {
            return new UpdatePaymentCommand(businessId, outletId, date, payload);
        }
    }
}
