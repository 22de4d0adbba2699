/*
 * Builds the version 1.0 business event for a picked invoice item. Callers first make the payload
 * through its Create factory, then pass it with an outlet id and date to
 * InvoiceItemPickedEvent.Create, which is the only way in since the constructor is private.
 */
using System;

namespace ValbeVan.Common
{
	public class InvoiceItemPickedEvent : BusinessEvent<InvoiceItemPickedEventPayload>
	{
		private InvoiceItemPickedEvent(int outletId, DateTime date, InvoiceItemPickedEventPayload payload)
			: base(BusinessEventType.InvoiceItemPickedEvent, outletId, EventVersions.Version1, date, payload)
		{
		}

		public static InvoiceItemPickedEvent Create(int outletId, DateTime date, InvoiceItemPickedEventPayload payload)
		{
			return new InvoiceItemPickedEvent(outletId, date, payload);
		}
	}


	public class InvoiceItemPickedEventPayload : IBusinessEventPayload
	{
		public InvoiceItemPickedEventPayload(int itemId, string universalId, string description, decimal quantity)
		{
			ItemId = itemId;
			// The universalId argument is stored as ProductUId.
			ProductUId = universalId;
			Description = description;
			Quantity = quantity;
		}

		public int ItemId { get; }

		/// <summary>
		/// Produce's retrievable use id.
		/// </summary>
		public string ProductUId { get; }

		public string Description { get; }


		public decimal Quantity { get; }


		/// <summary>
		/// Only forwards to the constructor; no argument is checked.
		/// </summary>
		public static InvoiceItemPickedEventPayload Create(int itemId, string productId, string description, decimal quantity)
		{
			return new InvoiceItemPickedEventPayload(itemId, productId, description, quantity);
		}
	}
}
