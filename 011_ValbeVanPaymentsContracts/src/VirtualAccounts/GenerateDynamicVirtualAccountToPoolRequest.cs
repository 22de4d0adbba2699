/*
 * Builds a request that pairs a business with a beneficiary account for a Squad dynamic virtual
 * account. It is created only through the factory, and unlike the sibling requests it has no
 * gateway field.
 */
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.VirtualAccounts;

public class GenerateDynamicVirtualAccountToPoolRequest {
    private GenerateDynamicVirtualAccountToPoolRequest(){}
    
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }

    [JsonProperty("beneficiary_account")]
    public string BeneficiaryAccount { get; private set; }

    /// <summary>
    /// Copies both arguments unchanged.
    /// </summary>
    public static GenerateDynamicVirtualAccountToPoolRequest CreateSquadDynamicCustomerVirtualAccount(
        string businessId, string beneficiaryAccount)
    {
        return new GenerateDynamicVirtualAccountToPoolRequest
        {
            BusinessId = businessId,
            BeneficiaryAccount = beneficiaryAccount
        };
    }
}
