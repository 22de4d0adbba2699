/*
 * Sync destination Database 0 or Api 1; Cloud and CloudSync alias them.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncTarget
    {
        Database,
        Api,
        Cloud = Database,
        CloudSync = Api
    }
}
