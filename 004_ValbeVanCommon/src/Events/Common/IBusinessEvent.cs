/*
 * A service bus event that also carries the business id and outlet id it belongs to.
 */
using Clear.Common.ServiceBus;

namespace ValbeVan.Common.Events.Common
{
    public interface IBusinessEvent : IEvent
    {                
        string BusinessId { get; }
        int OutletId { get; }
    }
}
