/*
 * Declares outlet-transfer sync. It uploads transfers and queued changes and pushes a status for
 * one or many transfer numbers. It downloads transfers from given cloud queries into
 * caller-supplied databases, and downloads transfer statuses.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Cloud.Services;

public interface ITransferSyncService
{
    Task UploadTransfersAsync();
    Task UploadChangesAsync(params SyncObject[] syncObjects);
    Task UploadTransferUpdateAsync(string pendTrn, TransferStatus status);
    Task UploadTransferUpdateAsync(List<string> pendTrns, TransferStatus status);
    Task DownloadTransfersAsync(List<Query> downloads, IDataService<LocalDbContext> localDb, IDataService<Data.Cloud.CloudDbContext> cloudDb);
    Task DownloadTransferStatusAsync();
}
