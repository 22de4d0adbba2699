/*
 * Maps one downloaded payment record from JSON through Newtonsoft attributes.
 */
using System;
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.Payments;

public class PaymentDownloadResponse
{
    [JsonProperty("paymentId")]
    public string PaymentId { get; set; }
    
    /// <summary>
    /// Every value-type field here is nullable, so a missing or null JSON value gives null instead
    /// of zero, a default enum or a default date.
    /// </summary>
    [JsonProperty("outletId")]
    public int? OutletId { get; set; }
    
    [JsonProperty("reference")]
    public string Reference { get; set; }
    
    [JsonProperty("gatewayReference")]
    public string GatewayReference { get; set; }
    
    [JsonProperty("amount")]
    public decimal? Amount { get; set; }
    
    [JsonProperty("currency")]
    public Currencies? Currency { get; set; }
    
    [JsonProperty("status")]
    public PaymentStatus? Status { get; set; }
    
    [JsonProperty("transactionTime")]
    public DateTimeOffset? TransactionTime { get; set; }
}
