/*
 * Declares paired upload and download operations for stocks, product stats, and loyal, ledger and
 * transactor balances, none taking arguments.
 */
namespace ValbeVan.Sync.Cloud.Services;

public interface IBalanceSyncService
{
    Task UploadStocksAsync();
    Task UploadProductStatsAsync();
    Task UploadLoyalBalancesAsync();
    Task UploadLedgerBalancesAsync();
    Task UploadTransactorBalancesAsync();
    Task DownloadStocksAsync();
    Task DownloadProductStatsAsync();
    Task DownloadLoyalBalancesAsync();
    Task DownloadLedgerBalancesAsync();
    Task DownloadTransactorBalancesAsync();
}
