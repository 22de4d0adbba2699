/*
 * Performance labels as display strings with spaces; None is a dash, as in ProductDemand.
 */
namespace ValbeVan.Common
{
    public static class ProductImpact
    {
        public const string None = "-";

        public const string HighPerforming = "High Performing";

        public const string MediumPerforming = "Medium Performing";

        public const string LowPerforming = "Low Performing";
    }
}
