/*
 * Top-level role function areas, Dashboards 0 through Settings 5.
 */
namespace ValbeVan.Common.Enums
{
    public enum RoleFunctions
    {
        Dashboards,
        Admin,
        Operations,
        Sales,
        Reports,
        Settings
    }
}
