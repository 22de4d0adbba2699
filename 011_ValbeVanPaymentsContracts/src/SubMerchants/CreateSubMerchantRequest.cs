/*
 * Builds a sub-merchant creation request mapped to a mix of camelCase and snake_case JSON keys.
 * The private constructor leaves the Squad factory as the only way to create one. All setters are
 * public, so fields can still be filled in afterwards.
 */
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.SubMerchants;

public class CreateSubMerchantRequest
{
    private CreateSubMerchantRequest() { }
    
    [JsonProperty("businessId")]
    public string BusinessId { get; set; }
    
    [JsonProperty("gatewayType")]
    public PaymentGatewayType GatewayType { get; set; }
    
    [JsonProperty("firstname")]
    public string Firstname { get; set; }
    
    [JsonProperty("lastname")]
    public string Lastname { get; set; }
    
    [JsonProperty("customer_email")]
    public string Email { get; set; }
    
    [JsonProperty("phone_no")]
    public string PhoneNo { get; set; }
    
    [JsonProperty("settlementAccountName")]
    public string SettlementAccountName { get; set; }
    
    /// <summary>
    /// Has no JsonProperty attribute, so it serializes as BankCode.
    /// </summary>
    public string BankCode { get; set; }
    
    [JsonProperty("settlementAccountNumber")]
    public string SettlementAccountNumber { get; set; }
    
    [JsonProperty("settlementBank")]
    public string SettlementBank { get; set; }
    
    [JsonProperty("pass_Charge")]
    public bool PassCharge { get; set; }

    /// <summary>
    /// Fixes the gateway to Squad and maps settlementBankCode to BankCode. Email, PhoneNo and
    /// PassCharge are not set, so they stay null, null and false unless assigned later.
    /// </summary>
    public static CreateSubMerchantRequest CreateSquadSubMerchantRequest(string businessId, string firstName, string lastName,
        string settlementAccountName, string settlementAccountNumber, string settlementBankCode, string settlementBank)
    {
        return new CreateSubMerchantRequest
        {
            BusinessId = businessId,
            GatewayType = PaymentGatewayType.Squad,
            Firstname = firstName,
            Lastname = lastName,
            SettlementAccountName = settlementAccountName,
            SettlementAccountNumber = settlementAccountNumber,
            BankCode = settlementBankCode,
            SettlementBank = settlementBank
        };
    }
}
