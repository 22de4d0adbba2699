/*
 * Lists the outcomes of storing a downloaded pending outlet transfer.
 */
namespace ValbeVan.Sync.Cloud.Services;

internal enum PendingOutletTransferDownloadAction
{
    Inserted,
    Updated,
    SkippedExistingTransfer,
    SkippedStartedPendingTransfer
}
