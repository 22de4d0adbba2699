/*
 * Display strings for a product's performance rating; the values contain spaces, and None is a
 * single dash.
 */
namespace ValbeVan.Common.Enums
{
    public static class ProductImpact
    {
        public const string None = "-";
        public const string HighPerforming = "High Performing";
        public const string MediumPerforming = "Medium Performing";
        public const string LowPerforming = "Low Performing";
    }
}
