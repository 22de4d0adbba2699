/*
 * Four states of a payment provider, numbered 0 to 3 in declaration order.
 */
namespace ValbeVan.ECR
{
    public enum PaymentProviderStatus
    {
        Pending,
        Progress,
        Success,
        Failed
    }
}
