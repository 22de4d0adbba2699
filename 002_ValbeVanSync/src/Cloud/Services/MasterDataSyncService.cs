/*
 * Copies master data from the cloud database into the local one, one entity type per method, and
 * pushes local objects up to the cloud when the last run was not today. Each download method
 * returns at once in VPN sync mode. Otherwise it asks SqlGenerator for statements built from the
 * cloud data and hands them, with SyncContext.BatchSize, to
 * SyncUtilities.ExecuteLocalBatchScriptAndLog, which runs them against the local database. Outlet
 * transfers work differently: they read pending rows from the cloud Queries table and pass them to
 * the transfer sync service. Every method catches and logs its own exceptions, so a caller can run
 * them in sequence and one failure does not stop the next. All methods share one logger and one
 * SyncContext, whose LastRunIsToday, LastDate, BatchSize and LocalConfig drive each step.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;

namespace ValbeVan.Sync.Cloud.Services;

/// <summary>
/// The class holds no state of its own beyond the injected services. Any values read from the
/// shared SyncContext are whatever it holds when each method is called.
/// </summary>
public class MasterDataSyncService(
    IDataService<LocalDbContext> localService,
    IDataService<CloudDbContext> cloudService,
    IFileLogger logger,
    SyncContext context,
    ITransferSyncService transferSync) : IMasterDataSyncService
{ 
    /// <summary>
    /// Primary constructor parameters are kept in readonly fields, so every method uses the same
    /// services, logger and context for the life of this object.
    /// </summary>
    private readonly IDataService<LocalDbContext> _localService = localService;
    private readonly IDataService<CloudDbContext> _cloudService = cloudService;
    private readonly IFileLogger _logger = logger;
    private readonly SyncContext _context = context;
    private readonly ITransferSyncService _transferSync = transferSync;

    public async Task DownloadManufacturersAsync()
    {
        // In VPN mode the method returns before logging anything, so no manufacturer entry appears
        // in the log for that run. The same guard opens every download method below.
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading manufacturer list...");

            // Manufacturer statements receive LastRunIsToday and LastDate from the context.
            // Departments, categories, tags, tag items, product and transactor tags, designations,
            // users, user groups, accounts and account items pass only the cloud service.
            var queries = await SqlGenerator.QueryManufacturerSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            // The label "manufacturers" only names this batch in the helper's log output. The
            // batch size comes from the shared context, so every download here uses the same size.
            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "manufacturers");
        }
        catch (Exception ex)            
        {
            // The short message is logged first, then a blank line and the full exception. Nothing
            // is rethrown, so the caller carries on with the next download.
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        // SaveLog sits after the try/catch, so it runs on both the success path and the error
        // path.
        _logger.SaveLog();
    }

    public async Task DownloadDepartmentsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading department list...");

            // No last-run flag, date or outlet is passed here. Whatever limits apply to the
            // department statements are decided inside SqlGenerator alone.
            var queries = await SqlGenerator.QueryDepartmentSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "departments");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadCategoriesAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading category list...");

            // Categories follow the same two steps as departments: generate the statements from
            // the cloud, then run them locally under the label "categories".
            var queries = await SqlGenerator.QueryCategorySyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "categories");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadTagsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;  
        try
        {
            _logger.LogLine("downloading custom tag list...");

            // Tags and tag items are fetched by separate methods, each with its own generator call
            // and batch run. Neither method calls the other.
            var queries = await SqlGenerator.QueryTagSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "custom tags");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadTagItemsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;  
        try
        {
            _logger.LogLine("downloading custom tag item list...");

            // The tag item statements are produced independently of the tag download above. The
            // order between the two is whatever order the caller invokes them in.
            var queries = await SqlGenerator.QueryTagItemSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "custom tag items");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadProductsAsync()
    {
        if (_context.LocalConfig.SyncMode == SyncMode.Vpn) return;
        try
        {
            _logger.LogLine("downloading product list...");

            // Products and product formulars are the only lists here that also pass the configured
            // OutletId, in addition to the last-run flag and date.
            var queries = await SqlGenerator.QueryProductSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate, _context.LocalConfig.OutletId);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "products");

            // Formular statements are generated and run only after the product batch has finished.
            // If the product step throws, control jumps to the catch and formulars are not
            // downloaded in this call.
            var productFormulars = await SqlGenerator.QueryProductFormularSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate, _context.LocalConfig.OutletId);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, productFormulars, _context.BatchSize, "product formulars");
        }
        catch (Exception ex)
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadOutletTransfersAsync()
    {
        if (_context.LocalConfig.SyncMode == SyncMode.Vpn) return;
        var sql = string.Empty;
        try
        {
            _logger.LogLine("downloading outlet transfers...");
            // This step reads the cloud Queries table directly rather than going through
            // SqlGenerator. It keeps only rows for this outlet with the OutletTransfer type id,
            // ordered oldest Date first, so the transfer service receives them in the order they
            // were recorded. ToListAsync loads all matching rows into memory at once.
            var queries = await _cloudService.Context.Queries
                .Where(x => x.OutletId == _context.LocalConfig.OutletId && x.TypeId == (int)SyncObject.OutletTransfer)
                .OrderBy(x => x.Date)
                .ToListAsync();

            // The count is logged before execution, so if the transfer service fails, the log
            // still records how many rows were fetched.
            _logger.LogLine($"executing {queries.Count} outlet transfers...");

            _logger.AddSpace();

            // Both database services are passed in, so the transfer service can read and write on
            // either side within one call. How each row is applied is decided inside that service.
            await _transferSync.DownloadTransfersAsync(queries, _localService, _cloudService);

            _logger.AddSpace();
            _logger.SaveLog();
        }
        catch (Exception ex)
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(sql, true);
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadServicesAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading service list...");

            // Services, price levels, wholesale items, price profiles, price profile products,
            // transactors, suppliers, customers, patients and staffs all pass LastRunIsToday and
            // LastDate, like manufacturers.
            var queries = await SqlGenerator.QueryServiceSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "services");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadPriceLevelsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading bulk price list...");

            // The log text and batch label say "bulk prices", while the method and generator names
            // say price levels. Both refer to this one download.
            var queries = await SqlGenerator.QueryPriceLevelSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "bulk prices");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
    }

    public async Task DownloadWholesaleItemsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading wholesale item list...");

            // Wholesale items use the same last-run arguments as price levels. Their statements
            // run as their own batch, under their own label.
            var queries = await SqlGenerator.QueryWholesaleItemSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "wholesale items");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
    }

    public async Task DownloadPriceProfilesAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading price profile list...");

            // Price profiles and price profile products are two independent calls. Whether
            // profiles are downloaded before their products depends only on the caller's order.
            var queries = await SqlGenerator.QueryPriceProfileSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "price profiles");
        }
        catch (Exception ex)
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
    }

    public async Task DownloadPriceProfileProductsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading price profile product list...");

            // The statements for profile products are generated from the cloud at call time. Any
            // profiles changed since the profile download above are read as they stand now.
            var queries = await SqlGenerator.QueryPriceProfileProductSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "price profile products");
        }
        catch (Exception ex)
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
    }

    public async Task DownloadTransactorsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading transactor list...");

            // Transactors are fetched with the last-run arguments. Transactor tags, further down,
            // are fetched without them.
            var queries = await SqlGenerator.QueryTransactorSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "transactors");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadSuppliersAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading supplier list...");

            // Suppliers, customers and patients each run as a separate generator call and local
            // batch. An error in one is caught here and does not stop the caller from starting the
            // next.
            var queries = await SqlGenerator.QuerySupplierSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "suppliers");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadCustomersAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading customer list...");

            var queries = await SqlGenerator.QueryCustomerSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "customers");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadPatientsAsync()
    {
        if (_context.LocalConfig.SyncMode == SyncMode.Vpn) return;
        try
        {
            _logger.LogLine("downloading patient list...");

            // Patients follow the same pattern as customers, with the last-run flag and date
            // passed to the generator.
            var queries = await SqlGenerator.QueryPatientSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "patients");
        }
        catch (Exception ex)
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadProductTagsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading product tag list...");

            // Product tag statements take only the cloud service, unlike products, which also pass
            // the outlet and last-run date.
            var queries = await SqlGenerator.QueryProductTagSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "product tags");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadTransactorTagsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading transactor tag list...");

            var queries = await SqlGenerator.QueryTransactorTagSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "transactor tags");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadDesignationsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading designation list...");

            // Designations and staffs are separate downloads. Only the staff call below also
            // passes the last-run arguments.
            var queries = await SqlGenerator.QueryDesignationSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "designations");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadStaffsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading staff list...");

            var queries = await SqlGenerator.QueryStaffSyncStatementsAsync(_cloudService, _context.LastRunIsToday, _context.LastDate);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "staffs");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadUsersAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading user list...");

            // User and user group lists are generated from the cloud alone, with no date or
            // outlet, and run as two separate batches.
            var queries = await SqlGenerator.QueryUserSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "users");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadUserGroupsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading user group list...");

            var queries = await SqlGenerator.QueryUserGroupSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "user groups");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadAccountsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading account list...");

            // Accounts and account items follow the same pattern as users: no date or outlet
            // arguments, one local batch each.
            var queries = await SqlGenerator.QueryAccountSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "accounts");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    public async Task DownloadAccountItemsAsync()
    {
        if(_context.LocalConfig.SyncMode == SyncMode.Vpn) return;            
        try
        {
            _logger.LogLine("downloading account item list...");

            var queries = await SqlGenerator.QueryAccountItemSyncStatementsAsync(_cloudService);

            await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, queries, _context.BatchSize, "account items");
        }
        catch (Exception ex)            
        {
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.AddSpace();
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    }

    /// <summary>
    /// clearQue is passed straight to SqlGenerator.GenerateAllObjectsUploadQuery together with the
    /// local config and the logger. This method does not read it otherwise.
    /// </summary>
    public async Task UploadAllObjectsAsync(bool clearQue)
    {
        try
        {
            _logger.AddSpace();
            _logger.LogLine("Checking if we need to upload all objects to the cloud...");

            // A run already made today skips the full upload entirely. In that case the method
            // returns from inside the try, and the final SaveLog still runs.
            if (_context.LastRunIsToday)
            {
                _logger.LogLine("No need to re-upload all objects.");
                return;
            }

            // The message prints the raw last date and the configured LastSyncDate beside today's
            // date. When LastSyncDate is null, the null-conditional leaves that slot empty.
            _logger.LogLine($"Will need to re-upload because, {_context.RawLastDate.Date:dd-MMM-yyy} {"and "}{_context.LocalConfig.LastSyncDate?.Date:dd-MMM-yyy} {"is not "}{DateTime.Now.Date:dd-MMM-yyy}.");

            //pull everything from branch to server

            _logger.LogLine($"fetching all objects from local store...");

            // The result is enumerated as pairs. Key is the name logged for each step, and Value
            // is the SQL sent to the cloud.
            var queries = await SqlGenerator.GenerateAllObjectsUploadQuery(_localService, _context.BatchSize, _context.LocalConfig, clearQue, _logger);
            
            _logger.AddSpace();

            // When the result is empty, nothing further is logged, not even the completion line.
            if (queries.Any())
            {
                foreach (var sql in queries)
                {
                    try
                    {
                        _logger.LogLine($"processing {sql.Key}...");

                        // A null or empty script is skipped without an error, but its "processing"
                        // line has already been written.
                        if (!string.IsNullOrEmpty(sql.Value))
                            await _cloudService.ExecuteAsync(sql.Value);
                    }
                    catch (Exception ex)
                    {
                        // A failing script is logged with its full SQL and the error. The loop
                        // then moves on to the next pair, so one bad object type does not stop the
                        // rest of the upload.
                        _logger.LogLine("error uploading objects to the cloud.");
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine($"{sql.Value}");
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine($"error details - {ex.Message}.");
                        _logger.LogLine(ex);
                    }
                    // Saving after each pair writes every step's entries to the log before the
                    // next script runs.
                    _logger.SaveLog();
                } //end of foreach
                _logger.LogLine("objects upload complete.");
            }
        }
        catch (Exception ex)
        {
            // This outer catch covers failures outside the per-script loop, such as building the
            // queries. The error is logged and not rethrown.
            _logger.AddSpace();
            _logger.LogLine("error uploading objects.");
            _logger.LogLine($"error details - {ex.Message}.");
            _logger.LogLine(ex);
        }
        _logger.SaveLog();
    } //end of UploadAllObjects
}
