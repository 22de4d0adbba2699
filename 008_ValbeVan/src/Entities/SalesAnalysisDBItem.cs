/*
 * A flat row naming an item by id, type and category for sales analysis.
 */
namespace ValbeVan.Entities
{
    public class SalesAnalysisDBItem
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
    }
}
