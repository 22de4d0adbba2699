/*
 * Holds the Squad credentials a business supplies. Create builds this object and wraps it in a
 * BaseCredentialRequest whose GatewayType is always Squad.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class SquadCredentialRequest
    {     

        public string AccountId { get; set; }

        public int Timezone { get; set; }
        public string SecretKey { get; set; }
        public string PublicKey { get; set; }
        /// <summary>
        /// Copies secret key, public key, timezone and account ID unchanged, with no null or empty
        /// checks.
        /// </summary>
        public static BaseCredentialRequest<SquadCredentialRequest> Create(string secretKey, string publicKey, int timezone, string accountId)
        {
            var squadCredentials = new SquadCredentialRequest
            {
                SecretKey = secretKey,
                PublicKey = publicKey,
                Timezone = timezone,
                AccountId = accountId
            };

            return new BaseCredentialRequest<SquadCredentialRequest>
            {
                GatewayType = PaymentGatewayType.Squad,
                Data = squadCredentials
            };
        }
    }
}
