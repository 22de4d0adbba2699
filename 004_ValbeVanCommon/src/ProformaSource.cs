/*
 * Proforma origins: Wholesale is 0, Retail is 1.
 */
namespace ValbeVan.Common
{
    public enum ProformaSource
    {
        Wholesale = 0,
        Retail = 1
    }
}
