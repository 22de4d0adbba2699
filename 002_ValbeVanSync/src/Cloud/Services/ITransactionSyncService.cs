/*
 * Declares parameterless uploads for transactions (plus a backward-compatible variant), inventory,
 * evacuation summaries and reservations.
 */
namespace ValbeVan.Sync.Cloud.Services;

public interface ITransactionSyncService
{
    Task UploadTransactionsAsync();
    Task UploadTransactionsBackwardCompatibleAsync();
    Task UploadInventoryAsync();
    Task UploadEvacuationSummaryAsync();
    Task UploadReservationsAsync();
}
