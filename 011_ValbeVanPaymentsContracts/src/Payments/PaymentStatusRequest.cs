/*
 * Builds a payment status query for a business and gateway. Instances come only from the factory
 * methods, which pass through the private three-argument constructor.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Enums;

namespace ValbeVan.Payments.Contracts.Payments;

public class PaymentStatusRequest
{
    private PaymentStatusRequest(string businessId, PaymentGatewayType gatewayType, string merchantReference)
    {
        BusinessId = businessId;
        GatewayType = gatewayType;
        MerchantReference = merchantReference;
    }
    
    private PaymentStatusRequest(){}
    
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }
    
    /// <summary>
    /// Serialized under the key gateWayType, a different casing from the gatewayType key used by
    /// PaymentDownloadRequest.
    /// </summary>
    [JsonProperty("gateWayType")]
    public PaymentGatewayType GatewayType { get; private set; }
    
    [JsonProperty("merchantReference")]
    public string MerchantReference { get; private set; }
    
    /// <summary>
    /// No constructor or factory here assigns this property, so it stays null.
    /// </summary>
    [JsonProperty("gatewayReference")]
    public string GatewayReference { get; private set; }

    public static PaymentStatusRequest CreateMoniepointStatusRequest(string businessId, string merchantReference)
    {
        return new PaymentStatusRequest(businessId, PaymentGatewayType.Moniepoint, merchantReference);
    }
    
    /// <summary>
    /// The gateway reference is passed as the constructor's third argument, so it ends up in
    /// MerchantReference.
    /// </summary>
    public static PaymentStatusRequest CreateHydrogenPayStatusRequest(string businessId, string gatewayReference)
    {
        return new PaymentStatusRequest(businessId, PaymentGatewayType.HydrogenPay, gatewayReference);
    }
}
