/*
 * Moniepoint credential block inside a business profile, with the request's fields except
 * Timezone.
 */
namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class MoniepointCredentialResponse
    {       
        public string AccountId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string WebhookSecretKey { get; set; }
    }
}
