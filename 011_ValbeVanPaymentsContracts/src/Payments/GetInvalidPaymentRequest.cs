/*
 * Identifies a business and reference for fetching invalid payments; both properties start as
 * empty strings.
 */
namespace ValbeVan.Payments.Contracts.Payments;

public class GetInvalidPaymentRequest
{
    public string BusinessId { get; set; } = string.Empty;
    
    public string Reference { get; set; } = string.Empty;

    /// <summary>
    /// Passes both values through unchanged, null included.
    /// </summary>
    public static GetInvalidPaymentRequest Create(string businessId, string reference)
    {
        return new GetInvalidPaymentRequest
        {
            BusinessId = businessId,
            Reference = reference
        };
    }
}
