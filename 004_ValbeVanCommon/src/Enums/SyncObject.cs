namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Entities exchanged during sync. Numbers are positional and may be exchanged between sides,
    /// so new objects must only be appended; inserting one would make each side read others'
    /// objects as the wrong type.
    /// </summary>
    public enum SyncObject
    {
        Manufacturers,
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
        /// <summary>
        /// Carries the initial data set rather than a single entity.
        /// </summary>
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
        TagItems,
        Invoice,
        ProductLogs,
        Infractions,
        StaffsUpdate
        

    }
}
