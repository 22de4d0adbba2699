/*
 * Builds an AIInsightsData snapshot for the current day from the local database. First, five
 * summaries covering the first of the month to today are combined into a MonthInsightsData. Then
 * fourteen daily summaries are loaded and passed with that month data, the outlet and business
 * identity and the configured email address to AIInsightsData.Create. Each summary is created for
 * its date range and then filled by LoadFromDb.
 */
using ValbeVan.Common.AIModels.Data;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync;

/// <summary>
/// Gathers the day's AI insights data from the local database, with month-to-date figures.
/// </summary>
public class AiDataManager
{
    private readonly IDataService<LocalDbContext> _localService;
    private readonly IFileLogger _logger;

    public AiDataManager(IDataService<LocalDbContext> localService, IFileLogger logger)
    {
        _localService = localService;
        _logger = logger;
    }

    public async Task<AIInsightsData> GetAIInsightsDataForToday(int outletId, string outletName, string businessId, string businessName)
    {
        // Today is read once, so every summary below uses the same day even if the loads run past
        // midnight.
        var today = DateTime.Today;
        // The first day of today's month starts the month-to-date range. How each summary treats
        // the range bounds is up to its Create.
        var monthStart = new DateTime(today.Year, today.Month, 1);
        var db = _localService;

        _logger.LogLine("Loading today's insights data...");
        // Each await finishes before the next load starts, so the loads run one at a time on the
        // shared context. A single EF Core DbContext does not allow concurrent operations.
        var month = MonthInsightsData.Create(monthStart,
            await TransactionSummaryData.Create(TransactionSummaryKeys.Type, monthStart, today).LoadFromDb(db),
            await SalesSummaryData.Create(monthStart, today).LoadFromDb(db),
            await AccountSummaryData.Create(monthStart, today).LoadFromDb(db),
            await StockActivitySummaryData.Create(monthStart, today).LoadFromDb(db),
            await SuspiciousTransactionsSummaryData.Create(monthStart, today).LoadFromDb(db));

        // FirstOrDefault gives null when AppConfig has no rows, and that null is passed on as the
        // email.
        var email = _localService.Context.AppConfig.Select(x => x.EmailAddress).FirstOrDefault();

        return AIInsightsData.Create(today, outletId, outletName, businessId, businessName, email,
            await TransactionSummaryData.Create(TransactionSummaryKeys.Type, today).LoadFromDb(db),
            await TransactionSummaryData.Create(TransactionSummaryKeys.Staff, today).LoadFromDb(db),
            await SalesSummaryData.Create(today).LoadFromDb(db),
            await RefundSummaryData.Create(today).LoadFromDb(db),
            await AccountSummaryData.Create(today).LoadFromDb(db),
            await StockActivitySummaryData.Create(today).LoadFromDb(db),
            await StockSummaryData.Create(today).LoadFromDb(db),
            await ExpiryInformationData.Create(today).LoadFromDb(db),
            await StockAgeSummaryData.Create(today).LoadFromDb(db),
            await StockAdjustmentsSummaryData.Create(today).LoadFromDb(db),
            await ProductPricingSummaryData.Create(today).LoadFromDb(db),
            await LoyaltySummaryData.Create(today).LoadFromDb(db),
            await SuspiciousTransactionsSummaryData.Create(today).LoadFromDb(db),
            await PricingManipulationSummaryData.Create(today).LoadFromDb(db),
            month);
    }
}
