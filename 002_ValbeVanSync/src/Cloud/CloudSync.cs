/*
 * Runs one cloud synchronization pass between the local database and the cloud database. The
 * constructor loads the local config and stops if sync is disabled. It works out the start dates,
 * opens the cloud context and reads its config, lists the other outlets that hold stock, and
 * records whether the database versions match. It then builds one SyncContext and a set of
 * sub-services that share the same local and cloud data services, logger and context. Run calls
 * those services in a fixed order. HandleQueryFailure is passed to the command and transfer
 * services, which call it when a batch query fails.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Desktop.Abstractions;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Cloud.Services;
using ValbeVan.Sync.Core;
using ConfigFactory = ValbeVan.Backup.ConfigFactory;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;
using ValbeVan.Sync.Factories;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ValbeVan.Sync.Cloud
{
	public class CloudSync
	{
		private readonly IDataService<LocalDbContext> _localService;
		private readonly IDataService<CloudDbContext> _cloudService;
		private readonly IFileLogger _logger;

		private readonly BatchQueryService _batchQueryService;
		private readonly SyncContext _syncContext;
		
		// Services
		private readonly ISyncMaintenanceService _maintenanceService;
		private readonly IMasterDataSyncService _masterDataService;
		private readonly IBalanceSyncService _balanceService;
		private readonly ITransactionSyncService _transactionService;
		private readonly ICommandSyncService _commandService;
		private readonly ITransferSyncService _transferService;
		private readonly IAIDataSyncService _aiDataService;
		
		/// <summary>
		/// Compared as a string with the cloud config Version in CloudDbIsVersion18.
		/// </summary>
		private const string _cloudDbVersion18 = "18";
		/// <summary>
		/// True only when the application's expected cloud DB version equals the cloud config
		/// Version; on a mismatch the constructor only logs and carries on.
		/// </summary>
		public bool DatabaseIsCompactible { get; private set; }
		/// <summary>
		/// Shared by the SyncContext and the BatchQueryService, so the same limit decides when a
		/// failing batch query stops being fetched.
		/// </summary>
		private const int _maxRetry = 10;


		public CloudSync(BusinessEssentials e, IFileProvider fileProvider, CloudApiService cloudApiService)
		{
			try
			{
				_localService = ContextFactory.CreateLocalDataService(ConfigFactory.GetConfig());
				// The file name holds the current time to ten-thousandths of a second, so each run
				// writes its own log.
				_logger = new FileLogger($@"c:\storesync\logs\cloud\", $@"log-{DateTime.Now:yyMMddHHmmssffff}", fileProvider, "CloudSync");

				// set sync log folder
				_logger.LogLine("Preparing to run cloud synchronizations...");
				_logger.AddSpace();

				if (!Directory.Exists(@"c:\storesync\logs\cloud\"))
				{
					_logger.LogLine("Creating sync log folder...");
					Directory.CreateDirectory(@"c:\storesync\logs\cloud\");
				}

				_logger.AddSpace();
				_logger.LogLine("Clearing stale logs...");
				_logger.AddSpace();

				_logger.ClearStaleLog();
				_logger.LogLine("Loading local configurations...");

				// get local config 
				var localConfig = _localService.Context.AppConfig.First();

				_logger.LogLine($"Batch size is set at {localConfig.SyncBatchSize}, and last sync date is {localConfig.LastSyncDate}");
				_logger.AddSpace();
				_logger.LogLine("Checking cloud synchronization status...");

				// Only Disabled aborts here; any other mode continues, but the sync counts as
				// active only when the mode is Enabled and the business limit allows cloud.
				if (localConfig.SyncMode == SyncMode.Disabled)
				{
					throw new InvalidOperationException("Synchronization is not enabled locally, please contact System Administrator.");
				}

				// set the start date
				_logger.LogLine("fetching last sync date...");

				var lastSyncDate = localConfig.LastSyncDate;
				// This compares the stored value with today's midnight, so it is true only for a
				// value with no time part. The AI check on the next line compares .Date, so any
				// time today counts.
				var taskSyncDoneToday = lastSyncDate.HasValue && (lastSyncDate.GetValueOrDefault() == DateTime.Now.Date);
                var aiDataSyncDoneToday = localConfig.LastAIDataUploadDate.HasValue && (localConfig.LastAIDataUploadDate?.Date == DateTime.Now.Date);
                // A config that has never synced starts 30 days back.
                lastSyncDate = localConfig.LastSyncDate ?? DateTime.Now.AddDays(-30);

				DateTime syncStartDate = lastSyncDate.GetValueOrDefault();
				// Example: a sync start of day D gives AI data from D-7 and product stats from
				// D-90.
				DateTime aiDataStartDate = syncStartDate.AddDays(-7);
				DateTime productStatsStartDate = syncStartDate.AddDays(-90);


				_logger.AddSpace();
				_logger.LogLine($"Last sync date is: {aiDataStartDate:dd-MMM-yyy HH:mm:ss}");

                bool cloudSyncActive = e.BusinessLimit.CloudActive && localConfig.SyncMode == SyncMode.Enabled;

                // get cloud service
                _logger.AddSpace();
                _logger.LogLine("Creating cloud data context...");
                _cloudService = ContextFactory.CreateCloudDataService(e.BusinessLimit);

                Config cloudConfig;

				// The read is tried twice. If the first attempt throws, its message is logged and
				// the read is repeated once. A second failure goes to the outer catch.
				try
				{
					// get cloud config
					_logger.LogLine("Loading cloud configurations...");
					_logger.AddSpace();
					cloudConfig = _cloudService.Context.Configs.First();
                }
				catch (Exception ex)
				{
					_logger.LogLine(ex.Message);
					_logger.AddSpace();
					_logger.LogLine("Attempting to Load cloud configurations again...");
					_logger.AddSpace();
					cloudConfig = _cloudService.Context.Configs.First();
				}

				// Distinct ids of outlets, other than this one, that have OutletStocks rows.
				var syncOtherOutlets = _cloudService.Query<int>($"SELECT DISTINCT O.OutletId FROM OutletStocks AS S " +
					$"INNER JOIN Outlets AS O ON S.OutletId = O.OutletId " + 
					$"WHERE (O.OutletId <> {localConfig.OutletId})");

				_logger.LogLine("Checking database compatibility...");
				_logger.AddSpace();

                if (e.Version.CloudDBVersion == cloudConfig.Version)
				{
					DatabaseIsCompactible = true;
				}
				else
				{
					_logger.LogLine("Cloud database is incompatible...");
					_logger.LogLine("Expected database version is " + e.Version.CloudDBVersion + "...");
					_logger.LogLine("Current database version is " + cloudConfig.Version + "...");
					_logger.AddSpace();
				}

				// Writes the setup log before the services are built.
				_logger.SaveLog();

				// initialise the contexts
				_syncContext = new SyncContext(e, localConfig, cloudConfig, cloudSyncActive, syncStartDate, aiDataStartDate,
					productStatsStartDate, syncOtherOutlets, localConfig.SyncBatchSize, taskSyncDoneToday, aiDataSyncDoneToday,
					_maxRetry, 90, 730);

				// Given the local outlet id, so the queries for other outlets leave this outlet
				// out.
				_batchQueryService = new BatchQueryService(localConfig.OutletId, _localService, _maxRetry);

				var aiDataManager = new AiDataManager(_localService, _logger);

				// Initialize all services
				_maintenanceService = new SyncMaintenanceService(_localService, _cloudService, _logger, _syncContext);
				_balanceService = new BalanceSyncService(_localService, _cloudService, _logger, _syncContext);
				// CloudDbIsVersion18 is passed as a method, so the version is read from the shared
				// context each time it is called.
				_transactionService = new TransactionSyncService(
					_localService, _cloudService, _logger, _syncContext, CloudDbIsVersion18);
				// HandleQueryFailure is handed over as the callback for failed batch queries.
				_commandService = new CommandSyncService(
					_localService, _cloudService, _logger, _syncContext, _batchQueryService, 
					_maintenanceService, HandleQueryFailure);
				_transferService = new TransferSyncService(
					_localService, _cloudService, _logger, _syncContext, _batchQueryService, 
					cloudApiService, HandleQueryFailure);
				_aiDataService = new AIDataSyncService(
					_localService, _cloudService, _logger, _syncContext, aiDataManager, cloudApiService);
				// Built last because it takes the transfer service as a dependency.
				_masterDataService = new MasterDataSyncService(
					_localService, _cloudService, _logger, _syncContext, _transferService);
			}
			catch (Exception ex)
			{
				// The logger is null if the failure happens before it is created, such as when the
				// local data service cannot be built, so each log call is null-conditional before
				// the exception is rethrown.
				_logger?.LogLine($"Critical error during CloudSync initialization:");
				_logger?.LogLine(ex.ToString());
				_logger?.SaveLog();
				throw;
			}
		}

		/// <summary>
		/// A primary key violation, matched case-insensitively in the message, means the row
		/// already exists in the cloud, so the query is deleted locally. Any other error adds one
		/// to RetryCount and stores the error text. Example: RetryCount 9 becomes 10, which equals
		/// _maxRetry, so later fetches that keep the retry limit skip it.
		/// </summary>
		private async Task HandleQueryFailure(BatchQuery query, Exception ex)
		{
			if (!ex.Message.ToLower().Contains("violation of primary key constraint"))
			{
				query.RetryCount += 1;
				query.LastError = ex.ToString();
				// Single quotes in the error are doubled so it stays one SQL string literal, e.g.
				// it's becomes 'it''s'.
				await _localService.ExecuteAsync($"UPDATE BatchQueries SET RetryCount = {query.RetryCount}, LastError = '{query.LastError.Replace("'", "''")}' WHERE Id = {query.Id};");
				_logger.LogLine($"Query {query.Id} retry count updated to {query.RetryCount}");
			}
			else
			{
				await _localService.ExecuteAsync($"DELETE FROM BatchQueries WHERE Id = {query.Id};");
				_logger.LogLine($"Duplicate record detected, removing query {query.Id} from the local batch...");
			}
		}

		/// <summary>
		/// Run has no try/catch. An exception from any step stops the remaining steps and the final
		/// SaveLog, and it reaches the caller.
		/// </summary>
		public async Task Run()
		{
			// Stays false after a full sync against an existing cloud database; set to true only
			// when none is found, then passed to UploadAllObjectsAsync.
			var clearQue = false;

			// mark commands currently in the cloud db as active if need be
			await _maintenanceService.ActivateNewCommandInCloudAsync();

			// check if local context has an existing cloud db or not
			// check command compatibility in the Que table to determine how to progress;
			if (await _maintenanceService.IsExistingCloudDBAsync())
			{
				// upload and download
                await _maintenanceService.CleanUpStaleUpdatesAsync();
                await _maintenanceService.CleanUpProductCodeInCloudAsync();
                // upload transfar requests and update transfar status
                await _transferService.UploadChangesAsync(SyncObject.Outlet);
                // Outlet changes are uploaded before transfers, and outlet transfer changes go up
                // before the outlet transfer commands are downloaded.
                await _transferService.UploadTransfersAsync();
				// download outlet transfer status update
                await _transferService.UploadChangesAsync(SyncObject.OutletTransfer);
				await _commandService.DownloadCommandsAsync(10000, 1000, SyncObject.OutletTransfer);
				// download transfar status and items when confirmed
                // download transfer status
				await _transferService.DownloadTransferStatusAsync();
                // upload commands from POS to cloud
                await _transferService.UploadChangesAsync();
				// Remaining local changes and commands go to the cloud before master data is
				// pulled down.
				await _commandService.UploadCommandsAsync();

				// download all Masters from cloud
				await _masterDataService.DownloadManufacturersAsync();
				await _masterDataService.DownloadDepartmentsAsync();
				await _masterDataService.DownloadCategoriesAsync();
				await _masterDataService.DownloadProductsAsync();
				await _masterDataService.DownloadPriceLevelsAsync();
				await _masterDataService.DownloadWholesaleItemsAsync();
				await _masterDataService.DownloadPriceProfilesAsync();
				await _masterDataService.DownloadPriceProfileProductsAsync();
				// download transfer items in Que
				await _commandService.DownloadOutletTransferCommandsAsync();
                await _masterDataService.DownloadOutletTransfersAsync();
				await _masterDataService.DownloadServicesAsync();
				await _masterDataService.DownloadTransactorsAsync();
				await _masterDataService.DownloadSuppliersAsync();
                // download third party commands in Que
				await _commandService.DownloadStockPostingAsync();
				await _commandService.DownloadStockAdjustmentsAsync();

				// upload local balances
				await _balanceService.UploadStocksAsync();
				// Local stock and product stats are uploaded before other outlets' balances are
				// downloaded.
				await _balanceService.UploadProductStatsAsync();

				// download latest stocks and product stats of other outlets
				await _balanceService.DownloadStocksAsync();
				await _balanceService.DownloadProductStatsAsync();

				// upload local data
				await _transactionService.UploadTransactionsAsync();
				await _transactionService.UploadReservationsAsync();
				await _balanceService.UploadLedgerBalancesAsync();
				await _balanceService.UploadTransactorBalancesAsync();
				await _balanceService.UploadLoyalBalancesAsync();
				await _transactionService.UploadEvacuationSummaryAsync();
				await _transactionService.UploadInventoryAsync();

				// download / update local balances
				await _balanceService.DownloadLedgerBalancesAsync();
				// Ledger and transactor balances are downloaded only after the local ones have
				// been uploaded.
				await _balanceService.DownloadTransactorBalancesAsync();

				// download latest information from cloud
				await _masterDataService.DownloadCustomersAsync();
				await _masterDataService.DownloadPatientsAsync();
				await _masterDataService.DownloadDesignationsAsync();
				await _masterDataService.DownloadStaffsAsync();
				await _masterDataService.DownloadUsersAsync();
				await _masterDataService.DownloadUserGroupsAsync();
				await _masterDataService.DownloadTagsAsync();
				await _masterDataService.DownloadTagItemsAsync();
				await _masterDataService.DownloadAccountsAsync();
				await _masterDataService.DownloadAccountItemsAsync();

				// get loyalty card balances from cloud
				await _balanceService.DownloadLoyalBalancesAsync();

				// run any pending queries
				await _commandService.DownloadCommandsAsync(100, 1, null);
                // Customer and BatchQuery commands are downloaded in their own calls after the
                // untyped pass.
                await _commandService.DownloadCommandsAsync(10000, 1000, SyncObject.Customer);
                await _commandService.DownloadCommandsAsync(10000, 1000, SyncObject.BatchQuery);
                await _masterDataService.DownloadProductTagsAsync();
				await _masterDataService.DownloadTransactorTagsAsync();
				// The sync date is written after every earlier step has finished, so a failure
				// before this point leaves the previous date in place for the next run.
				await _maintenanceService.UpdateSyncDateAsync();

				// The AI data upload runs after the sync date update, so its failure does not undo
				// that date.
				await _aiDataService.UploadAIDataAsync();
			}
			else
			{
				clearQue = true;
			}

			// Runs in both branches, with clearQue telling it whether a cloud database was found.
			await _masterDataService.UploadAllObjectsAsync(clearQue);

			_logger.AddSpace();
			_logger.LogLine("End of cloud synchronization");
			_logger.AddSpace();
			_logger.LogLine("==========================================================");
			_logger.AddSpace();

			// The log is saved only when Run reaches its end.
			_logger.SaveLog();
		}

		/// <summary>
		/// The cloud config Version is read from the shared context at each call.
		/// </summary>
		private bool CloudDbIsVersion18()
		{
			return _syncContext.CloudConfig.Version == _cloudDbVersion18;
		}
	}
}
