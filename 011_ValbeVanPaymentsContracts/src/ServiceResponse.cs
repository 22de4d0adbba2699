/*
 * Declares a generic success, message and data envelope, plus the result shapes for terminal and
 * dynamic payments; the latter two are mapped to JSON keys by Newtonsoft attributes.
 */
using System;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts;

/// <summary>
/// T is limited to reference types, so Data can carry the nullable annotation; Message starts empty
/// rather than null.
/// </summary>
public class ServiceResponse<T> where T : class
{
    public bool Success { get; set; }
    public string Message { get; set; } = string.Empty;
    public T? Data { get; set; }
}

public class TerminalPaymentResponse
{
    [JsonProperty("paymentId")]
    public string PaymentId { get; set; }
    
    [JsonProperty("amount")] public decimal Amount { get; set; }
    [JsonProperty("reference")]
    public string Reference { get; set; }
    
    [JsonProperty("gatewayReference")]
    public string GatewayReference { get; set; }
}

public class DynamicPaymentResponse
{
    [JsonProperty("paymentId")]
    public string PaymentId { get; set; }
    
    [JsonProperty("amount")]
    public decimal Amount { get; set; }
    
    [JsonProperty("reference")]
    public string Reference { get; set; }
    
    [JsonProperty("gatewayReference")]
    public string GatewayReference { get; set; }
    [JsonProperty("bankName")] public string BankName { get; set; }
    [JsonProperty("accountName")] public string AccountName { get; set; }
    
    [JsonProperty("accountNumber")]
    public string AccountNumber { get; set; }
    
    /// <summary>
    /// Not nullable, so a missing expiryDate gives default(DateTimeOffset).
    /// </summary>
    [JsonProperty("expiryDate")]
    public DateTimeOffset ExpiryDate { get; set; }
}
