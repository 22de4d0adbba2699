/*
 * A lightweight outlet view carrying only its identifier, code and name.
 */
namespace ValbeVan.Common.Models
{
    public class BusinessServiceOutlet
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
