/*
 * Empty marker interface that service bus event payloads implement.
 */
namespace Clear.Common.ServiceBus
{
    public interface IEventPayload
    {
    }
}
