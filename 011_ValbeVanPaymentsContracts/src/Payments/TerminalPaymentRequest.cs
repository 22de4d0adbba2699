/*
 * Builds a request to charge a payment terminal for a business. The private constructor and
 * private setters mean values come only from the two gateway factories. The Moniepoint factory
 * fills the common fields. The Opay factory adds merchant identifiers, an order expiry, a
 * sub-scene value, optional product details and a remark. ProductInfo is a plain holder nested in
 * that request.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.Payments;

public class TerminalPaymentRequest
{
    private TerminalPaymentRequest() { }
    
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }
    
    [JsonProperty("amount")]
    public decimal Amount { get; private set; }
    
    [JsonProperty("gateWayType")]
    public PaymentGatewayType GatewayType { get; private set; }
    
    [JsonProperty("terminalSerial")]
    public string TerminalSerial { get; private set; }
    
    [JsonProperty("reference")]
    public string Reference { get; private set; }
    
    [JsonProperty("transactionType")]
    public TransactionType TransactionType { get; private set; }
    
    [JsonProperty("paymentMethod")]
    public IntegratedPaymentMethod PaymentMethod { get; private set; }
    
    [JsonProperty("currency")]
    public Currencies Currency { get; private set; }
    
    /// <summary>
    /// The JSON keys are the short lname and fname, not the property names.
    /// </summary>
    [JsonProperty("lname")]
    public string LastName { get; private set; }
    
    [JsonProperty("fname")]
    public string FirstName { get; private set; }
    
    [JsonProperty("headMerchantId")]
    public string HeadMerchantId { get; private set; }
    
    [JsonProperty("merchantId")]
    public string MerchantId { get; private set; }
    
    /// <summary>
    /// The Moniepoint factory leaves this at 0.
    /// </summary>
    [JsonProperty("orderExpireTime")]
    public long OrderExpireTime { get; private set; }
    
    [JsonProperty("subSceneEnum")]
    public string SubSceneEnum { get; private set; }
    
    [JsonProperty("productInfo")]
    public ProductInfo ProductInfo { get; private set; }
    
    /// <summary>
    /// Has no JsonProperty attribute, so it serializes under the property name Remark.
    /// </summary>
    public string Remark { get; private set; }

    /// <summary>
    /// Sets the shared fields with the gateway fixed to Moniepoint. The Opay-only fields stay at
    /// their defaults: null strings, a 0 expiry, and null ProductInfo and Remark. The names default
    /// to null.
    /// </summary>
    public static TerminalPaymentRequest CreateMoniepointTerminalRequest(string businessId,
        decimal amount,
        Currencies currency,
        string terminalSerial,
        string reference,
        TransactionType transactionType,
        IntegratedPaymentMethod paymentMethod,
        string lastName = null,
        string firstName = null)
    {
        return new TerminalPaymentRequest
        {
            BusinessId = businessId,
            Amount = amount,
            Currency = currency,
            GatewayType = PaymentGatewayType.Moniepoint,
            TerminalSerial = terminalSerial,
            Reference = reference,
            TransactionType = transactionType,
            PaymentMethod = paymentMethod,
            LastName = lastName,
            FirstName = firstName
        };
    }
    
    /// <summary>
    /// Required Opay values come before the optional ones. productInfo and the names default to
    /// null and remark to "Payment for order", so a caller who omits remark still sends that text.
    /// </summary>
    public static TerminalPaymentRequest CreateOpayTerminalRequest(string businessId, 
        decimal amount, 
        Currencies currency, 
        string terminalSerial, 
        string reference, 
        TransactionType transactionType, 
        IntegratedPaymentMethod paymentMethod,
        string headMerchantId,
        string merchantId,
        long orderExpireTime,
        string subSceneEnum,
        ProductInfo productInfo = null,
        string lastName = null,
        string firstName = null,
        string remark = "Payment for order")
    {
        return new TerminalPaymentRequest
        {
            BusinessId = businessId,
            Amount = amount,
            Currency = currency,
            GatewayType = PaymentGatewayType.Opay,
            TerminalSerial = terminalSerial,
            Reference = reference,
            TransactionType = transactionType,
            PaymentMethod = paymentMethod,
            LastName = lastName,
            FirstName = firstName,
            HeadMerchantId = headMerchantId,
            MerchantId = merchantId,
            OrderExpireTime = orderExpireTime,
            SubSceneEnum = subSceneEnum,
            ProductInfo = productInfo,
            Remark = remark
        };
    }
}

/// <summary>
/// Has no JsonProperty attributes, so its properties serialize under their own names.
/// </summary>
public class ProductInfo
{
    public string ProductName { get; set; }
    public string ProductBatchNo { get; set; }
}
