/*
 * Business command kinds whose values 5 through 9 match the same-named EventType members.
 */
namespace ValbeVan.Common.Events.Common
{
    public enum BusinessEventType
    {
        PurchaseStockCommand = 5,
        AdjustStockCommand = 6,
        CountStockCommand = 7,
        PickInvoiceItemCommand = 8,
        CheckInvoiceItemCommand = 9
    }
}
