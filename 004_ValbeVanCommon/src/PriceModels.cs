/*
 * Three price models: Fixed 0, Margin 1, Free 2.
 */
namespace ValbeVan.Common
{
    public enum PriceModels
    {
        Fixed = 0,
        Margin = 1,
        Free = 2
    }
}
