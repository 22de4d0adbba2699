// Stands in for Microsoft.ServiceBus.Messaging.BrokeredMessage: a body, its properties and peek-lock settlement.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.ServiceBus.Messaging
{
    public sealed class BrokeredMessage : IDisposable
    {
        private readonly object _body;

        internal Broker.Entity Owner;

        public BrokeredMessage() { }

        public BrokeredMessage(object serializableObject)
        {
            _body = serializableObject;
        }

        public BrokeredMessage(Stream messageBodyStream, bool ownsStream = false)
        {
            var copy = new MemoryStream();
            messageBodyStream.CopyTo(copy);
            _body = copy.ToArray();
            if (ownsStream) messageBodyStream.Dispose();
        }

        public string MessageId { get; set; } = Guid.NewGuid().ToString("N");

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public int DeliveryCount { get; internal set; }

        /// <summary>
        /// A byte body reads back as a stream of those bytes; any other body is returned as it was sent.
        /// </summary>
        public T GetBody<T>()
        {
            if (typeof(T) == typeof(Stream) && _body is byte[] bytes)
                return (T)(object)new MemoryStream(bytes, false);
            return (T)_body;
        }

        public void Complete() => Owner?.Settle(this, false);

        public void Abandon() => Owner?.Settle(this, true);

        public void Dispose() { }

        internal BrokeredMessage Clone()
        {
            var copy = new BrokeredMessage(_body) { MessageId = MessageId };
            foreach (var p in Properties) copy.Properties[p.Key] = p.Value;
            return copy;
        }
    }
}
