/*
 * Base for typed events. The constructor gives each instance a fresh GUID id and fixes Version,
 * Date and Type, and only Payload can change later.
 */
using System;

namespace ValbeVan.Common.Events.Common
{
    public abstract class Event<T> : IEvent
        where T : IEventPayload
    {
        protected Event(string version, DateTime date, T payload, string eventType = null)
        {
            Id = Guid.NewGuid().ToString();
            // When eventType is omitted, Type is the runtime class name of the concrete subclass,
            // not Event.
            Type = eventType ?? GetType().Name;
            Version = version;
            Date = date;
            Payload = payload;
        }

        public string Id { get; }

        public string Version { get; }

        public string Type { get; }

        public DateTime Date { get; }

        public T Payload { get; set; }
    }
}
