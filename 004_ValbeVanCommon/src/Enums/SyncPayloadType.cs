/*
 * Payload format for sync: Sql 0, Json 1, Command 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncPayloadType
    {
       Sql,
       Json,
       Command
    }
}
