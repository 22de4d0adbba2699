/*
 * Promo bases: Gross is 0 and Profit is 1.
 */
namespace ValbeVan.Common
{
    public enum PromoMode
    {
        Gross = 0,
        Profit = 1
    }
}
