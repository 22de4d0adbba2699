/*
 * Names the business whose unsettled payments are requested.
 */
namespace ValbeVan.Payments.Contracts.Settlement;

public class GetUnSettledPaymentRequest {
    public string BusinessId { get; set; }
}
