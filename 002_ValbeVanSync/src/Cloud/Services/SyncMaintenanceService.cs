/*
 * Runs maintenance statements against the cloud and local databases during a sync run. These
 * switch the cloud to the command format, prune old or orphaned rows from the cloud Queries table,
 * clean product codes, rewrite old log commands, check whether the cloud already holds data, and
 * stamp the local sync date. Each method logs its progress through the shared logger and reads
 * LastRunIsToday or SyncMode from the shared SyncContext where a step depends on them. Error
 * handling differs per method: the first three let exceptions reach the caller,
 * IsExistingCloudDBAsync logs and rethrows, and the last two log and swallow them.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Desktop.Logging;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Cloud.Services;

public class SyncMaintenanceService(
    IDataService<LocalDbContext> localService,
    IDataService<CloudDbContext> cloudService,
    IFileLogger logger,
    SyncContext context) : ISyncMaintenanceService
{ 
    private readonly IDataService<LocalDbContext> _localService = localService;
    private readonly IDataService<CloudDbContext> _cloudService = cloudService;
    private readonly IFileLogger _logger = logger;
    private readonly SyncContext _context = context;

    public async Task ActivateNewCommandInCloudAsync()
    {
        _logger.AddSpace();
        _logger.LogLine("Activating new command format in the cloud...");
        // The update has no WHERE clause, so it sets UseCommands on every Configs row. There is no
        // try/catch here, so a failure reaches the caller before the done line is logged.
        var sql = "UPDATE Configs SET UseCommands = 1;";
                
        await _cloudService.ExecuteAsync(sql);
        _logger.LogLine("Done, system will now use our upgraded command from now on...");
        _logger.AddSpace();
        _logger.SaveLog();
    }

    public async Task CleanUpStaleUpdatesAsync()
    {
        _logger.AddSpace();
        _logger.LogLine("Clearing stale updates before the last 7 days...");
        
        // Two statements go in one batch. The first deletes rows of the listed sync types dated
        // before today minus seven days; GETDATE()-7 is cast to a date, so on day 10 rows from day
        // 2 or earlier are removed and rows from day 3 stay. The second deletes every Queries row
        // that belongs to an outlet with Active = 0, whatever its type or age.
        var sql = "DELETE FROM Queries \n"
                  + "WHERE TypeId IN (" + string.Join(",", Tools.GetSyncObjectsToClearInCloudDB()) + ") \n"
                  + "AND (Date < CAST(GETDATE()-7 AS date)); \n" 

                  + "DELETE Q FROM Queries Q JOIN Outlets O ON Q.OutletId = O.OutletId WHERE O.Active = 0; ";
                  
        await _cloudService.ExecuteAsync(sql);
        _logger.LogLine("Cleared, moving on...");
        _logger.AddSpace();
        _logger.SaveLog();
    }

    public async Task CleanUpProductCodeInCloudAsync()
    {
        // Skipping when LastRunIsToday is set limits this cloud-wide script to runs whose previous
        // run fell on another day.
        if (_context.LastRunIsToday)
        {
            _logger.LogLine("Skipping product code clean up, last run is today...");
            _logger.AddSpace();
            return;
        }

        _logger.AddSpace();
        _logger.LogLine("Cleaning up product codes in the cloud to remove any special character...");
        
        // The script text comes from SqlFactory.ProductCodeCleanUp and is sent to the cloud
        // unchanged.
        var sql = SqlFactory.ProductCodeCleanUp.GetCloudScript();
        
        await _cloudService.ExecuteAsync(sql);

        _logger.LogLine("Clean up complete, moving on...");
        _logger.AddSpace();
        _logger.SaveLog();
    }

    public async Task<bool> IsExistingCloudDBAsync()
    {
        try
        {
            _logger.LogLine("Checking if cloud db is new...");

            // Any row in vw_Transactors counts as an existing database. An error is logged and
            // rethrown, so a failure cannot be mistaken for an empty database.
            return await _cloudService.Context.vw_Transactors.AnyAsync();
        }
        catch (Exception ex)
        {
            _logger.LogLine($"Error occurred while checking cloud db status: {ex.Message}.");
            _logger.AddSpace();
            _logger.SaveLog();
            throw;
        }
    }

    public async Task UpdateSyncDateAsync()
    {
        // In VPN mode the local LastSyncDate is left as it was.
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        var sql = string.Empty;
        try
        {
            _logger.LogLine("updating local db with last sync date...");
                
            // GETDATE() is evaluated by the local database server, so the stored time comes from
            // that server's clock. With no WHERE clause, every AppConfig row is stamped.
            sql = "UPDATE AppConfig SET LastSyncDate = GETDATE()";
                
            await _localService.ExecuteAsync(sql);
            _logger.LogLine("updated");
            _logger.AddSpace();
            _logger.SaveLog();
        }
        catch (Exception ex)            
        {
            // On failure the attempted SQL is logged and the exception is not rethrown.
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(sql);
        }
        _logger.SaveLog();
    }

    public async Task UpdateExistingLogCommandsInCloudAsync()
    {
        // Inner REPLACE calls run first. For example, "dbo.GetUserId('ann')," becomes "'ann'),"
        // and then "'ann',": the "')," step drops only a parenthesis that closes a quoted
        // argument, so "GETDATE()," stays. Only TypeId 39 rows that still contain PointOfSaleId
        // are touched.
        var sql = "UPDATE Queries SET " + 
            "Script = REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(Script, 'PointOfSaleId, ', '')" + 
            ", 'dbo.GetFirstPointOfSale(), ', ''), 'StaffId', 'StaffUId'), 'ItemId', 'ItemUId'), 'dbo.GetUserId(', '')" +
            ", 'dbo.GetLocalProductId(', ''), '''),', ''','), '', '') " +
            "WHERE TypeId = 39 AND Script LIKE '%PointOfSaleId%'";
        
        try
        {
            _logger.AddSpace();

            _logger.LogLine("Updating existing log commands in the cloud...");
                
            await _cloudService.ExecuteAsync(sql);
            _logger.LogLine("Done, all old logs have now been upgraded.");
            _logger.AddSpace();
            _logger.SaveLog();
        }
        catch (Exception ex)
        {
            _logger.LogLine("Could not update existing log commands in the cloud");
            _logger.LogLine($"Error details - {ex.Message}.");
            _logger.AddSpace();
            // Only the message and the SQL are logged, not the full exception, and nothing is
            // rethrown to the caller.
            _logger.LogLine(sql, true);
        }
    }
}
