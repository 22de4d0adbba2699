/*
 * Builds a fund transfer request whose values come only from the Squad factory, since the
 * constructor and all setters are private. Most of its JSON keys are snake_case.
 */
using ValbeVan.Common.Enums;
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.Transfers;

public class TransferRequest
{
    private TransferRequest(){}
    
    [JsonProperty("businessId")]
    public string BusinessId { get; private set; }
    
    [JsonProperty("gatewayType")]
    public PaymentGatewayType GatewayType { get; private set; }
    [JsonProperty("transaction_reference")]
    public string Reference { get; private set; }
    
    [JsonProperty("amount")]
    public decimal Amount { get; private set; }
    
    [JsonProperty("bank_code")]
    public string BankCode { get; private set; }
    
    [JsonProperty("account_number")]
    public string AccountNumber { get; private set; }
    
    [JsonProperty("account_name")]
    public string AccountName { get; private set; }
    
    [JsonProperty("currency_id")]
    public Currencies Currency { get; private set; }
    
    [JsonProperty("remark")]
    public string Remark { get; private set; }

    /// <summary>
    /// Fixes the gateway to Squad and copies every argument to the matching property. Nothing is
    /// checked, so null strings or a zero amount pass through as given.
    /// </summary>
    public static TransferRequest SquadTransfer(
        string businessId, 
        string reference, 
        decimal amount, 
        string bankCode, 
        string accountNumber, 
        string accountName, 
        Currencies currency, 
        string remark)
    {
        return new TransferRequest
        {
            BusinessId = businessId,
            Reference = reference,
            GatewayType = PaymentGatewayType.Squad,
            BankCode = bankCode,
            AccountNumber = accountNumber,
            AccountName = accountName,
            Amount = amount,
            Currency = currency,
            Remark = remark
        };
    }
}
