namespace ValbeVan.Sync.Cloud.Services;

/// <summary>
/// IsExistingCloudDBAsync is the only member that returns a value; the rest return bare tasks.
/// </summary>
public interface ISyncMaintenanceService
{
    Task ActivateNewCommandInCloudAsync();
    Task CleanUpStaleUpdatesAsync();
    Task CleanUpProductCodeInCloudAsync();

    /// <summary>
    /// Checks if cloud database exists by attempting to query a table
    /// </summary>
    /// <returns>True if cloud database exists, false if it doesn't</returns>
    Task<bool> IsExistingCloudDBAsync();

    Task UpdateSyncDateAsync();

    Task UpdateExistingLogCommandsInCloudAsync();
}
