/*
 * Plain data holder: Id, UniversalId and Description of a category.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class Category
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public string Description { get; set; }
    }
}
