/*
 * Maps a JSON record of an invalid payment through Newtonsoft attributes, keeping the raw message,
 * the error texts and the payload.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValbeVan.Payments.Contracts.Payments;

public class InvalidPaymentResponse
{
    [JsonProperty("id")]
    public string Id { get; set; } = string.Empty;
    
    [JsonProperty("businessId")]
    public string BusinessId { get; set; } = string.Empty;
    
    [JsonProperty("payloadType")]
    public string PayloadType { get; set; } = string.Empty;
    
    [JsonProperty("rawMessage")]
    public string RawMessage { get; set; } = string.Empty;

    /// <summary>
    /// Has no initializer, so Errors stays null when the JSON lacks this key.
    /// </summary>
    [JsonProperty("errors")]
    public List<string> Errors { get; set; }

    [JsonProperty("createdAt")]
    public DateTimeOffset CreatedAt { get; set; }

    /// <summary>
    /// Held as a JObject so the payload's fields need no fixed type.
    /// </summary>
    [JsonProperty("payloadData")]
    public JObject PayloadData { get; set; }
}
