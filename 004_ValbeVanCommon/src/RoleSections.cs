/*
 * Seven role sections numbered 0 to 6, Admin first.
 */
namespace ValbeVan.Common
{
    public enum RoleSections
    {
        Admin = 0,
        Accounting = 1,
        Shop = 2,
        HR = 3,
        Reporting = 4,
        Medical = 5,
        Hotel = 6,
    }
}
