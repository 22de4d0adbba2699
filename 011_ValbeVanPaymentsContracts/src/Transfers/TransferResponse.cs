/*
 * Maps a transfer reply whose JSON keys are snake_case.
 */
using Newtonsoft.Json;

namespace ValbeVan.Payments.Contracts.Transfers;

public class TransferResponse
{
    [JsonProperty("transaction_reference")]
    public string TransactionReference { get; set; }
    
    [JsonProperty("response_description")]
    public string ResponseDescription { get; set; }
    
    /// <summary>
    /// The currency id and the amount are strings here, so callers have to parse them before any
    /// arithmetic or enum lookup.
    /// </summary>
    [JsonProperty("currency_id")]
    public string CurrencyId { get; set; }
    
    [JsonProperty("amount")]
    public string Amount { get; set; }
    
    /// <summary>
    /// This reference is separate from transaction_reference and kept in its own field.
    /// </summary>
    [JsonProperty("nip_transaction_reference")]
    public string NipTransactionReference { get; set; }
    
    [JsonProperty("account_number")]
    public string AccountNumber { get; set; }
    
    [JsonProperty("account_name")]
    public string AccountName { get; set; }
    
    [JsonProperty("destination_institution_name")]
    public string DestinationInstitutionName { get; set; }
}
