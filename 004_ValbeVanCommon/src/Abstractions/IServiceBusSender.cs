/*
 * Sends one event asynchronously with optional string properties; it is contravariant, so a sender
 * for a base event type can serve a derived one.
 */
using Clear.Common.ServiceBus;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common.Abstractions
{
    public interface IServiceBusSender<in TEvent> where TEvent : IEvent
    {
        Task Send(TEvent eventMessage, params KeyValuePair<string,string>[] properties);
    }
}
