namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// 
    /// Specifies the chunk of data to be migrated out of the 
    /// database system
    /// 
    /// </summary> 
    public enum MigrationGroup
    {
        ProductManagement,
        UserManagement,
        PriceManagement,
        TransactorsAndBalances,
        ExpensesAndAssets,
        OutletsAndStores,
        FinancialAccountsAndBalances,
        Settings,
        Production,
        InventoryManagement
    }
}
