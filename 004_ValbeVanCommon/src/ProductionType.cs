/*
 * Five production kinds numbered 0 to 4, Core being zero.
 */
namespace ValbeVan.Common
{
    public enum ProductionType
    {
        Core = 0,
        Kitchen = 1,
        Restaurant = 2,
        PackProduct = 3,
        UnpackProduct = 4
    }
}
