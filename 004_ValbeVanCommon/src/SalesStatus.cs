/*
 * Six sales progress states, Processed 0 through Delivered 5.
 */
namespace ValbeVan.Common
{
    public enum SalesStatus
    {
        Processed = 0,
        Picked = 1,
        Checked = 2,
        Sold = 3,
        Sent = 4,
        Delivered = 5
    }
}
