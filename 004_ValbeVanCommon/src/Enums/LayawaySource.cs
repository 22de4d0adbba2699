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
        Retail,
        Posting,
        Transfer,
        CashTransfer,
        OrderBook,
        Presale = Presales
    }
}
