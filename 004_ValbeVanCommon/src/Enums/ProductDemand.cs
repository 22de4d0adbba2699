/*
 * String labels for a product's demand rating, with a single dash standing for none.
 */
namespace ValbeVan.Common.Enums
{
    public static class ProductDemand
    {
        public const string None = "-";
        public const string Stable = "Stable";
        public const string Moderate = "Moderate";
        public const string Unstable = "Unstable";
    }
}
