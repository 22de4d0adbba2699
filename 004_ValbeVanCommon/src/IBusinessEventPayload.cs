/*
 * Marks business event payloads as service bus event payloads, adding no members.
 */
using Clear.Common.ServiceBus;

namespace ValbeVan.Common
{
    public interface IBusinessEventPayload : IEventPayload
    {
    }
}
