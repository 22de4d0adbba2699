/*
 * Invoice kinds, with All at -1, distinct from the real types 0 and 1.
 */
namespace ValbeVan.Common
{
    public enum InvoiceTypes
    {
        All = -1,
        Proforma = 0,
        PreSales = 1
    }
}
