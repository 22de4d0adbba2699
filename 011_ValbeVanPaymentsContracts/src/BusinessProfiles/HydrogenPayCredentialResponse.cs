/*
 * HydrogenPay credential block inside a business profile; unlike the request it has no Timezone
 * field.
 */
namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class HydrogenPayCredentialResponse
    {
      
        public string AccountId { get; set; }

        public string SecretKey { get; set; }
        public string PublicKey { get; set; }

        public string PosWebhookKey { get; set; }



    }
}
