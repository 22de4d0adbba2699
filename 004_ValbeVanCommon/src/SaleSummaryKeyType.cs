/*
 * Summary key kinds: Default -1, then Products, Services and Transactors 0 to 2.
 */
namespace ValbeVan.Common
{
    public enum SaleSummaryKeyType
    {
        Default = -1,
        Products = 0,
        Services = 1,
        Transactors = 2
    }
}
