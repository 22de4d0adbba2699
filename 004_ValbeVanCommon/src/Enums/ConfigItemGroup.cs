/*
 * Eleven configuration groups numbered 0 to 10, with General at zero as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum ConfigItemGroup{
        General,
        Sales,
        Inventory,
        Loyalty,
        SalesTax,
        Payment,
        Authorization,
        Receipt,
        Synchronization,
        Payroll,
        Hotel
    }
}
