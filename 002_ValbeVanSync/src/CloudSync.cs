/*
 * Runs one cloud synchronization pass between the local database and a cloud database. The
 * constructor must run first: it reads the local config, derives date windows from the last sync
 * date, opens the cloud context, loads the cloud config and collects the ids of other outlets. Run
 * then sets the cloud command flag, checks whether the cloud holds data, and exchanges data in a
 * fixed order. Uploads take rows from the local BatchQueries table and delete each row once it
 * reaches the cloud; downloads read cloud tables or views, turn them into SQL with GenerateQuery
 * and run that SQL locally. Most steps catch and log their own errors, so one failing step does
 * not stop the rest of the run.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Objects;
using ValbeVan.Sync.Entities.Cloud;
using ValbeVan.Sync.Entities.Local;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Config = ValbeVan.Sync.Entities.Cloud.Config;
using DBDataContext = ValbeVan.Sync.Entities.Cloud.DBDataContext;

namespace ValbeVan.Sync
{
    public partial class CloudSync
    {
        /// <summary>
        /// The tool's expected cloud database version; the constructor compares it with the version
        /// stored in the cloud config.
        /// </summary>
        private readonly SyncToolVersion _version;
        private readonly Entities.Local.DBDataContext _localdb;
        private readonly Entities.Cloud.DBDataContext _clouddb;
        /// <summary>
        /// Supplies the sync mode, last sync date, this outlet's id and the batch size.
        /// </summary>
        private readonly AppConfig _localConfig;
        /// <summary>
        /// The first row of the cloud Configs table, loaded once in the constructor; its Version
        /// drives the compatibility and version checks.
        /// </summary>
        private readonly Config _cloudConfig;
        /// <summary>
        /// True only when the business limit has cloud enabled and the local sync mode is Full;
        /// UploadTransfers and UploadCommands upload nothing when it is false.
        /// </summary>
        private readonly bool _multiStoreActive;

        private readonly Logger _logger;

        //data
        private readonly DateTime _rawLastDate;
        /// <summary>
        /// The raw last sync date moved back seven days, so a run overlaps the previous one by a
        /// week. DownloadManufacturers uses it as the UpdatedOn cutoff.
        /// </summary>
        private readonly DateTime _lastDate;
        /// <summary>
        /// The raw last sync date moved back 90 days.
        /// </summary>
        private readonly DateTime _lastBalanceDate;
        /// <summary>
        /// Distinct ids of outlets, other than this one, that have rows in the cloud OutletStocks
        /// table.
        /// </summary>
        private readonly List<int> _outletIds;
        /// <summary>
        /// Row count per chunk in chunked downloads. With 2,500 entities and a size of 1,000, the
        /// loop runs ceil(2.5) = 3 times, taking 1,000, 1,000 and 500 rows.
        /// </summary>
        private readonly int _batchSize;

        //data flags
        private readonly bool _lastRunIsToday;
        private const int _balanceValidity = 90;
        private const int _validity = 730;
        /// <summary>
        /// Version strings as stored in the cloud Configs table; they are compared as strings, not
        /// as numbers.
        /// </summary>
        private const string _cloudDbVersion18 = "18";
        private const string _cloudDbVersion19 = "19";
        private const string _latestCloudDbVersion = _cloudDbVersion19;

        /// <summary>
        /// Set to true only when the expected and stored cloud versions are equal strings. Run does
        /// not read it, so the caller decides whether to go on.
        /// </summary>
        public bool DatabaseIsCompactible { get; private set; } = false;

        /// <summary>
        /// Sets up all state for Run in the order listed. It throws when sync is disabled, when
        /// Configs cannot be read on the second try, or when the outlet query fails.
        /// </summary>
        internal CloudSync(SyncToolVersion version, Entities.Local.DBDataContext localdb, AppConfig localConfig, BusinessLimit businessLimit, Logger logger)
        {
            _version = version;
            _localdb = localdb;
            _localConfig = localConfig;
            _logger = logger;
            _batchSize = localConfig.SyncBatchSize;

            _logger.LogLine("Preparing to run cloud synchronizations...");
            _logger.AddSpace();
            _logger.LogLine($"Batch size is set at {_batchSize}");
            _logger.AddSpace();

            _logger.LogLine("Checking cloud synchronization status...");
            // Checked before any cloud connection is made, so a disabled setup never touches the
            // cloud.
            if (_localConfig.SyncMode == SyncModeEnum.None) throw new InvalidOperationException("Synchronization is not enabled locally, please contact System Administrator.");
            _logger.LogLine("fetching last sync date...");
            // With no recorded sync, a far-past date stands in. That makes _lastRunIsToday false,
            // so incremental downloads fetch everything.
            _rawLastDate = _localConfig.LastSyncDate ?? new DateTime(1800, 1, 4);
            // For example, a last sync at 14:00 today gives 14:00 seven days ago.
            _lastDate = _rawLastDate.AddDays(-7);
            _lastBalanceDate = _rawLastDate.AddDays(-90);
            // Compares only the calendar date, using the local machine clock.
            _lastRunIsToday = _rawLastDate.Date == DateTime.Now.Date;
            _logger.AddSpace();
            // Logs the date shifted back seven days, not the raw stored date.
            _logger.LogLine($"Last sync date is: {_lastDate:dd-MMM-yyy HH:mm:ss}");

            _multiStoreActive = businessLimit.CloudActive && _localConfig.SyncMode == SyncModeEnum.Full;
            _logger.AddSpace();

            _logger.LogLine("Creating cloud data context...");
            _clouddb = new Entities.Cloud.DBDataContext(businessLimit.CloudString);
            _logger.LogLine("preparing cloud command handler...");
            // LINQ to SQL command timeout in seconds, so cloud commands may run for up to ten
            // minutes.
            _clouddb.CommandTimeout = 600;
            // A failed first read of the cloud config is logged and tried once more. A second
            // failure leaves the constructor and aborts the sync.
            try
            {
                _logger.LogLine("Loading cloud configurations...");
                _logger.AddSpace();
                // First throws when the Configs table is empty, so the cloud database must hold at
                // least one config row.
                _cloudConfig = _clouddb.Configs.First();
            }
            catch (Exception ex)
            {
                _logger.LogLine(ex.Message);
                _logger.AddSpace();

                _logger.LogLine("Attempting to Load cloud configurations again...");
                _logger.AddSpace();
                _cloudConfig = _clouddb.Configs.First();
            }

            // The local outlet id is placed straight into the SQL text; it is an int, so only
            // digits are inserted.
            _outletIds = _clouddb
                .ExecuteQuery<int>("SELECT DISTINCT O.OutletId FROM OutletStocks AS S " +
                                   "INNER JOIN Outlets AS O ON S.OutletId = O.OutletId " +
                                   $"WHERE (O.OutletId <> {_localConfig.OutletId})")
                .ToList();

            _logger.LogLine("Checking database compatibility...");
            _logger.AddSpace();
            // Exact string equality, so "19" and "19.0" would count as incompatible.
            if (_version.CloudDBVersion == _cloudConfig.Version)
            {
                DatabaseIsCompactible = true;
            }
            else
            {
                _logger.LogLine("Cloud database is incompatible...");
                _logger.LogLine("Expected database version is " + _version.CloudDBVersion + "...");
                _logger.LogLine("Current database version is " + _cloudConfig.Version + "...");
                _logger.AddSpace();
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// The steps run in a fixed order. Local batches are uploaded before downloads so cloud
        /// data reflects local edits, and local stock is uploaded before cloud stock is downloaded.
        /// When the cloud has no transactors, all of that is skipped and only UploadAllObjects
        /// runs, with true.
        /// </summary>
        public void Run()
        {
            bool newCloudDb = false;

            // Active the CommandSync query in the cloud
            ActivateNewCommandInCloud();

            // Check if existing cloud.
            bool existingCloud = IsExistingCloudDB();

            if (existingCloud)
            {
                // Clean Up first so it'll reduce the download size
                // also keep in mind that some objects are not supposed to be cleaned
                CleanUpStaleUpdates();

                UploadChanges(SyncObject.EvacuationGeneral);
                UploadTransfers();

                // Need to do command upload before downloading device list
                UploadChanges(SyncObject.Device);

                DownloadCommands(10000, 1000, SyncObject.Device);
                // With no argument this uploads every remaining batch row addressed to outlet 0,
                // across all types.
                UploadChanges();
                // With no argument this uploads every batch row addressed to another outlet,
                // across all types.
                UploadCommands();

                DownloadManufacturers();
                DownloadDepartments();              
                DownloadCategories();
                DownloadProducts();
                DownloadPriceLevels();
                DownloadWholesaleItems();
                DownloadPriceProfiles();
                DownloadPriceProfileProducts();
                DownloadOutletTransfers();
                DownloadStockAdjustments();
                DownloadServices();
                DownloadTransactors();
                DownloadSuppliers();
                DownloadStockPosting();

                // Stock and product stats go up before they come down, so the download already
                // includes this outlet's latest figures.
                UploadStocks();
                UploadProductStats();

                DownloadStocks();
                DownloadProductStats();

                DownloadCustomers();
                DownloadPatients();
                DownloadDesignations();
                DownloadStaffs();
                DownloadUsers();
                DownloadUserGroups();
                DownloadTags();
                DownloadTagItems();
                DownloadAccounts();
                DownloadAccountItems();
                DownloadLoyalBalances();

                DownloadCommands(100, 1, null);
                DownloadCommands(10000, 1000, SyncObject.PriceChange);
                DownloadCommands(10000, 1000, SyncObject.CustomerDiscountChange);

                UploadLedgerBalances();
                UploadTransactorBalances();
                UploadLoyalBalances();                
                UploadTransactions();
                UploadInventory();
                UploadEvacuationSummary();

                DownloadProductTags();
                DownloadTransactorTags();

                // Runs only for an existing cloud database, so the stored last sync date stays
                // unchanged after a first upload to a new cloud.
                UpdateSyncDate();
            }
            else
            {
                newCloudDb = true;
            }

            // Runs on both paths; the flag tells it whether the cloud database was found empty.
            UploadAllObjects(newCloudDb);

            _logger.AddSpace();
            _logger.LogLine("End of cloud synchronization");
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
        }

        /// <summary>
        /// Exact match against "18"; any other string returns false.
        /// </summary>
        private bool CloudDbIsVersion18()
        {
            return _cloudConfig.Version == _cloudDbVersion18;
        }

        /// <summary>
        /// String comparison against "19", so "18" gives true. It is not a numeric comparison:
        /// "100" would also sort before "19".
        /// </summary>
        private bool CloudDbIsOutdated()
        {
            return _cloudConfig.Version.CompareTo(_latestCloudDbVersion) < 0;
        }

        /// <summary>
        /// Sets UseCommands on every Configs row in the cloud. Run calls it on every pass, before
        /// the existence check, so it also runs against an empty cloud database.
        /// </summary>
        private void ActivateNewCommandInCloud()
        {
            _logger.AddSpace();
            _logger.LogLine("Activating new command format in the cloud...");
            _clouddb.ExecuteCommand("UPDATE Configs SET UseCommands = 1;");
            _logger.LogLine("Done, system will now use our upgraded command from now on...");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Sends two deletes in one batch. The first removes queries of the types returned by
        /// Tools.GetSyncObjectsToClearInCloudDB that are dated before midnight seven days ago by
        /// the cloud server's clock. The second removes every query whose outlet is inactive,
        /// whatever its type or age.
        /// </summary>
        private void CleanUpStaleUpdates()
        {
            _logger.AddSpace();
            _logger.LogLine("Clearing stale updates before the last 7 days...");
            _clouddb.ExecuteCommand("DELETE FROM Queries " +
                                    $"WHERE TypeId IN ({string.Join(",", Tools.GetSyncObjectsToClearInCloudDB())}) AND " +
                                    "(Date < CAST(GETDATE()-7 AS date));\n" +
                                    "DELETE Q FROM Queries Q " +
                                    "JOIN Outlets O " +
                                    "ON Q.OutletId = O.OutletId " +
                                    "WHERE O.Active = 0;");
            _logger.LogLine("Cleared, moving on...");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        private bool IsExistingCloudDB()
        {
            try
            {
                _logger.LogLine("Checking if cloud db is new...");
                // A cloud database with at least one transactor counts as existing. Any error here
                // is logged and rethrown, so a failure is not taken for a new database.
                return _clouddb.Transactors.Count() > 0;
            }
            catch (Exception exception)
            {
                _logger.LogLine("Error occurred while checking cloud db status: " + exception.Message + ".");
                _logger.AddSpace();
                _logger.SaveLog();
                // Rethrows after logging, so a failed check ends Run instead of being taken as a
                // new database.
                throw;
            }
        }

        /// <summary>
        /// Uploads outlet transfers in the batch table to the cloud's query table and deletes local update if the upload is successful
        /// </summary>
        private void UploadTransfers()
        {
            try
            {
                _logger.LogLine($"preparing to upload outlet transfers...");
                _logger.AddSpace();

                // This exception is caught by the outer handler below and only logged. The method
                // returns normally and Run moves on.
                if (!_multiStoreActive)
                    throw new InvalidOperationException("Can't upload outlet transfer because multi-store synchronization is inactive");

                // Transfer rows not addressed to this outlet, oldest first, so transfers reach the
                // cloud in the order they were made.
                var batchQueries = _localdb.BatchQueries.Where(x => x.OutletId != _localConfig.OutletId && x.TypeId == (int)SyncObject.Transfer).OrderBy(x => x.Date).ToList();
                if (batchQueries.Any())
                {
                    _logger.LogLine($"{batchQueries.Count} pending changes found, preparing to execute...");
                    _logger.AddSpace();

                    foreach (var batchQuery in batchQueries)
                    {
                        // Kept so the catch block can log the script of the row that failed.
                        var query = batchQuery.Query;

                        _logger.LogLine($"processing {batchQuery.Id}...");
                        try
                        {
                            _logger.LogLine($"preparing to upload outlet transfer {batchQuery.Id}...");
                            // Each row is queued and submitted on its own, so a failure affects
                            // only that row.
                            _clouddb.Queries.InsertOnSubmit(new Query
                            {
                                OutletId = batchQuery.OutletId,
                                Date = batchQuery.Date,
                                Script = batchQuery.Query,
                                TypeId = batchQuery.TypeId,
                                Ref = batchQuery.Ref
                            });
                            _logger.LogLine($"uploading outlet transfer {batchQuery.Id}...");
                            _clouddb.SubmitChanges();
                            _logger.LogLine("uploaded, removing from pending list...");
                            // The local row is deleted and the transfer whose id is in ObjectId is
                            // marked CLOUD_SYNCED in one command, sent only after the cloud submit
                            // succeeds.
                            _localdb.ExecuteCommand($"DELETE FROM BatchQueries WHERE Id = {batchQuery.Id};" +
                                                    $"UPDATE OutletTransfers Set StatusId = {(int)Status.CLOUD_SYNCED} WHERE TransferId = {batchQuery.ObjectId};");
                            _logger.LogLine("changes uploaded.");
                        }
                        catch (Exception exception)
                        {
                            // Drops any Query inserts still pending in the change set. Without
                            // this, the failed insert would be submitted again with the next row's
                            // SubmitChanges and fail every later row too.
                            foreach (var pending in _clouddb.GetChangeSet().Inserts.OfType<Query>().ToList()) _clouddb.Queries.DeleteOnSubmit(pending);
                            _logger.LogLine($"error uploading changes - {batchQuery.Id}.");
                            _logger.LogLine("error details - " + exception.Message + ".");
                            _logger.LogLine(query);

                            //below block checks whether the error is duplicate record error and
                            //deletes the update from the local batch since it's already uploaded
                            if (exception.Message.ToLower().Contains("violation of primary key constraint"))
                            {
                                _logger.LogLine($"duplicate record detected, still removing changes {batchQuery.Id} from the local batch...");
                                _localdb.ExecuteCommand($"DELETE FROM BatchQueries WHERE Id = {batchQuery.Id};");
                            }
                        }
                        _logger.AddSpace();
                        _logger.SaveLog();
                    }
                    _logger.SaveLog();
                }
            }
            catch (Exception exception)
            {
                // Errors before or outside the loop end up here and are logged only, so Run
                // continues with the next step.
                _logger.LogLine("Error occurred while running sync:\n" + exception.Message + ".");
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Upload changes in the batch table to cloud and deletes local update if the query execution is successful
        /// </summary>
        private void UploadChanges(params SyncObject[] syncObjects)
        {
            try
            {
                _logger.LogLine($"preparing to upload changes...");
                _logger.AddSpace();

                // The type list is built inside the predicate, so LINQ to SQL can translate it
                // into an IN filter.
                var batchQueries = syncObjects.Any() ? _localdb.BatchQueries.Where(x => x.OutletId == 0 && syncObjects.Select(o => (int)o).ToList().Contains(x.TypeId)).OrderBy(x => x.Date).ToList() : _localdb.BatchQueries.Where(x => x.OutletId == 0).OrderBy(x => x.Date).ToList();
                if (batchQueries.Any())
                {
                    _logger.LogLine($"{batchQueries.Count} pending changes found, preparing to execute...");
                    _logger.AddSpace();

                    foreach (var batchQuery in batchQueries)
                    {
                        _logger.LogLine($"processing {batchQuery.Id}...");
                        try
                        {
                            _logger.LogLine($"preparing to apply update {batchQuery.Id}...");
                            // Command rows are skipped and not deleted, so they stay in the batch
                            // table. The continue also skips the log flush at the end of the loop
                            // body.
                            if (batchQuery.TypeId == (int)SyncObject.CommandExec || batchQuery.TypeId == (int)SyncObject.CommandQuery)
                            {
                                continue;
                            }

                            _logger.LogLine($"applying update {batchQuery.Id} to the cloud...");
                            // A ";" is added to each script before it runs.
                            _clouddb.ExecuteCommand(batchQuery.Query + ";");
                            _logger.LogLine($"removing update {batchQuery.Id} from the local batch...");
                            // Deleted only after the cloud command succeeds. If this delete fails,
                            // the row stays and runs again next time, where an insert would hit
                            // the duplicate-key branch and then be removed.
                            _localdb.ExecuteCommand($"DELETE FROM BatchQueries WHERE Id = {batchQuery.Id};");
                            _logger.LogLine("update applied.");
                        }
                        catch (Exception exception)
                        {
                            _logger.LogLine($"error uploading changes - {batchQuery.Id}.");
                            _logger.LogLine("error details - " + exception.Message + ".");
                            _logger.LogLine(batchQuery.Query);

                            //below block checks whether the error is duplicate record error and
                            //deletes the update from the local batch since it's already uploaded
                            if (exception.Message.ToLower().Contains("violation of primary key constraint"))
                            {
                                _logger.LogLine($"duplicate record detected, still removing changes {batchQuery.Id} from the local batch...");
                                _localdb.ExecuteCommand($"DELETE FROM BatchQueries WHERE Id = {batchQuery.Id};");
                            }
                        }
                        _logger.AddSpace();
                        _logger.SaveLog();
                    }
                    _logger.SaveLog();
                }
            }
            catch (Exception exception)
            {
                _logger.LogLine("Error occurred while running sync:\n" + exception.Message + ".");
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Upload changes in the batch table to cloud and deletes local update if the cloud execution is successful. Create query for this table in the cloud's query table
        /// </summary>
        private void UploadCommands(params SyncObject[] syncObjects)
        {
            try
            {
                _logger.LogLine($"preparing to upload changes for other outlets...");
                _logger.AddSpace();

                if (!_multiStoreActive)
                    throw new InvalidOperationException("Can't upload query because multi-store synchronization is inactive");

                // Uses the same type filter as UploadChanges; an empty type list selects all rows
                // for other outlets.
                var batchQueries = syncObjects.Any() ? _localdb.BatchQueries.Where(x => x.OutletId != _localConfig.OutletId && x.OutletId != 0 && syncObjects.Select(o => (int)o).ToList().Contains(x.TypeId)).OrderBy(x => x.Date).ToList() : _localdb.BatchQueries.Where(x => x.OutletId != _localConfig.OutletId && x.OutletId != 0).OrderBy(x => x.Date).ToList();
                if (batchQueries.Any())
                {
                    _logger.LogLine($"{batchQueries.Count} pending changes found, preparing to execute...");
                    _logger.AddSpace();

                    foreach (var batchQuery in batchQueries)
                    {
                        _logger.LogLine($"processing {batchQuery.Id}...");
                        try
                        {
                            _logger.LogLine($"preparing to upload update {batchQuery.Id}...");
                            _clouddb.Queries.InsertOnSubmit(new Query
                            {
                                OutletId = batchQuery.OutletId,
                                Date = batchQuery.Date,
                                Script = batchQuery.Query,
                                TypeId = batchQuery.TypeId,
                                Ref = batchQuery.Ref
                            });
                            _logger.LogLine($"uploading update {batchQuery.Id}...");
                            _clouddb.SubmitChanges();
                            _logger.LogLine("uploaded, removing from pending list...");
                            _localdb.ExecuteCommand($"DELETE FROM BatchQueries WHERE Id = {batchQuery.Id};");
                            _logger.LogLine("update uploaded.");
                        }
                        catch (Exception exception)
                        {
                            // Clears the failed insert from the pending change set so the next
                            // row's submit does not repeat it.
                            foreach (var pending in _clouddb.GetChangeSet().Inserts.OfType<Query>().ToList()) _clouddb.Queries.DeleteOnSubmit(pending);
                            _logger.LogLine($"error uploading changes - {batchQuery.Id}.");
                            _logger.LogLine("error details - " + exception.Message + ".");
                            _logger.LogLine(batchQuery.Query);

                            //below block checks whether the error is duplicate record error and
                            //deletes the update from the local batch since it's already uploaded
                            if (exception.Message.ToLower().Contains("violation of primary key constraint"))
                            {
                                _logger.LogLine($"duplicate record detected, still removing changes {batchQuery.Id} from the local batch...");
                                _localdb.ExecuteCommand($"DELETE FROM BatchQueries WHERE Id = {batchQuery.Id};");
                            }
                        }
                        _logger.AddSpace();
                        _logger.SaveLog();
                    }
                    _logger.SaveLog();
                }
            }
            catch (Exception exception)
            {
                _logger.LogLine("Error occurred while running sync:\n" + exception.Message + ".");
            }
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }

        /// <summary>
        /// Copies manufacturers from the cloud view into the local database in chunks of
        /// _batchSize. When the last sync was today, only rows with UpdatedOn at or after _lastDate
        /// are fetched; otherwise the whole list is fetched.
        /// </summary>
        private void DownloadManufacturers()
        {
            // If we're in standalone mode, skip
            if (_localConfig.SyncMode == SyncModeEnum.None) return;

            var query = string.Empty;
            try
            {
                _logger.LogLine("downloading manufacturer list...");

                // Rows with an empty Id are always excluded.
                var entities = _lastRunIsToday ? _clouddb.vw_Manufacturers.Where(x => x.Id != "" && x.UpdatedOn >= _lastDate).ToList() : _clouddb.vw_Manufacturers.Where(x => x.Id != "").ToList();

                // For example, 0 rows gives ceil(0) = 0 iterations and nothing runs locally; 1,001
                // rows with a size of 1,000 gives 2 chunks.
                for (var i = 0; i < Math.Ceiling((double)entities.Count / _batchSize); i++)
                {
                    _logger.LogLine($"compiling {entities.Skip(i * _batchSize).Take(_batchSize).Count()} manufacturer list...");

                    // Overwritten for each chunk, so after a failure the catch block logs only the
                    // chunk that failed. Chunks after a failing one are not run.
                    query = GenerateQuery(entities.Skip(i * _batchSize).Take(_batchSize).ToList());

                    // An empty string from GenerateQuery means there is nothing to run for this
                    // chunk.
                    if (!string.IsNullOrEmpty(query))
                    {
                        _logger.LogLine("updating manufacturer list...");
                        _localdb.ExecuteCommand(query);
                    }
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
                _logger.SaveLog();
            }
            catch (Exception exception)
            {
                _logger.LogLine("error details - " + exception.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(query);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Fetches the full department list, without a date filter, and applies it in one local
        /// command rather than in chunks.
        /// </summary>
        private void DownloadDepartments()
        {
            // If we're in standalone mode, skip
            if (_localConfig.SyncMode == SyncModeEnum.None) return;

            var query = string.Empty;
            try
            {
                _logger.LogLine("downloading department list...");
                var entities = _clouddb.vw_Departments.Where(x => x.Id != "").ToList();
                _logger.LogLine($"compiling {entities.Count} department list...");

                // If this query fails, the catch block logs the whole statement for the full list.
                query = GenerateQuery(entities);

                if (!string.IsNullOrEmpty(query))
                {
                    _logger.LogLine("updating department list...");
                    _localdb.ExecuteCommand(query);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception exception)
            {
                _logger.LogLine("error details - " + exception.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(query);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Fetches every category with a non-empty Id, with no date filter, and applies them in
        /// _batchSize chunks like manufacturers.
        /// </summary>
        private void DownloadCategories()
        {
            // If we're in standalone mode, skip
            if (_localConfig.SyncMode == SyncModeEnum.None) return;

            var query = string.Empty;
            try
            {
                _logger.LogLine("downloading category list...");

                var entities = _clouddb.vw_Categories.Where(x => x.Id != "").ToList();

                for (var i = 0; i < Math.Ceiling((double)entities.Count / _batchSize); i++)
                {
                    _logger.LogLine($"compiling {entities.Skip(i * _batchSize).Take(_batchSize).Count()} category list...");

                    // Each chunk's SQL runs as its own local command, so chunks before a failing
                    // one stay applied.
                    query = GenerateQuery(entities.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(query))
                    {
                        _logger.LogLine("updating category list...");
                        _localdb.ExecuteCommand(query);
                    }
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
                _logger.SaveLog();
            }
            catch (Exception exception)
            {
                _logger.LogLine("error details - " + exception.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(query);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Reads the CustomTags table rather than a view, drops rows with an empty Id and applies
        /// the whole list in one local command.
        /// </summary>
        private void DownloadTags()
        {
            // If we're in standalone mode, skip
            if (_localConfig.SyncMode == SyncModeEnum.None) return;

            var query = string.Empty;
            try
            {
                _logger.LogLine("downloading custom tag list...");
                var entities = _clouddb.CustomTags.Where(x => x.Id != "").ToList();
                _logger.LogLine($"compiling {entities.Count} tag list...");

                query = GenerateQuery(entities);

                if (!string.IsNullOrEmpty(query))
                {
                    _logger.LogLine("updating tag list...");
                    _localdb.ExecuteCommand(query);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception exception)
            {
                _logger.LogLine("error details - " + exception.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(query);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Copies every CustomTagItems row, with no Id or date filter, in one local command.
        /// </summary>
        private void DownloadTagItems()
        {
            // If we're in standalone mode, skip
            if (_localConfig.SyncMode == SyncModeEnum.None) return;

            var query = string.Empty;
            try
            {
                _logger.LogLine("downloading custom tag item list...");
                var entities = _clouddb.CustomTagItems.ToList();
                _logger.LogLine($"compiling {entities.Count} tag item list...");

                // One query for all tag items, so its size grows with the table.
                query = GenerateQuery(entities);

                if (!string.IsNullOrEmpty(query))
                {
                    _logger.LogLine("updating tag item list...");
                    _localdb.ExecuteCommand(query);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception exception)
            {
                _logger.LogLine("error details - " + exception.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(query);
            }
            _logger.SaveLog();
        }     

    }
}
