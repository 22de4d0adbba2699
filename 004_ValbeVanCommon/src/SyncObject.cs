/*
 * Numbers 42 synchronisable object kinds from 0 to 41 with explicit values, so each name keeps its
 * integer regardless of position.
 */
namespace ValbeVan.Common
{
    public enum SyncObject
    {
        Manufacturers = 0,
        Brands = 1,
        Departments = 2,
        Categories = 3,
        Products = 4,
        Regions = 5,
        Designations = 6,
        Transactors = 7,
        /// <summary>
        /// Transactors (7) and the customer and supplier kinds 8 to 11 are distinct members, each
        /// with its own value.
        /// </summary>
        Customers = 8,
        LoyalCustomers = 9,
        CreditCustomers = 10,
        Suppliers = 11,
        Staffs = 12,
        Users = 13,
        UserGroup = 14,
        OutletTransfer = 15,
        StockBalances = 16,
        LoyaltyBalances = 17,
        StartUpData = 18,
        /// <summary>
        /// Update variants such as ProductsUpdate (19) and StaffsUpdate (41) have values separate
        /// from Products (4) and Staffs (12).
        /// </summary>
        ProductsUpdate = 19,
        LoyalCustomersUpdate = 20,
        Accounts = 21,
        ProductPrices = 22,
        Patients = 23,
        Services = 24,
        Posting = 25,
        PriceLevels = 26,
        GeneralObjectsUpdate = 27,
        StockAdjustment = 28,
        RefundAuthorization = 29,
        OutletTransferUpdate = 30,
        WholeSaleItems = 31,
        AccountItems = 32,
        Stores = 33,
        PriceProfiles = 34,
        PriceProfileProducts = 35,
        Tags = 36,
        TagItems = 37,
        Invoice = 38,
        ProductLogs = 39,
        Infractions = 40,
        StaffsUpdate = 41
    }
}
