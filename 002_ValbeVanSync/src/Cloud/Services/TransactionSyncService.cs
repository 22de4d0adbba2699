/*
 * Pushes locally recorded transactions, inventory movements, evacuation summaries and reservations
 * from the local database to the cloud database, with one public method for each kind of data.
 * Each method reads pending rows or prebuilt upload scripts from local views or tables and turns
 * them into SQL through SqlGenerator or SyncUtilities. It runs that SQL on the cloud and, where a
 * verification step or a watermark applies, writes progress back to the local database. Deleting
 * cloud rows older than six months and shrinking the cloud database happens in the transaction and
 * inventory uploads, gated by _context.LastRunIsToday except in the backward-compatible
 * transaction path. Each method wraps its work in nested try blocks that log errors rather than
 * rethrow them, and it always finishes by writing a separator and saving the log.
 */
using Clear.Common;
using Dapper;
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Desktop;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Models;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;

namespace ValbeVan.Sync.Cloud.Services
{
    /// <summary>
    /// Each upload method can be called on its own, and none relies on another having run first.
    /// All of them write through the one shared _logger, so the order of calls only affects the
    /// order of entries in the log.
    /// </summary>
    public class TransactionSyncService : ITransactionSyncService
    {
        private readonly IDataService<LocalDbContext> _localService;
        private readonly IDataService<CloudDbContext> _cloudService;
        private readonly IFileLogger _logger;
        /// <summary>
        /// Supplies LastRunIsToday, BatchSize and LocalConfig (OutletId, LastSyncedStockId). The
        /// SQL updates below change AppConfig in the database but never change this in-memory copy.
        /// </summary>
        private readonly SyncContext _context;
        /// <summary>
        /// Evaluated on every upload call rather than once in the constructor, so a cloud upgrade
        /// made between runs is picked up without rebuilding the service.
        /// </summary>
        private readonly Func<bool> _cloudDbIsVersion18;

        /// <summary>
        /// Only stores the dependencies; nothing is checked or queried until an upload method runs.
        /// </summary>
        public TransactionSyncService(
            IDataService<LocalDbContext> localService,
            IDataService<CloudDbContext> cloudService,
            IFileLogger logger,
            SyncContext context,
            Func<bool> cloudDbIsVersion18)
        {
            _localService = localService;
            _cloudService = cloudService;
            _logger = logger;
            _context = context;
            _cloudDbIsVersion18 = cloudDbIsVersion18;
        }

        public async Task UploadTransactionsAsync()
        {
            try
            {
                // The version check sits inside the outer try, so an exception from the delegate
                // is logged by the last catch instead of reaching the caller.
                if (_cloudDbIsVersion18())
                {
                    // run backward compatible transactions
                    _logger.LogLine("cloud db version has not been upgraded to the latest version (19), using old transaction upload...");
                    // The older path runs its own logging and separator, and the early return
                    // keeps the newer steps below from also running.
                    await UploadTransactionsBackwardCompatibleAsync();
                    return;
                }

                try
                {
                    _logger.AddSpace();
                    _logger.LogLine("normalizing local transactions...");

                    var monthsToKeep = 6;
                    // Four SqlFactory scripts are joined with blank lines and sent as one local
                    // command before any pending rows are read. If any of them throws, the whole
                    // upload is abandoned through the catch below. monthsToKeep is passed only to
                    // the stale sync-status script.
                    await _localService.ExecuteAsync(
                        SqlFactory.GetUpdateStaleJournalSyncStatusScripts(monthsToKeep) + "\n\n" +
                        SqlFactory.GetUpdateJournalUniversalIdsScripts() + "\n\n" +
                        SqlFactory.GetUpdateJournalPaymentsScripts() + "\n\n" +
                        SqlFactory.GetUpdateStockCostScript());

                    _logger.LogLine($"removing stale online transactions older than {monthsToKeep} months...");
                    // The cloud DATEADD/DATEDIFF expression rounds down to day one of the month
                    // six months back, so a run on the 20th of any month deletes journals dated
                    // before the 1st of the month six months earlier. SHRINKDATABASE with target 0
                    // then releases the freed space from the cloud database named by the EF
                    // connection.
                    if (!_context.LastRunIsToday)
                    {
                        // removing old transactions
                        await _cloudService.ExecuteAsync(
                            $"DECLARE @date date = DATEADD(MONTH, DATEDIFF(MONTH, 0, DATEADD(MM, -{monthsToKeep}, GETDATE())), 0);\n" +
                            $"DELETE FROM Journals WHERE date < @date;\n" +
                            $"DBCC SHRINKDATABASE ([{_cloudService.Context.Database.GetDbConnection().Database}], 0);");
                    }

                    _logger.AddSpace();
                    _logger.LogLine("fetching pending transactions in batches of 100...");
                    _logger.AddSpace();

                    // Caps one call at 10 passes. Any rows still pending after that wait for the
                    // next run.
                    int txBatches = 10;

                    for (int i = 0; i < txBatches; i++)
                    {
                        try
                        {
                            _logger.LogLine($"fetching transactions in batch {i}...");
                            // The query has no TOP or offset, so each pass returns whatever the
                            // view holds at that moment. A later pass only sees different rows
                            // after the local update script of an earlier pass has changed what
                            // the view returns.
                            var transactions = await _localService.QueryAsync<TransactionUploadBatchModel>($"SELECT * FROM vw_CloudTranxUploadBatch ORDER BY Id DESC, TypeId");

                            if (transactions.Count == 0)
                            {
                                _logger.LogLine("no transactions were found, exiting...");
                                break;
                            }

                            _logger.LogLine($"compiling {transactions.Count} transactions in batch {i}...");
                            // The generated model carries three linked pieces: the cloud upload
                            // script, a cloud verify query, and a builder that turns the verify
                            // results into the local update. An empty upload script skips the
                            // whole upload and verify step for this pass.
                            var uploadScript = SqlGenerator.GenerateQuery(transactions);
                            if (!string.IsNullOrEmpty(uploadScript.UploadScript))
                            {
                                await SyncUtilities.ExecuteCloudScriptAndLog(_cloudService, _logger, uploadScript.UploadScript, $"uploading transactions in batch {i} to the cloud...");

                                _logger.LogLine($"verifying uploaded transactions in batch {i}...");
                                // Only the strings the cloud returns here are marked locally, so
                                // rows that failed to land in the cloud stay pending for a later
                                // pass or run.
                                var processedTxs = await _cloudService.QueryAsync<string>(uploadScript.VerifyScript);
                                var localUpdateScript = uploadScript.GetLocalUpdateScript(processedTxs);

                                // An empty update script means nothing was verified, and the local
                                // command is skipped instead of sending empty SQL.
                                if (!string.IsNullOrEmpty(localUpdateScript))
                                {
                                    _logger.LogLine($"removing verified transactions in batch {i} from the local pending list...");
                                    await _localService.ExecuteAsync(localUpdateScript);
                                }

                                _logger.LogLine($"batch {i} transactions were successfully processed...");
                                _logger.AddSpace();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.AddSpace();
                            _logger.LogLine($"error uploading transactions in batch {i}.");
                            _logger.LogLine("error details - " + ex.Message + ".");
                            _logger.AddSpace();
                            _logger.LogLine(ex, true);
                        }

                        _logger.LogLine("all transactions were successfully processed...");
                        _logger.AddSpace();
                        // Saving the log after each pass keeps the entries of completed passes
                        // even if a later pass stalls.
                        _logger.SaveLog();
                    }

                    _logger.LogLine("transactions upload complete.");
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine("error uploading transactions.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for transaction upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);
            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Fallback upload used when the cloud database is still at version 18. It reads unsynced
        /// rows through EF instead of the upload view and builds each batch's SQL with the outlet
        /// ID and local service. Unlike the newer path, it runs cloud cleanup on every call, with
        /// no LastRunIsToday check.
        /// </summary>
        public async Task UploadTransactionsBackwardCompatibleAsync()
        {
            try
            {
                try
                {
                    _logger.AddSpace();
                    _logger.LogLine("normalizing local transactions...");

                    // Journals with a null or empty UniversalId get one from
                    // dbo.GenerateUniversalId, using the OutletId of the first AppConfig row. The
                    // payment and stock-cost scripts then run in the same command.
                    await _localService.ExecuteAsync(
                    $"    UPDATE Journals SET UniversalId = dbo.GenerateUniversalId(JournalId, (SELECT Top(1) OutletId FROM AppConfig)) \n" +
                    $"    WHERE UniversalId = '' OR UniversalId IS NULL; \n" +
                    $"    {SqlFactory.GetUpdateJournalPaymentsScripts()} \n" +
                    $"    {SqlFactory.GetUpdateStockCostScript()} ");

                    var monthsToKeep = 6;
                    _logger.LogLine($"removing stale online transactions older than {monthsToKeep} months...");
                    // Rows in Stocks, JournalServices, Payments and Ledgers that point at old
                    // journals are deleted before the journals themselves. This way no child row
                    // is left pointing at a removed journal. The cutoff is the same start-of-month
                    // date as in the newer path.
                    await _cloudService.ExecuteAsync(
                    $"DECLARE @date date = DATEADD(MONTH, DATEDIFF(MONTH, 0, DATEADD(MM, -{monthsToKeep}, GETDATE())), 0);\n" +
                    $"DELETE FROM Stocks WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                    $"DELETE FROM JournalServices WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                    $"DELETE FROM Payments WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                    $"DELETE FROM Ledgers WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                    $"DELETE FROM Journals WHERE date < @date;\n" +
                    $"DBCC SHRINKDATABASE ([{_cloudService.Context.Database.GetDbConnection().Database}], 0);");

                    _logger.AddSpace();
                    _logger.LogLine("fetching pending transactions...");
                    // Takes at most the 500 newest unsynced rows. Older pending rows are handled
                    // on later runs once these are marked synced.
                    var trans = await _localService.Context.RPTTransactions
                        .Where(x => !x.Synced) // only pending transactions 
                        .OrderByDescending(x => x.EnteredOn)
                        .Take(500)
                        .ToListAsync();
                    _logger.AddSpace();

                    if (trans.Any())
                    {
                        _logger.LogLine($"{trans.Count} pending transactions found, preparing transactions for upload...");
                        _logger.AddSpace();
                        _logger.LogLine("splitting into batches of 100...");
                        _logger.AddSpace();

                        // The batch count is the row count divided by 100, rounded up. For
                        // example, 250 rows give Math.Ceiling(2.5) = 3 batches of 100, 100 and 50,
                        // taken with Skip(i * 100).Take(100).
                        var txBatchSize = 100;
                        // Declared outside the loop so the catch block can log the script of the
                        // batch that failed.
                        TransactionUploadScriptModel uploadScript = new TransactionUploadScriptModel();
                        for (int i = 0; i < Math.Ceiling((double)trans.Count / txBatchSize); i++)
                        {
                            try
                            {
                                _logger.LogLine($"compiling transactions in batch {i} {trans.Skip(i * txBatchSize).Take(txBatchSize).Count()}...");
                                uploadScript =
                                    await SqlGenerator.GenerateQuery(trans.Skip(i * txBatchSize).Take(txBatchSize).ToList(), _context.LocalConfig.OutletId, _localService);

                                if (!string.IsNullOrEmpty(uploadScript.UploadScript))
                                {
                                    _logger.LogLine($"uploading transactions in batch {i} to the cloud...");
                                    await _cloudService.ExecuteAsync(uploadScript.UploadScript);

                                    _logger.LogLine($"verifying uploaded transactions in batch {i}...");
                                    var processedTxs = await _cloudService.QueryAsync<string>(uploadScript.VerifyScript);

                                    _logger.LogLine($"removing verified transactions in batch {i} from the local pending list...");
                                    // In this path the local update runs even when the verify
                                    // query returns nothing, because the builder's result is not
                                    // checked for empty.
                                    await _localService.ExecuteAsync(uploadScript.GetLocalUpdateScript(processedTxs));

                                    // Resetting after success means that if the next batch throws
                                    // before it assigns uploadScript, the catch logs an empty
                                    // script rather than this batch's script.
                                    uploadScript = new TransactionUploadScriptModel();

                                    _logger.LogLine($"batch {i} transactions were successfully processed...");
                                    _logger.AddSpace();
                                }

                                _logger.LogLine("all transactions were successfully processed...");
                                _logger.AddSpace();
                            }
                            catch (Exception ex)
                            {
                                _logger.AddSpace();
                                _logger.LogLine($"error uploading transactions in batch {i}.");
                                _logger.AddSpace();
                                _logger.AddSpace();
                                _logger.LogLine(uploadScript.UploadScript, true);
                                _logger.AddSpace();
                                _logger.AddSpace();
                                _logger.LogLine("error details - " + ex.Message + ".");
                                _logger.AddSpace();
                                _logger.LogLine(ex, true);
                            }

                            _logger.SaveLog();
                        }

                        _logger.LogLine("transactions upload complete.");
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine("error uploading transactions.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);
            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads stock movements in up to five watermark-advancing batches, then rebuilds the
        /// outlet's opening-balance rows (TypeId 24) in the cloud from local stock older than the
        /// lowest stock ID the cloud still keeps. At cloud version 18 the whole step is skipped and
        /// no older path is used.
        /// </summary>
        public async Task UploadInventoryAsync()
        {
            try
            {
                if (_cloudDbIsVersion18())
                {
                    // abort upload if cloud is at version 18...
                    _logger.LogLine("cloud db version has not been upgraded to the latest version (19), skipping inventory upload...");
                    _logger.AddSpace();
                    return;
                }

                try
                {
                    _logger.AddSpace();

                    var staleDateMonth = 6;
                    // Uses the same start-of-month cutoff as the journal cleanup, this time on
                    // Stocks.date, and runs only on the first run of a day.
                    if (!_context.LastRunIsToday)
                    {
                        _logger.LogLine($"removing stale online inventory older than {staleDateMonth} months...");
                        await _cloudService.ExecuteAsync(
                            $"DECLARE @date date = DATEADD(MONTH, DATEDIFF(MONTH, 0, DATEADD(MM, -{staleDateMonth}, GETDATE())), 0);\n" +
                            $"DELETE FROM Stocks WHERE date < @date;\n" +
                            $"DBCC SHRINKDATABASE ([{_cloudService.Context.Database.GetDbConnection().Database}], 0);");
                        _logger.AddSpace();
                    }

                    // A watermark of zero or less is treated as unset. It is seeded with the
                    // highest local StockId entered before the date 31 days back (ISNULL gives 0
                    // when there are none), so stock older than that month is treated as already
                    // synced.
                    if (_context.LocalConfig.LastSyncedStockId <= 0)
                    {
                        // set LastSyncedStockId to all previous stocks
                        _logger.LogLine("updating the last synced stock id...");
                        await _localService.ExecuteAsync("UPDATE AppConfig SET LastSyncedStockId = (  SELECT ISNULL(MAX(StockId), 0) FROM Stocks WHERE EnteredOn < CAST(GETDATE()-31 as date));;");
                        _logger.AddSpace();
                    }

                    _logger.LogLine("fetching inventory in batches...");
                    _logger.AddSpace();

                    int openingBalanceStockId = 0;
                    // Starts true on the first run of a day and is also set true by any batch that
                    // uploads, so the rebuild below is skipped only when it is not the first run
                    // and nothing new was sent.
                    bool updateOpeningBalance = !_context.LastRunIsToday; // update on first run only
                    _logger.LogLine("fetching minimum stock ID from the cloud for opening balance...");
                    // This is read after the stale deletion and before this run's uploads. It
                    // gives the lowest stock ID the cloud still holds for this outlet, ignoring
                    // opening-balance rows (TypeId 24), or 0 if it holds none.
                    var minimumStockIdResult = await _cloudService.QueryFirstOfDefaultAsync<InventoryRangeModel>(
                        $"SELECT ISNULL(MAX(Id),0) AS MaxId, ISNULL(MIN(Id),0) AS MinId " +
                        $"FROM Stocks WHERE (OutletId = {_context.LocalConfig.OutletId}) AND TypeId <> 24");

                    // QueryFirstOfDefaultAsync is given an aggregate query that always returns one
                    // row, and ISNULL turns an empty result into MinId 0. A 0 here disables the
                    // opening-balance rebuild through the check further down.
                    openingBalanceStockId = minimumStockIdResult.MinId;

                    for (int i = 0; i < 5; i++)
                    {
                        try
                        {
                            _logger.LogLine($"fetching inventory batch {i} from local database...");
                            // The read has no offset. Each pass takes the first BatchSize rows of
                            // the view by Id, so a later pass only gets new rows if the view's
                            // contents change after the watermark update.
                            var inventory = await _localService.QueryAsync<string>($"SELECT TOP({_context.BatchSize}) UploadScript FROM vw_CloudStocks " +
                            $"ORDER BY Id");

                            if (inventory.Count == 0)
                            {
                                _logger.LogLine($"no inventory data was found, exiting...");
                                break;
                            }

                            _logger.LogLine($"compiling {inventory.Count} inventory data in batch {i}...");
                            var data = SqlGenerator.GenerateQuery(inventory);
                            if (!string.IsNullOrEmpty(data))
                            {
                                await SyncUtilities.ExecuteCloudScriptAndLog(_cloudService, _logger, data, $"uploading inventory data in batch {i} to the cloud...");

                                _logger.LogLine($"updating LastSyncedStockId from batch {i}...");
                                // The watermark is set to the highest Id among the same
                                // TOP(BatchSize) rows of the view, read again right after the
                                // upload. QueryFirstOfDefaultAsync is only used here to run the
                                // UPDATE, and its result is not used.
                                await _localService.QueryFirstOfDefaultAsync<int>(
                                $"UPDATE AppConfig SET LastSyncedStockId = (" +
                                $"  SELECT MAX(Id) FROM (SELECT TOP({_context.BatchSize}) Id FROM vw_CloudStocks ORDER BY Id) AS BatchData" +
                                $");");

                                _logger.LogLine("LastSyncedStockId updated successfully.");

                                // Any successful batch forces the rebuild, even on later runs of
                                // the same day.
                                updateOpeningBalance = true;

                                _logger.LogLine($"batch {i} inventory data was successfully processed...");
                                _logger.AddSpace();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + ex.Message + ".");
                            _logger.AddSpace();
                            _logger.LogLine(ex, true);
                        }
                        _logger.SaveLog();
                    }

                    // update opening balance on every upload...
                    if (updateOpeningBalance && openingBalanceStockId > 0)
                    {
                        _logger.LogLine("updating opening balance...");
                        // Local stock below the cutoff is collapsed into one row per product,
                        // outlet and store. Quantity is the sum of StockIn − StockOut, Price and
                        // Cost are averages, and the row takes the highest StockId and latest
                        // EnteredOn. For example, with a cutoff of 5000, rows 10 (in 8) and 20
                        // (out 3) for one product and store give a single row with Id 20 and
                        // quantity 5. Each row becomes a cloud script that deletes any existing
                        // Stocks row with that Id and outlet, then inserts it as TypeId 24 with an
                        // empty StaffId and a NULL JournalId.
                        var script = await _localService.QueryAsync<string>(
                            $"WITH OpeningStocks AS (\n" +
                            $"    SELECT\n" +
                            $"        MAX(S.StockId) AS StockId, O.OutletId, S.StoreId, S.ProductUId, SUM(S.StockIn - S.StockOut) AS Quantity, \n" +
                            $"        AVG(S.Price) AS Price, AVG(S.Cost) AS Cost, Max(S.EnteredOn) AS Date\n" +
                            $"    from vw_Stocks AS S\n" +
                            $"    LEFT OUTER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId \n" +
                            $"    CROSS JOIN dbo.vw_ThisOutletId AS O \n" +
                            $"    WHERE StockId < {openingBalanceStockId} GROUP BY ProductUId, O.OutletId, S.StoreId\n" +
                            $")\n" +
                            $"SELECT       \n" +
                            $"    'IF EXISTS (SELECT 1 FROM Stocks WHERE Id = ' + CAST(StockId AS varchar) + ' AND OutletId = ' + CAST(OutletId AS varchar) + ') \n" +
                            $"    BEGIN \n" +
                            $"        DELETE FROM Stocks WHERE Id = ' + CAST(StockId AS varchar) + ' AND OutletId = ' + CAST(OutletId AS varchar) + '; \n" +
                            $"    END;\n" +
                            $"    INSERT INTO Stocks (Id, OutletId, StoreId, TypeId, ProductId, Quantity, Cost, Price, StaffId, JournalId, Date)\n" +
                            $"    VALUES (' \n" +
                            $"        + CAST(StockId AS varchar) + ', ' \n" +
                            $"        + CAST(OutletId AS varchar) + ', ' \n" +
                            $"        + CAST(StoreId AS varchar) + ', ' \n" +
                            $"        + '24, ''' \n" +
                            $"        + ProductUId + ''', ' \n" +
                            $"        + CAST(Quantity AS varchar) + ', ' \n" +
                            $"        + CAST(Cost AS varchar) + ', ' \n" +
                            $"        + CAST(Price AS varchar) + ', '''', NULL, ''' \n" +
                            $"        + FORMAT(Date, 'dd-MMM-yyyy HH:mm:ss.fff') + ''');' AS UploadScript\n" +
                            $"FROM OpeningStocks");

                        if (script.Count > 0)
                        {
                            _logger.LogLine($"compiling {script.Count} opening balance data...");
                            // The last argument is a cloud preamble that first removes every
                            // existing opening-balance row for this outlet, so the batched inserts
                            // fully replace the previous opening balance.
                            await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, script, _context.BatchSize, "opening balances",
                                $"DELETE FROM Stocks WHERE TypeId = 24 AND OutletId = {_context.LocalConfig.OutletId};\n");
                        }
                    }

                    _logger.LogLine("inventory upload complete.");
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine("error uploading inventory.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for inventory upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);
            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Gathers evacuation summaries for today and the six days before it from the local
        /// database and sends them to the cloud as one generated script. There is no watermark or
        /// local update, so the same seven days are sent on every call.
        /// </summary>
        public async Task UploadEvacuationSummaryAsync()
        {
            try
            {
                // Declared outside both inner try blocks so the upload catch can log the exact SQL
                // that failed.
                var sql = string.Empty;
                try
                {
                    _logger.AddSpace();
                    _logger.LogLine("fetching evacuation summary...");
                    _logger.AddSpace();

                    var edate = DateTime.Now.Date;
                    List<EvacuationSummary> summaries = new List<EvacuationSummary>();
                    // i runs 0, −1, …, −6, giving seven days from today back to six days ago. The
                    // logged count is the running total, not the count for that day.
                    for (int i = 0; i > -7; i--)
                    {
                        _logger.LogLine($"fetching evacuation summary for {edate.AddDays(i):dddd, dd MMMM}...");
                        summaries.AddRange(await _localService.QueryAsync<EvacuationSummary>(SqlFactory.GetEvacuationSummaryScripts(edate.AddDays(i))));
                        _logger.LogLine($"{summaries.Count} record so far...");
                        _logger.AddSpace();
                    }
                    _logger.AddSpace();

                    if (summaries.Any())
                    {
                        _logger.LogLine($"{summaries.Count} evacuation items found, preparing for upload...");
                        _logger.AddSpace();

                        _logger.LogLine("processing transactions...");
                        _logger.AddSpace();

                        try
                        {
                            // All seven days go into a single statement executed in one call, so a
                            // failure leaves nothing of this upload applied by this method and is
                            // logged together with the full SQL.
                            sql = SqlGenerator.GenerateQuery(summaries, _context.LocalConfig.OutletId);

                            if (!string.IsNullOrEmpty(sql))
                            {
                                _logger.LogLine("uploading evacuations to the cloud...");
                                await _cloudService.ExecuteAsync(sql);
                                _logger.LogLine("evacuations were successfully uploaded...");
                                _logger.AddSpace();

                                _logger.SaveLog();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.LogLine("error uploading evacuations to the cloud.");
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine(sql, true);
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + ex.Message + ".");
                            _logger.LogLine(ex, true);
                        }
                        _logger.LogLine("transactions upload complete.");
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine("error uploading transactions.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);
            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Sends every upload script currently in vw_CloudReservations to the cloud in batches of
        /// BatchSize, then records the highest reservation Id in the view as the local watermark.
        /// </summary>
        public async Task UploadReservationsAsync()
        {
            try
            {
                try
                {
                    _logger.AddSpace();
                    _logger.LogLine("fetching local reservations...");
                    // WITH (NOLOCK) reads the view without waiting on locks, so rows still being
                    // written locally may be included or missed.
                    var reservations = await _localService.QueryAsync<string>("SELECT UploadScript FROM vw_CloudReservations WITH (NOLOCK)");
                    _logger.AddSpace();

                    try
                    {
                        // The empty final argument means no preamble runs on the cloud before the
                        // batches.
                        await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, reservations, _context.BatchSize, "reservations", "");

                        _logger.LogLine($"updating LastSyncedReservationId...");
                        // Runs only if the batched upload did not throw, because both sit in the
                        // same try. The maximum is read from the view again at this point, not
                        // taken from the fetched list, and an empty view sets the watermark to 0.
                        await _localService.QueryFirstOfDefaultAsync<int>(
                        "UPDATE AppConfig SET LastSyncedReservationId = ( \n" +
                        "    SELECT ISNULL(MAX(Id), 0) FROM vw_CloudReservations \n" +
                        ");");
                        _logger.LogLine("LastSyncedReservationId updated successfully.");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("error uploading reservations to the cloud.");
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine("error details - " + ex.Message + ".");
                        _logger.LogLine(ex, true);
                    }
                    _logger.LogLine("reservations upload complete.");
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine("error uploading reservations.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for reservations upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);
            }

            // This closing block always runs once the catches have handled any error, so each call
            // ends with a separator and a saved log.
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }
    }
}
