/*
 * Plain data holder for a wholesale item: its own Id, UniversalId, Code, Name and Description, the
 * product it belongs to, a Threshold with cost, price and retail price, the unit, and Id, UId and
 * text for brand, manufacturer, category and department, plus flags and tags.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class WholesaleItem
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public string ProductCode { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Decimal, so a threshold can hold fractional amounts.
        /// </summary>
        public decimal Threshold { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Price { get; set; }
        public decimal RetailPrice { get; set; }
        public string Product { get; set; }
        public string GenericName { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// A plain int here, unlike the nullable Product.BrandId, so an unset brand reads as 0
        /// rather than null.
        /// </summary>
        public int BrandId { get; set; }
        public string BrandUId { get; set; }
        public string BrandCode { get; set; }
        public string Brand { get; set; }
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        public bool RawMaterial { get; set; }
        public bool Taxable { get; set; }
        public bool Watched { get; set; }
        public bool AllowFractions { get; set; }
        public bool Online { get; set; }
        public bool ProductOnline { get; set; }
        public string Tags { get; set; }
    }
}
