/*
 * Squad credential block inside a business profile, with the request's fields except Timezone.
 */
namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class SquadCredentialResponse
    {      
        public string AccountId { get; set; }
        public string SecretKey { get; set; }
        public string PublicKey { get; set; }
    }
}
