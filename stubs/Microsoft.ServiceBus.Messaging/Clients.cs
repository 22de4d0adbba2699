// Stands in for Microsoft.ServiceBus.Messaging MessagingFactory, QueueClient, TopicClient and SubscriptionClient over the in-process broker.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.ServiceBus.Messaging
{
    public abstract class MessageClientEntity
    {
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Close only marks this one client; unlike Service Bus, closing a MessagingFactory leaves
        /// the clients it created open.
        /// </summary>
        public void Close() => IsClosed = true;

        protected void ThrowIfClosed()
        {
            if (IsClosed) throw new ObjectDisposedException(GetType().Name);
        }
    }

    public sealed class MessagingFactory : MessageClientEntity
    {
        private readonly string _connectionString;

        private MessagingFactory(string connectionString) => _connectionString = connectionString;

        public static MessagingFactory CreateFromConnectionString(string connectionString) => new MessagingFactory(connectionString);

        public TopicClient CreateTopicClient(string path)
        {
            ThrowIfClosed();
            return TopicClient.CreateFromConnectionString(_connectionString, path);
        }
    }

    public sealed class QueueClient : MessageClientEntity
    {
        private readonly Broker.Entity _queue;

        private QueueClient(string connectionString, string path)
        {
            Path = path;
            _queue = Broker.Get(connectionString, path);
        }

        public string Path { get; }

        public static QueueClient CreateFromConnectionString(string connectionString, string path) => new QueueClient(connectionString, path);

        public Task SendAsync(BrokeredMessage message)
        {
            ThrowIfClosed();
            // A copy is queued, so the same BrokeredMessage can be sent again, which the Service
            // Bus client refuses once a message has been sent.
            _queue.Enqueue(message.Clone());
            return Task.CompletedTask;
        }

        public async Task<IEnumerable<BrokeredMessage>> ReceiveBatchAsync(int messageCount, TimeSpan serverWaitTime)
        {
            ThrowIfClosed();
            return await _queue.ReceiveAsync(messageCount, serverWaitTime).ConfigureAwait(false);
        }
    }

    public sealed class TopicClient : MessageClientEntity
    {
        private readonly string _connectionString;

        private TopicClient(string connectionString, string path)
        {
            _connectionString = connectionString;
            Path = path;
        }

        public string Path { get; }

        public static TopicClient CreateFromConnectionString(string connectionString, string path) => new TopicClient(connectionString, path);

        /// <summary>
        /// Every subscription that exists on the topic gets its own copy; with none the message is dropped.
        /// </summary>
        public Task SendAsync(BrokeredMessage message)
        {
            ThrowIfClosed();
            foreach (var subscription in Broker.Subscriptions(_connectionString, Path))
                subscription.Enqueue(message.Clone());
            return Task.CompletedTask;
        }
    }

    public sealed class SubscriptionClient : MessageClientEntity
    {
        private readonly Broker.Entity _subscription;

        private SubscriptionClient(string connectionString, string topicPath, string name)
        {
            TopicPath = topicPath;
            Name = name;
            _subscription = Broker.Get(connectionString, topicPath + "/subscriptions/" + name);
        }

        public string TopicPath { get; }

        public string Name { get; }

        public static SubscriptionClient CreateFromConnectionString(string connectionString, string topicPath, string name) =>
            new SubscriptionClient(connectionString, topicPath, name);

        public async Task<IEnumerable<BrokeredMessage>> ReceiveBatchAsync(int messageCount, TimeSpan serverWaitTime)
        {
            ThrowIfClosed();
            return await _subscription.ReceiveAsync(messageCount, serverWaitTime).ConfigureAwait(false);
        }
    }
}
