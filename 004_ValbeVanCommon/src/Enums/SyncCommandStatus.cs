/*
 * State of a sync command: Pending 0, Error 1, Success 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncCommandStatus
    {
        Pending,
        Error,
        Success
    }
}
