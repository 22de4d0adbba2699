/*
 * Moves sync work between the local store database and the cloud database. Uploading copies
 * pending local batch queries for other outlets into the cloud Queries table, and deletes each
 * local row only after its cloud insert is saved. Downloading comes in two forms: raw SQL queries
 * addressed to this outlet are run locally in batches and then deleted from the cloud, while typed
 * commands (stock purchases, stock adjustments and outlet transfers) are deserialized, checked
 * against local records and turned into local entities. Command status changes and new local
 * entities build up in the tracked EF Core contexts and are saved together by one helper. That
 * helper also marks missing products, suppliers and users in the cloud so a later sync downloads
 * them.
 */
namespace ValbeVan.Sync.Cloud.Services
{
    using Microsoft.EntityFrameworkCore;
    using ValbeVan.Common.Desktop.Logging;
    using ValbeVan.Common.Desktop.Utilities;
    using ValbeVan.Common.Enums;
    using ValbeVan.Common.Sync;
    using ValbeVan.Sync.Data.Cloud;
    using ValbeVan.Sync.Data.Cloud.Entities;
    using ValbeVan.Sync.Data.Local;
    using ValbeVan.Sync.Data.Local.Entities;
    using ValbeVan.Sync.Factories;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// Manages command(s) synchronization
    /// </summary>
    public class CommandSyncService : ICommandSyncService
    {
        /// <summary>
        /// Upper bound on an expiry batch number's length; NormalizeBatchNumber cuts longer values
        /// down to this many characters before they are stored locally.
        /// </summary>
        const int LocalExpiryBatchMaxLength = 50;

        private readonly IDataService<LocalDbContext> _localService;
        private readonly IDataService<CloudDbContext> _cloudService;
        private readonly IFileLogger _logger;
        /// <summary>
        /// Shared sync state: supplies the multi-store flag, the local outlet id, the sync mode and
        /// the retry ceiling that the upload and download queries filter on.
        /// </summary>
        private readonly SyncContext _context;
        private readonly BatchQueryService _batchQueryService;
        private readonly ISyncMaintenanceService _maintenanceService;
        /// <summary>
        /// Called for each batch query whose upload throws, with the query and the exception; it
        /// runs after the failed cloud entity has been detached.
        /// </summary>
        private readonly Func<BatchQuery, Exception, Task> _handleQueryFailure;

        /// <summary>
        /// Instantiates the services
        /// </summary>
        /// <param name="localService">The handler for the local database</param>
        /// <param name="cloudService">The handler of the cloud database</param>
        /// <param name="logger">The file logger</param>
        /// <param name="context">The sync context</param>
        /// <param name="batchQueryService">The handler for batch queries</param>
        /// <param name="maintenanceService">The sync maintenance service</param>
        /// <param name="handleQueryFailure">Optional delegate to persist failed payloads</param>
        public CommandSyncService(IDataService<LocalDbContext> localService,
            IDataService<CloudDbContext> cloudService,
            IFileLogger logger,
            SyncContext context,
            BatchQueryService batchQueryService,
            ISyncMaintenanceService maintenanceService,
            Func<BatchQuery, Exception, Task> handleQueryFailure)
        {
            // Assignments only; nothing is checked for null here, so a missing dependency surfaces
            // the first time a method uses it.
            _localService = localService;
            _cloudService = cloudService;
            _logger = logger;
            _context = context;
            _batchQueryService = batchQueryService;
            _maintenanceService = maintenanceService;
            _handleQueryFailure = handleQueryFailure;
        }

        #region Upload 
        /// <summary>
        /// Uploads the registered new commands
        /// </summary>
        /// <param name="syncObjects">The synchronization object type to upload</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task UploadCommandsAsync(params SyncObject[] syncObjects)
        {
            // Everything below runs inside one outer catch, so this method logs failures rather
            // than throwing them, including the inactive multi-store case.
            try
            {
                _logger.LogLine("preparing to upload changes for other outlets...");
                _logger.AddSpace();

                // Uploading is refused when multi-store sync is off; the exception lands in the
                // outer catch and is only logged.
                if (!_context.MultiStoreActive)
                {
                    throw new InvalidOperationException("Can't upload query because multi-store synchronization is inactive");
                }

                //check it their are pending updates
                var batchQueries = await _batchQueryService.GetBatchQueriesForOtherOutlets(false, syncObjects);
                // With no pending queries nothing is uploaded, and only the closing separator is
                // written to the log.
                if (batchQueries.Any())
                {
                    _logger.LogLine($"{batchQueries.Count} pending changes found, preparing to execute...");
                    _logger.AddSpace();

                    foreach (var itm in batchQueries)
                    {
                        _logger.LogLine($"processing {itm.Id}...");
                        // Kept outside the try so the catch block can detach the entity if
                        // SaveChangesAsync fails after Add.
                        Data.Cloud.Entities.Query cloudQuery = null;

                        try
                        {
                            _logger.LogLine($"preparing to upload update {itm.Id}...");

                            // The local query is copied field by field into a new cloud Query row;
                            // the local Id is not carried across and is used only in log lines and
                            // in the local delete.
                            _cloudService.Context.Queries.Add(cloudQuery = new Data.Cloud.Entities.Query
                            {
                                OutletId = itm.OutletId,
                                Date = itm.Date,
                                Script = itm.Query,
                                TypeId = itm.TypeId,
                                Ref = itm.Ref
                            });

                            _logger.LogLine($"uploading update {itm.Id}...");
                            // Each query is saved on its own, so one failure does not roll back
                            // queries uploaded earlier in the loop.
                            await _cloudService.Context.SaveChangesAsync();

                            _logger.LogLine("uploaded, removing from pending list...");
                            // The local pending row is removed only after the cloud save returns,
                            // so a query whose upload fails stays pending locally for the next
                            // run.
                            await _localService.ExecuteAsync($"DELETE FROM BatchQueries WHERE Id = {itm.Id};");

                            _logger.LogLine("update uploaded.");
                        }
                        catch (Exception ex)
                        {
                            if (cloudQuery != null)
                            {
                                // Detaching stops the failed insert from staying in the shared
                                // cloud context, where the next SaveChangesAsync in this loop
                                // would try it again.
                                _cloudService.Context.Entry(cloudQuery).State = EntityState.Detached;
                            }
                            _logger.LogLine($"error uploading changes - {itm.Id}.");
                            _logger.LogLine("error details - " + ex.Message + ".");
                            _logger.LogLine(itm.Query);
                            // If this handler throws, the exception escapes to the outer catch and
                            // the remaining queries in the list are not processed in this call.
                            await _handleQueryFailure(itm, ex);
                        }

                        _logger.AddSpace();
                        // The log is flushed after every query so that progress survives a crash
                        // part way through a long upload.
                        _logger.SaveLog();
                    }

                    _logger.SaveLog();
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine($"Error occurred while running sync:\n{ex.Message}.");
            }

            // The separator and final save run on every path, including after the outer catch.
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();
            _logger.SaveLog();
        }
        #endregion

        #region Download - some
        /// <summary>
        /// Downloads commands 
        /// </summary>
        /// <param name="syncObject">The sync object filter to download</param>
        /// <returns></returns>
        /// <param name="fetchSize">The number of queries to fetch at a go</param>
        /// <param name="batchSize">The number of queries to execute at a go</param>
        public async Task DownloadCommandsAsync(int fetchSize, int batchSize, SyncObject? syncObject = null)
        {
            // Restricted sync mode skips all downloads; the method then returns without logging
            // anything.
            if (_context.LocalConfig.SyncMode != SyncMode.Restricted)
            {
                string sql = string.Empty;
                // The label only names the category in log lines: the enum name when a filter is
                // given, otherwise "other".
                var label = syncObject.HasValue ? syncObject.Value.ToString() : "other";

                // For the Settings category, the cloud log commands are brought in line with
                // command record ids before the fetch. This call sits outside the try, so its
                // exceptions reach the caller.
                if (syncObject == SyncObject.Settings)
                {
                    // ensure that queries in the cloud use technical command ids, i.e.
                    // update command Id in json with commandrecord's Id
                    await _maintenanceService.UpdateExistingLogCommandsInCloudAsync();
                }

                try
                {
                    _logger.LogLine($"compiling {label} queries from the cloud...");
                    // The explicit Expression cast gives both branches of the conditional one
                    // expression-tree type, so EF Core can turn the chosen filter into SQL. With a
                    // filter, only that TypeId is fetched; without one, the special types from
                    // Tools.GetSpecialDownloadSyncObjects are excluded because dedicated methods
                    // handle them. Both branches skip queries whose RetryCount has reached
                    // MaxRetry, and the oldest fetchSize rows by Date are taken.
                    var queries = await _cloudService.Context.Queries
                         .Where(syncObject.HasValue ? (Expression<Func<Data.Cloud.Entities.Query, bool>>)(x => x.OutletId == _context.LocalConfig.OutletId && x.TypeId == (int)syncObject && x.RetryCount < _context.MaxRetry) :
                         x => x.OutletId == _context.LocalConfig.OutletId && !Tools.GetSpecialDownloadSyncObjects().Contains(x.TypeId) && x.RetryCount < _context.MaxRetry)
                         .OrderBy(x => x.Date)
                         .Take(fetchSize)
                         .ToListAsync();

                    if (queries.Any())
                    {
                        _logger.LogLine($"executing {label} queries from the cloud...");
                        _logger.AddSpace();
                        // ExecuteDownloads splits the fetched queries into groups of batchSize and
                        // deletes each group from the cloud once it has run locally.
                        await ExecuteDownloads(queries, _localService, _cloudService, batchSize);
                    }
                }
                catch (Exception ex)
                {
                    // Fetch errors are only logged; the logged sql string is never assigned in
                    // this method, so that line writes an empty value.
                    _logger.LogLine($"error details - {ex.Message}.");
                    _logger.AddSpace();
                    _logger.LogLine(sql);
                }

                _logger.SaveLog();
            }
        }

        /// <summary>
        /// Downloads stock postings
        /// </summary>
        /// <returns></returns>
        public async Task DownloadStockPostingAsync()
        {
            // New-style purchase commands run first, then raw stock posting queries; each step
            // catches and logs its own errors, so a failure in the first does not stop the second.
            if (_context.LocalConfig.SyncMode != SyncMode.Restricted)
            {
                await DownloadStockPosting();
                await DownloadOldStockPostingAsync();
            }
        }

        /// <summary>
        /// Downloads new and old stock adjustments 
        /// </summary>
        /// <returns></returns>
        public async Task DownloadStockAdjustmentsAsync()
        {
            // Same two-step order as stock postings: typed adjustment commands first, then raw
            // adjustment queries, each with its own error handling.
            if (_context.LocalConfig.SyncMode != SyncMode.Restricted)
            {
                await DownloadNewStockAdjustmentsAsync();
                await DownloadOldStockAdjustmentsAsync();
            }
        }

        /// <summary>
        /// Downloads other commands - Stock transfers between outlets
        /// </summary>
        /// <returns></returns>
        public async Task DownloadOutletTransferCommandsAsync()
        {
            if (_context.LocalConfig.SyncMode != SyncMode.Restricted)
            {
                try
                {
                    _logger.LogLine("downloading outlet transfer commands...");

                    // Only commands with status New for this outlet are fetched, oldest first, by
                    // GetCommandsAsync.
                    var commands = await GetCommandsAsync(SyncCommandType.OutletTransfer);
                    _logger.LogLine($"executing {commands.Count} outlet transfer commands...");
                    _logger.AddSpace();

                    // The execute method filters the list by type again, so an empty result logs a
                    // count of zero and then does nothing.
                    await ExecuteOutletTransferCommandsAsync(commands, _localService, _cloudService);
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
                catch (Exception ex)
                {
                    // This catch also receives exceptions rethrown by the save helper that the
                    // execute method calls at its end.
                    _logger.LogLine($"error applying outlet transfer commands.");
                    _logger.LogLine($"error details - {ex.Message}.");
                }

                _logger.SaveLog();
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Gets the requested command type for the outlet
        /// </summary>
        /// <param name="type">The command type</param>
        /// <returns>A list of queries to execute</returns>
        public async Task<List<Command>> GetCommandsAsync(SyncCommandType type)
        {
            // The returned Command entities are tracked by the shared cloud context, so status and
            // error changes made to them later are written when that context is saved. Commands
            // already marked Executed or Error are not fetched again, because only status New
            // passes the filter.
            return await _cloudService.Context.Commands
                .Where(x => x.Type == (int)type &&
                x.Status == (int)QueryStatus.New &&
                x.OutletId == _context.LocalConfig.OutletId)
                .OrderBy(x => x.Date).ToListAsync();
        }

        /// <summary>
        /// Executes downloaded stock purchase commands
        /// </summary>
        /// <param name="commands">The commands to execute</param>
        /// <param name="localDb">The local database service to update</param>
        /// <returns></returns>
        public async Task ExecuteStockPurchaseCommandsAsync(List<Command> commands, LocalDbContext localDb)
        {
            // An empty list does nothing at all, not even the final save.
            if (commands.Count > 0)
            {
                _logger.LogLine($"{commands.Count} stock purchase commands found, preparing to execute...");
                _logger.AddSpace();

                // One timestamp is shared by every journal, stock line and command update in this
                // run, so they all carry the same post time.
                var stamp = SqlDateTimeFactory.Now;

                // Per-run caches keyed by universal id or username. A hit avoids a second database
                // lookup for later commands, and only found entities are stored.
                var suppliers = new Dictionary<string, Transactor>();
                var products = new Dictionary<string, Product>();
                var users = new Dictionary<string, User>();
                // References that could not be resolved locally; after saving, they are marked in
                // the cloud so the next sync downloads them.
                var downloadProductIds = new List<string>();
                var downloadSupplierIds = new List<string>();
                var downloadUsernames = new List<string>();

                // Counted once before the loop and then incremented for each journal built, so
                // receipt numbers follow the existing purchase count. Journals added in this run
                // are not seen by this count.
                var supplyCount = await localDb.Journals.CountAsync(x => x.TypeId == (int)JournalTypes.ProductPurchase);

                foreach (var command in commands)
                {
                    try
                    {
                        _logger.AddSpace();

                        //mark post date
                        command.UpdatedDate = stamp;

                        _logger.LogLine($"executing stock purchase command - Q{command.Id}...");

                        // A command whose unique key already matches a saved purchase journal is
                        // treated as applied: it is marked Executed with no new journal, so
                        // re-downloading it does not post the stock twice.
                        if (!string.IsNullOrEmpty(command.UniqueKey))
                        {
                            var exists = await localDb.Journals.AnyAsync(x => x.TypeId == (int)JournalTypes.ProductPurchase && x.UniqueReference == command.UniqueKey);
                            if (exists)
                            {
                                _logger.LogLine($"stock purchase with unique key {command.UniqueKey} already exists, skipping command...");
                                command.Status = (int)QueryStatus.Executed;
                                command.ErrorMessage = null;
                                continue;
                            }
                        }

                        //get the query and execute it - convert to local suitable format
                        var model = CommandData<PurchaseCommandData>.Deserialize(command.DataJson);

                        //validate mandatory references
                        _logger.LogLine($"fetching supplier for stock purchase command - Q{command.Id}...");
                        // A missing supplier marks the command Error, queues the supplier id for
                        // re-download and moves on; the command is not fetched again because only
                        // status New is selected.
                        var supplier = suppliers.ContainsKey(model.SupplierId) ? suppliers[model.SupplierId] :
                            await localDb.Transactors.FirstOrDefaultAsync(x => x.UniversalId == model.SupplierId);
                        if (supplier == null)
                        {
                            command.Status = (int)QueryStatus.Error;
                            command.ErrorMessage = "The supplier was not found";
                            _logger.LogLine($"The supplier {model.SupplierId} not found, skipping command...");
                            downloadSupplierIds.Add(model.SupplierId);
                            continue;
                        }

                        //the user
                        _logger.LogLine($"fetching user for stock purchase command - Q{command.Id}...");
                        // Users are matched locally by username and cached under the command's
                        // username; a miss is handled like a missing supplier.
                        var user = users.ContainsKey(command.Username) ? users[command.Username] :
                            await localDb.Users.FirstOrDefaultAsync(x => x.Username == command.Username);
                        if (user == null)
                        {
                            command.Status = (int)QueryStatus.Error;
                            command.ErrorMessage = $"user {command.Username} was not found";
                            _logger.LogLine($"user {command.Username} not found, skipping command...");
                            downloadUsernames.Add(command.Username);
                            continue;
                        }

                        //system
                        _logger.LogLine($"fetching system for stock purchase command - Q{command.Id}...");
                        // Any registered point of sale is used, as the code takes the first one it
                        // finds; with none, the command fails and no reference is queued for
                        // download.
                        var system = await localDb.PointOfSales.FirstOrDefaultAsync();
                        if (system == null)
                        {
                            command.Status = (int)QueryStatus.Error;
                            command.ErrorMessage = "No system has been registered at the outlet";
                            _logger.LogLine("No point of sale was found, skipping command...");
                            continue;
                        }

                        //create journal
                        _logger.LogLine($"creating stock purchase...");
                        // Incremented before the items are checked, so a command later skipped for
                        // a missing product still uses up a number. Example: 41 existing purchases
                        // gives the first new journal ReceiptNo I000042 through the 000000 format.
                        supplyCount += 1;
                        // The supplier's first name, plus the invoice number when one is given,
                        // goes into the journal remarks.
                        var remarks = string.IsNullOrEmpty(model.InvoiceNo) ? $"Products purchased from {supplier.FirstName} entered on the web" :
                            $"Products purchased from {supplier.FirstName} entered on the web: {model.InvoiceNo}";
                        var journal = new Journal
                        {
                            ReceiptNo = $"I{supplyCount:000000}",
                            EnteredBy = user.Username,
                            EnteredOn = stamp,
                            Date = stamp,
                            StaffId = user.UserId,
                            TransactorId = supplier.TransactorId,
                            PointOfSaleId = system.PointOfSaleId,
                            Remarks = remarks,
                            TypeId = (int)JournalTypes.ProductPurchase,
                            OutletId = model.StoreId,
                            UniqueReference = command.UniqueKey,
                        };

                        //ledgers - credit / debit
                        var amount = model.Items.Sum(x => x.Quantity * x.Price);
                        journal.Ledgers.Add(new Ledger { AccountId = (int)Accounts.Purchases, Credit = 0, Debit = amount });
                        journal.Ledgers.Add(new Ledger { AccountId = (int)Accounts.Payables, Credit = amount, Debit = 0 });

                        //stock postings
                        var productMissing = false;
                        foreach (var item in model.Items)
                        {
                            //find the mapped product
                            _logger.LogLine($"fetching product for stock purchase command - Q{command.Id}...");
                            // Products are cached by universal id; a cache hit skips the database
                            // query for later items and commands.
                            var product = products.ContainsKey(item.ProductId) ? products[item.ProductId] :
                                await localDb.Products.FirstOrDefaultAsync(x => x.UniversalId == item.ProductId);
                            if (product == null)
                            {
                                //one product not found
                                command.Status = (int)QueryStatus.Error;
                                command.ErrorMessage = $"One of the products {item.ProductId} was not found";
                                _logger.LogLine($"The product {item.ProductId} not found, skipping command...");
                                downloadProductIds.Add(item.ProductId);
                                productMissing = true;
                                continue;
                            }

                            // Each item becomes a Supply stock line in the command's target store,
                            // with a snapshot of the product's current cost recorded as the old
                            // cost.
                            var stock = new Stock
                            {
                                StoreId = model.StoreId,
                                Price = item.Price,
                                StaffId = user.UserId,
                                EnteredBy = user.Username,
                                EnteredOn = stamp,
                                ProductId = product.ProductId,
                                StockOut = 0,
                                StockIn = (double)item.Quantity,
                                TypeId = (int)StockTypes.Supply,
                                PercentDiscount = decimal.Zero,
                                OldCost = new OldCost
                                {
                                    Cost = product.Cost,
                                },
                            };

                            //add expiry dates
                            if (item.Expiry != null && item.Expiry > stamp)
                            {
                                stock.ExpiryDate = new ExpiryDate
                                {
                                    Date = item.Expiry.Value,
                                    Batch = NormalizeBatchNumber(item.BatchNumber)
                                };
                            }

                            //cache the product
                            products[item.ProductId] = product;

                            //write stock postings
                            journal.Stocks.Add(stock);
                        }

                        // If any item failed to resolve, the half-built journal is dropped and
                        // never added to the context, and the command keeps the Error status set
                        // in the item loop.
                        if (productMissing)
                        {
                            continue;
                        }

                        //cache user
                        users[command.Username] = user;

                        //cache supplier
                        suppliers[model.SupplierId] = supplier;

                        _logger.LogLine($"adding the stock purchase to list...");
                        // The journal is only added to the context here; it is written when the
                        // save helper runs after the loop.
                        localDb.Journals.Add(journal);

                        //mark as executed, will need no further processing
                        command.Status = (int)QueryStatus.Executed;
                        command.ErrorMessage = null;
                    }
                    catch (Exception ex)
                    {
                        //handle error internally, reprocessing may not be necessary
                        command.Status = (int)QueryStatus.Error;
                        command.ErrorMessage = ex.Message;

                        _logger.LogLine($"error executing stock purchase command - Q{command.Id}.");
                        _logger.LogLine($"error details - {ex.Message}.");
                        _logger.LogLine(ex, true);
                    }
                }

                // One save covers every journal and command status in this run. The journals reach
                // the database because DownloadStockPosting passes _localService.Context, the same
                // context the helper saves.
                await UpdateCommandStatusAndRevalidateProductsAndStaffs(downloadProductIds, downloadSupplierIds, downloadUsernames);
                _logger.LogLine("Stock purchase submitted successfully...");
            }
        }

        /// <summary>
        /// Executes downloaded stock adjustment commands from the cloud
        /// </summary>
        /// <param name="commands">The commands to execute</param>
        /// <param name="localDb">The target database service to execute the commands</param>
        /// <param name="cloudDb">The cloud database service</param>
        /// <returns></returns>
        public async Task ExecuteStockAdjustmentCommandsAsync(List<Command> commands,
            IDataService<LocalDbContext> localDb, IDataService<CloudDbContext> cloudDb)
        {
            if (commands.Count > 0)
            {
                _logger.LogLine($"{commands.Count} stock adjustment commands found, preparing to execute...");
                _logger.AddSpace();

                // All adjustments and command updates in this run share this timestamp.
                var stamp = SqlDateTimeFactory.Now;

                // Keyed by product and store together, because stock quantities are held per
                // store.
                var products = new Dictionary<string, ProductStoreStock>();
                var users = new Dictionary<string, User>();
                var downloadProductIds = new List<string>();
                var downloadUsernames = new List<string>();

                foreach (var command in commands)
                {
                    try
                    {
                        _logger.AddSpace();

                        //mark post date
                        command.UpdatedDate = stamp;

                        _logger.LogLine($"executing stock adjustment command - Q{command.Id}...");

                        if (!string.IsNullOrEmpty(command.UniqueKey))
                        {
                            // Idempotency check: an adjustment already saved with this unique key
                            // marks the command Executed without applying it again.
                            var exists = await localDb.Context.StockAdjustments.AnyAsync(x => x.UniqueKey == command.UniqueKey);
                            if (exists)
                            {
                                _logger.LogLine($"stock adjustment with unique key {command.UniqueKey} already exists, skipping command...");
                                command.Status = (int)QueryStatus.Executed;
                                command.ErrorMessage = null;
                                continue;
                            }
                        }

                        //get the query and execute it - convert to local suitable format
                        var model = CommandData<AdjustmentCommandData>.Deserialize(command.DataJson);

                        //validate mandatory references
                        _logger.LogLine($"fetching product for stock adjustment command - Q{command.Id}...");
                        // Composite key, for example "P1|3", so the same product in two stores
                        // keeps two separate cache entries.
                        var productKey = $"{model.ProductId}|{model.StoreId}";
                        var product = products.ContainsKey(productKey) ? products[productKey] :
                            await localDb.Context.ProductStoreStocks.FirstOrDefaultAsync(x => x.UniversalId == model.ProductId && x.StoreId == model.StoreId);
                        // A missing product-store record fails the command and queues the product
                        // id for a later download.
                        if (product == null)
                        {
                            command.Status = (int)QueryStatus.Error;
                            command.ErrorMessage = "The product was not found";
                            _logger.LogLine($"The product {model.ProductId} not found, skipping command...");
                            downloadProductIds.Add(model.ProductId);
                            continue;
                        }

                        //validate stock
                        if (product.Quantity < model.StockOut)
                        {
                            command.Status = (int)QueryStatus.Error;
                            command.ErrorMessage = $"insufficient stock: cannot remove {model.StockOut} from the current stock of {product.Quantity}";
                            _logger.LogLine($"insufficient stock for stock out, skipping command...");
                            continue;
                        }

                        //the user
                        _logger.LogLine($"fetching user for stock adjustment command - Q{command.Id}...");
                        // The user lookup comes after the stock check, so a command with too
                        // little stock fails before the user is looked up.
                        var user = users.ContainsKey(command.Username) ? users[command.Username] :
                            await localDb.Context.Users.FirstOrDefaultAsync(x => x.Username == command.Username);
                        if (user == null)
                        {
                            command.Status = (int)QueryStatus.Error;
                            command.ErrorMessage = $"user {command.Username} was not found";
                            _logger.LogLine($"user {command.Username} not found, skipping command...");
                            downloadUsernames.Add(command.Username);
                            continue;
                        }

                        //create stock adjustment
                        _logger.LogLine($"creating stock adjustment...");
                        // The stock line is priced at the product's current cost price and carries
                        // both StockIn and StockOut from the payload.
                        var adjustment = new StockAdjustment
                        {
                            TypeId = model.CategoryId,
                            Remarks = model.Remarks,
                            UniqueKey = command.UniqueKey,
                            Stock = new Stock
                            {
                                ProductId = product.ProductId,
                                Price = product.CostPrice,
                                EnteredBy = command.Username,
                                StaffId = user.UserId,
                                PercentDiscount = decimal.Zero,
                                EnteredOn = stamp,
                                StockIn = (double)model.StockIn,
                                StockOut = (double)model.StockOut,
                                StoreId = model.StoreId,
                                TypeId = model.Quantity > 0 ? (int)StockTypes.AdjustIn : (int)StockTypes.AdjustOut /*see note below*/,
                            },
                        };

                        //SYNCNOTE:
                        // Business logic should not be coupled at the sync level - otherwise it will be harder to work with in the future when developers
                        // have no idea about areas such as Transfers, sales, etc... (since only adjustments should matter for synchronization)
                        //
                        // To fix that, keep things very simple:
                        // if an adjustment is in, then its an adjustment in...
                        // if an adjustment is out, then its an adjustments out...
                        // we really shouldn't be rigid with our structure and rules during synchronization which could change in
                        // the future

                        //include expiry date if any available
                        if (model.Quantity > 0 && model.Expiry != null && model.Expiry > stamp)
                        {
                            _logger.LogLine("adding expiry date...");
                            adjustment.Stock.ExpiryDate = new ExpiryDate
                            {
                                Date = model.Expiry.Value
                            };
                        }

                        //adjust stock after validations
                        product.Quantity = product.Quantity + model.Quantity;

                        //cache the product update
                        products[productKey] = product;

                        //cache user
                        users[command.Username] = user;

                        //save post to be adjusted
                        _logger.LogLine($"adding the stock adjustment to list...");
                        // Added to the local context only; nothing is written until the helper
                        // runs after the loop.
                        localDb.Context.StockAdjustments.Add(adjustment);

                        //mark as executed, will need no further processing
                        command.Status = (int)QueryStatus.Executed;
                        command.ErrorMessage = null;
                    }
                    catch (Exception ex)
                    {
                        //handle error internally, reprocessing may not be necessary
                        command.Status = (int)QueryStatus.Error;
                        command.ErrorMessage = ex.Message;

                        _logger.LogLine($"error executing stock adjustment command - Q{command.Id}.");
                        _logger.LogLine($"error details - {ex.Message}.");
                        _logger.LogLine(ex, true);
                    }

                    _logger.AddSpace();
                    // Log output is flushed per command, so a long run leaves progress on disk.
                    _logger.SaveLog();
                }

                // No supplier lookup happens for adjustments, so null is passed for transactor
                // ids.
                await UpdateCommandStatusAndRevalidateProductsAndStaffs(downloadProductIds, null, downloadUsernames);
                _logger.LogLine("Stock adjustments submitted successfully...");
            }
        }

        /// <summary>
        /// Updates commands status and revalidates referenced entities for re-download
        /// </summary>
        /// <returns></returns>
        async Task UpdateCommandStatusAndRevalidateProductsAndStaffs(List<string> downloadProductIds = null, List<string> downloadTransactorIds = null, List<string> downloadUsernames = null)
        {
            // Local changes are saved before the cloud ones, so command statuses in the cloud are
            // updated only after the local entities they describe are saved.
            try
            {
                _logger.LogLine($"Submitting local changes...");
                // Saves the service's own local context, which holds the entities added by the
                // execute methods that were given this context.
                await _localService.Context.SaveChangesAsync();
                _logger.LogLine($"Submitting cloud changes...");
                // Writes the status, error message and updated date changes on the tracked cloud
                // commands.
                await _cloudService.Context.SaveChangesAsync();

                // Each id list is optional; a null or empty list is skipped through the
                // null-conditional count check.
                if (downloadProductIds?.Count > 0)
                {
                    _logger.LogLine($"Making {downloadProductIds.Count} products recent for download...");
                    // Marks the listed products in the cloud so the next entity download brings
                    // them to this outlet; missing transactors and users below are handled the
                    // same way.
                    await SyncUtilities.MakeProductRecentForDownload(_cloudService, _logger, downloadProductIds);
                }

                if (downloadTransactorIds?.Count > 0)
                {
                    _logger.LogLine($"Making {downloadTransactorIds.Count} transactors recent for download...");
                    await SyncUtilities.MakeTransactorRecentForDownload(_cloudService, _logger, downloadTransactorIds);
                }

                if (downloadUsernames?.Count > 0)
                {
                    _logger.LogLine($"Making {downloadUsernames.Count} users recent for download...");
                    await SyncUtilities.MakeUserRecentForDownload(_cloudService, _logger, downloadUsernames);
                }
            }
            catch (Exception ex)
            {
                _logger.LogLine("Commands could not be saved because " + ex.Message);
                _logger.LogLine(ex, true);
                // Rethrown after logging, so the calling download method's catch reports that the
                // whole run failed.
                throw;
            }
        }

        /// <summary>
        /// Normalizes batch numbers to comply with local schema constraints.
        /// </summary>
        private static string NormalizeBatchNumber(string batchNumber)
        {
            // Null, empty or whitespace-only input is returned unchanged, so no batch value is
            // made up.
            if (string.IsNullOrWhiteSpace(batchNumber))
            {
                return batchNumber;
            }

            // Example: "  AB   12\tX " becomes "AB 12 X" after trimming and collapsing whitespace
            // runs to single spaces.
            var normalized = Regex.Replace(batchNumber.Trim(), "\\s+", " ");
            if (normalized.Length > LocalExpiryBatchMaxLength)
            {
                // Longer values are cut to the first 50 characters rather than rejected.
                return normalized[..LocalExpiryBatchMaxLength];
            }

            return normalized;
        }

        /// <summary>
        /// Executes outlet transfer commands downloaded from the cloud
        /// </summary>
        /// <param name="commands">The commands to execute</param>
        /// <param name="localDb">The target database service to execute the commands</param>
        /// <param name="cloudDb">The cloud database service</param>
        /// <returns></returns>
        public async Task ExecuteOutletTransferCommandsAsync(List<Command> commands, IDataService<LocalDbContext> localDb, IDataService<CloudDbContext> cloudDb)
        {
            // Non-transfer commands in the list are ignored; if none are transfers, the method
            // returns without saving anything.
            if (commands.Any(x => x.Type == (int)SyncCommandType.OutletTransfer))
            {
                var stamp = SqlDateTimeFactory.Now;
                commands = commands.Where(x => x.Type == (int)SyncCommandType.OutletTransfer).ToList();
                _logger.LogLine($"{commands.Count} transfer commands found, preparing to download...");
                _logger.AddSpace();

                var downloadProductIds = new List<string>();
                var downloadTransactorIds = new List<string>();
                var downloadUsernames = new List<string>();

                //execute each one based on the query type expectation
                foreach (var command in commands)
                {
                    //mark post date
                    command.UpdatedDate = stamp;

                    try
                    {
                        _logger.LogLine($"preparing to download transfer {command.UniqueKey} - Q{command.Id}...");

                        //deserialize the expected object - local queries
                        _logger.LogLine($"reading transfer command reference: {command.UniqueKey}");
                        var model = CommandData<TransferCommandData>.Deserialize(command.DataJson);
                        var transferNo = model.TransferNo;
                        // References are queued before the transfer is stored, so the sender,
                        // products and staff of each transfer processed are marked for re-download
                        // even when they already exist locally.
                        downloadUsernames.Add(model.SentBy);
                        downloadProductIds.AddRange(model.Items.Select(x => x.ProductId).Distinct());
                        // Staff ids from the items go into the transactor list, which the save
                        // helper passes to the transactor download marker.
                        downloadTransactorIds.AddRange(model.Items.Select(x => x.Staff.Id).Distinct());

                        // The raw command JSON is stored as a pending transfer keyed by transfer
                        // number, and the returned action is only logged. Applying the transfer
                        // happens outside this method.
                        var transferAction = await OutletTransferDownloadState.UpsertPendingTransferAsync(
                            localDb,
                            transferNo,
                            command.DataJson,
                            command.Date,
                            SyncPayloadType.Command);
                        _logger.LogLine($"transfer {transferNo} download action: {transferAction}.");

                        //mark the one to be removed from cloud, transfer downloaded successfully
                        _logger.LogLine($"removing command - Q{command.Id} from pending list...");
                        // The cloud command is deleted and saved straight away, so a transfer
                        // stored locally is not downloaded again even if a later command in the
                        // list fails.
                        cloudDb.Context.Commands.Remove(command);
                        await cloudDb.Context.SaveChangesAsync();

                        _logger.LogLine($"command - Q{command.Id} complete.");

                        //mark as executed, will need no further processing
                        _logger.AddSpace();

                        //set the status states for both cloud and local
                        command.Status = (int)QueryStatus.Executed;
                        command.ErrorMessage = null;
                    }
                    catch (Exception ex)
                    {
                        //handle error internally, reprocessing may not be necessary
                        command.Status = (int)QueryStatus.Error;
                        command.ErrorMessage = ex.Message;

                        _logger.LogLine($"error executing query - Q{command.Id}.");
                        _logger.LogLine($"error details - {ex.Message}.");
                        _logger.LogLine(ex, true);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                // Saves both contexts and marks the collected products, transactors and users in
                // the cloud for re-download.
                await UpdateCommandStatusAndRevalidateProductsAndStaffs(downloadProductIds, downloadTransactorIds, downloadUsernames);
                _logger.LogLine("Transfer downloaded successfully...");
            }
        }

        /// <summary>
        /// Executes downloaded queries in the local database and deletes the ones in the cloud
        /// </summary>
        /// <param name="downloads">The queries to execute</param>
        /// <param name="localDb">The local database to update</param>
        /// <param name="cloudDb">The cloud database to remove the queries</param>
        /// <param name="batchSize">The number of queries to execute at a go</param>
        /// <returns></returns>
        async Task ExecuteDownloads(List<Data.Cloud.Entities.Query> downloads,
            IDataService<LocalDbContext> localDb, IDataService<CloudDbContext> cloudDb,
            int batchSize = 1)
        {
            // An empty list returns before anything is logged or run.
            if (downloads.Count == 0) return;

            foreach (var d in downloads.Where(x => x.TypeId == (int)SyncObject.Journal && x.Script.Contains("PointOfSaleId")))
            {
                d.Script = SyncUtilities.FixMergeScript(d.Script);
            }

            // A zero or negative batch size falls back to 1, which also keeps the integer division
            // below from dividing by zero.
            batchSize = batchSize <= 0 ? 1 : batchSize;
            _logger.LogLine($"{downloads.Count} queries found, preparing to execute...");
            _logger.AddSpace();

            // Items are grouped by position divided by batchSize. Example: 7 queries with
            // batchSize 3 give indexes 0-2, 3-5 and 6, so batches of 3, 3 and 1, in the original
            // date order.
            var batches = downloads
                .Select((x, index) => new { x, index })
                .GroupBy(x => x.index / batchSize)
                .Select(group => group.Select(x => x.x).ToList())
                .ToList();

            foreach (var batch in batches)
            {
                // The scripts of a batch are joined with newlines and sent as one command to the
                // local database.
                var script = string.Join("\n", batch.Select(itm => itm.Script));
                // The delete statements are built from the cloud ids of the same batch, so only
                // queries that ran locally are removed.
                var deleteSql = string.Join("\n", batch.Select(itm => $"DELETE FROM Queries WHERE Id = {itm.Id};"));
                try
                {
                    _logger.LogLine($"Executing batch of {batch.Count} queries...");
                    await localDb.ExecuteAsync(script);

                    _logger.LogLine($"Removing {batch.Count} queries from pending list...");
                    // Runs only if the local script succeeded; a failed batch keeps its queries in
                    // the cloud, where a later fetch can pick them up again.
                    await cloudDb.ExecuteAsync(deleteSql);

                    _logger.LogLine($"Batch of {batch.Count} queries complete.");
                }
                catch (Exception ex)
                {
                    // Batch errors are logged and the loop goes on, so one bad batch does not
                    // block the batches after it.
                    _logger.LogLine("Error executing batch of queries.");
                    _logger.LogLine("Error details - " + ex.Message + ".");
                }

                _logger.AddSpace();
                _logger.SaveLog();
            }
        }
        #endregion

        #region Download - specific
        /// <summary>
        /// Downloads new stock purchase documents
        /// </summary>
        async Task DownloadStockPosting()
        {
            try
            {
                _logger.LogLine("downloading new stock purchase commands...");

                var commands = await GetCommandsAsync(SyncCommandType.StockPurchase);
                _logger.LogLine($"executing {commands.Count} stock purchase commands...");
                _logger.AddSpace();

                // The service's own local context is passed here, so the journals added during
                // execution are the ones the save helper later writes.
                await ExecuteStockPurchaseCommandsAsync(commands, _localService.Context);
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                // Catches failures from fetching, executing or saving, including the exception
                // rethrown by the save helper.
                _logger.LogLine($"error applying stock purchase commands.");
                _logger.LogLine($"error details - {ex.Message}.");
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads old stock postings
        /// </summary>
        /// <returns></returns>
        async Task DownloadOldStockPostingAsync()
        {
            string sql = string.Empty;

            try
            {
                _logger.LogLine("downloading stock postings...");

                // Unlike DownloadCommandsAsync, this fetch has no size limit and no retry filter:
                // every stock posting query for the outlet is loaded, oldest first.
                var downloads = await _cloudService.Context.Queries.Where(
                    x => x.OutletId == _context.LocalConfig.OutletId
                    && x.TypeId == (int)SyncObject.StockPosting)
                    .OrderBy(x => x.Date).ToListAsync();

                _logger.LogLine($"executing {downloads.Count} stock postings...");
                _logger.AddSpace();

                // No batch size is passed, so the default of 1 runs and deletes each query on its
                // own.
                await ExecuteDownloads(downloads, _localService, _cloudService);
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                // Only the message is logged; the sql variable is never assigned in this method,
                // so an empty line follows.
                _logger.LogLine($"error details - {ex.Message}.");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads new stock adjustment commands
        /// </summary>
        /// <returns></returns>
        async Task DownloadNewStockAdjustmentsAsync()
        {
            try
            {
                _logger.LogLine("downloading new stock adjustment commands...");

                // Fetches new adjustment commands for this outlet, oldest first, so adjustments to
                // the same product apply in date order.
                var commands = await GetCommandsAsync(SyncCommandType.StockAdjustment);
                _logger.LogLine($"executing {commands.Count} stock adjustment commands...");
                _logger.AddSpace();

                // Receives the service's own contexts, the same ones saved by the helper at the
                // end of execution.
                await ExecuteStockAdjustmentCommandsAsync(commands, _localService, _cloudService);
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"error applying stock adjustment commands.");
                _logger.LogLine($"error details - {ex.Message}.");
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads old stock adjustments
        /// </summary>
        /// <returns></returns>
        async Task DownloadOldStockAdjustmentsAsync()
        {
            string sql = string.Empty;

            try
            {
                _logger.LogLine("downloading old stock adjustment commands...");

                // Loads every raw stock adjustment query for the outlet with no size or retry
                // limit, ordered by date.
                var downloads = await _cloudService.Context.Queries.Where(
                    x => x.OutletId == _context.LocalConfig.OutletId
                    && x.TypeId == (int)SyncObject.StockAdjustment)
                    .OrderBy(x => x.Date).ToListAsync();

                _logger.LogLine($"executing {downloads.Count} stock adjustments...");
                _logger.AddSpace();

                // Runs each query in its own batch of one, using the default batch size, so one
                // failing statement does not hold back the others.
                await ExecuteDownloads(downloads, _localService, _cloudService);
                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine($"error details - {ex.Message}.");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }
        #endregion
    }
}
