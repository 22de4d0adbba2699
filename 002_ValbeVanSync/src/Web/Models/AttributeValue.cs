/*
 * Plain data holder for one value of an attribute, linked to it by AttributeId.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class AttributeValue
    {
        public int Id { get; set; }
        public int AttributeId { get; set; }
        public string Description { get; set; }
        public string UniversalId { get; set; }
    }
}
