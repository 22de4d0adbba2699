/*
 * Local queued query row holding query text for an outlet, with type, function, object, target,
 * payload type, retry count and last error.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Sync.Data.Local.Entities;

public class BatchQuery
{
    public int Id { get; set; }

    public DateTime Date { get; set; }

    public int OutletId { get; set; }

    public int TypeId { get; set; }

    public int FunctionId { get; set; }

    public int ObjectId { get; set; }

    public string Query { get; set; }

    public string Ref { get; set; }

    public SyncTarget Target { get; set; }

    public SyncPayloadType PayloadType { get; set; }

    public int RetryCount { get; set; }

    public string LastError { get; set; }
}
