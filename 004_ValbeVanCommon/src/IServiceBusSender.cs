using ValbeVan.Common.Events.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using Clear.Common.ServiceBus;

namespace ValbeVan.Common
{
    /// <summary>
    /// Publishes events to a service bus. The in modifier lets a sender of a base event type be
    /// used where a sender of a derived type is expected.
    /// </summary>
    public interface IServiceBusSender<in TEvent> where TEvent : IEvent
    {
        /// <param name="eventMessage"></param>
        /// <param name="properties">
        /// These are key value pairs that act as custom metadata
        /// to further describe send message eg, the invoice no, 
        /// or the customer name.  
        /// </param>
        Task Send(TEvent eventMessage, params KeyValuePair<string, string>[] properties);
    }
}
