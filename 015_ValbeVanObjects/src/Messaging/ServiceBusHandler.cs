/*
 * Polls a topic subscription on a timer and dispatches each received message by the Type field of
 * its JSON body. Start creates the subscription client and a timer that fetches at once and then
 * every ten seconds. Each fetch takes up to 100 messages and processes them one at a time. A
 * message is completed after its handler returns and abandoned when parsing or handling throws.
 * Start must run before Stop, which closes the client.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.ServiceBus.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Events;

namespace ValbeVan.Objects.Messaging
{
    public class ServiceBusHandler
    {
        private readonly string _topicName;
        private readonly string _subscriptionName;
        private readonly string _connectionString;

        private SubscriptionClient _subscriptionClient;
        private readonly IDataContext _db;
        private readonly IMessageLogger _logger;
        /// <summary>
        /// Created once in the constructor and shared by every message, so all pick responses go
        /// through one sender.
        /// </summary>
        private readonly InvoiceItemPickedEventHandler _invoiceItemPickedEventHandler;

        private const int BatchSize = 100;
        private Timer _timer;
        private readonly TimeSpan _fetchInterval = TimeSpan.FromSeconds(10.0);

        public ServiceBusHandler(string connectionString, OutletServiceBusInfo info
            , IDataContext db, IMessageLogger logger)
        {
            _db = db;
            _logger = logger;

            _topicName = info.ServiceBusTopic;
            _subscriptionName = info.ServiceBusSubscription;
            _connectionString = connectionString;
            _invoiceItemPickedEventHandler = new InvoiceItemPickedEventHandler(_db, _connectionString);
            _logger.LogInfo("Service Bus Handler initialized");
        }

        public void Start()
        {
            _subscriptionClient = SubscriptionClient.CreateFromConnectionString(_connectionString, _topicName,
                _subscriptionName);
            _timer = new Timer((FetchMessagesBatch), null, TimeSpan.Zero, _fetchInterval);
            _logger.LogInfo("Service Bus Handler started");
        }

        public void Stop()
        {
            _timer?.Change(Timeout.Infinite, Timeout.Infinite); // Stop the timer
            _subscriptionClient.Close();
            _logger.LogInfo("Service Bus Handler stopped");
        }

        private async void FetchMessagesBatch(object state)
        {
            try
            {
                // Waits at most one second for messages; an empty receive just ends this tick.
                var messages = await _subscriptionClient.ReceiveBatchAsync(BatchSize, TimeSpan.FromSeconds(1));
                if (messages != null && messages.Any())
                {
                    foreach (var message in messages)
                    {
                        ProcessMessage(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the timer keeps firing, so the next tick tries
                // again.
                _logger.LogInfo("Error fetching messages: " + ex.Message);
            }
        }

        private void ProcessMessage(BrokeredMessage message)
        {
            try
            {
                _logger.LogInfo("New message received");
                using (Stream stream = message.GetBody<Stream>())
                using (TextReader reader = new StreamReader(stream))
                {
                    string messageBody = reader.ReadToEnd();
                    _logger.LogInfo("Received message: " + messageBody);

                    // Extract the header
                    JObject messageObject = JObject.Parse(messageBody);
                    // A body without a Type property yields null here, and ToString then throws,
                    // which abandons the message.
                    string messageType = messageObject["Type"].ToString();

                    _logger.LogInfo("Message type is : " + messageType);
                    // Call the appropriate event handler
                    switch (messageType)
                    {
                        case "PickInvoiceItemCommand":
                            _invoiceItemPickedEventHandler.Handle(JsonConvert.DeserializeObject<PickInvoiceItemCommand>(messageBody));
                            break;
                        // Unrecognised types are ignored but still completed below, so they leave
                        // the subscription.
                        default:
                            break;
                    }
                }

                // Completing only after the handler returns means a database or deserialization
                // failure reaches the catch, and the message is abandoned instead, so it can be
                // received again.
                message.Complete();
                _logger.LogInfo("Message handled");
            }
            catch (Exception ex)
            {
                _logger.LogInfo("Error processing message: " + ex.Message);
                message.Abandon();
            }
        }
    }
}
