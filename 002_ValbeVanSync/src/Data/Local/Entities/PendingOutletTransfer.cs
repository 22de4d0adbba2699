/*
 * Holds a script text with its Ref, Date and SyncPayloadType, keyed by Id by convention.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Sync.Data.Local.Entities;

public class PendingOutletTransfer
{
    public int Id { get; set; }

    public string Ref { get; set; }

    public string Script { get; set; }

    public DateTime Date { get; set; }

    public SyncPayloadType PayloadType { get; set; }
}
