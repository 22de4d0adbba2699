using System;
using System.Linq;

namespace ValbeVan.Common
{
	public class StockAdjustmentCommand : BusinessEvent<StockAdjustmentCommandPayload>
	{
		private StockAdjustmentCommand(int outletId, DateTime date, StockAdjustmentCommandPayload payload)
			: base(BusinessEventType.StockAdjustmentCommand, outletId, EventVersions.Version1, date, payload)
		{
		}

		/// <summary>
		/// Version and event type are fixed here, so callers supply only outlet, date and payload.
		/// </summary>
		public static StockAdjustmentCommand Create(int outletId, DateTime date, StockAdjustmentCommandPayload payload)
		{
			return new StockAdjustmentCommand(outletId, date, payload);
		}
	}


	/// <summary>
	/// Represent an adjustment to a product stock. Can be a per itemized stock or a frequency count.
	/// Used primarily for dead stocks, lost, found, shrinkage, counted differently etc.
	/// </summary>
	public class StockAdjustmentCommandPayload : IBusinessEventPayload
	{
		/// <summary>
		/// The constructor is private so instances come only through Create; no argument is
		/// validated, so null strings and a null expiry pass through.
		/// </summary>
		private StockAdjustmentCommandPayload(int storeId, string productId, string description, StockAdjustFactor adjustFactor, decimal quantity, string remarks, int categoryId, DateTime? expiry)
		{
			StoreId = storeId;
			ProductId = productId;
			Description = description;
			AdjustFactor = adjustFactor;
			Quantity = quantity;
			Remarks = remarks;
			CategoryId = categoryId;
			Expiry = expiry;
		}

		public int StoreId { get; }

		/// <summary>
		/// Produce's retrievable use id.
		/// </summary>
		public string ProductId { get; }

		/// <summary>
		/// Optional description of the adjustment, for trace back reason
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// AdjustQuantity depends on this enum's integer values, so renumbering its members changes
		/// every computed adjustment.
		/// </summary>
		public StockAdjustFactor AdjustFactor { get; }

		public decimal Quantity { get; }


		public string Remarks { get; }

		/// <summary>
		/// Category where the adjust will take place.
		/// </summary>
		public int CategoryId { get; }

		/// <summary>
		/// Null means the adjustment carries no expiry.
		/// </summary>
		public DateTime? Expiry { get; }

		public decimal AdjustQuantity
		{
			// The factor's underlying integer scales the quantity, e.g. a factor of -1 with
			// Quantity 3 gives -3, and a factor of 0 gives 0 whatever the quantity.
			get { return (int)AdjustFactor * Quantity; }
		}

		/// <summary>
		/// Builds an instance of the StockAdjustmentCommandPayload.
		///
		/// DArgs:
		/// store id = object store to adjust quantity
		/// product id = product involved
		/// description = full description retrievable in the future for audit trail
		/// reason = category of adjustment being made
		/// quantity to be adjusted
		/// remarks for adjustment from another system
		/// </summary>
		public static StockAdjustmentCommandPayload Create(int storeId, string productId, string description, StockAdjustFactor adjustFactor, decimal quantity, string remarks, int categoryId, DateTime? expiry)
		{
			return new StockAdjustmentCommandPayload(storeId, productId, description, adjustFactor, quantity, remarks, categoryId, expiry);
		}
	}
}
