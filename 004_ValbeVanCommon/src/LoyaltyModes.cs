/*
 * Three loyalty modes numbered 0 to 2, Revenue being the default.
 */
namespace ValbeVan.Common
{
    public enum LoyaltyModes
    {
        Revenue=0,
        CreentMargin=1,
        OriginalMargin=2,
    }
}
