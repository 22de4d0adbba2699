/*
 * Pricing models Fixed 0, Margin 1 and Free 2; Flexible is another name for Free.
 */
namespace ValbeVan.Common.Enums
{
    public enum PriceModels
    {
        Fixed,
        Margin,
        Free,
        Flexible = Free
    }
}
