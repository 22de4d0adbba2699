/*
 * Holds the Opay credentials a business supplies. Create builds this object and wraps it in a
 * BaseCredentialRequest whose GatewayType is always Opay.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class OpayCredentialRequest
    {      

        public string AccountId { get; set; }

        public int Timezone { get; set; }

        public string ClientAuthKey { get; set; }

        public string OPayPublicKey { get; set; }

        /// <summary>
        /// Copies the arguments unchanged, with no checks; clientAuthKey comes first and accountId
        /// last, which is the reverse of how the properties are declared.
        /// </summary>
        public static BaseCredentialRequest<OpayCredentialRequest> Create(string clientAuthKey, string opayPublicKey, int timezone, string accountId)
        {
            var opayCredentials = new OpayCredentialRequest
            {
                ClientAuthKey = clientAuthKey,
                OPayPublicKey =opayPublicKey,
                Timezone = timezone,
                AccountId = accountId
            };

            return new BaseCredentialRequest<OpayCredentialRequest>
            {
                GatewayType = PaymentGatewayType.Opay,
                Data = opayCredentials
            };
        }
    }  
}
