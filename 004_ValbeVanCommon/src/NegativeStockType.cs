/*
 * Negative stock settings numbered 0 to 2, None being the default.
 */
namespace ValbeVan.Common
{
    public enum NegativeStockType
    {
        None = 0,
        Limited = 1,
        Unlimited = 2
    }
}
