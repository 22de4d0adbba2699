namespace ValbeVan.Sync.Data.Cloud.Enums;

/// <summary>
/// Commands.Status: a command waits as InProgress (QueryStatus.New) until its outlet runs it.
/// </summary>
public enum CommandStatus
{
    InProgress,
    Executed,
    Error
}
