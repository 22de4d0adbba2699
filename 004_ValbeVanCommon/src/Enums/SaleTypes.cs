/*
 * Sale payment kind: Cash 0 or Credit 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum SaleTypes
    {
        Cash,
        Credit
    }
}
