/*
 * Describes a payment download query for one gateway. Both constructors are private, so instances
 * come only from the two factories; each fixes the gateway type and copies the business id and
 * both references.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.Payments;

public class PaymentDownloadRequest
{
    private PaymentDownloadRequest(string businessId, PaymentGatewayType gatewayType, string merchantReference, string gatewayReference)
    {
        BusinessId = businessId;
        GatewayType = gatewayType;
        MerchantReference = merchantReference;
        GatewayReference = gatewayReference;
    }
    
    private PaymentDownloadRequest(){}
    
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }
    
    [JsonProperty("gatewayType")]
    public PaymentGatewayType GatewayType { get; private set; }
    
    [JsonProperty("merchantReference")]
    public string MerchantReference { get; private set; }
    
    /// <summary>
    /// Unlike the other properties, this setter is public, so the gateway reference can be changed
    /// after the factory builds the request.
    /// </summary>
    [JsonProperty("gatewayReference")]
    public string GatewayReference { get; set; }

    /// <summary>
    /// Takes the same arguments as the Opay factory; only the gateway type differs.
    /// </summary>
    public static PaymentDownloadRequest CreateMoniepointDownloadRequest(string businessId, string merchantReference, string gatewayReference)
    {
        return new PaymentDownloadRequest(businessId, PaymentGatewayType.Moniepoint, merchantReference, gatewayReference);
    }
    
    public static PaymentDownloadRequest CreateOpayDownloadRequest(string businessId, string merchantReference, string gatewayReference)
    {
        return new PaymentDownloadRequest(businessId, PaymentGatewayType.Opay, merchantReference, gatewayReference);
    }
}
