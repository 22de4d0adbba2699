/*
 * Declares sending a pick-invoice-item command response with optional string key-value properties.
 */
using ValbeVan.Common.Events;

namespace ValbeVan.Sync.Messaging;

public interface IPickInvoiceItemCommandResponseSender
{
    Task Send(PickInvoiceItemCommandResponse eventMessage, params KeyValuePair<string, string>[] properties);
}
