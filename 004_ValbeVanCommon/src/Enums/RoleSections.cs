/*
 * Role sections valued Admin 0 through Hotel 6, with no aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum RoleSections
    {
        Admin,
        Accounting,
        Shop,
        HR,
        Reporting,
        Medical,
        Hotel
    }
}
