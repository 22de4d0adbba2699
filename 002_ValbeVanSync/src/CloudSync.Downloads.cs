/*
 * Copies patients, tags, designations, staff, users, user groups, accounts and account items from
 * the cloud database into the local database, and also per-outlet stock, product statistics and
 * loyalty balances. Every download method returns at once when SyncMode is zero. Otherwise it
 * reads rows through _clouddb, turns them into one SQL script with GenerateQuery, and runs that
 * script on _localdb only when it is non-empty. Large lists are split into chunks of _batchSize.
 * The per-outlet methods also need _multiStoreActive, and they clear or refill local rows one
 * outlet at a time. Each method catches its own exceptions and logs the message and the script it
 * last built, so a failure ends only that method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Sync.Entities.Local;
using CloudEntity = ValbeVan.Sync.Entities.Cloud;
using ValbeVan.Objects;

namespace ValbeVan.Sync
{
    public partial class CloudSync
    {
        /// <summary>
        /// Runs an incremental download when _lastRunIsToday is set and a full download otherwise,
        /// and sends the rows to the local database in _batchSize chunks so that no single command
        /// grows too large.
        /// </summary>
        private void DownloadPatients()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading patient list...");
                // Rows with an empty Id are always excluded. When the last run was today, only
                // rows with UpdatedOn at or after _lastDate are fetched, so GenerateQuery's script
                // has to upsert those rows rather than rebuild the table.
                var cloudList = _lastRunIsToday
                    ? _clouddb.vw_Patients.Where(x => x.Id != "" && x.UpdatedOn >= _lastDate).ToList()
                    : _clouddb.vw_Patients.Where(x => x.Id != "").ToList();

                // The division is done in double so that a remainder adds one more batch. For
                // example, 2,350 rows with _batchSize 1,000 gives Ceiling(2.35) = 3 batches of
                // 1,000, 1,000 and 350 rows. An empty list gives 0 batches, so the loop body never
                // runs.
                var totalBatches = (int)Math.Ceiling(cloudList.Count / (double)_batchSize);
                for (int i = 0; i < totalBatches; i++)
                {
                    // The same Skip/Take window is taken here for the count and again on the next
                    // line for the script. Both use i * _batchSize, so they always cover the same
                    // rows.
                    _logger.LogLine($"compiling {cloudList.Skip(i * _batchSize).Take(_batchSize).Count()} patient list...");
                    script = GenerateQuery(cloudList.Skip(i * _batchSize).Take(_batchSize).ToList());
                    // A null or empty script is skipped rather than sent to the local database.
                    if (!string.IsNullOrEmpty(script))
                    {
                        _logger.LogLine("updating patient list...");
                        // Each batch is its own command, so batches that finished stay applied
                        // even if a later batch throws.
                        _localdb.ExecuteCommand(script);
                    }

                    _logger.AddSpace();
                    // SaveLog is called after every batch, so the log holds progress up to the
                    // last finished batch if a later one fails.
                    _logger.SaveLog();
                }

                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                // script still holds the batch being built or run when the exception was thrown,
                // so the log shows the SQL that failed. If the failure came during the cloud read,
                // script is still empty.
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads the whole ProductTags table as one script, with no date filter, no Id filter
        /// and no batching.
        /// </summary>
        private void DownloadProductTags()
        {
            if (_localConfig.SyncMode == 0)
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading product tag list...");
                // ToList runs the cloud query here, so cloud read errors and local write errors
                // both fall into the same catch.
                var cloudList = _clouddb.ProductTags.ToList();
                _logger.LogLine($"compiling {cloudList.Count} product tag list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating product tag list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Same flow as DownloadProductTags, for TransactorTags: the full table goes into one
        /// unbatched script.
        /// </summary>
        private void DownloadTransactorTags()
        {
            if (_localConfig.SyncMode == 0)
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading transactor tag list...");
                var cloudList = _clouddb.TransactorTags.ToList();
                _logger.LogLine($"compiling {cloudList.Count} transactor tag list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating transactor tag list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads every designation with a non-empty Id in one script. No date filter is applied
        /// even when the last run was today.
        /// </summary>
        private void DownloadDesignations()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading designation list...");
                var cloudList = _clouddb.vw_Designations.Where(x => x.Id != "").ToList();
                _logger.LogLine($"compiling {cloudList.Count} designation list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating designation list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Filters on StaffId instead of Id. Like patients, it fetches only rows updated since
        /// _lastDate when the last run was today, but it sends them in one script with no batching.
        /// </summary>
        private void DownloadStaffs()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading staff list...");
                var cloudList = _lastRunIsToday
                    ? _clouddb.vw_Staffs.Where(x => x.StaffId != "" && x.UpdatedOn >= _lastDate).ToList()
                    : _clouddb.vw_Staffs.Where(x => x.StaffId != "").ToList();
                _logger.LogLine($"compiling {cloudList.Count} staff list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating staff list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads every user with a non-empty UserId as one script, whatever the date of the
        /// last run.
        /// </summary>
        private void DownloadUsers()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading user list...");
                var cloudList = _clouddb.vw_Users.Where(x => x.UserId != "").ToList();
                _logger.LogLine($"compiling {cloudList.Count} user list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating user list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads every user group with a non-empty Id as one script.
        /// </summary>
        private void DownloadUserGroups()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading user group list...");
                var cloudList = _clouddb.vw_UserGroups.Where(x => x.Id != "").ToList();
                _logger.LogLine($"compiling {cloudList.Count} user group list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating user group list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads every account with a non-empty Id as one script.
        /// </summary>
        private void DownloadAccounts()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading account list...");
                var cloudList = _clouddb.vw_Accounts.Where(x => x.Id != "").ToList();
                _logger.LogLine($"compiling {cloudList.Count} account list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating account list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads every account item with a non-empty Id as one script. Log lines here write
        /// "accountItem" as one word.
        /// </summary>
        private void DownloadAccountItems()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("downloading account item list...");
                var cloudList = _clouddb.vw_AccountItems.Where(x => x.Id != "").ToList();
                _logger.LogLine($"compiling {cloudList.Count} accountItem list...");
                script = GenerateQuery(cloudList);

                if (!string.IsNullOrEmpty(script))
                {
                    _logger.LogLine("updating accountItem list...");
                    _localdb.ExecuteCommand(script);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Copies stock figures for each outlet in _outletIds into the local OutletStocks table. It
        /// then adds a zero-quantity row for every local product that has no stock row for that
        /// outlet.
        /// </summary>
        private void DownloadStocks()
        {
            if (_localConfig.SyncMode == 0 || !_multiStoreActive) 
                return;

            var script = string.Empty;

            try
            {
                // All outlets share one try block, so an exception on one outlet also skips every
                // outlet after it in _outletIds.
                foreach (var x in _outletIds)
                {
                    _logger.LogLine($"downloading stock list from other outlets-{x} from {_rawLastDate:dd-MMM-yyy HH-mm}...");
                    // The cloud server builds the local SQL itself: each string is a DELETE and
                    // INSERT pair for one OutletId and ProductId. Quantity is the SUM and
                    // DailyRate the AVG over that group. REPLACE doubles single quotes in
                    // ProductId so the value stays a valid quoted literal.
                    var cloudList = _clouddb.ExecuteQuery<string>(
                        "SELECT 'DELETE FROM OutletStocks WHERE OutletId = ' + CAST(OutletId AS varchar) + " +
                        "' AND ProductId = ''' + REPLACE(ProductId, '''', '''''') + '''; INSERT INTO OutletStocks (OutletId, ProductId, Quantity, DailyRate) " +
                        $"VALUES (' + CAST(OutletId AS varchar) + ', ''' + REPLACE(ProductId, '''', '''''') + ''', ' + CAST(SUM(Quantity) AS varchar) + ', ' + CAST(AVG(DailyRate) AS varchar) + ');' AS DownloadScript " +
                        $"FROM OutletStocks WHERE OutletId = {x} GROUP BY OutletId, ProductId ").ToList();

                    var totalBatches = (int)Math.Ceiling(cloudList.Count / (double)_batchSize);
                    for (int i = 0; i < totalBatches; i++)
                    {
                        _logger.LogLine($"compiling {cloudList.Skip(i * _batchSize).Take(_batchSize).Count()} stock list...");
                        // When _rawLastDate falls on an earlier day than today, the first batch
                        // starts with a DELETE of all local rows for the outlet, which also drops
                        // products that no longer appear in the cloud. For example, if
                        // _rawLastDate is yesterday at 17:40, batch 0 gets the DELETE. On a second
                        // run today it does not, and only the per-product DELETE/INSERT pairs run.
                        // With no cloud rows there are no batches, so no DELETE happens.
                        script = (i == 0 && _rawLastDate.Date != DateTime.Now.Date ? $"DELETE FROM OutletStocks WHERE OutletId = {x};\n" : "") +
                            GenerateQuery(cloudList.Skip(i * _batchSize).Take(_batchSize).ToList());

                        if (!string.IsNullOrEmpty(script))
                        {
                            // Batches here go through ExecuteLocalScriptAndLog, with the batch
                            // number as the log label, instead of a direct ExecuteCommand.
                            ExecuteLocalScriptAndLog(script, $"downloading batch {i} stocks...");
                            _logger.LogLine($"batch {i} stocks from outlet-{x} were successfully downloaded...");
                            _logger.AddSpace();
                        }
                        _logger.SaveLog();
                    }

                    // Runs after every batch for the outlet. The LEFT JOIN with the IS NULL test
                    // picks products whose UniversalId has no OutletStocks row for this outlet,
                    // and inserts them with zero Quantity and DailyRate.
                    ExecuteLocalScriptAndLog($@"
                            INSERT INTO OutletStocks (
	                            OutletId, ProductId, Quantity, DailyRate
                            )
                            SELECT 
                                {x} AS OutletId, P.UniversalId, 0 AS Quantity, 0 AS DailyRate
                            FROM   Products AS P 
                            LEFT JOIN OutletStocks AS C ON P.UniversalId = C.ProductId AND C.OutletId = {x} 
                            WHERE C.ProductId IS NULL;
                            ", $"inserting missing products for outlet-{x}");
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Refreshes the CachedProductStats rows of other outlets, but only when the cloud has
        /// statistics dated later than the local copy, compared by calendar day.
        /// </summary>
        private void DownloadProductStats()
        {
            if (_localConfig.SyncMode == 0 || !_multiStoreActive) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("fetching outlets last date from the cloud.");
                // Gets the latest ProductStats date for each cloud outlet except the local one.
                // This list can include outlets that are not in _outletIds.
                List<OutletDate> cloudOutletDates = _clouddb.ExecuteQuery<OutletDate>(
                    "SELECT OutletId AS Id, MAX(Date) AS Date " +
                    $"FROM ProductStats WHERE OutletId <> {_localConfig.OutletId} GROUP BY OutletId").ToList();
                // Outlets from _outletIds that have no cloud statistics are added with
                // DateTime.MinValue, so they still go through the loop and get their zero-filled
                // rows.
                cloudOutletDates.AddRange(_outletIds
                    .Where(x => !cloudOutletDates.Any(c => c.Id == x))
                    .Select(x => new OutletDate { Id = x, Date = DateTime.MinValue }));

                _logger.LogLine("fetching outlets last date from the local.");
                // Gets the latest cached date for each outlet. An outlet with no local rows has no
                // entry here.
                List<OutletDate> localOutletDates = _localdb.ExecuteQuery<OutletDate>(
                    "SELECT OutletId AS Id, MAX(Date) AS Date " +
                    $"FROM CachedProductStats GROUP BY OutletId").ToList();
                _logger.AddSpace();
                foreach (var outlet in cloudOutletDates)
                {
                    var local = localOutletDates.FirstOrDefault(x => x.Id == outlet.Id);
                    // With no local entry, local?.Date.Date is null and the lifted >= is false, so
                    // the outlet is downloaded. For example, local 2nd and cloud 3rd gives a
                    // download, while local 3rd 08:00 and cloud 3rd 21:00 counts as up to date. An
                    // outlet added with MinValue is skipped whenever any local rows exist for it.
                    if (local?.Date.Date >= (outlet.Date).Date)
                    {
                        _logger.LogLine($"data is up to date for outlet-{outlet.Id}");
                        _logger.AddSpace();
                        continue;
                    }

                    _logger.LogLine($"downloading product stats from other outlets-{outlet.Id}...");
                    // As with stocks, the cloud returns ready-made INSERT statements. Each numeric
                    // column is CAST to varchar, Date is CAST to varchar and quoted, and quotes
                    // inside Id are doubled.
                    var cloudList = _clouddb.ExecuteQuery<string>($@"
                        SELECT 'INSERT INTO CachedProductStats (ProductUId, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, FlatMode, FlatModeDays, FlatAverage, FlatMax, TotalProfit, OverallProfit, PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date) 
                        VALUES (''' + REPLACE(Id, '''', '''''') + ''', ' + CAST(OutletId AS varchar) + ', ' + CAST(Days AS varchar) + ', ' + CAST(DemandDays AS varchar) + ', ' + CAST(TotalDemand AS varchar) + ', ' + CAST(MaxDemand AS varchar) + ', ' + CAST(MeanDemand AS varchar) + ', ' + CAST(FlatMode AS varchar) + ', ' + CAST(FlatModeDays AS varchar) + ', ' + CAST(FlatAverage AS varchar) + ', ' + CAST(FlatMax AS varchar) + ', ' + CAST(TotalProfit AS varchar) + ', ' + CAST(OverallProfit AS varchar) + ', ' + CAST(PercentageProfit AS varchar) + ', ' + CAST(AccumulatedPercentageProfit AS varchar) + ', ' + CAST(DailyRate AS varchar) + ', ''' + CAST(Date AS varchar) + ''')' AS DownloadScript
                        FROM ProductStats WHERE OutletId = {outlet.Id}
                        ").ToList();

                    var totalBatches = (int)Math.Ceiling(cloudList.Count / (double)_batchSize);
                    for (int i = 0; i < totalBatches; i++)
                    {
                        _logger.LogLine($"compiling {cloudList.Skip(i * _batchSize).Take(_batchSize).Count()} product stats...");
                        // Unlike stocks and loyalty balances, the first batch always deletes the
                        // outlet's cached rows, so the local copy is fully replaced and not
                        // merged. If the cloud returns no rows, no batch runs and the old rows
                        // remain.
                        script = (i == 0 ? $"DELETE FROM CachedProductStats WHERE OutletId = {outlet.Id};\n" : "") +
                            GenerateQuery(cloudList.Skip(i * _batchSize).Take(_batchSize).ToList());

                        if (!string.IsNullOrEmpty(script))
                        {
                            ExecuteLocalScriptAndLog(script, $"downloading batch {i} product stats...");
                            _logger.LogLine($"batch {i} product stats from outlet-{outlet.Id} were successfully processed...");
                            _logger.AddSpace();
                        }
                        _logger.SaveLog();
                    }

                    // Adds an all-zero row for each local product that has no cached row for this
                    // outlet. GETDATE()-10 dates it ten days before the current time on the local
                    // database server.
                    ExecuteLocalScriptAndLog($@"
                            INSERT INTO CachedProductStats (
                                ProductUId, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, 
                                FlatMode, FlatModeDays, FlatAverage, FlatMax, TotalProfit, OverallProfit, 
                                PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date
                            )
                            SELECT 
                                P.UniversalId, {outlet.Id} AS OutletId, 0 AS Days, 0 AS DemandDays, 0 AS TotalDemand, 
                                0 AS MaxDemand, 0 AS MeanDemand, 0 AS FlatMode, 0 AS FlatModeDays, 0 AS FlatAverage, 
                                0 AS FlatMax, 0 AS TotalProfit, 0 AS OverallProfit, 0 AS PercentageProfit, 
                                0 AS AccumulatedPercentageProfit, 0 AS DailyRate, GETDATE()-10 AS Date
                            FROM   Products AS P 
                            LEFT JOIN CachedProductStats AS C ON P.UniversalId = C.ProductUId AND C.OutletId = {outlet.Id} 
                            WHERE C.ProductUId IS NULL;
                            ", $"inserting missing products for outlet-{outlet.Id}");
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Replaces the local OutletLoyalBalances rows for each outlet in _outletIds with the cloud
        /// rows. These come back as entity objects rather than as script strings.
        /// </summary>
        private void DownloadLoyalBalances()
        {
            if (_localConfig.SyncMode == 0 || !_multiStoreActive) 
                return;

            var script = string.Empty;

            try
            {
                foreach (var x in _outletIds)
                {
                    _logger.LogLine($"downloading loyal balances from outlet-{x} from {_rawLastDate:dd-MMM-yyy HH-mm}...");
                    // The INNER JOIN keeps only balances whose CustomerId exists in Customers.
                    // WITH (NOLOCK) reads both tables without taking shared locks, so rows still
                    // being written may be seen.
                    var cloudList = _clouddb.ExecuteQuery<CloudEntity.OutletLoyalBalance>(
                        "SELECT OutletLoyalBalances.* FROM OutletLoyalBalances WITH (NOLOCK) INNER JOIN Customers WITH (NOLOCK) ON OutletLoyalBalances.CustomerId = Customers.CustomerId " +
                        $"WHERE (OutletLoyalBalances.OutletId = {x}) ").ToList();

                    var totalBatches = (int)Math.Ceiling(cloudList.Count / (double)_batchSize);
                    for (int i = 0; i < totalBatches; i++)
                    {
                        _logger.LogLine($"compiling {cloudList.Skip(i * _batchSize).Take(_batchSize).Count()} loyal balances...");
                        script = GenerateQuery(cloudList.Skip(i * _batchSize).Take(_batchSize).ToList());

                        // The DELETE is put before the generated script only on the first batch,
                        // and only when _rawLastDate is not today. On a same-day rerun the local
                        // rows for the outlet are kept, and GenerateQuery's output is applied on
                        // top of them.
                        if (i == 0 && _rawLastDate.Date != DateTime.Now.Date)
                            script = $"DELETE FROM OutletLoyalBalances WHERE OutletId = {x};\n" + script;

                        if (!string.IsNullOrEmpty(script))
                        {
                            _logger.LogLine("updating loyal balances...");
                            // This method calls _localdb.ExecuteCommand directly, as the
                            // reference-data methods do, rather than ExecuteLocalScriptAndLog.
                            _localdb.ExecuteCommand(script);
                        }

                        _logger.AddSpace();
                        _logger.SaveLog();
                    }
                    _logger.SaveLog();
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Stamps AppConfig.LastSyncDate with the local database server's current time. The UPDATE
        /// has no WHERE clause, so it applies to every AppConfig row.
        /// </summary>
        private void UpdateSyncDate()
        {
            if (_localConfig.SyncMode == 0) 
                return;

            var script = string.Empty;

            try
            {
                _logger.LogLine("updating local db with last sync date...");
                _localdb.ExecuteCommand("UPDATE AppConfig SET LastSyncDate = GETDATE()");
                _logger.LogLine("updated");
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(script);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Rewrites stored scripts in the cloud Queries table with a single UPDATE. Unlike the
        /// download methods, it does not check SyncMode. Because it is not inside the try, building
        /// the sql string happens before any logging.
        /// </summary>
        private void UpdateExistingLogCommandsInCloud()
        {
            // Only scripts that still contain PointOfSaleId are matched. The first REPLACE removes
            // that text, so a row that has already been rewritten is not selected again on later
            // runs. The "')," step drops the parenthesis that closed a removed dbo.GetUserId('...')
            // or dbo.GetLocalProductId('...') call, and leaves others such as "GETDATE(),".
            var sql = "UPDATE Queries SET     " +
                    "Script = REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(Script, 'PointOfSaleId, ', ''), 'dbo.GetFirstPointOfSale(), ', ''), 'StaffId', 'StaffUId'), 'ItemId', 'ItemUId'), 'dbo.GetUserId(', ''), 'dbo.GetLocalProductId(', ''), '''),', ''','), '', '') " +
                    "WHERE TypeId = 39 AND Script LIKE '%PointOfSaleId%'";

            try
            {
                _logger.AddSpace();
                _logger.LogLine("Updating existing log commands in the cloud...");
                // The whole rewrite runs as one statement on _clouddb, and the number of rows
                // changed is not logged.
                _clouddb.ExecuteCommand(sql);
                _logger.LogLine("Done, all old logs have now been upgraded.");
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                // A failure is logged with the full sql text and is not rethrown, so the caller
                // carries on. This catch does not call SaveLog.
                _logger.LogLine("Could not update existing log commands in the cloud");
                _logger.LogLine("Error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql, true);
            }
        }

    }
}
