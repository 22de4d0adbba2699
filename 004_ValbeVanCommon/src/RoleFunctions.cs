/*
 * Six role function areas numbered 0 to 5.
 */
namespace ValbeVan.Common
{
    public enum RoleFunctions
    {
        Dashboards = 0,
        Admin = 1,
        Operations = 2,
        Sales = 3,
        Reports = 4,
        Settings = 5
    }
}
