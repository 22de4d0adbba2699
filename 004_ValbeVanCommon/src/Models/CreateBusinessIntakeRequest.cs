/*
 * Carries a new business intake request: business and contact names, email and phone, all empty by
 * default, plus its BusinessIntakeSource.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.Models
{
    public class CreateBusinessIntakeRequest
    {
        public string BusinessName { get; set; } = string.Empty;

        public string ContactName { get; set; } = string.Empty;

        public string Email { get; set; } = string.Empty;

        public string PhoneNumber { get; set; } = string.Empty;

        public BusinessIntakeSource Source { get; set; }
    }
}
