/*
 * Maps a sub-account creation reply: a success flag, a message and a tracking id, the last under
 * the lowercase key trackingid.
 */
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.SubMerchants;

public class CreateSubAccountResponse
{
    [JsonProperty("status")]
    public bool Status { get; set; }
    
    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("trackingid")]
    public string TrackingId { get; set; }
}
