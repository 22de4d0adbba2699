/*
 * Declares the command-queue contract. It covers uploading commands for chosen sync objects and
 * downloading them in fetch and batch sizes, optionally limited to one sync object. It also covers
 * downloading stock postings, stock adjustments and outlet transfer commands, and fetching
 * commands by type. Executing purchase, adjustment and transfer commands uses database handles
 * passed in by the caller.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;

namespace ValbeVan.Sync.Cloud.Services;

public interface ICommandSyncService
{
    Task UploadCommandsAsync(params SyncObject[] syncObjects);
    Task DownloadCommandsAsync(int fetchSize, int batchSize, SyncObject? syncObject = null);
    Task DownloadStockPostingAsync();
    Task DownloadStockAdjustmentsAsync();
    Task DownloadOutletTransferCommandsAsync();
    Task<List<Command>> GetCommandsAsync(SyncCommandType type);
    Task ExecuteStockPurchaseCommandsAsync(List<Command> commands, LocalDbContext localDb);
    Task ExecuteStockAdjustmentCommandsAsync(List<Command> commands, IDataService<LocalDbContext> localDb, IDataService<Data.Cloud.CloudDbContext> cloudDb);
    Task ExecuteOutletTransferCommandsAsync(List<Command> commands, IDataService<LocalDbContext> localDb, IDataService<Data.Cloud.CloudDbContext> cloudDb);
}
