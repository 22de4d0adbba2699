/*
 * Plain data holder: Id, UniversalId and Name of a manufacturer.
 */
namespace ValbeVan.Sync.Web.Models
{
    public sealed class Manufacturer
    {
        public int Id { get; set; }
        public string UniversalId { get; set; }
        public string Name { get; set; }
    }
}
