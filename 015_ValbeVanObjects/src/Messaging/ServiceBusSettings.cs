/*
 * Holds a Service Bus connection string and provides queue and topic senders that send an event
 * serialized as UTF-8 JSON in a BrokeredMessage. The queue sender also copies BusinessId and
 * OutletId into message properties. The topic sender opens a messaging factory for each send and
 * closes it afterwards.
 */
using ValbeVan.Common;
using ValbeVan.Common.Events.Common;
using System.Threading.Tasks;
using Microsoft.ServiceBus.Messaging;
using Newtonsoft.Json;
using System.Text;

namespace ValbeVan.Objects.Messaging
{
    public sealed class ServiceBusSettings : IServiceBusSettings
    {
        public string ConnectionString { get; set; }
        /// <summary>
        /// Leaves ConnectionString null until it is assigned.
        /// </summary>
        public ServiceBusSettings()
        {
        }

        public ServiceBusSettings(string connectionString)
        {
            ConnectionString = connectionString;
        }
    }

    public class ServiceBusQueueSender<TEvent> : ServiceBusSender<TEvent> where TEvent : IBusinessEvent
    {
        private readonly string _queueName;

        public ServiceBusQueueSender(IServiceBusSettings settings, string queueName) : base(settings)
        {
            _queueName = queueName;
        }

        public override async Task Send(TEvent eventMessage)
        {
            var queueClient = QueueClient.CreateFromConnectionString(_settings.ConnectionString, _queueName);
            var message = new BrokeredMessage(
                Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(eventMessage)));

            // These properties can be read from the message without deserializing its body.
            message.Properties.Add("BusinessId", eventMessage.BusinessId);
            message.Properties.Add("OutletId", eventMessage.OutletId);

            await queueClient.SendAsync(message);
        }
    }

    public class ServiceBusTopicSender<TEvent> : ServiceBusSender<TEvent> where TEvent : IBusinessEvent
    {
        private readonly string _topicName;

        public ServiceBusTopicSender(IServiceBusSettings settings, string topicName) : base(settings)
        {
            _topicName = topicName;
        }

        public override async Task Send(TEvent eventMessage)
        {
            // Each Send opens its own factory, and the finally block closes it whether SendAsync
            // succeeds or throws; any exception still propagates after that.
            var factory = MessagingFactory.CreateFromConnectionString(_settings.ConnectionString);
            var topicClient = factory.CreateTopicClient(_topicName);
            var message = new BrokeredMessage(
                Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(eventMessage)));


            try
            {
                await topicClient.SendAsync(message);
            }
            finally
            {
                factory.Close();
            }
        }
    }
}
