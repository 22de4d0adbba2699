/*
 * Sales to OutletTransfer are 0 to 6 and Posting is 8, leaving 7 unnamed; Retail, Transfer,
 * CashTransfer, OrderBook and Presale alias earlier members.
 */
namespace ValbeVan.Common.Enums
{
    public enum LayawaySource
    {
        Sales,
        Presales,
        Wholesale,
        Proforma,
        Purchase,
        StoreTransfer,
        OutletTransfer,
        Retail = Sales,
        Posting = 8,
        Transfer = StoreTransfer,
        CashTransfer = OutletTransfer,
        OrderBook = Purchase,
        Presale = Presales
    }
}
