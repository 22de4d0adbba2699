namespace ValbeVan.Common
{
	public enum EventType
	{
		BackupCompleted = 1,
		/// <summary>
		/// Values 1 to 4 must not overlap the business event values 5 and up.
		/// </summary>
		KBArticleCreated = 2,
		KBArticleUpdated = 3,
		KBArticleDeleted = 4,

		/// <summary>
		///  Command to adjust stock against a reason
		/// </summary>
		StockAdjustmentCommand = (int)BusinessEventType.StockAdjustmentCommand,

		/// <summary>
		/// Count of product and adjust according
		/// </summary>
		StockCountCommand = (int)BusinessEventType.CountStockCommand,

		/// <summary>
		/// Invoice (Sale) item was picked and stock adjusted automatically
		/// </summary>
		InvoiceItemPickedEvent = (int)BusinessEventType.InvoiceItemPickedEvent,
	}

	public enum BusinessEventType
	{
		StockAdjustmentCommand = 5,

		/// <summary>
		/// Count of product and adjust according
		/// </summary>
		CountStockCommand = 6,

		/// <summary>
		/// Invoice (Sale) item was picked and stock adjusted automatically
		/// </summary>
		InvoiceItemPickedEvent = 7,

	}
}
