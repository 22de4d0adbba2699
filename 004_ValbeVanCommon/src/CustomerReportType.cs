/*
 * Three customer report filters: All 0, Loyal 1, Credit 2.
 */
namespace ValbeVan.Common
{
    public enum CustomerReportType
    {
        All = 0,
        Loyal = 1,
        Credit = 2
    }
}
