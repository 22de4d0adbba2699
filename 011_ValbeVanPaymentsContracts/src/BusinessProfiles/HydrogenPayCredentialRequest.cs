/*
 * Holds the HydrogenPay credentials a business supplies. Create builds this object and wraps it in
 * a BaseCredentialRequest whose GatewayType is always HydrogenPay, so callers don't pair data and
 * gateway by hand.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class HydrogenPayCredentialRequest
    {  
        public int Timezone { get; set; }

        public string AccountId { get; set; }


        public string SecretKey { get; set; }
        public string PublicKey { get; set; }

        public string PosWebhookKey { get; set; }

        /// <summary>
        /// Copies the arguments as given, with no checks; posWebhookKey is optional and is null
        /// when left out. The argument order differs from the property order, so match calls by
        /// name or position with care.
        /// </summary>
        public static BaseCredentialRequest<HydrogenPayCredentialRequest> Create(string secretKey, string publicKey, int timezone, string accountId, string posWebhookKey =default)
        {

            var hydrogenPayCredentials = new HydrogenPayCredentialRequest
            {
                SecretKey = secretKey,
                PublicKey = publicKey,
                Timezone = timezone,
                AccountId = accountId,
                PosWebhookKey = posWebhookKey
            };

            return new BaseCredentialRequest<HydrogenPayCredentialRequest>
            {
                GatewayType = PaymentGatewayType.HydrogenPay,
                Data = hydrogenPayCredentials
            };
        }

    }
}
