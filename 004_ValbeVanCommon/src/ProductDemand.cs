/*
 * Demand labels as display strings; None is a dash, not empty.
 */
namespace ValbeVan.Common
{
    public static class ProductDemand
    {
        public const string None = "-";

        public const string Stable = "Stable";

        public const string Moderate = "Moderate";

        public const string Unstable = "Unstable";
    }
}
