/*
 * Lists sync modes, with None at 0 as the default value.
 */
namespace ValbeVan.Objects
{
    public enum SyncModes
    {
        None = 0,
        Reporting,
        Multistore
    }
}
