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
        Presale,
        Posting,
        Transfer,
        CashTransfer,
        OrderBook
    }
}
