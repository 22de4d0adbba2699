/*
 * Three report filters: All is 0, Loyal is 1, Credit is 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum CustomerReportType
    {
        All,
        Loyal,
        Credit
    }
}
