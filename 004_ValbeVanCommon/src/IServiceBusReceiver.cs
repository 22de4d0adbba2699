/*
 * Contract for asynchronously receiving a single event of type TEvent.
 */
using ValbeVan.Common.Events.Common;
using System.Threading.Tasks;
using Clear.Common.ServiceBus;

namespace ValbeVan.Common
{
    public interface IServiceBusReceiver<TEvent> where TEvent:IEvent
    {
        Task<TEvent> Receive();
    }
}
