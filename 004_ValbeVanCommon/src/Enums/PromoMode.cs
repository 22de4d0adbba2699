/*
 * Promotion basis, Gross 0 or Profit 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum PromoMode
    {
        Gross,
        Profit
    }
}
