/*
 * Sends the current outlet's AI insights for today to the cloud, at most once per day as gated by
 * a flag in the shared SyncContext. The method reads outlet and business identity from SyncContext
 * and gets today's insights from AiDataManager. It posts them through CloudApiService to the
 * business's AI upload endpoint, then stamps LastAIDataUploadDate in the local AppConfig table.
 * Failures are logged rather than rethrown.
 */
using ValbeVan.Common.AIModels.Data;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Cloud.Services;

/// <summary>
/// Service responsible for uploading AI insights data to the cloud.
/// </summary>
public class AIDataSyncService : IAIDataSyncService
{
    #region Dependencies

    private readonly IDataService<LocalDbContext> _localService;
    private readonly IDataService<CloudDbContext> _cloudService;
    private readonly IFileLogger _logger;
    private readonly SyncContext _context;
    private readonly AiDataManager _aiDataManager;
    private readonly CloudApiService _cloudApiService;

    #endregion

    public AIDataSyncService(
        IDataService<LocalDbContext> localService,
        IDataService<CloudDbContext> cloudService,
        IFileLogger logger,
        SyncContext context,
        AiDataManager aiDataManager,
        CloudApiService cloudApiService)
    {
        _localService = localService;
        _cloudService = cloudService;
        _logger = logger;
        _context = context;
        _aiDataManager = aiDataManager;
        _cloudApiService = cloudApiService;
    }

    /// <summary>
    /// Uploads AI insights data to the cloud if not already uploaded today.
    /// </summary>
    public async Task UploadAIDataAsync()
    {
        try
        {
            // The flag is read from SyncContext as supplied at construction; when true the method
            // returns here, skipping the separator and SaveLog calls at the end.
            if (_context.LastAIDataUploadIsToday)
            {
                _logger.LogLine("AI data already uploaded for today, no need...");
                _logger.AddSpace();
                return;
            }

            try
            {
                _logger.AddSpace();
                _logger.LogLine("fetching AI insights data for today...");
                // Resolves the outlet name from BusinessLimit by the local OutletId; it is passed
                // to GetAIInsightsDataForToday along with the ids and business name.
                var localOutletName = _context.BusinessEssentials.BusinessLimit.GetOutletName(_context.LocalConfig.OutletId);
                var aiInsights = await _aiDataManager.GetAIInsightsDataForToday(_context.LocalConfig.OutletId, localOutletName, _context.LocalConfig.BusinessId, _context.BusinessEssentials.BusinessLimit.Name);
                _logger.LogLine("Sending AI data to online agent...");
                string aiDataEndpointUrl = _context.BusinessEssentials.BusinessLimit.BusinessEndpoints.AIDataUpload;
                await _cloudApiService.SaveAIInsight(_context.LocalConfig.BusinessId, aiInsights, aiDataEndpointUrl, null);
                _logger.LogLine("Update last Ai update date...");
                // Runs only after SaveAIInsight returns without throwing, so a failed send leaves
                // the stored upload date unchanged.
                await _localService.ExecuteAsync("UPDATE AppConfig SET LastAIDataUploadDate = GETDATE();");
                _logger.LogLine("AI data upload complete.");
            }
            catch (Exception ex)
            {
                // Errors from fetching, sending or stamping are logged here and not rethrown, so
                // execution continues to the SaveLog below.
                _logger.AddSpace();
                _logger.LogLine("error uploading AI data.");
                _logger.LogLine("error details - " + ex.Message + ".");
            }

            _logger.AddSpace();
            _logger.SaveLog();
        }
        catch (Exception ex)
        {
            // Reached only by exceptions outside the inner try, such as reading the context flag
            // or the first log calls.
            _logger.LogLine("Error occurred while running sync for AI data upload:\n" + ex.Message + ".");
        }
        _logger.AddSpace();
        _logger.LogLine("==========================================================");
        _logger.AddSpace();
        _logger.SaveLog();
    }
}
