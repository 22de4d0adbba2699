/*
 * Role kinds Menu 0 to Store 4; Available equals Menu.
 */
namespace ValbeVan.Common.Enums
{
    public enum RoleType
    {
        Menu,
        Hidden,
        Inactive,
        Staff,
        Store,
        Available = Menu
    }
}
