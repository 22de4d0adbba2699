/*
 * Four integrated payment methods numbered 0 to 3, with Card first.
 */
namespace ValbeVan.Common.Enums
{
    public enum IntegratedPaymentMethod
    {
        Card,
        BankTransfer,
        DynamicAccount,
        StaticAccount
    }
}
