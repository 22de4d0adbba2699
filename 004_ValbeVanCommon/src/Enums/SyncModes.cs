/*
 * Sync mode: None 0, Reporting 1, Multistore 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncModes
    {
        None,
        Reporting,
        Multistore
    }
}
