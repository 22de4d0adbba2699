/*
 * Carries the data to assign a payment to a business outlet, built either through the property
 * setters or through Create.
 */
namespace ValbeVan.Payments.Contracts.Payments;

public class AssignPaymentRequest
{
    public AssignPaymentRequest()
    {
    }

    public string BusinessId { get; set; }
    public int OutletId { get; set; }
    public string PaymentId { get; set; }
    public string Reference { get; set; }

    /// <summary>
    /// Reference is optional and stays null when omitted.
    /// </summary>
    public static AssignPaymentRequest Create(string businessId, int outletId, string paymentId, string reference = null)
    {
        return new AssignPaymentRequest
        {
            BusinessId = businessId,
            OutletId = outletId,
            PaymentId = paymentId,
            Reference = reference
        };
    }
}
