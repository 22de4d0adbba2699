namespace ValbeVan.Sync.Data.Cloud;

/// <summary>
/// The status of a cloud command or query as its outlet runs it.
/// </summary>
public enum QueryStatus
{
    New,
    Executed,
    Error
}
