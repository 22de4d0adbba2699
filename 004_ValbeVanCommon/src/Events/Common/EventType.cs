/*
 * Event kinds numbered 1 to 9; members 5 to 9 share names and values with BusinessEventType.
 */
namespace ValbeVan.Common.Events.Common
{
    public enum EventType
    {
        BackupCompleted = 1,

        KBArticleCreated = 2,

        KBArticleUpdated = 3,

        KBArticleDeleted = 4,

        PurchaseStockCommand = 5,

        AdjustStockCommand = 6,

        CountStockCommand = 7,

        PickInvoiceItemCommand = 8,

        CheckInvoiceItemCommand = 9
    }
}
