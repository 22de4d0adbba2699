/*
 * Reply body for a forbidden request; Data defaults to an empty object and so serialises as {}
 * unless replaced.
 */
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.Accounts
{
    public class ForbiddenResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public object Data { get; set; } = new { };
    }
}
