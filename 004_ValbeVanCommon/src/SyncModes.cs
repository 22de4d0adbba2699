/*
 * Sync modes: None 0, Reporting 1, Multistore 2.
 */
namespace ValbeVan.Common
{
    public enum SyncModes
    {
        None = 0,
        Reporting = 1,
        Multistore = 2
    }
}
