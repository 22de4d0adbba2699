/*
 * Models outgoing bus events and the envelopes that carry them. Event<T> gives each instance a
 * fresh Id and defaults its Type to the runtime class name. EventMessage wraps an IEvent with a
 * property bag and optional time to live, message id and correlation id. The Send extensions wrap
 * raw events in EventMessage objects and pass them to IEventSender.Send. EventDescriptor pairs a
 * destination with a SendType, which chooses between a topic and a queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Clear.Common.ServiceBus
{
    public abstract class Event<T> : IEvent where T : IEventPayload
    {
        protected Event(string version, DateTime date, T payload, string eventType = null)
        {
            // A new GUID is made on every construction, so two events built from the same data
            // still get different Ids.
            Id = Guid.NewGuid().ToString();
            // GetType().Name is the concrete subclass name without its namespace. A class
            // OrderCreated : Event<P> gets Type "OrderCreated" unless eventType is passed, so
            // renaming the class changes the Type.
            Type = eventType ?? GetType().Name;
            Version = version;
            Date = date;
            Payload = payload;
        }

        public string Id { get; }
        public string Version { get; }
        public string Type { get; }
        public DateTime Date { get; }
        /// <summary>
        /// Payload is the only member with a public setter; all the others are fixed at
        /// construction.
        /// </summary>
        public T Payload { get; set; }
    }
}

namespace Clear.Common.ServiceBus
{
    public class EventDescriptor
    {
        public EventDescriptor(string destination, SendType sendType)
        {
            Destination = destination;
            SendType = sendType;
        }

        public string Destination { get; }
        public SendType SendType { get; }
    }
}

namespace Clear.Common.ServiceBus
{
    public static class EventSenderExtensions
    {
        public static Task Send(this IEventSender sender, params IEvent[] events)
        {
            // Each event gets its own EventMessage with an empty property bag and no delivery
            // options, and all of them go out in a single Send call.
            var messages = events
                .Select(e => (IEventMessage)new EventMessage(e))
                .ToArray();

            return sender.Send(messages);
        }

        public static Task Send(this IEventSender sender, IEvent @event, TimeSpan timeToLive)
        {
            // The EventMessage constructor checks timeToLive, so a zero or negative value throws
            // ArgumentOutOfRangeException before anything is sent.
            var message = new EventMessage(@event, timeToLive);
            return sender.Send(message);
        }

    }
}

namespace Clear.Common.ServiceBus
{
    public class EventMessage : IEventMessage, IEventMessageDeliveryOptions
    {
        public EventMessage(IEvent @event)
            : this(@event, null)
        {
        }

        public EventMessage(IEvent @event, IDictionary<string, object> properties)
            : this(@event, properties, null, null, null)
        {
        }

        public EventMessage(IEvent @event, TimeSpan timeToLive)
            : this(@event, null, timeToLive, null, null)
        {
        }

        public EventMessage(IEvent @event, IDictionary<string, object> properties, TimeSpan? timeToLive)
            : this(@event, properties, timeToLive, null, null)
        {
        }

        public EventMessage(IEvent @event, 
                            IDictionary<string, object> properties, 
                            TimeSpan? timeToLive, 
                            string messageId, 
                            string correlationId)
        {
            if (@event == null)
                throw new ArgumentNullException(nameof(@event));

            // Null means no time to live and passes. A supplied value must be above zero, so
            // TimeSpan.Zero throws while one second is accepted.
            if (timeToLive != null && timeToLive <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(
                    nameof(timeToLive),
                    "Time to live must be greater than zero.");

            Event = @event;
            // A null argument becomes a new empty dictionary, so Properties is never null. A
            // supplied dictionary is stored as given, so the caller's later changes to it show
            // through.
            Properties = properties ?? new Dictionary<string, object>();
            TimeToLive = timeToLive;
            MessageId = messageId;
            CorrelationId = correlationId;
        }

        public IEvent Event { get; }
        public IDictionary<string, object> Properties { get; }
        public TimeSpan? TimeToLive { get; }
        public string MessageId { get; }
        public string CorrelationId { get; }
    }
}
namespace Clear.Common.ServiceBus
{
    public static class EventVersions
    {
        public const string Version1 = "1.0";
    }
}

namespace Clear.Common.ServiceBus
{
    public interface IEvent
    {
        DateTime Date { get; }
        string Id { get; }
        string Type { get; }
        string Version { get; }
    }
}

namespace Clear.Common.ServiceBus
{
    public interface IEventMessage
    {
        IEvent Event { get; }
        IDictionary<string, object> Properties { get; }
    }
}

namespace Clear.Common.ServiceBus
{
    public interface IEventMessageDeliveryOptions
    {
        TimeSpan? TimeToLive { get; }
        string MessageId { get; }
        string CorrelationId { get; }
    }
}

namespace Clear.Common.ServiceBus
{
    public interface IEventPropertyEnricher
    {
        IDictionary<string, object> Enrich(IEvent @event, IDictionary<string, object> properties);
    }
}
namespace Clear.Common.ServiceBus
{
    public interface IEventResolver
    {
        EventDescriptor Resolve(IEvent @event);
    }
}

namespace Clear.Common.ServiceBus
{
    public interface IEventSender
    {
        Task Send(params IEventMessage[] messages);
    }
}
namespace Clear.Common.ServiceBus
{
    public enum SendType
    {
        Topic,
        Queue
    }
}
