namespace ValbeVan.Common
{
    //Do not edit these values because CRM fetches the values
    //from a row it replicates from the cloud set the values of a 
    //a decimal Column that subsequently references this lookup
    public enum StockTypes
    {
        Supply = 0,
        SupplyRefund = 1,
        StockOut = 2,
        StockIn = 3,
        Sales = 4,
        SalesRefund = 5,
        AdjustIn = 6,
        AdjustOut = 7,
        TransferIn = 8,
        TransferOut = 9,
        ProductionOut = 10,
        ServiceOut = 11,
        IncentiveIn = 12,
        IncentiveOut = 13,
        ProductionIn = 14,
        PackingIn = 15,
        PackingOut = 16,
        UnpackingIn = 17,
        UnpackingOut = 18,
        GiftOut = 19,
        GiftIn = 20,
        ServiceIn = 21,
        ComboOut = 22,
        ComboIn = 23,
        ForwardingBalance = 24,
        SamplesIn = 25,
        SamplesOut = 26
    }
}
