// Stands in for the Azure Service Bus namespace: queues, topics and subscriptions kept in this process, keyed by connection string.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.ServiceBus.Messaging
{
    /// <summary>
    /// Entities are made on first use and last only while the process runs, where Service Bus needs
    /// a queue or subscription to exist before use; a lock taken here never expires and a message
    /// is never dead-lettered, however high its delivery count climbs.
    /// </summary>
    internal static class Broker
    {
        private static readonly Dictionary<string, Entity> Entities = new Dictionary<string, Entity>(StringComparer.OrdinalIgnoreCase);

        internal static Entity Get(string connectionString, string path)
        {
            lock (Entities)
            {
                var key = connectionString + "|" + path;
                if (!Entities.TryGetValue(key, out var entity))
                    Entities[key] = entity = new Entity();
                return entity;
            }
        }

        internal static IEnumerable<Entity> Subscriptions(string connectionString, string topicPath)
        {
            lock (Entities)
            {
                var prefix = connectionString + "|" + topicPath + "/subscriptions/";
                return Entities.Where(x => x.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(x => x.Value).ToList();
            }
        }

        /// <summary>
        /// One queue or subscription. Received messages stay locked until completed or abandoned;
        /// abandoned ones go back to the front.
        /// </summary>
        internal sealed class Entity
        {
            private readonly LinkedList<BrokeredMessage> _ready = new LinkedList<BrokeredMessage>();
            private readonly HashSet<BrokeredMessage> _locked = new HashSet<BrokeredMessage>();
            private readonly SemaphoreSlim _signal = new SemaphoreSlim(0);

            internal void Enqueue(BrokeredMessage message)
            {
                lock (_ready) _ready.AddLast(message);
                _signal.Release();
            }

            internal async Task<List<BrokeredMessage>> ReceiveAsync(int count, TimeSpan wait)
            {
                var result = new List<BrokeredMessage>();
                if (!await _signal.WaitAsync(wait).ConfigureAwait(false)) return result;
                _signal.Release();
                lock (_ready)
                {
                    while (result.Count < count && _ready.Count > 0)
                    {
                        var message = _ready.First.Value;
                        _ready.RemoveFirst();
                        message.Owner = this;
                        message.DeliveryCount++;
                        _locked.Add(message);
                        result.Add(message);
                    }
                }
                for (var i = 0; i < result.Count; i++) _signal.Wait(0);
                return result;
            }

            internal void Settle(BrokeredMessage message, bool putBack)
            {
                lock (_ready)
                {
                    if (!_locked.Remove(message))
                        throw new InvalidOperationException("The message lock was lost or the message was already settled.");
                    if (!putBack) return;
                    _ready.AddFirst(message);
                }
                _signal.Release();
            }
        }
    }
}
