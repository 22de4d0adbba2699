/*
 * Two asset kinds: Depreciating is 0 and Appreciating is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum AssetType
    {
        Depreciating,
        Appreciating
    }
}
