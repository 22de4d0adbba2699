/*
 * Seven asset states numbered by declaration order, with Available at zero as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum AssetStatus
    {
        Available,
        Maintenance,
        Damaged,
        Lost,
        Stolen,
        Transferred,
        Sold
    }
}
