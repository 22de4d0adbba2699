/*
 * Sends events to a Service Bus queue as UTF-8 JSON; subclasses pick the queue in GetQueueName,
 * and Send opens a new queue client on every call.
 */
using ValbeVan.Common;
using Clear.Common.ServiceBus;
using Microsoft.ServiceBus.Messaging;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace ValbeVan.Objects.Messaging
{
    public abstract class ServiceBusMessageSender<TEvent> : ServiceBusSender<TEvent> where TEvent : IEvent
    {
        public ServiceBusMessageSender(IServiceBusSettings settings) : base(settings)
        {

        }

        public abstract string GetQueueName(IServiceBusSettings settings);

        public override async Task Send(TEvent eventMessage)
        {
            QueueClient queueClient;

            queueClient = QueueClient.CreateFromConnectionString(_settings.ConnectionString, GetQueueName(_settings));
            // The body is raw bytes, not a serialized object, so receivers must decode UTF-8 and
            // parse the JSON themselves.
            BrokeredMessage message = new BrokeredMessage(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(eventMessage)));
            await queueClient.SendAsync(message);
        }
    }
}
