/*
 * Payload formats for sync: Sql 0, Json 1.
 */
namespace ValbeVan.Common
{
    public enum SyncPayloadType
    {
        Sql = 0,
        Json = 1
    }
}
