/*
 * Names a business matched as a duplicate by its id, code and name, each empty by default.
 */
namespace ValbeVan.Common.Models
{
    public class BusinessDuplicateMatchResponse
    {
        public string BusinessId { get; set; } = string.Empty;

        public string BusinessCode { get; set; } = string.Empty;

        public string BusinessName { get; set; } = string.Empty;
    }
}
