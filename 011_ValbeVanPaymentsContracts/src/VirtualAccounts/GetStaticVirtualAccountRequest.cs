/*
 * Identifies the static virtual account to fetch by business, outlet and gateway, and is created
 * only through the factory.
 */
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.VirtualAccounts;

public class GetStaticVirtualAccountRequest
{
    private GetStaticVirtualAccountRequest(){}
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }
    
    [JsonProperty("outletId")]
    public int OutletId { get; private set; }
    
    [JsonProperty("gatewayType")]
    public PaymentGatewayType GatewayType { get; private set; }

    /// <summary>
    /// The gateway type comes from the caller rather than being fixed, so any gateway value can be
    /// requested.
    /// </summary>
    public static GetStaticVirtualAccountRequest CreateSquadCustomerVirtualAccount(string businessId, int outletId, PaymentGatewayType gatewayType)
    {
        return new GetStaticVirtualAccountRequest
        {
            BusinessId = businessId,
            OutletId = outletId,
            GatewayType = gatewayType
        };
    }
}
