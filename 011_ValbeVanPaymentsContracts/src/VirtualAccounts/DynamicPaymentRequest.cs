/*
 * Builds a request for a dynamic payment, with one factory per gateway flow. The private
 * constructor and mostly private setters mean only the four factories fill the fields. Each
 * factory sets BusinessId, Amount, Reference, CustomerEmail and the gateway, then adds the fields
 * its flow needs. Duration, PassCharge and CallBackUrl have public setters and can still change
 * after creation.
 */
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.VirtualAccounts;

public class DynamicPaymentRequest
{
    private DynamicPaymentRequest(){}
   
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }

    [JsonProperty("amount")]
    public decimal Amount { get; private set; }

    [JsonProperty("gateWayType")]
    public PaymentGatewayType GatewayType { get; private set; }
    
    [JsonProperty("reference")]
    public string Reference { get; private set; }
    
    [JsonProperty("lastName")]
    public string LastName { get; private set; }
    
    [JsonProperty("firstName")]
    public string FirstName { get; private set; }
    
    /// <summary>
    /// Every factory stores its email argument here, under the key customer_email.
    /// </summary>
    [JsonProperty("customer_email")]
    public string CustomerEmail { get; private set; }
    
    [JsonProperty("currency")]
    public Currencies Currency { get; private set; }

    [JsonProperty("phone")]
    public string Phone { get; private set; }
    
    [JsonProperty("settlementBank")]
    public string SettlementBank { get; private set; }
    
    [JsonProperty("settlementAccountNumber")]
    public string SettlementAccountNumber { get; private set; }
    
    [JsonProperty("settlementAccountName")]
    public string SettlementAccountName { get; private set; }
    
    /// <summary>
    /// Only the Squad DVA factory sets this; elsewhere it stays 0 unless assigned later.
    /// </summary>
    [JsonProperty("duration")]
    public int Duration { get; set; }
    
    [JsonProperty("pass_charge")]
    public bool PassCharge { get; set; }
    
    [JsonProperty("callBackUrl")]
    public string CallBackUrl { get; set; }

    /// <summary>
    /// The simplest Squad form: amount, email, reference and currency. Names, phone, settlement
    /// fields and duration are left unset.
    /// </summary>
    public static DynamicPaymentRequest CreateSquadRequest(string businessId, decimal amount, string customerEmail, string reference, Currencies currency)
    {
        return new DynamicPaymentRequest
        {
            BusinessId = businessId,
            Amount = amount,
            GatewayType = PaymentGatewayType.Squad,
            CustomerEmail = customerEmail,
            Reference = reference,
            Currency = currency
        };
    }
    /// <summary>
    /// Carries settlement account details and a duration for a Squad dynamic account.
    /// transactionRef goes into Reference. Currency is not set, so it stays default(Currencies).
    /// passCharge defaults to false.
    /// </summary>
    public static DynamicPaymentRequest CreateSquadDVARequest(string businessId,
        string settlementBank,
        string settlementAccountNumber,
        string settlementAccountName,
        decimal amount, int duration, string email, string transactionRef, bool passCharge = false)
    {
        return new DynamicPaymentRequest
        {
            BusinessId = businessId,
            SettlementBank = settlementBank,
            SettlementAccountNumber = settlementAccountNumber,
            SettlementAccountName = settlementAccountName,
            Amount = amount,
            Duration = duration,
            GatewayType = PaymentGatewayType.Squad,
            CustomerEmail = email,
            Reference = transactionRef,
            PassCharge = passCharge
        };
    }
    
    /// <summary>
    /// Fixes the gateway to HydrogenPay and sends the customer names and phone with the currency;
    /// settlement fields, duration and callback stay unset.
    /// </summary>
    public static DynamicPaymentRequest CreateHydrogenPayDVARequest(
        string businessId, 
        decimal amount, 
        Currencies currency, 
        string reference, 
        string firstName, 
        string lastName, 
        string email, 
        string phone)
    {
        return new DynamicPaymentRequest
        {
            BusinessId = businessId,
            Reference = reference,
            Amount = amount,
            GatewayType = PaymentGatewayType.HydrogenPay,
            CustomerEmail = email,
            Phone = phone,
            FirstName = firstName,
            LastName = lastName,
            Currency = currency
        };
    }
    
    /// <summary>
    /// Sets the same fields as CreateHydrogenPayDVARequest plus CallBackUrl; it is the only factory
    /// that sets the callback.
    /// </summary>
    public static DynamicPaymentRequest CreateSubMerchantHydrogenPayDVARequest(
        string businessId, 
        decimal amount, 
        Currencies currency, 
        string reference, 
        string firstName, 
        string lastName, 
        string email, 
        string phone,
        string callBackUrl)
    {
        return new DynamicPaymentRequest
        {
            BusinessId = businessId,
            Reference = reference,
            Amount = amount,
            GatewayType = PaymentGatewayType.HydrogenPay,
            CustomerEmail = email,
            Phone = phone,
            FirstName = firstName,
            LastName = lastName,
            Currency = currency,
            CallBackUrl = callBackUrl
        };
    }
}
