/*
 * Filter options for listing business services; ActiveOnly defaults to true, while Cloud and
 * Ecommerce start null.
 */
namespace ValbeVan.Common.Models
{
    public class BusinessServiceListFilter
    {
        public bool? Cloud { get; set; }

        public bool? Ecommerce { get; set; }

        public bool ActiveOnly { get; set; } = true;

        public bool IncludeOutlets { get; set; }
    }
}
