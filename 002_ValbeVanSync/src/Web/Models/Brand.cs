/*
 * Plain data holder for a brand that carries, for both its category and its manufacturer, the int
 * Id, the UId string and a text field, with no behavior.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class Brand
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
    }
}
