/*
 * Carries a bank account lookup for one business, serialised by Newtonsoft.Json under the names in
 * its attributes. Outside code cannot call the constructor or the setters, so SquadVerification
 * builds it and always sets the gateway to Squad.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.Accounts
{
    public class AccountLookUpRequest
    {
        [JsonProperty("businessId")]
        public string BusinessId { get; private set; }


        [JsonProperty("gateWayType")]
        public PaymentGatewayType GatewayType { get; private set; }

        [JsonProperty("bank_code")]
        public string BankCode { get; private set; }
        [JsonProperty("account_number")]
        public string AccountNumber { get; private set; }
        /// <summary>
        /// Private, so instances come from the factory below instead of being built and changed
        /// field by field.
        /// </summary>
        private AccountLookUpRequest() {}

        /// <summary>
        /// Copies the three arguments unchanged, with no null or format checks.
        /// </summary>
        public static AccountLookUpRequest SquadVerification(string businessId, string bankCode, string accountNumber)
        {
            return new AccountLookUpRequest
            {
                BusinessId = businessId,
                GatewayType = PaymentGatewayType.Squad,
                BankCode = bankCode,
                AccountNumber = accountNumber
            };
        }
    }
}
