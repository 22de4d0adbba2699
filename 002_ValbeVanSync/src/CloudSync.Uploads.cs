/*
 * Pushes local outlet data up to the cloud database and pulls queued cloud commands down, as part
 * of the CloudSync class. Most upload methods read ready-made SQL statements from the UploadScript
 * column of a local view, join them with GenerateQuery into batches of _batchSize, and run each
 * batch on the cloud through ExecuteCloudScriptAndLog. When _lastRunIsToday is false, the first
 * batch sent starts with a DELETE of the outlet's rows, so the cloud table is rebuilt in full;
 * when it is true, only a recent subset is sent. Transactions instead go through an upload, verify
 * and mark-locally cycle, so only rows the cloud confirms leave the local pending list. Each
 * upload method catches exceptions from its work, logs them through _logger and calls SaveLog
 * instead of rethrowing.
 */
using ValbeVan.Common;
using ValbeVan.Objects;
using ValbeVan.Sync.Entities.Cloud;
using ValbeVan.Sync.Entities.Local;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DBDataContext = ValbeVan.Sync.Entities.Local.DBDataContext;

namespace ValbeVan.Sync
{
    public partial class CloudSync
    {
        /// <summary>
        /// Fetches up to fetchSize pending commands from the cloud Queries table and hands them to
        /// ExecuteDownloads, which applies them locally in groups of batchSize. A syncObject
        /// narrows the filter through GetQueryDownloadByObject, which also receives the
        /// AutoFetchCustomersStockOut setting. A null syncObject uses GetQueryDownload and is
        /// labelled "other" in the log.
        /// </summary>
        void DownloadCommands(int fetchSize, int batchSize, SyncObject? syncObject = null)
        {
            // The whole download is skipped when SyncMode equals OutletSyncModeEnum.Sync; every
            // other mode goes ahead.
            if (_localConfig.SyncMode != (int)OutletSyncModeEnum.Sync)
            {
                var query = string.Empty;
                var type = syncObject.HasValue ? syncObject.Value.ToString() : "other";

                // Runs only for QuantityLog, since a null syncObject compares unequal. The call
                // sits outside the try below, so an exception from it leaves the method without
                // logging or SaveLog.
                if (syncObject == SyncObject.QuantityLog) UpdateExistingLogCommandsInCloud();

                try
                {
                    _logger.LogLine($"compiling {type} queries from the cloud...", false);
                    // Sorting by Date before Take keeps the oldest commands first. With fetchSize
                    // 50 and 120 waiting, the 50 earliest run now and the rest run on later calls.
                    var queries = _clouddb.Queries.Where(syncObject.HasValue ?
                        this.GetQueryDownloadByObject(syncObject.Value, _localConfig.AutoFetchCustomersStockOut) :
                        this.GetQueryDownload())
                        .OrderBy(x => x.Date)
                        .Take(fetchSize)
                        .ToList();

                    // An empty fetch skips ExecuteDownloads, but the log is still saved below.
                    if (queries.Any())
                    {
                        _logger.LogLine($"executing {type} queries from the cloud...", false);
                        _logger.AddSpace();

                        this.ExecuteDownloads(queries, _localdb, _clouddb, batchSize);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                    _logger.AddSpace();
                    _logger.LogLine(query, false);
                }

                _logger.SaveLog();
            }
        }

        /// <summary>
        /// Sends stock rows for each store returned by StoresWithTransits, one store at a time, in
        /// batches of _batchSize scripts. On a repeat run the same day it uses the _balanceValidity
        /// threshold and adds rows to the cloud. Otherwise it uses _validity and first clears the
        /// outlet's cloud stocks.
        /// </summary>
        void UploadStocks()
        {
            try
            {
                var q = string.Empty;
                try
                {
                    _logger.AddSpace();

                    var stores = _localdb.StoresWithTransits.ToList();

                    // Only rows whose Validity is below the chosen threshold are read. The store
                    // filter is appended to this shared WHERE clause as an AND for each store.
                    var script = "SELECT UploadScript FROM vw_CloudOutletStocks WITH (NOLOCK) " +
                                $"WHERE (Validity < {(_lastRunIsToday ? _balanceValidity : _validity)}) ";

                    // With no stores, nothing is deleted or sent, and no completion message is
                    // logged.
                    if (stores.Any())
                    {
                        try
                        {
                            // The DELETE is prefixed only to the first batch that actually
                            // executes, across all stores, and is cleared after it runs. A store
                            // with no rows never enters the batch loop, so the pending DELETE
                            // carries over to the next store that has rows. If no store yields any
                            // rows, the outlet's cloud stocks are left untouched.
                            var initQ = _lastRunIsToday ? string.Empty : $"DELETE FROM OutletStocks WHERE (OutletId = {_localConfig.OutletId});\n";
                            foreach (var store in stores)
                            {
                                _logger.LogLine(_lastRunIsToday ?
                                    $"fetching local stocks in {store.Name} from {_lastBalanceDate:dd-MMM-yyy HH-mm}..." :
                                    $"fetching local stocks in {store.Name}...", false);
                                _logger.AddSpace();
                                var locals = _localdb.ExecuteQuery<string>($"{script} AND (StoreId = {store.StoreId}) ").ToList();

                                // Batch count is the row count divided by _batchSize, rounded up.
                                // For example, 250 rows with _batchSize 100 give 3 passes:
                                // Skip(0), Skip(100) and Skip(200) take 100, 100 and 50 rows.
                                for (var i = 0; i < Math.Ceiling(((double)locals.Count / (double)_batchSize)); i++)
                                {
                                    _logger.LogLine($"compiling {store.Name} batch {i} {locals.Skip(i * _batchSize).Take(_batchSize).Count()} stock list...", false);
                                    // q is declared outside the try blocks so the catch below can
                                    // log the script that was being sent when the failure
                                    // happened.
                                    q = initQ + GenerateQuery(locals.Skip(i * _batchSize).Take(_batchSize));
                                    if (!string.IsNullOrEmpty(q))
                                    {
                                        this.ExecuteCloudScriptAndLog(q, $"uploading batch {i} stocks to the cloud...");
                                        // initQ is cleared only after a successful execute. If the
                                        // first batch throws, the DELETE is never repeated,
                                        // because the catch ends the loop over all stores.
                                        initQ = "";
                                        _logger.LogLine($"batch {i} stocks were successfully processed...", false);
                                        _logger.AddSpace();
                                    }
                                    _logger.LogLine($"{store.Name} stocks were successfully processed...", false);
                                    _logger.AddSpace();
                                    _logger.SaveLog();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // One exception stops the remaining batches and stores. The completion
                            // message below is still logged.
                            _logger.LogLine($"error uploading stocks to the cloud.", false);
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine(q, false);
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + ex.Message + ".", false);
                        }

                        _logger.LogLine("stocks upload complete.", false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading stocks.", false);
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync for stocks upload:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads today's product stats at most once per calendar day, replacing the outlet's
        /// existing cloud ProductStats rows.
        /// </summary>
        void UploadProductStats()
        {
            try
            {
                var q = string.Empty;
                try
                {
                    _logger.AddSpace();

                    _logger.LogLine($"fetching last product stats date from the cloud...", false);
                    // ISNULL falls back to GETDATE()-1, that is yesterday, when the outlet has no
                    // rows. A first upload therefore never looks like it already ran today, and it
                    // goes ahead.
                    var lastReceipt = _clouddb.ExecuteQuery<DateTime>($"SELECT ISNULL(MAX(Date), GETDATE()-1) AS Date FROM ProductStats WHERE (OutletId = {_localConfig.OutletId})").First();
                    // Only date parts are compared. The early return also skips the closing
                    // separator and SaveLog at the end of this method.
                    if (lastReceipt.Date == DateTime.Now.Date)
                    {
                        _logger.LogLine("product stats already uploaded today, no need to upload", false);
                        _logger.AddSpace();
                        return;
                    }

                    try
                    {
                        _logger.LogLine($"fetching local product stats for today...", false);
                        _logger.AddSpace();
                        // Only rows whose Date falls on the local server's current date are sent.
                        var locals = _localdb.ExecuteQuery<string>($"SELECT UploadScript FROM vw_CloudProductStats WHERE CAST(Date as date) = CAST(GETDATE() AS date); ").ToList();
                        // Unlike the balance uploads, this DELETE does not depend on
                        // _lastRunIsToday. The first batch sent removes all of the outlet's cloud
                        // ProductStats rows, including earlier days. With no local rows there are
                        // no batches, so nothing is deleted.
                        var initQ = string.Format("DELETE FROM ProductStats WHERE (OutletId = {0});\n", _localConfig.OutletId);

                        for (var i = 0; i < Math.Ceiling(((double)locals.Count / (double)_batchSize)); i++)
                        {
                            _logger.LogLine($"compiling batch {i} {locals.Skip(i * _batchSize).Take(_batchSize).Count()} product stats...", false);
                            // Batching works as in UploadStocks: the DELETE rides only on the
                            // first batch, and q stays in scope so the catch can log it.
                            q = initQ + GenerateQuery(locals.Skip(i * _batchSize).Take(_batchSize));
                            if (!string.IsNullOrEmpty(q))
                            {
                                this.ExecuteCloudScriptAndLog(q, $"uploading batch {i} stocks to the cloud...");
                                initQ = "";
                                _logger.LogLine($"batch {i} product stats were successfully processed...", false);
                                _logger.AddSpace();
                            }
                            _logger.LogLine("product stats were successfully processed...", false);
                            _logger.AddSpace();
                            _logger.SaveLog();
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine($"error uploading product stats to the cloud.", false);
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine(q, false);
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine("error details - " + ex.Message + ".", false);
                    }

                    _logger.LogLine("product stats upload complete.", false);
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading product stats.", false);
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync for product stats:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads customer loyalty balances. A repeat run the same day sends only recently active
        /// customers on top of existing cloud rows. Other runs replace all of the outlet's cloud
        /// loyalty balances.
        /// </summary>
        void UploadLoyalBalances()
        {
            try
            {
                try
                {
                    _logger.AddSpace();
                    _logger.LogLine(_lastRunIsToday ?
                        $"fetching local loyal balances from {_lastBalanceDate:dd-MMM-yyy HH-mm}..." :
                        $"fetching local loyal balances...", false);

                    // In SQL Server, GETDATE()-n subtracts n days. With _balanceValidity 2, only
                    // customers whose journals were entered within the last two days are sent. A
                    // full run adds no WHERE and sends every balance.
                    var query = $"SELECT UploadScript FROM vw_CloudLoyalBalances WITH (NOLOCK) " +
                        $"{(_lastRunIsToday ? $"WHERE (LocalCustomerId IN (SELECT TransactorId FROM Journals WITH (NOLOCK) WHERE (EnteredOn > GETDATE()-{_balanceValidity})))" : "")} ";
                    var locals = _localdb.ExecuteQuery<string>(query).ToList();
                    _logger.AddSpace();
                    try
                    {
                        // The DELETE is prefixed only on a full run and is cleared after the first
                        // successful batch.
                        var initQ = _lastRunIsToday ? string.Empty : $"DELETE FROM OutletLoyalBalances WHERE (OutletId = {_localConfig.OutletId});\n";
                        // There is no emptiness check. An empty list gives zero passes, so nothing
                        // is deleted and the completion message is still logged.
                        for (var i = 0; i < Math.Ceiling(((double)locals.Count / (double)_batchSize)); i++)
                        {
                            _logger.LogLine($"compiling batch {i} {locals.Skip(i * _batchSize).Take(_batchSize).Count()} loyalty balance list...", false);
                            var q = initQ + GenerateQuery(locals.Skip(i * _batchSize).Take(_batchSize).ToList());
                            if (!string.IsNullOrEmpty(q))
                            {
                                this.ExecuteCloudScriptAndLog(q, $"uploading batch {i} loyalty balances to the cloud...");
                                initQ = "";
                                _logger.LogLine($"batch {i} loyalty balances were successfully processed...", false);
                                _logger.AddSpace();
                            }
                            _logger.LogLine("loyalty balances were successfully processed...", false);
                            _logger.AddSpace();
                            _logger.SaveLog();
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine($"error uploading loyalty balances to the cloud.", false);
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine("error details - " + ex.Message + ".", false);
                    }

                    _logger.LogLine("loyalty balances upload complete.", false);
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading loyal balances.", false);
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync for loyal balance upload:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads ledger balances as one script, with no batching. A full run replaces the
        /// outlet's cloud LedgerBalances, and a same-day run sends only recently used accounts.
        /// </summary>
        void UploadLedgerBalances()
        {
            try
            {
                try
                {
                    _logger.AddSpace();
                    _logger.LogLine(_lastRunIsToday ?
                        $"fetching local ledger balances from {_lastBalanceDate:dd-MMM-yyy HH-mm}..." :
                        $"fetching local ledger balances...", false);

                    // On a same-day run, only accounts that have vw_Ledgers entries in the last
                    // _balanceValidity days are selected.
                    var query = $"SELECT UploadScript FROM vw_CloudLedgerBalances WITH (NOLOCK) " +
                        $"{(_lastRunIsToday ? $"WHERE (LocalAccountId IN (SELECT AccountId FROM vw_Ledgers WITH (NOLOCK) WHERE (EnteredOn > GETDATE()-{_balanceValidity})))" : "")} ";
                    var locals = _localdb.ExecuteQuery<string>(query).ToList();
                    _logger.AddSpace();
                    if (locals.Any())
                    {
                        try
                        {
                            _logger.LogLine($"processing {locals.Count} ledger balances...", false);
                            var q = this.GenerateQuery(locals);
                            // The DELETE is prepended after GenerateQuery, so inside the single
                            // script it runs before the new rows.
                            if (!_lastRunIsToday) q = $"DELETE FROM LedgerBalances WHERE (OutletId = {_localConfig.OutletId});\n" + q;
                            _logger.AddSpace();
                            if (!string.IsNullOrEmpty(q))
                            {
                                this.ExecuteCloudScriptAndLog(q, "uploading ledger balances to the cloud...");

                                _logger.LogLine("ledger balances were successfully processed...", false);
                                _logger.AddSpace();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.LogLine($"error uploading ledger balances to the cloud.", false);
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + ex.Message + ".", false);
                        }

                        _logger.LogLine("ledger balances upload complete.", false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading ledger balances.", false);
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync for ledger balance upload:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads transactor balances in batches of _batchSize. The full-run versus same-day rules
        /// and the single DELETE on the first batch work as in UploadLoyalBalances.
        /// </summary>
        void UploadTransactorBalances()
        {
            try
            {
                try
                {
                    _logger.AddSpace();
                    _logger.LogLine(_lastRunIsToday ?
                        $"fetching local transactor balances from {_lastBalanceDate:dd-MMM-yyy HH-mm}..." :
                        $"fetching local transactor balances...", false);

                    // This filter uses >= on EnteredOn, while the loyalty filter uses >.
                    var query = $"SELECT UploadScript FROM vw_CloudTransactorBalances WITH (NOLOCK) " +
                        $"{(_lastRunIsToday ? $"WHERE (LocalTransactorId IN (SELECT TransactorId FROM Journals WITH (NOLOCK) WHERE (EnteredOn >= GETDATE()-{_balanceValidity})))" : "")} ";
                    var locals = _localdb.ExecuteQuery<string>(query).ToList();
                    _logger.AddSpace();
                    // Without local rows nothing is sent, nothing is deleted and no completion
                    // message is logged.
                    if (locals.Any())
                    {
                        try
                        {
                            var initQ = _lastRunIsToday ? string.Empty : $"DELETE FROM TransactorBalances WHERE (OutletId = {_localConfig.OutletId});\n";
                            // Same rounding-up batch count as the other uploads; for example, 101
                            // rows with _batchSize 50 give 3 passes.
                            for (var i = 0; i < Math.Ceiling(((double)locals.Count / (double)_batchSize)); i++)
                            {
                                _logger.LogLine($"compiling batch {i} {locals.Skip(i * _batchSize).Take(_batchSize).Count()} transactor balance list...", false);
                                var q = initQ + GenerateQuery(locals.Skip(i * _batchSize).Take(_batchSize).ToList());
                                if (!string.IsNullOrEmpty(q))
                                {
                                    this.ExecuteCloudScriptAndLog(q, $"uploading batch {i} transactor balances to the cloud...");
                                    initQ = "";

                                    _logger.LogLine($"batch {i} transactor balances were successfully processed...", false);
                                    _logger.AddSpace();
                                }

                                _logger.LogLine("transactor balances were successfully processed...", false);
                                _logger.AddSpace();
                                _logger.SaveLog();
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.LogLine($"error uploading transactor balances to the cloud.", false);
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + ex.Message + ".", false);
                        }

                        _logger.LogLine("transactor balances upload complete.", false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading transactor balances.", false);
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync for transactor balance upload:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Uploads pending local journals to the cloud. When CloudDbIsVersion18 is true, it falls
        /// back to UploadTransactionsBackwardCompactible. Otherwise it normalizes local journals,
        /// prunes old cloud journals once per day, then repeatedly uploads the pending batch view,
        /// verifies it on the cloud and clears the verified rows locally.
        /// </summary>
        void UploadTransactions()
        {
            try
            {
                // The return exits this method straight away, skipping its closing separator; the
                // fallback method writes its own.
                if (CloudDbIsVersion18())
                {
                    _logger.LogLine("cloud db version has not been upgraded to the latest version (19), using old transaction upload...", false);
                    this.UploadTransactionsBackwardCompactible();
                    return;
                }
                else
                {
                    try
                    {
                        _logger.AddSpace();
                        _logger.LogLine("normalizing local transactions...", false);

                        // months is shared by the stale-status script and the cloud cleanup below.
                        int months = 6;
                        // All four normalization scripts are joined into one command, so they run
                        // in this order before the pending view is read.
                        _localdb.ExecuteCommand(SqlFactory.GetUpdateStaleJournalSyncStatusScripts(months) + "\n\n" +
                            SqlFactory.GetUpdateJournalUniversalIdsScripts() + "\n\n" +
                            SqlFactory.GetUpdateJournalPaymentsScripts() + "\n\n" +
                            SqlFactory.GetUpdateStockCostScript());

                        // The cutoff comes from DATEDIFF(MONTH, 0, x), which counts whole months
                        // from SQL Server's base date. DATEADD from 0 turns that count back into
                        // the first day of the month, so the cutoff is the first day of the month
                        // six months back, not exactly six months ago. DBCC SHRINKDATABASE with
                        // target 0 then shrinks the database after the delete.
                        _logger.LogLine($"removing stale online transactions older than {months} months...", false);
                        // The prune and shrink run only on the first run of the day.
                        if (!_lastRunIsToday)
                        {
                            //we don't need this everytime, for performance
                            _clouddb.ExecuteCommand(
                                $"DECLARE @date date = DATEADD(MONTH, DATEDIFF(MONTH, 0, DATEADD(MM, -{months}, GETDATE())), 0);\n" +
                                "DELETE FROM Journals WHERE date < @date;\n" +
                                $"DBCC SHRINKDATABASE ([{_clouddb.Connection.Database}], 0);");
                        }

                        _logger.AddSpace();
                        _logger.LogLine($"fetching pending transactions in batches of 100...", false);
                        _logger.AddSpace();

                        // Caps work at 10 passes per call. Each pass reads the whole view again
                        // instead of paging with Skip, so progress depends on the local update
                        // removing verified rows. Rows the cloud does not verify are fetched again
                        // on the next pass, and the cap bounds that repetition.
                        var maxHundredsOfTranx = 10;
                        var batch = 0;

                        while (batch < maxHundredsOfTranx)
                        {
                            try
                            {
                                _logger.LogLine($"fetching transactions in batch {batch}...", false);
                                var transactions = _localdb.ExecuteQuery<TransactionUploadBatchModel>("SELECT * FROM vw_CloudTranxUploadBatch ORDER BY Id DESC, TypeId").ToList();

                                // An empty view ends the loop before the cap is reached.
                                if (transactions.Count == 0)
                                {
                                    _logger.LogLine("no transactions were found, exiting...", false);
                                    break;
                                }

                                _logger.LogLine($"compiling {transactions.Count()} transactions in batch {batch}...", false);
                                // This GenerateQuery overload turns the batch rows into a model
                                // holding the upload script, a verify script and a builder for the
                                // local update.
                                TransactionUploadScriptModel vm = this.GenerateQuery(transactions);

                                if (!string.IsNullOrEmpty(vm.UploadScript))
                                {
                                    this.ExecuteCloudScriptAndLog(vm.UploadScript, $"uploading transactions in batch {batch} to the cloud...");
                                    _logger.LogLine($"verifying uploaded transactions in batch {batch}...", false);

                                    // The verify script runs on the cloud after the upload and
                                    // returns strings. GetLocalUpdateScript turns them into local
                                    // statements, so only transactions the cloud reports are
                                    // cleared from the pending list.
                                    var localUpdates = _clouddb.ExecuteQuery<string>(vm.VerifyScript).ToList();

                                    var localUpdateScripts = vm.GetLocalUpdateScript(localUpdates);
                                    // When nothing is verified, the local update is skipped and
                                    // those rows stay pending.
                                    if (!string.IsNullOrEmpty(localUpdateScripts))
                                    {
                                        _logger.LogLine($"removing verified transactions in batch {batch} from the local pending list...", false);
                                        _localdb.ExecuteCommand(localUpdateScripts);
                                    }
                                    vm = default;

                                    _logger.LogLine($"batch {batch} transactions were successfully processed...", false);
                                    _logger.AddSpace();
                                }

                            }
                            catch (Exception ex)
                            {                                
                                // A batch error is logged and the loop carries on. The next pass
                                // fetches the same pending rows again, because none were cleared.
                                _logger.AddSpace();
                                _logger.LogLine("error details - " + ex.Message + ".", false);
                                _logger.AddSpace();
                            }

                            _logger.LogLine("all transactions were successfully processed...", false);
                            _logger.AddSpace();
                            _logger.SaveLog();
                            // batch advances even after an error or an empty upload script, so the
                            // 10-pass cap always holds.
                            batch++;
                        }

                        _logger.LogLine("transactions upload complete.", false);
                    }
                    catch (Exception ex)
                    {
                        _logger.AddSpace();
                        _logger.LogLine($"error uploading transactions.", false);
                        _logger.LogLine("error details - " + ex.Message + ".", false);
                    }
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync for transaction upload:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Transaction upload used when CloudDbIsVersion18 is true. It reads up to 500 unsynced
        /// rows from RPTTransactions and sends them in groups of 100. Each group is uploaded,
        /// verified on the cloud and cleared locally, as in the main path.
        /// </summary>
        void UploadTransactionsBackwardCompactible()
        {
            try
            {
                try
                {
                    _logger.AddSpace();

                    _logger.LogLine("normalizing local transactions...", false);
                    // Fills any empty or null UniversalId using dbo.GenerateUniversalId with the
                    // JournalId and the first OutletId in AppConfig. It then runs the payment and
                    // stock cost scripts. Unlike the main path, there is no stale-status script.
                    _localdb.ExecuteCommand(
                        "UPDATE Journals SET UniversalId = dbo.GenerateUniversalId(JournalId, (SELECT Top(1) OutletId FROM AppConfig)) WHERE UniversalId = '' OR UniversalId IS NULL;\n\n" +
                        SqlFactory.GetUpdateJournalPaymentsScripts() + "\n\n" +
                        SqlFactory.GetUpdateStockCostScript());

                    int months = 6;
                    _logger.LogLine($"removing stale online transactions older than {months} months...", false);

                    // The cutoff is the first day of the month six months back, and this cleanup
                    // runs on every call. Child tables are cleared before Journals because their
                    // subqueries find old rows through Journals.Date; deleting Journals first
                    // would leave nothing to match.
                    _clouddb.ExecuteCommand(
                        $"DECLARE @date date = DATEADD(MONTH, DATEDIFF(MONTH, 0, DATEADD(MM, -{months}, GETDATE())), 0);\n" +
                        "DELETE FROM Stocks WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                        "DELETE FROM JournalServices WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                        "DELETE FROM Payments WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                        "DELETE FROM Ledgers WHERE JournalId in (SELECT Id FROM Journals WITH (NOLOCK) WHERE Date < @date);\n" +
                        "DELETE FROM Journals WHERE date < @date;\n" +
                        $"DBCC SHRINKDATABASE ([{_clouddb.Connection.Database}], 0);");

                    _logger.AddSpace();
                    _logger.LogLine($"fetching pending transactions...", false);
                    // Takes at most 500 unsynced rows, newest EnteredOn first. Older pending rows
                    // wait for later calls.
                    var transactions = _localdb.RPTTransactions.Where(x => !x.Synced).OrderByDescending(x => x.EnteredOn).Take(500).ToList();
                    _logger.AddSpace();
                    if (transactions.Any())
                    {
                        _logger.LogLine($"{transactions.Count()} pending transactions found, preparing transactions for upload...", false);
                        _logger.AddSpace();
                        _logger.LogLine($"splitting into batches of 100...", false);
                        _logger.AddSpace();

                        var txPerScriptLimit = 100;
                        // vm lives outside the loop's try so the catch can log the failing batch's
                        // UploadScript. It is reset after each success so a later failure never
                        // logs an older batch.
                        var vm = new TransactionUploadScriptModel();
                        var batch = 0;
                        // The pass count is the row count divided by 100, rounded up. For example,
                        // 230 rows give 3 passes of 100, 100 and 30.
                        while (batch < Math.Ceiling(((double)transactions.Count / (double)txPerScriptLimit)))
                        {
                            try
                            {
                                _logger.LogLine($"compiling transactions in batch {batch} {transactions.Skip(batch * txPerScriptLimit).Take(txPerScriptLimit).Count()}...", false);
                                // This GenerateQuery overload takes the RPT rows plus the outlet
                                // id.
                                vm = this.GenerateQuery(transactions.Skip(batch * txPerScriptLimit).Take(txPerScriptLimit).ToList(), _localConfig.OutletId);

                                if (!string.IsNullOrEmpty(vm.UploadScript))
                                {
                                    _logger.LogLine($"uploading transactions in batch {batch} to the cloud...", false);
                                    // Runs the upload directly on the cloud, not through
                                    // ExecuteCloudScriptAndLog.
                                    _clouddb.ExecuteCommand(vm.UploadScript);

                                    _logger.LogLine($"verifying uploaded transactions in batch {batch}...", false);

                                    var localUpdates = _clouddb.ExecuteQuery<string>(vm.VerifyScript).ToList();

                                    _logger.LogLine($"removing verified transactions in batch {batch} from the local pending list...", false);
                                    // The local update runs without an emptiness check, unlike the
                                    // main path.
                                    _localdb.ExecuteCommand(vm.GetLocalUpdateScript(localUpdates));

                                    vm = new TransactionUploadScriptModel();

                                    _logger.LogLine($"batch {batch} transactions were successfully processed...", false);
                                    _logger.AddSpace();
                                }

                                _logger.LogLine("all transactions were successfully processed...", false);
                                _logger.AddSpace();
                            }
                            catch (Exception ex)
                            {
                                _logger.AddSpace();
                                _logger.LogLine($"error uploading transactions in batch {batch}.", false);
                                _logger.AddSpace();
                                _logger.AddSpace();
                                _logger.LogLine(vm.UploadScript, false);
                                _logger.AddSpace();
                                _logger.AddSpace();
                                _logger.LogLine("error details - " + ex.Message + ".", false);
                                _logger.AddSpace();
                            }
                            _logger.SaveLog();
                            // batch advances after a failure too. The failed group's rows stay
                            // unsynced locally and are picked up on a later call.
                            batch++;
                        }
                        _logger.LogLine("transactions upload complete.", false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading transactions.", false);
                    _logger.LogLine("error details - " + ex.Message + ".", false);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync:\n" + ex.Message + ".", false);
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================", false);
            _logger.AddSpace();
            _logger.SaveLog();
        }
    }
}
