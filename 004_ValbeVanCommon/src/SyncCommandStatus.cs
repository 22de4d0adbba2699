/*
 * Sync command outcomes: Pending 0, Error 1, Success 2.
 */
namespace ValbeVan.Common
{
    public enum SyncCommandStatus
    {
        Pending = 0,
        Error = 1,
        Success = 2
    }
}
