/*
 * Shape of an account verification reply: status code, success flag and message, with the matched
 * account's name and number nested under data.
 */
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.Accounts
{
    public class AccountVerificationResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// The attribute names set the wire format, so renaming a C# property leaves the JSON
        /// unchanged.
        /// </summary>
        [JsonProperty("data")]
        public AccountVerificationData Data { get; set; }
    }

    public class AccountVerificationData
    {
        [JsonProperty("account_name")]
        public string AccountName { get; set; }

        [JsonProperty("account_number")]
        public string AccountNumber { get; set; }
    }
}
