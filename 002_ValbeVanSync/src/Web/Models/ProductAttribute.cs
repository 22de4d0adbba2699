/*
 * Plain data holder pairing a ProductId with an AttributeId, one instance per link.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class ProductAttribute
    {
        public int ProductId { get; set; }
        public int AttributeId { get; set; }
    }
}
