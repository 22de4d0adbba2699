/*
 * Synchronises a local store database with an online shop database in both directions. The
 * constructor sets up a file logger, the local and web data services and both configurations. It
 * throws unless online sales are enabled both locally and in the business limits and the web
 * database version matches the expected one, so each sync method can assume a checked connection.
 * DownloadOrders turns paid web orders that are not yet downloaded into local invoices, adds bank
 * deposits and cloud upload queue entries where they apply, then flags each order as downloaded
 * online. UploadStocks runs the SQL generators section by section and executes their scripts on
 * the web database. Both methods log and swallow errors at several levels and save the log as they
 * go.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Data;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Models;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Hashing;
using ValbeVan.Common;
using ValbeVan.Common.Models;
using ValbeVan.Sync.Core;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;
using ValbeVan.Sync.Data.Web;
using ValbeVan.Sync.Data.Web.Entities;
using ValbeVan.Sync.Factories;
using ValbeVan.Sync.Web.SqlGenerators;
using IFileProvider = ValbeVan.Common.Desktop.Abstractions.IFileProvider;

namespace ValbeVan.Sync.Web
{
    public class WebStoreSync
    {
        /// <summary>
        /// All the checks run here. An empty local AppConfig table, disabled online sales, a second
        /// failed web config query or a version mismatch each throw out of the constructor, so no
        /// instance exists for a store that cannot sync.
        /// </summary>
        public WebStoreSync(BusinessEssentials e, IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
            var localConfig = ValbeVan.Backup.ConfigFactory.GetConfig();
            _localService = ContextFactory.CreateLocalDataService(localConfig);
            _businessLimit = e.BusinessLimit;

            // Logging setup
            _fileLogger = new FileLogger(
                rootPath: $@"c:\storesync\logs\webstore\",
                fileName: $"log-{DateTime.Now:yyMMddHHmmssffff}",
                fileProvider: _fileProvider, "WebStoreSync"
            );

            _fileLogger.LogLine("Preparing to run webstore synchronizations...");
            _fileLogger.AddSpace();

            // The log folder is created here, before the first SaveLog call further down.
            if (!Directory.Exists(@$"c:\storesync\logs\webstore\"))
            {
                _fileLogger.LogLine("Creating sync log folder...");
                Directory.CreateDirectory(@$"c:\storesync\logs\webstore\");
            }

            _fileLogger.AddSpace();
            _fileLogger.LogLine("Clearing stale logs...");
            _fileLogger.AddSpace();

            _fileLogger.ClearStaleLog();


            // Load configurations
            _fileLogger.LogLine("Loading local configurations...");
            // First throws if the local AppConfig table has no rows. The single row read here is
            // kept for the lifetime of the instance, so DownloadOrders and UploadStocks do not see
            // later edits to it.
            _localConfig = _localService.Context.AppConfig.First();
            _batchSize = _localConfig.SyncBatchSize;
            _fileLogger.LogLine($"Batch size is set at {_batchSize}");
            _fileLogger.AddSpace();

            // Initialize services
            _shopService = new CloudService(_localService);
            _bankDepositHasher = new BankDepositHasher();

            _fileLogger.LogLine("Checking web store synchronization status...");

            // Check if both local and cloud configurations are enabled
            if (!_localConfig.EnableOnlineSales || !_businessLimit.WebActive)
            {
                throw new InvalidOperationException(
                    "E-commerce service is not enabled, please contact System Administrator.");
            }

            _fileLogger.SaveLog();
            _fileLogger.AddSpace();

            // Initialize web database context
            _fileLogger.LogLine("Creating web data context...");
            _webService = ContextFactory.CreateWebStoreDataService(_businessLimit);


            Config? webConfig;
            const string sql = "SELECT TOP (1) * FROM Configs";

            // One retry: the first failure is logged and saved, then the query runs once more
            // outside any handler, so a second failure leaves the constructor.
            try
            {
                _fileLogger.LogLine("Loading web configurations...");
                _fileLogger.AddSpace();
                webConfig = _webService.QueryFirstOfDefault<Config>(sql);
            }
            catch (Exception exception)
            {
                _fileLogger.LogLine(exception.Message);
                _fileLogger.LogLine(exception, true);
                _fileLogger.AddSpace();

                _fileLogger.LogLine("Attempting to Load web configurations again...");
                _fileLogger.AddSpace();

                _fileLogger.SaveLog();

                webConfig = _webService.QueryFirstOfDefault<Config>(sql);
            }


            _fileLogger.LogLine("Checking database compatibility...");
            _fileLogger.AddSpace();

            // Requires an exact match between the version this build expects and the one stored in
            // the web Configs row; any difference, older or newer, throws.
            if (e.Version.WebStoreDBVersion != webConfig.Version)
            {
                _fileLogger.LogLine("Database is incompatible...");
                _fileLogger.LogLine("Expected database version is " + e.Version.WebStoreDBVersion + "...");
                _fileLogger.LogLine("Current database version is " + webConfig.Version + "...");
                _fileLogger.AddSpace();
                throw new InvalidOperationException("The database is incompatible");
            }

            _fileLogger.SaveLog();
        }

        /// <summary>
        /// Three handler levels are nested here. The per-order catch keeps one bad order from
        /// stopping the others, the middle one covers fetching the orders and the loop, and the
        /// outer one covers the rest, so the method still writes its closing banner.
        /// </summary>
        public async Task DownloadOrders()
        {
            try
            {
                _fileLogger.LogLine("Preparing to download data...");
                _fileLogger.AddSpace();

                // Declared outside the loop so that the middle handler can still log which order
                // was in hand if an exception escapes the per-order handler.
                OrderView? currentOrder = null;

                try
                {
                    _fileLogger.LogLine("Retrieving web pending orders...");
                    _fileLogger.AddSpace();


                    //prepare orders
                    var orders = await GetOrders();


                    if (orders.Count > 0)
                    {
                        _fileLogger.LogLine("Found some pending orders, now downloading as invoices...");

                        foreach (var order in orders)
                        {
                            try
                            {
                                currentOrder = order;
                                _fileLogger.AddSpace();

                                _fileLogger.LogLine($"Processing order {order.Ref}...");
                                // The web reference with a WEB prefix, so Ref 1052 gives WEB1052.
                                // The same string is the invoice number and the bank deposit
                                // reference that BankDepositExists searches for.
                                var invoiceNo = "WEB" + order.Ref;
                                // Create and populate local invoice from web data
                                var inv = new Invoice
                                {
                                    InvoiceNo = invoiceNo,
                                    Customer = order.Name,
                                    EnteredBy = "system",
                                    EnteredOn = DateTime.Now,
                                    Pages = order.OrderItems.Count / 20,
                                    TypeId = 0,
                                    StatusId = 0,
                                    ProfileId = 0,
                                    PrintCount = 0,
                                };
                                // Each web line becomes an invoice line. A WholesaleId of zero or
                                // less is stored as null, so only positive ids link a wholesale
                                // price.
                                inv.InvoiceItems.AddRange(order.OrderItems.Select(x =>
                                    new InvoiceItem
                                    {
                                        ProductId = x.ProductId,
                                        Quantity = x.Quantity,
                                        TypeId = 0,
                                        WholeSaleId = x.WholesaleId > 0 ? x.WholesaleId : null,
                                    }));
                                
                                // The deposit lookup comes last, so the local query runs only once
                                // the cheaper checks pass. A null AmountPaid makes the lifted
                                // comparison AmountPaid > 0 false, so AmountPaid.Value below
                                // always has a value. The lookup also stops a rerun from adding a
                                // second deposit when an earlier run saved the invoice but did not
                                // flag the order online.
                                if (order.StatusId == OnlineOrderStatus.Paid &&
                                    order.AmountPaid > 0 &&
                                    (order.TypeId == (int)OnlineOrderPaymentTypes.Online || order.TypeId == (int)OnlineOrderPaymentTypes.BankDeposit) &&
                                    !await BankDepositExists(invoiceNo))
                                {
                                    // The hash is computed over the same amount, references,
                                    // payment mode and date that BankDeposit.Create receives, and
                                    // is stored with the deposit.
                                    var bankDepositHashData = BankDepositHashData.Create(
                                        order.AmountPaid.Value,
                                        invoiceNo,
                                        invoiceNo,
                                        PaymentMode.Web,
                                        order.Date
                                    );

                                    var bankDepositHash = _bankDepositHasher.ComputeHash(bankDepositHashData);

                                    var bankDeposit = BankDeposit.Create(
                                        order.AmountPaid.Value,
                                        invoiceNo,
                                        invoiceNo,
                                        PaymentMode.Web,
                                        1,
                                        0,
                                        order.Name,
                                        order.Date,
                                        "system",
                                        false,
                                        $"Payment downloaded for online order: {order.Ref}",
                                        bankDepositHash
                                    );

                                    // The deposit is only tracked here; the same SaveChangesAsync
                                    // that writes the invoice writes it too.
                                    _localService.Context.BankDeposits.Add(bankDeposit);
                                }
                                
                                
                                //Save order and its items
                                _localService.Context.Invoices.Add(inv);
                                // Saving first gives inv.InvoiceId its generated value, which both
                                // raw scripts that follow need, so they must stay after this call.
                                await _localService.Context.SaveChangesAsync();
                                // The 20 matches the divisor of the Pages value set above, where
                                // integer division gives 45 items 2 pages.
                                await _localService.ExecuteAsync(SqlFactory.GetBatchInvoiceItemsScript(inv.InvoiceId, 20));
                                // Its lines' StockValue and IsWholeSale, as the till's invoice save fills them.
                                await _localService.Context.Database.ExecuteSqlRawAsync(SqlFactory.GetInvoiceStockValuesScript(), inv.InvoiceId);


                                _fileLogger.LogLine($"Order {order.Ref} processed, updating it online...");
                                // update the order
                                await _webService.ExecuteAsync(
                                    $"UPDATE Orders set Downloaded = 1 WHERE Id = {order.Id};\n"
                                );


                                //queue for upload if autosync is On
                                if (_localConfig.SyncMode != SyncMode.Off && _businessLimit.CloudActive)
                                {
                                    _fileLogger.LogLine($"Queuing Invoice - {invoiceNo} to be upload to the cloud...");
                                    var invoiceView = _shopService.GetInvoice(invoiceNo);

                                    if (invoiceView is not null)
                                    {
                                        var items = _shopService.GetInvoiceItems(invoiceView.Id);
                                        var sql = SqlFactory.GetInvoiceUpload(invoiceView, items, _localConfig.OutletId);

                                        //Adding batch query
                                        _localService.Context.BatchQueries.Add(new BatchQuery
                                        {
                                            Date = DateTime.Now,
                                            OutletId = 0,
                                            TypeId = (int)SyncObject.Invoice,
                                            ObjectId = invoiceView.Id,
                                            FunctionId = (int)SyncFunctions.Update,
                                            Query = sql
                                        });
                                        // The queued query is saved in a second SaveChangesAsync,
                                        // after the web flag has been set.
                                        await _localService.Context.SaveChangesAsync();
                                    }
                                }

                                _fileLogger.LogLine($@"Order {order.Ref} updated it online");
                            }
                            catch (Exception e)
                            {
                                _fileLogger.LogLine(
                                    $"Error occurred while processing order {order.Ref}, moving on to the next order.");
                                _fileLogger.LogLine($"error details - {e.Message}.");
                                LogOrderContext(order);
                                _fileLogger.LogLine(e, true);
                                // Drops the tracked entities of the failed order (invoice,
                                // deposit, batch query) so the next order's SaveChangesAsync does
                                // not try to insert them again.
                                _localService.Context.ChangeTracker.Clear();
                                _fileLogger.AddSpace();
                                _fileLogger.SaveLog();
                            }
                        }

                        _fileLogger.AddSpace();
                    }
                    else
                    {
                        _fileLogger.LogLine("There are no pending orders, exiting...");
                    }

                    _fileLogger.AddSpace();
                    _fileLogger.LogLine("order synchronization complete.");
                    _fileLogger.AddSpace();
                }
                catch (Exception ex)
                {
                    _fileLogger.LogLine("Error occurred while uploading data to the web");
                    _fileLogger.LogLine($"error details - {ex.Message}.");
                    if (currentOrder != null)
                    {
                        LogOrderContext(currentOrder);
                    }

                    _fileLogger.LogLine(ex, true);
                    _fileLogger.AddSpace();
                }

                _fileLogger.SaveLog();
            }
            catch (Exception ex)
            {
                _fileLogger.LogLine($"Error occurred while running web sync:\n{ex.Message}.");
                _fileLogger.LogLine(ex, true);
                _fileLogger.AddSpace();
            }

            // The closing banner is written whether or not any handler above ran.
            _fileLogger.AddSpace();
            _fileLogger.LogLine("End of download section of webstore synchronization");
            _fileLogger.AddSpace();
            _fileLogger.LogLine("==========================================================");
            _fileLogger.AddSpace();
            _fileLogger.SaveLog();
        }

        /// <summary>
        /// Include loads each order's items in the same query. Every paid order not yet flagged
        /// Downloaded is loaded at once, with no batch limit.
        /// </summary>
        private async Task<List<OrderView>> GetOrders()
        {
            return await _webService.Context.Orders.AsQueryable()
                .Include(u => u.OrderItems)
                .Where(u => u.StatusId == OnlineOrderStatus.Paid && !u.Downloaded)
                .ToListAsync();
        }

        /// <summary>
        /// Nine sections run in a fixed order, each inside its own handler, so a failing section is
        /// logged and the next one still runs. The attribute sections run attributes, then
        /// attribute values, then product links, so the rows a later script refers to are sent
        /// first. ExecuteCloudCommand reports a failure by returning false instead of throwing. In
        /// every section except products, a failed script is therefore logged there and the section
        /// still logs its Updated line.
        /// </summary>
        public async Task UploadStocks()
        {
            try
            {
                _fileLogger.LogLine("preparing to upload changes...");
                _fileLogger.AddSpace();


                try
                {
                    // execute sync of products

                    _fileLogger.LogLine("Synchronizing products...");
                    _fileLogger.AddSpace();


                    _fileLogger.LogLine("Fetching data from the local db....");
                    _fileLogger.AddSpace();

                    // Categories
                    try
                    {
                        _fileLogger.LogLine("Compiling categories list....");
                        ExecuteCloudCommand(await CategoryUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Categories list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    // The log is saved after every section, so each section's outcome is written
                    // out before the next one starts.
                    _fileLogger.SaveLog();
                    // end Categories


                    // Manufacturers
                    try
                    {
                        _fileLogger.LogLine("Compiling manufacturers list....");
                        ExecuteCloudCommand(await ManufacturerUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Manufacturers list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end Manufacturers


                    // Brands
                    try
                    {
                        _fileLogger.LogLine("Compiling brands list....");
                        ExecuteCloudCommand(await BrandUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Brands list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end Brands


                    // Products
                    try
                    {
                        _fileLogger.LogLine("Compiling products / stock list....");
                        // Unlike most of the generators, this one returns a list of scripts, and
                        // it takes the outlet id and WebSafeQuantity from the local configuration.
                        var batches = await ProductUploadSqlGenerator.Generate(_localService, _localConfig.OutletId, _localConfig.WebSafeQuantity);
                        _fileLogger.LogLine($"Found {batches.Count} batch of products to upload...");
                        var i = 0;
                        foreach (var batch in batches)
                        {
                            // i++ logs zero-based numbers, so three batches log 0, 1 and 2.
                            _fileLogger.LogLine($"Updating batch {i++}");
                            // Only this section checks the return value. The first failed batch
                            // throws into the section handler, so no later batch runs after a
                            // failure.
                            if (!ExecuteCloudCommand(SqlFactory.WrapSqlTryBlock(batch)))
                            {
                                throw new Exception("Product upload batch failed. Stale product deactivation was skipped.");
                            }
                        }

                        _fileLogger.LogLine("Products list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end Products



                    // Prices

                    try
                    {
                        _fileLogger.LogLine("Compiling prices list....");
                        var batches = await PriceUploadSqlGenerator.Generate(_localService, _localConfig.OutletId);
                        var i = 0;
                        foreach (var batch in batches)
                        {
                            _fileLogger.LogLine($"Updating batch {i++}");
                            // The result is ignored here, so ExecuteCloudCommand logs a failed
                            // price batch and the next batch still runs.
                            ExecuteCloudCommand(batch);
                        }

                        _fileLogger.LogLine("Prices list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end Prices


                    // Wholesale
                    try
                    {
                        _fileLogger.LogLine("Compiling wholesale items list....");
                        ExecuteCloudCommand(await WholesaleUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Wholesale item list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end Wholesale


                    // Attributes
                    try
                    {
                        _fileLogger.LogLine("Compiling attributes list....");
                        this.ExecuteCloudCommand(await AttributeUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Attributes list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end Attributes


                    // AttributeValues
                    try
                    {
                        _fileLogger.LogLine("Compiling attribute values list....");
                        this.ExecuteCloudCommand(await AttributeValueUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Attribute values list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end AttributeValues


                    // AttributeValuesProduct
                    try
                    {
                        _fileLogger.LogLine("Compiling product attributes list....");
                        this.ExecuteCloudCommand(await AttributeValueProductUploadSqlGenerator.Generate(_localService));
                        _fileLogger.LogLine("Product attributes list Updated");
                        _fileLogger.AddSpace();
                    }
                    catch (Exception e)
                    {
                        _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                        _fileLogger.LogLine(e, true);
                        _fileLogger.AddSpace();
                    }

                    _fileLogger.SaveLog();
                    // end AttributeValuesProduct

                    _fileLogger.AddSpace();
                    _fileLogger.LogLine("Product synchronization complete.");
                    _fileLogger.AddSpace();
                }
                catch (Exception ex)
                {
                    _fileLogger.LogLine("Error occurred while uploading data to the web");
                    _fileLogger.LogLine($"error details - {ex.Message}.");
                    _fileLogger.LogLine(ex, true);
                    _fileLogger.AddSpace();
                }
                // end wrapping try in a try...

                _fileLogger.AddSpace();
                _fileLogger.SaveLog();
            }
            catch (Exception ex)
            {
                _fileLogger.LogLine($"Error occurred while running web sync:\n{ex.Message}.");
                _fileLogger.LogLine(ex, true);
                _fileLogger.AddSpace();
            }

            _fileLogger.AddSpace();
            _fileLogger.LogLine("End of upload section of webstore synchronization");
            _fileLogger.AddSpace();
            _fileLogger.LogLine("==========================================================");
            _fileLogger.AddSpace();
            _fileLogger.SaveLog();
        }

        // execution functions

        private async Task ExecuteCloudCommandAsync(string? sql)
        {
            // The asynchronous counterpart of ExecuteCloudCommand, without a result. Null or empty
            // SQL does nothing, and a failure is logged together with the full SQL text and then
            // swallowed.
            try
            {
                if (string.IsNullOrEmpty(sql))
                {
                    return;
                }

                _fileLogger.LogLine("updating the cloud...");
                await _webService.ExecuteAsync(PadWithComment(sql));
                _fileLogger.AddSpace();
            }
            catch (Exception e)
            {
                _fileLogger.AddSpace();
                _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                _fileLogger.LogLine(e, true);
                _fileLogger.AddSpace();
                _fileLogger.AddSpace();
                _fileLogger.LogLine(sql);
                _fileLogger.AddSpace();
                return;
            }
        }

        /// <summary>
        /// Runs one script on the web database. Null or empty SQL counts as success, so an empty
        /// generator result never stops the product batches. Any exception is logged with the full
        /// SQL text and turned into false, so callers only see a failure if they check the result.
        /// </summary>
        private bool ExecuteCloudCommand(string? sql)
        {
            try
            {
                if (string.IsNullOrEmpty(sql))
                {
                    return true;
                }

                _fileLogger.LogLine("updating the cloud...");
                _webService.Execute(PadWithComment(sql));
                _fileLogger.AddSpace();
                return true;
            }
            catch (Exception e)
            {
                _fileLogger.AddSpace();
                _fileLogger.LogLine($"Terminated, because {e.Message}, moving on...");
                _fileLogger.LogLine(e, true);
                _fileLogger.AddSpace();
                _fileLogger.AddSpace();
                _fileLogger.LogLine(sql);
                _fileLogger.AddSpace();
                return false;
            }
        }

        private static string PadWithComment(string sql) => "/* WebStoreSync - ValbeVanSync */\n\n" + sql;

        /// <summary>
        /// Writes the order fields needed to trace a failure; a null OrderItems collection is
        /// logged as 0 items instead of throwing.
        /// </summary>
        private void LogOrderContext(OrderView order)
        {
            _fileLogger.LogLine("Current web order context:");
            _fileLogger.LogLine($"  Id: {order.Id}");
            _fileLogger.LogLine($"  Ref: {order.Ref}");
            _fileLogger.LogLine($"  Customer: {order.Name}");
            _fileLogger.LogLine($"  Status: {order.StatusId}");
            _fileLogger.LogLine($"  TypeId: {order.TypeId}");
            _fileLogger.LogLine($"  Date: {order.Date:yyyy-MM-dd HH:mm:ss}");
            _fileLogger.LogLine($"  AmountPaid: {order.AmountPaid}");
            _fileLogger.LogLine($"  Items: {order.OrderItems?.Count ?? 0}");
        }

        /// <summary>
        /// Counts the local bank deposits whose Reference equals the invoice number, and any count
        /// above zero means a deposit exists. Single quotes are doubled before the value goes into
        /// the SQL, so O'Brien would become O''Brien inside the literal.
        /// </summary>
        private async Task<bool> BankDepositExists(string invoiceNo)
        {
            var count = await _localService.QueryFirstOfDefaultAsync<int>(
                "select count(*) from BankDeposits where Reference = '" + invoiceNo?.Replace("'", "''") + "'"
            );

            return count > 0;
        }

        private readonly int _batchSize;
        /// <summary>
        /// The local store database, shared by the order download, the bank deposit check and every
        /// upload generator.
        /// </summary>
        private readonly IDataService<LocalDbContext> _localService;
        /// <summary>
        /// The web shop database, created from the business limits once the online sales check has
        /// passed.
        /// </summary>
        private readonly IDataService<WebDbContext> _webService;
        private readonly AppConfig _localConfig;
        /// <summary>
        /// Supplies the WebActive check in the constructor and the CloudActive check before
        /// invoices are queued.
        /// </summary>
        private readonly BusinessLimit _businessLimit;

        // services
        private readonly CloudService _shopService;
        private readonly IBankDepositHasher _bankDepositHasher;


        // logger and file provider
        private readonly IFileLogger _fileLogger;
        private readonly IFileProvider _fileProvider;
    }
}
