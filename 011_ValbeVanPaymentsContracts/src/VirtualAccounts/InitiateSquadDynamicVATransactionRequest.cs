/*
 * Builds a Squad dynamic virtual account transaction through its public constructor. That
 * constructor first chains to the private three-argument one for the business id, gateway and
 * reference. It then sets the amount, duration, email, charge flag and settlement account fields.
 * All setters are public.
 */
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.VirtualAccounts;

public class InitiateSquadDynamicVATransactionRequest
{
    private InitiateSquadDynamicVATransactionRequest(string businessId, PaymentGatewayType gatewayType, string reference)
    {
        BusinessId = businessId;
        GatewayType = gatewayType;
        TransactionRef = reference;
    }
    
    private InitiateSquadDynamicVATransactionRequest(){}
    
    [JsonProperty("businessId")]
    public string BusinessId { get; set; }
    
    /// <summary>
    /// Has no JsonProperty attribute, so it serializes under the name GatewayType.
    /// </summary>
    public PaymentGatewayType GatewayType { get; set; }
    
    [JsonProperty("settlementBank")]
    public string SettlementBank { get; set; }
    
    [JsonProperty("settlementAccountNumber")]
    public string SettlementAccountNumber { get; set; }
    
    [JsonProperty("settlementAccountName")]
    public string SettlementAccountName { get; set; }
    
    [JsonProperty("amount")]
    public decimal Amount { get; set; }
    
    [JsonProperty("duration")]
    public int Duration { get; set; }
    
    [JsonProperty("email")]
    public string Email { get; set; }

    [JsonProperty("transaction_ref")]
    public string TransactionRef { get; set; }
    
    
    [JsonProperty("pass_charge")]
    public bool PassCharge { get; set; }
    
    
    /// <summary>
    /// amount arrives as an int and widens to the decimal property, so 5000 becomes 5000m and
    /// fractional amounts cannot come through here; passCharge defaults to false.
    /// </summary>
    public InitiateSquadDynamicVATransactionRequest(string businessId, int amount, int duration, string email, string transactionRef, string settlementBank, string settlementAccountNumber, string settlementAccountName, bool passCharge = false) : this(businessId, PaymentGatewayType.Squad, transactionRef)
    {
        Amount = amount;
        Duration = duration;
        Email = email;
        PassCharge = passCharge;
        SettlementBank = settlementBank;
        SettlementAccountNumber = settlementAccountNumber;
        SettlementAccountName = settlementAccountName;
    }
}
