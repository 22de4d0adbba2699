/*
 * Copies outlet stock, product statistics and balance data between the local database and the
 * cloud database as generated SQL statement text. Each upload method reads ready-made statements
 * from the UploadScript column of a local view. It passes them, sometimes with an outlet-wide
 * DELETE, to SyncUtilities.ExecuteCloudBatchScriptAndLog. Each download method has the cloud
 * database build statement text for every outlet in the shared SyncContext and replays it locally
 * through ExecuteLocalBatchScriptAndLog. SyncContext values such as LastRunIsToday and LastDate
 * decide between a full replace and a partial refresh, and each method catches and logs its
 * failures instead of rethrowing them.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;


namespace ValbeVan.Sync.Cloud.Services
{
    /// <summary>
    /// The dependencies come in through the primary constructor and are copied into readonly
    /// fields. All methods share one logger and one SyncContext, so the order in which a caller
    /// runs them is the order of their sections in the log file. No method returns a result, so
    /// outcomes show only in the log and in the two databases.
    /// </summary>
    public class BalanceSyncService(IDataService<LocalDbContext> localService, IDataService<CloudDbContext> cloudService, 
        IFileLogger logger, SyncContext context) : IBalanceSyncService
    {
        /// <summary>
        /// Both data services offer an EF Core Context and raw SQL helpers. Here the Context is
        /// used only for StoresWithTransits, and the helpers are used for string scripts and mapped
        /// OutletDate rows.
        /// </summary>
        private readonly IDataService<LocalDbContext> _localService = localService;
		private readonly IDataService<CloudDbContext> _cloudService = cloudService;
		private readonly IFileLogger _logger = logger;
		/// <summary>
		/// Only read here, never written. Every method takes the outlet id, batch size, validity
		/// values and last-run dates from it, so it must be filled before any method is called.
		/// </summary>
		private readonly SyncContext _context = context;


        /// <summary>
        /// Uploads this outlet's stock rows one store at a time. Three nested try blocks give three
        /// different log messages: the innermost covers the cloud writes, the middle one the local
        /// reads, and the outer one anything left, including the logger's own SaveLog.
        /// </summary>
        public async Task UploadStocksAsync()
        {
            try
            {
                string sql = string.Empty;

                try
                {
                    // The view filter compares each row's Validity with BalanceValidity when the
                    // last run was today, or with Validity otherwise, and writes that number
                    // straight into the SQL text. If StoresWithTransits returns no stores, the
                    // whole upload block is skipped and no completion line is logged.
                    _logger.AddSpace();

                    // 1. get stores with transit from local
                    var stores = await _localService.Context.StoresWithTransits.ToListAsync();

                    // 2. create local sql queries
                    string stocksSql = $"SELECT UploadScript FROM vw_CloudOutletStocks WITH (NOLOCK) " +
                                       $"WHERE (Validity < {(_context.LastRunIsToday ? _context.BalanceValidity : _context.Validity)}) ";

                    // 3. log into the cloud database to update and insert records
                    if (stores.Any())
                    {
                        // When the last run was not today, deleteScript clears every cloud
                        // OutletStocks row of this outlet before the first batch. After a run
                        // earlier today it is empty, and the uploaded statements are applied on
                        // top of the existing cloud rows.
                        try
                        {
                            // 3.1 prepare cloud delete script
                            var deleteScript = _context.LastRunIsToday ? "" : $"DELETE FROM OutletStocks WHERE (OutletId = {_context.LocalConfig.OutletId});\n";
                            // An exception for one store leaves the loop, so the stores after it
                            // are not uploaded in this run. The catch below logs the error and the
                            // completion line is still written.
                            foreach (var store in stores)
                            {
                                // 3.2 local data fetch from local server
                                _logger.LogLine(!_context.LastRunIsToday ? "fetching local stocks in " + store.Name + "..." :
                                   $"fetching local stocks in {store.Name} from {_context.LastBalanceDate.ToString("dd-MMM-yyy HH-mm")}...");
                                _logger.AddSpace();
                                // StoreId is appended as one more AND clause to the shared
                                // stocksSql, so each query returns only that store's UploadScript
                                // strings.
                                var stocksScript = await _localService.QueryAsync<string>($"{stocksSql} AND (StoreId = {store.StoreId}) ");
                                // The optional DELETE is passed as its own argument next to the
                                // store's statements, and the label puts the store name into the
                                // helper's log lines.
                                await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, stocksScript,
                                    _context.BatchSize, $"{store.Name} stocks", deleteScript);

                                // Clearing the DELETE after the first store sends it once per run.
                                // Example with stores A and B on the first run of a day: A's batch
                                // carries the outlet-wide DELETE and B's does not, so B cannot
                                // erase the rows A just wrote.
                                deleteScript = "";
                                _logger.LogLine($"{store.Name} stocks were successfully processed...");
                                _logger.AddSpace();

                            }

                        }
                        catch (Exception x)
                        {
                            _logger.LogLine("error uploading stocks to the cloud.");
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine(sql, true);
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + x.Message + ".");
                            _logger.LogLine(x, true);
                        }
                        // This line is reached after a caught upload error as well as after
                        // success, so on its own it does not mean every store was uploaded.
                        _logger.LogLine("stocks upload complete.");
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading stocks.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }

                _logger.AddSpace();
                // If AddSpace or SaveLog throws here, the outer catch records it, and the SaveLog
                // at the end of the method tries again.
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                // Catches anything the two inner handlers did not, such as a failure while saving
                // the log just above.
                _logger.LogLine("Error occurred while running sync for stocks upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);

            }

            _logger.AddSpace();
            // The separator closes this method's section in the shared log file. All five upload
            // methods end the same way.
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }
        /// <summary>
        /// Replaces this outlet's cloud product statistics with the local ones dated today. It
        /// uploads at most once per calendar day, going by the date of the latest cloud row.
        /// </summary>
        public async Task UploadProductStatsAsync()
        {
            try
            {                
                string sql = string.Empty;

                try
                {
                    _logger.AddSpace();

                    // 1. get-cloud last product stats date
                    _logger.LogLine("fetching last product stats date from the cloud...");
                    // ISNULL turns an empty result (this outlet has no cloud rows yet) into the
                    // server's current time minus one day. A first upload therefore passes the
                    // check below instead of counting as already done.
                    var cloudDate = await _cloudService.QueryFirstOfDefaultAsync<DateTime>($"SELECT ISNULL(MAX(Date), GETDATE()-1) AS Date FROM ProductStats WHERE (OutletId = {_context.LocalConfig.OutletId})");

                    // 2. abort if the product stats have been uploaded today
                    if(cloudDate.Date == DateTime.Now.Date)
                    {
                        // Only the date parts are compared, with the cloud value set against the
                        // local machine's clock. Example: a cloud MAX(Date) at 09:15 today stops
                        // the upload, and a MAX from yesterday lets it run.
                        _logger.LogLine($"product stats already uploaded today, no need to upload");
                        _logger.AddSpace();
                        // This return leaves the whole method. Neither the SaveLog after the inner
                        // block nor the separator and the final SaveLog run in this case.
                        return;
                    }

                    // 3. create local sql queries
                    try
                    {
                        _logger.LogLine("fetching local product stats for today...");
                        _logger.AddSpace();
                        // Casting both sides to date ignores the time of day, so every view row
                        // dated on the local server's current day is fetched.
                        var productStatsScript = await _localService.QueryAsync<string>("SELECT UploadScript FROM vw_CloudProductStats WHERE CAST(Date as date) = CAST(GETDATE() AS date); ");

                        // The DELETE clears every ProductStats row of this outlet, not just
                        // today's. After a successful run the cloud holds only the rows uploaded
                        // here.
                        await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, productStatsScript,
                            _context.BatchSize, "product stats", $"DELETE FROM ProductStats WHERE (OutletId = {_context.LocalConfig.OutletId});\n");

                    }
                    catch (Exception x)
                    {
                        _logger.LogLine("error uploading product stats to the cloud.");
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine(sql, true);
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine("error details - " + x.Message + ".");
                        _logger.LogLine(x, true);
                    }
                    // Like the stock upload, this is logged after a caught upload error too.
                    _logger.LogLine("product stats upload complete.");
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading product stats.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for product stats:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);

            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }
        /// <summary>
        /// Uploads customer loyalty balances. After a run earlier today it refreshes only customers
        /// with recent journal entries and sends no DELETE. Otherwise it deletes all of this
        /// outlet's cloud OutletLoyalBalances rows and uploads every row of the view.
        /// </summary>
        public async Task UploadLoyalBalancesAsync()
        {
            try
            {

                try
                {
                    _logger.AddSpace();

                    // 1. create local sql queries
                    _logger.LogLine(_context.LastRunIsToday ? "fetching local loyal balances from " + _context.LastBalanceDate.ToString("dd-MMM-yyy HH-mm") + "..." : "fetching local loyal balances...");
                    // With LastRunIsToday, the subquery keeps customers whose Journals rows have
                    // an EnteredOn strictly later than GETDATE() minus BalanceValidity. SQL Server
                    // subtracts a plain number from a datetime as days, so a value of 2 means
                    // journals from the last 48 hours. Without the flag the WHERE text is empty
                    // and the whole view is read.
                    var loyalBalanceScript = await _localService.QueryAsync<string>("SELECT UploadScript FROM vw_CloudLoyalBalances WITH (NOLOCK) " +
                                            $"{(_context.LastRunIsToday ? $"WHERE (LocalCustomerId IN (SELECT TransactorId FROM Journals WITH (NOLOCK) WHERE (EnteredOn > GETDATE()-{_context.BalanceValidity})))" : "")} ");
                    _logger.AddSpace();

                    // 2. log into the cloud database to update and insert records
                    try
                    {
                        // Unlike the ledger and transactor uploads, this call is made without
                        // first checking whether the view returned any rows.
                        await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, loyalBalanceScript,
                            _context.BatchSize, "loyalty balances", _context.LastRunIsToday ? "" : $"DELETE FROM OutletLoyalBalances WHERE (OutletId = {_context.LocalConfig.OutletId});\n");

                    }
                    catch (Exception x)
                    {
                        _logger.LogLine("error uploading loyalty balances to the cloud.");
                        _logger.AddSpace();
                        _logger.AddSpace();
                        _logger.LogLine("error details - " + x.Message + ".");
                        _logger.LogLine(x, true);
                    }
                    _logger.LogLine("loyalty balances upload complete.");
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading loyal balances.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for loyal balance upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);

            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }
        /// <summary>
        /// Same flow as the loyalty upload, but for ledger balances keyed by LocalAccountId, with
        /// recent activity taken from vw_Ledgers.
        /// </summary>
        public async Task UploadLedgerBalancesAsync()
        {
            try
            {

                try
                {
                    _logger.AddSpace();

                    // 1. create local sql queries
                    _logger.LogLine(_context.LastRunIsToday ? "fetching local ledger balances from " + _context.LastBalanceDate.ToString("dd-MMM-yyy HH-mm") + "..." : "fetching local ledger balances...");
                    // Recent activity here means an EnteredOn in vw_Ledgers strictly later than
                    // GETDATE() minus BalanceValidity, with the number counted as days as in the
                    // loyalty query.
                    var ledgerBalanceScript = await _localService.QueryAsync<string>("SELECT UploadScript FROM vw_CloudLedgerBalances WITH (NOLOCK) " +
                                            $"{(_context.LastRunIsToday ? $"WHERE (LocalAccountId IN (SELECT AccountId FROM vw_Ledgers WITH (NOLOCK) WHERE (EnteredOn > GETDATE()-{_context.BalanceValidity})))" : "")} ");
                    _logger.AddSpace();

                    // 2. log into the cloud database to update and insert records
                    if (ledgerBalanceScript.Any())
                    {
                        // Reached only when the view returned at least one row. With zero rows
                        // nothing is sent, so on a run where the last run was not today the
                        // outlet's cloud LedgerBalances rows are left as they were rather than
                        // deleted.
                        try
                        {
                            await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, ledgerBalanceScript,
                                _context.BatchSize, "ledger balances", _context.LastRunIsToday ? "" : $"DELETE FROM LedgerBalances WHERE (OutletId = {_context.LocalConfig.OutletId});\n");

                        }
                        catch (Exception x)
                        {
                            _logger.LogLine("error uploading ledger balances to the cloud.");
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + x.Message + ".");
                            _logger.LogLine(x, true);
                        }
                        // Logged only inside the non-empty branch, so an empty result writes no
                        // completion line for ledger balances.
                        _logger.LogLine("ledger balances upload complete.");
                    }
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading ledger balances.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for ledger balance upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);

            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }
        /// <summary>
        /// Same pattern for transactor balances. Recent activity comes from the TransactorId column
        /// of Journals, and the window includes its lower bound (&gt;=).
        /// </summary>
        public async Task UploadTransactorBalancesAsync()
        {
            try
            {
                try
                {
                    _logger.AddSpace();

                    // 1. create local sql queries
                    _logger.LogLine(_context.LastRunIsToday ? "fetching local transactor balances from " + _context.LastBalanceDate.ToString("dd-MMM-yyy HH-mm") + "..." : "fetching local transactor balances...");
                    // Example of the window: with BalanceValidity 1, a transactor whose latest
                    // journal was entered exactly 24 hours before GETDATE() is still included.
                    var balanceScript = await _localService.QueryAsync<string>("SELECT UploadScript FROM vw_CloudTransactorBalances WITH (NOLOCK) " +
                                              $"{(_context.LastRunIsToday ? $"WHERE (LocalTransactorId IN (SELECT TransactorId FROM Journals WITH (NOLOCK) WHERE (EnteredOn >= GETDATE()-{_context.BalanceValidity})))": "")} ");
                    _logger.AddSpace();

                    // 2. log into the cloud database to update and insert records
                    if (balanceScript.Count > 0)
                    {
                        // Guarded by Count > 0. An empty result sends neither the upload nor the
                        // outlet-wide DELETE.
                        try
                        {
                            await SyncUtilities.ExecuteCloudBatchScriptAndLog(_cloudService, _logger, balanceScript,
                                        _context.BatchSize, "transactor balances", _context.LastRunIsToday ? "" : $"DELETE FROM TransactorBalances WHERE (OutletId = {_context.LocalConfig.OutletId});\n");

                        }
                        catch (Exception x)
                        {
                            _logger.LogLine("error uploading transactor balances to the cloud.");
                            _logger.AddSpace();
                            _logger.AddSpace();
                            _logger.LogLine("error details - " + x.Message + ".");
                            _logger.LogLine(x, true);
                        }
                        // Written only when there were rows to upload, whether or not the cloud
                        // batch succeeded.
                        _logger.LogLine("transactor balances upload complete.");
                    }

                   
                }
                catch (Exception ex)
                {
                    _logger.AddSpace();
                    _logger.LogLine($"error uploading transactor balances.");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.LogLine(ex, true);
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running sync for transactor balance upload:\n" + ex.Message + ".");
                _logger.LogLine(ex, true);

            }

            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }


        /// <summary>
        /// Refreshes the local OutletStocks copy for every outlet in SyncContext.OutletIds from the
        /// cloud. When SyncMode is Standard or multi-store is not active, the method does nothing,
        /// not even logging.
        /// </summary>
        public async Task DownloadStocksAsync()
        {
            if (_context.LocalConfig.SyncMode != SyncMode.Standard && _context.MultiStoreActive)
            {
                var query = string.Empty;

                try
                {
                    // A single try wraps the loop, so an error on one outlet ends the run for
                    // every outlet after it. Outlets handled earlier are not revisited.
                    foreach (var outletId in _context.OutletIds)
                    {
                        var outletName = _context.BusinessEssentials.BusinessLimit.GetOutletName(outletId);
                        // The cloud query groups the outlet's rows by product, summing Quantity
                        // and averaging DailyRate. For each product it emits a DELETE of that one
                        // local row followed by an INSERT of the totals. REPLACE doubles single
                        // quotes, so a ProductId such as A'1 becomes the literal 'A''1'.
                        _logger.LogLine($"downloading stock list from outlet: {outletName} since {_context.LastDate:dd-MMM-yyy HH-mm}...");

                        // c. log into the cloud database for upadates
                        var downloadScript =  await _cloudService.QueryAsync<string>($"SELECT 'DELETE FROM OutletStocks WHERE OutletId = ' + CAST(OutletId AS varchar) + ' AND ProductId = ''' + REPLACE(ProductId, '''', '''''') + '''; " +
                                                    $"INSERT INTO OutletStocks (OutletId, ProductId, Quantity, DailyRate) VALUES (' + CAST(OutletId AS varchar) + ', ''' + " +
                                                    $"REPLACE(ProductId, '''', '''''') + ''', ' + CAST(SUM(Quantity) AS varchar) + ', ' + CAST(AVG(DailyRate) AS varchar) + ');' AS DownloadScript " +
                                                    $"FROM OutletStocks WHERE OutletId = {outletId} GROUP BY OutletId, ProductId ");

                        // The outlet-wide DELETE is added only when LastDate is not today's date.
                        // On a later run the same day, the per-product DELETE/INSERT pairs
                        // overwrite matching rows and leave that outlet's other local rows in
                        // place.
                        await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, downloadScript,
                                   _context.BatchSize, "stocks",  _context.LastDate.Date != DateTime.Now.Date ? $"DELETE FROM OutletStocks WHERE OutletId = {outletId};\n" : "");

                        // Every product in Products with no OutletStocks row for this outlet then
                        // gets a row with zero Quantity and DailyRate, found through the LEFT JOIN
                        // ... IS NULL test. Example: products P1, P2 and P3 with cloud rows for P1
                        // and P2 only leave P3 at quantity 0.
                        await SyncUtilities.ExecuteLocalScriptAndLog(_localService, _logger, $@"
                            INSERT INTO OutletStocks (
	                            OutletId, ProductId, Quantity, DailyRate
                            )
                            SELECT 
                                {outletId} AS OutletId, P.UniversalId, 0 AS Quantity, 0 AS DailyRate
                            FROM   Products AS P 
                            LEFT JOIN OutletStocks AS C ON P.UniversalId = C.ProductId AND C.OutletId = {outletId} 
                            WHERE C.ProductId IS NULL;
                            ",$"inserting missing products for outlet-{outletId}");
                        _logger.AddSpace();
                        // Saving inside the loop writes each outlet's log lines before the next
                        // outlet starts.
                        _logger.SaveLog();
                    }

                }
                catch (Exception x)
                {
                    // The error is only logged. The method returns normally, and the caller cannot
                    // tell that some outlets were skipped.
                    _logger.LogLine("error details - " + x.Message + ".");
                    _logger.AddSpace();
                    _logger.LogLine(query, true);
                    _logger.LogLine(x, true);

                }
                _logger.SaveLog();
            }

        }
        /// <summary>
        /// Downloads product statistics for other outlets into CachedProductStats, but only for
        /// outlets whose newest cloud date is later, by day, than the newest cached date.
        /// </summary>
        public async Task DownloadProductStatsAsync()
        {
            if (_context.LocalConfig.SyncMode != SyncMode.Standard && _context.MultiStoreActive)
            {
                var sql = string.Empty;

                try
                {
                    // 1. get outlets last dates from the cloud db
                    _logger.LogLine("fetching outlets last date from the cloud.");
                    // This outlet's own id is excluded. Outlets found in the cloud are processed
                    // even if they are missing from OutletIds, and the result must be a list
                    // because missing outlets are appended to it next.
                    var cloudOutletDates = await _cloudService.QueryAsync<OutletDate>($"SELECT OutletId AS Id, MAX(Date) AS Date " +
                                                $"FROM ProductStats WHERE OutletId <> {_context.LocalConfig.OutletId} GROUP BY OutletId");

                    // include other outlets not in the cloud
                    cloudOutletDates.AddRange(_context.OutletIds.Where(x => !cloudOutletDates.Any(c => c.Id == x))
                                .Select(x => new OutletDate { Id = x, Date = DateTime.MinValue }));

                    // 4. get outlets last date from the local db
                    _logger.LogLine("fetching outlets last date from the local.");
                    // Grouping by OutletId gives each outlet at most one entry here, and the
                    // appended outlets in the cloud list are only those with no cloud entry, so
                    // both lists hold one date per outlet.
                    var localOutletDates = await _localService.QueryAsync<OutletDate>("SELECT OutletId AS Id, MAX(Date) AS Date FROM CachedProductStats GROUP BY OutletId");


                    // 7. download missing data in the local db
                    _logger.AddSpace();
                    // Outlets from OutletIds with no cloud stats carry DateTime.MinValue. If the
                    // cache already has any row for such an outlet it is skipped. Otherwise it
                    // goes through the download, which returns no rows, and ends up with
                    // placeholder rows only.
                    foreach (var outlet in cloudOutletDates)
                    {
                        var outletName = _context.BusinessEssentials.BusinessLimit.GetOutletName(outlet.Id);
                        var localOutlet = localOutletDates.FirstOrDefault(x => x.Id == outlet.Id);
                        // Only date parts are compared. When the outlet has no local rows,
                        // localOutlet is null, the lifted comparison is false, and the outlet is
                        // downloaded. Example: a cloud day D against a local day D-1 downloads,
                        // and a local day D skips.
                        if (localOutlet?.Date.Date >= outlet.Date.Date)
                        {
                            _logger.LogLine($"data is up to date for outlet-{outlet.Id}");
                            _logger.AddSpace();
                            continue;
                        }

                        // The cloud builds one INSERT per ProductStats row of the outlet, with Id
                        // quoted and its single quotes doubled and every other column cast to
                        // varchar. No per-row DELETE is generated, and the DELETE passed to the
                        // batch call clears all of the outlet's cached rows first on every
                        // download.
                        _logger.LogLine("downloading product stats from outlet: " + outletName + "...");

                        // a. generate sql with data
                        var downloadSql = $@"
                        SELECT 'INSERT INTO CachedProductStats (ProductUId, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, FlatMode, FlatModeDays, FlatAverage, FlatMax, TotalProfit, OverallProfit, PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date) 
                        VALUES (''' + REPLACE(Id, '''', '''''') + ''', ' + CAST(OutletId AS varchar) + ', ' + CAST(Days AS varchar) + ', ' + CAST(DemandDays AS varchar) + ', ' + CAST(TotalDemand AS varchar) + ', ' + CAST(MaxDemand AS varchar) + ', ' + CAST(MeanDemand AS varchar) + ', ' + CAST(FlatMode AS varchar) + ', ' + CAST(FlatModeDays AS varchar) + ', ' + CAST(FlatAverage AS varchar) + ', ' + CAST(FlatMax AS varchar) + ', ' + CAST(TotalProfit AS varchar) + ', ' + CAST(OverallProfit AS varchar) + ', ' + CAST(PercentageProfit AS varchar) + ', ' + CAST(AccumulatedPercentageProfit AS varchar) + ', ' + CAST(DailyRate AS varchar) + ', ''' + CAST(Date AS varchar) + ''')' AS DownloadScript
                        FROM ProductStats WHERE OutletId = {outlet.Id} ";
                   
                        // b. fet the download
                        var downloadScript =  await _cloudService.QueryAsync<string>(downloadSql);


                        // d. log download into the local    
                        // delete old product stats
                        await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, downloadScript, 
                                    _context.BatchSize, "product stats", $"DELETE FROM CachedProductStats WHERE OutletId = {outlet.Id};\n");

                        // add missing products
                        await SyncUtilities.ExecuteLocalScriptAndLog(_localService, _logger, $@"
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

                        // At this point the cache holds the downloaded rows, plus zero-valued rows
                        // for products that had none, dated ten days before the server's current
                        // time. On a later run the local MAX is at least that back-dated value, so
                        // an outlet whose cloud date is older by day is skipped, and a newer one
                        // is downloaded again.
                        _logger.AddSpace();
                        _logger.SaveLog();

                    }

                }
                catch (Exception x)
                {
                    _logger.LogLine("error details - " + x.Message + ".");
                    _logger.AddSpace();
                    _logger.LogLine(sql, true);
                    _logger.LogLine(x, true);
                }
                // Runs after a caught error as well, so the error lines are saved even when the
                // loop stopped early.
                _logger.SaveLog();
            }
        }
        /// <summary>
        /// Loyalty balance version of the stock download, with the same mode and multi-store gate
        /// and the same single try around the outlet loop.
        /// </summary>
        public async Task DownloadLoyalBalancesAsync()
        {
            if (_context.LocalConfig.SyncMode != SyncMode.Standard && _context.MultiStoreActive)
            {
                var query = string.Empty;

                try
                {
                    // 1. get all outlets since last update from the sync
                    // 3. update for all other outlets in outlets dates
                    foreach (var outletId in _context.OutletIds)
                    {
                        var outletName = _context.BusinessEssentials.BusinessLimit.GetOutletName(outletId);
                        // The cloud query inner-joins Customers, so a balance whose CustomerId has
                        // no Customers row is not downloaded. Each remaining row becomes a DELETE
                        // of that customer's local balance for the outlet, followed by an INSERT,
                        // with quotes in CustomerId doubled.
                        _logger.LogLine($"downloading loyal balances from outlet: {outletName} since {_context.LastDate:dd-MMM-yyy HH-mm}...");


                        // c. get the download from the cloud database
                        var downloadScript = await _cloudService.QueryAsync<string>(
                                    $@"
                        SELECT 
                            'DELETE FROM OutletLoyalBalances WHERE OutletId = ' + CAST(OutletLoyalBalances.OutletId AS varchar) + ' AND CustomerId = ''' + REPLACE(OutletLoyalBalances.CustomerId, '''', '''''') + '''; ' +
                            'INSERT INTO OutletLoyalBalances (OutletId, CustomerId, Balance) VALUES (' 
                            + CAST(OutletLoyalBalances.OutletId AS varchar) + ', ''' 
                            + REPLACE(OutletLoyalBalances.CustomerId, '''', '''''') + ''', ' 
                            + CAST(OutletLoyalBalances.Balance AS varchar) + ')'
                        FROM OutletLoyalBalances WITH (NOLOCK) 
                        INNER JOIN Customers WITH (NOLOCK) ON OutletLoyalBalances.CustomerId = Customers.CustomerId 
                        WHERE (OutletLoyalBalances.OutletId = {outletId})
                        ");



                        // d. log download into the local    
                        await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, downloadScript, 
                                    _context.BatchSize, "loyal balances",  _context.LastDate.Date != DateTime.Now.Date ? $"DELETE FROM OutletLoyalBalances WHERE OutletId = {outletId};\n" : "");
                       
                        // The outlet-wide DELETE is sent only when LastDate is not today. On a
                        // same-day run, local rows for customers missing from this download stay
                        // in the table.
                        _logger.AddSpace();
                        _logger.SaveLog();

                    }

                }
                catch (Exception x)
                {
                    // Only logged. The remaining outlets are not processed, and the method still
                    // returns normally.
                    _logger.LogLine("error details - " + x.Message + ".");
                    _logger.AddSpace();
                    _logger.LogLine(query, true);
                    _logger.LogLine(x, true);
                }
                _logger.SaveLog();
            }

        }
        /// <summary>
        /// Replaces each outlet's local OutletLedgerBalances rows with that outlet's cloud
        /// LedgerBalances rows. It uses the same mode and multi-store gate as the other downloads.
        /// </summary>
        public async Task DownloadLedgerBalancesAsync()
        {
            if (_context.LocalConfig.SyncMode != SyncMode.Standard && _context.MultiStoreActive)
            {
                var query = string.Empty;

                // As in the stock download, an error for one outlet ends the loop for the outlets
                // after it.
                try
                {
                    // 1. get all outlets since last update from the sync
                    // 3. update for all other outlets in outlets dates
                    foreach (var outletId in _context.OutletIds)
                    {
                        // The generated rows are plain INSERTs. Dates are written as text in a
                        // fixed day-month-year pattern with milliseconds, so the time of day
                        // survives into the literal. The outlet's local rows are cleared first
                        // on every run.
                        var outletName = _context.BusinessEssentials.BusinessLimit.GetOutletName(outletId);
                        // In the generated text, Id has its single quotes doubled, and Credit,
                        // Debit, Balance and ReverseBal are cast to varchar.
                        _logger.LogLine($"downloading ledger balances from other outlets-{outletName} since {_context.LastDate:dd-MMM-yyy HH-mm}...");


                        // c. get the download from the cloud database
                        var downloadScript = await _cloudService.QueryAsync<string>(
                                    $@"
                        SELECT 
                            'INSERT INTO OutletLedgerBalances (OutletId, Id, Credit, Debit, Balance, ReverseBal, Date) VALUES ('
                            + CAST(OutletId AS varchar) + ', ''' 
                            + REPLACE(Id, '''', '''''') + ''', ' 
                            + CAST(Credit AS varchar) + ', ' 
                            + CAST(Debit AS varchar) + ', ' 
                            + CAST(Balance AS varchar) + ', ' 
                            + CAST(ReverseBal AS varchar) 
                            + ', ''' + FORMAT(Date, 'dd-MMM-yyyy HH:mm:ss.fff') + ''')'
                        FROM LedgerBalances
                        WHERE OutletId = {outletId}
                        ");



                        // d. log download into the local    
                        await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, downloadScript, _context.BatchSize, 
                            "ledger balances",  $"DELETE FROM OutletLedgerBalances WHERE OutletId = {outletId};\n");


                        _logger.AddSpace();
                        // Each outlet's lines are saved before the next cloud query, so a later
                        // failure still leaves them in the file.
                        _logger.SaveLog();

                    }

                }
                catch (Exception x)
                {
                    _logger.LogLine("error details - " + x.Message + ".");
                    _logger.AddSpace();
                    _logger.LogLine(query, true);
                    _logger.LogLine(x, true);
                }
                _logger.SaveLog();
            }

        }
        /// <summary>
        /// Replaces each outlet's local OutletTransactorBalances rows with that outlet's cloud
        /// TransactorBalances rows, under the same gate and single-try loop as the other downloads.
        /// </summary>
        public async Task DownloadTransactorBalancesAsync()
        {
            if (_context.LocalConfig.SyncMode != SyncMode.Standard && _context.MultiStoreActive)
            {
                var query = string.Empty;

                try
                {
                    // 1. get all outlets since last update from the sync
                    // 3. update for all other outlets in outlets dates
                    foreach (var outletId in _context.OutletIds)
                    {
                        // Like the ledger download, rows are plain INSERTs with Date and
                        // LastActivityDate written as fixed-pattern text with milliseconds. The
                        // outlet-wide delete is sent on every run.
                        var outletName = _context.BusinessEssentials.BusinessLimit.GetOutletName(outletId);
                        // Id has its single quotes doubled, and Credit, Debit, Balance, Receivable
                        // and Payable are cast to varchar before concatenation.
                        _logger.LogLine($"downloading transactor balances from outlet: {outletName} from {_context.LastDate:dd-MMM-yyy HH-mm}...");


                        // c. get the download from the cloud database
                        var downloadScript = await _cloudService.QueryAsync<string>($"SELECT " +
                            $"'INSERT INTO OutletTransactorBalances (OutletId, Id, Credit, Debit, Balance, Receivable, Payable, Date, LastActivityDate) VALUES (' " +
                            $"+ CAST(OutletId AS varchar) + ', ''' " +
                            $"+ REPLACE(Id, '''', '''''') + ''', ' " +
                            $"+ CAST(Credit AS varchar) + ', ' " +
                            $"+ CAST(Debit AS varchar) + ', ' " +
                            $"+ CAST(Balance AS varchar) + ', ' " +
                            $"+ CAST(Receivable AS varchar) + ', ' " +
                            $"+ CAST(Payable AS varchar) + ', ''' " +
                            $"+ FORMAT(Date, 'dd-MMM-yyyy HH:mm:ss.fff') + ''', ''' " +
                            $"+ FORMAT(LastActivityDate, 'dd-MMM-yyyy HH:mm:ss.fff') " +
                            $"+ ''')' " +
                            $"FROM TransactorBalances " +
                            $"WHERE OutletId = {outletId} ");


                        // d. log download into the local      
                        await SyncUtilities.ExecuteLocalBatchScriptAndLog(_localService, _logger, downloadScript,
                                    _context.BatchSize, "transactor balances",  $"DELETE FROM OutletTransactorBalances WHERE OutletId = {outletId};\n");

                        _logger.AddSpace();
                        _logger.SaveLog();

                    }

                }
                catch (Exception x)
                {
                    // Only logged. As in the other downloads, the caller sees a normal return even
                    // when outlets were skipped.
                    _logger.LogLine("error details - " + x.Message + ".");
                    _logger.AddSpace();
                    _logger.LogLine(query, true);
                    _logger.LogLine(x, true);
                }
                _logger.SaveLog();
            }

        }
    }
}
