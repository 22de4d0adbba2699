/*
 * Cloud query row holding a script for an outlet, with its type, reference, payload type and retry
 * count.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Sync.Data.Cloud.Entities;

public class Query
{
    public int Id { get; set; }

    public int OutletId { get; set; }

    public DateTime Date { get; set; }

    public string Script { get; set; }

    public int TypeId { get; set; }

    public string Ref { get; set; }

    /// <summary>
    /// EF Core stores an enum property as its integer value unless it is configured otherwise.
    /// </summary>
    public SyncPayloadType PayloadType { get; set; }

    public int RetryCount { get; set; }
}
