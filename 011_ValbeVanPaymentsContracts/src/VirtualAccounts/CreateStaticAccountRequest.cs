/*
 * Builds a request for a static virtual account for one business outlet, with two gateway
 * factories that fill different identity fields. The Squad factory sets a customer identifier and
 * a beneficiary account. The HydrogenPay factory sets NIN and email instead. Each factory leaves
 * the other's fields null. Values are fixed after creation except Email, which has a public
 * setter.
 */
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.VirtualAccounts;

public class CreateStaticAccountRequest
{
    private CreateStaticAccountRequest(){}
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }
    
    [JsonProperty("outletId")]
    public int OutletId { get; private set; }
    
    [JsonProperty("gatewayType")]
    public PaymentGatewayType GatewayType { get; private set; }
    /// <summary>
    /// Only the Squad factory sets this; it is null for HydrogenPay requests.
    /// </summary>
    [JsonProperty("customer_identifier")]
    public string CustomerIdentifier { get; private set; }
    [JsonProperty("business_name")]
    public string BusinessName { get; private set; }
    
    [JsonProperty("mobile_num")]
    public string MobileNumber { get; private set; }
    
    [JsonProperty("bvn")]
    public string BVN { get; private set; }
    
    [JsonProperty("beneficiary_account")]
    public string BeneficiaryAccount { get; private set; }
    
    /// <summary>
    /// Only the HydrogenPay factory sets NIN, together with Email.
    /// </summary>
    [JsonProperty("nin")]
    public string NIN { get; private set; }

    [JsonProperty("email")] 
    public string Email { get; set; }

    /// <summary>
    /// The argument order differs from the HydrogenPay factory: customerIdentifier comes second and
    /// outletId fifth, so positional calls cannot be carried over between the two.
    /// </summary>
    public static CreateStaticAccountRequest CreateSquadCustomerVirtualAccount(string businessId, string customerIdentifier, string businessName, string mobileNumber, int outletId, string bvn, string beneficiaryAccount)
    {
        return new CreateStaticAccountRequest
        {
            BusinessId = businessId,
            OutletId = outletId,
            CustomerIdentifier = customerIdentifier,
            GatewayType = PaymentGatewayType.Squad,
            BusinessName = businessName,
            MobileNumber = mobileNumber,
            BVN = bvn,
            BeneficiaryAccount = beneficiaryAccount
        };
    }
    public static CreateStaticAccountRequest CreateHydrogenVirtualAccount(string businessId, int outletId, string businessName, string mobileNumber, string bvn, string nin, string email)
    {
        return new CreateStaticAccountRequest
        {
            BusinessId = businessId,
            OutletId = outletId,
            GatewayType = PaymentGatewayType.HydrogenPay,
            BusinessName = businessName,
            MobileNumber = mobileNumber,
            BVN = bvn,
            NIN = nin,
            Email = email
        };
    }
}
