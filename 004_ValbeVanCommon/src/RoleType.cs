/*
 * Role kinds: Menu 0, Hidden 1, Inactive 2.
 */
namespace ValbeVan.Common
{
    public enum RoleType
    {
        Menu = 0,
        Hidden = 1,
        Inactive = 2
    }
}
