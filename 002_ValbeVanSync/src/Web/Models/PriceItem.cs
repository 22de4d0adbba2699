/*
 * Plain data holder linking a ProfileId and a decimal Price to a product by ProductId and
 * ProductUId.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class PriceItem
    {
        public int ProfileId { get; set; }
        public string Description { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public decimal Price { get; set; }
    }
}
