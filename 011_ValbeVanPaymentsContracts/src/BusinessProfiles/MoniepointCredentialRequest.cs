/*
 * Holds the Moniepoint credentials a business supplies. Create builds this object and wraps it in
 * a BaseCredentialRequest whose GatewayType is always Moniepoint, so the data and its gateway
 * cannot be mismatched through this path.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class MoniepointCredentialRequest
    {
        public string AccountId { get; set; }

        public int Timezone { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string WebhookSecretKey { get; set; }

        /// <summary>
        /// Copies every argument unchanged, with no null or empty checks; the order is client ID,
        /// client secret, webhook secret, timezone, then account ID.
        /// </summary>
        public static BaseCredentialRequest<MoniepointCredentialRequest> Create(string clientId, string clientSecret, string webhookSecretKey, int timezone, string accountId)
        {
            var moniepointCredentials = new MoniepointCredentialRequest
            {
                ClientId = clientId,
                ClientSecret = clientSecret,
                WebhookSecretKey = webhookSecretKey,
                Timezone = timezone,
                AccountId = accountId
            };

            return new BaseCredentialRequest<MoniepointCredentialRequest>
            {
                GatewayType = PaymentGatewayType.Moniepoint,
                Data = moniepointCredentials
            };
        }
    }
}
