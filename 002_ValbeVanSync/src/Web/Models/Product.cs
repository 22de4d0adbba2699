/*
 * Plain data holder for a product with its cost, price, stock quantity, flags and tags, and, for
 * its brand, category and manufacturer, the int Id, UId string and a text field.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class Product
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string GenericName { get; set; }
        /// <summary>
        /// Nullable, unlike CategoryId and ManufacturerId, so a product may have no brand and
        /// readers must allow for null.
        /// </summary>
        public int? BrandId { get; set; }
        public string BrandUId { get; set; }
        public string BrandCode { get; set; }
        public string Brand { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public int Quantity { get; set; }
        public bool Active { get; set; }
        public bool Taxable { get; set; }
        public bool Watched { get; set; }
        public string Tags { get; set; }
    }
}
