/*
 * Plain data holder pairing a product's numeric Id with its UniversalId.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class ProductId
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
    }
}
