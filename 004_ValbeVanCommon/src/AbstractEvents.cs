/*
 * Defines the common event shape: each event gets a fresh GUID string id at construction, plus a
 * type, version, date and typed payload, and business events add an outlet id on top.
 */
using System;

namespace ValbeVan.Common
{
	public interface IEvent
	{
		DateTime Date { get; }

		string Id { get; }

		EventType Type { get; }

		string Version { get; }
	}

	public abstract class Event<T> : IEvent where T : IEventPayload
	{
		protected Event(EventType type, string version, DateTime date, T payload)
		{
			Id = Guid.NewGuid().ToString();
			Type = type;
			Version = version;
			Date = date;
			Payload = payload;
		}

		public string Id { get; }

		public string Version { get; }

		public EventType Type { get; }

		public DateTime Date { get; }

		public T Payload { get; set;  }
	}

	public abstract class BusinessEvent<T> : Event<T> where T : IBusinessEventPayload
	{

		protected BusinessEvent(BusinessEventType type, int outletId, string version, DateTime date, T payload) : base((EventType)type, version, date, payload)
		{
			OutletId = outletId;
		}

		public int OutletId { get; }
	}
}
