/*
 * Opay credential block inside a business profile. Besides the request's fields it holds a
 * merchant private and public key pair, which OpayCredentialRequest has no field for.
 */
namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class OpayCredentialResponse
    {      
        public string AccountId { get; set; }
        public string ClientAuthKey { get; set; }

        public string MerchantPrivateKey { get; set; }

        public string MerchantPublicKey { get; set; }

        public string OPayPublicKey { get; set; }

    }
}
