/*
 * Declares a single asynchronous operation that uploads AI data.
 */
namespace ValbeVan.Sync.Cloud.Services;

public interface IAIDataSyncService
{
    Task UploadAIDataAsync();
}
