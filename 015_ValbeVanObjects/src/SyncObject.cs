namespace ValbeVan.Objects
{
    /// <summary>
    /// Specifies the sync objects for a sync.
    /// </summary>
    public enum SyncObject
    {
        /// <summary>
        /// Numbers are implicit and sequential, so reordering or inserting shifts every later value
        /// and breaks any object stored or exchanged by its number; add new objects only after
        /// TagItems.
        /// </summary>
        Manufacturers = 0,
        Brands,
        Departments,
        Categories,
        Products,
        Regions,
        Designations,
        Transactors,
        Customers,
        LoyalCustomers,
        CreditCustomers,
        Suppliers,
        Staffs,
        Users,
        UserGroup,
        OutletTransfer,
        StockBalances,
        LoyaltyBalances,
        StartUpData,
        ProductsUpdate,
        LoyalCustomersUpdate,
        Accounts,
        ProductPrices,
        Patients,
        Services,
        Posting,
        PriceLevels,
        GeneralObjectsUpdate,
        StockAdjustment,
        RefundAuthorization,
        OutletTransferUpdate,
        WholeSaleItems,
        AccountItems,
        Stores,
        PriceProfiles,
        PriceProfileProducts,
        Tags,
        TagItems
    }
}
