/*
 * Six payment modes, Cash 0 through Web 5.
 */
namespace ValbeVan.Common
{
    public enum PaymentMode
    {
        Cash = 0,
        Cheque = 1,
        Card = 2,
        Credit = 3,
        Bank = 4,
        Web = 5
    }
}
