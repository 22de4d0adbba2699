/*
 * Pushes the local catalogue, stock, price, wholesale and attribute data to a web store database,
 * and pulls paid-up web orders back as local invoices. The constructor does all the gating: it
 * refuses to build unless online sales are enabled, opens the web data context and checks the web
 * schema version, so `DownloadOrders` and `UploadStocks` assume `_webDb` is ready. The upload side
 * turns lists from `ShopService` into batches of T-SQL text through the `GenerateQuery` overloads
 * and sends them through `ExecuteCloudCommand`. Every step writes progress to the shared `Logger`,
 * and each section traps its own errors so a failed step is logged and the run goes on.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Data;
using ValbeVan.Objects;
using ValbeVan.Sync.Data.Shop;

#endregion

namespace ValbeVan.Sync
{
    /// <summary>
    /// Instances come only from the internal constructor, which throws rather than returning a
    /// half-ready object, so callers must be ready for `InvalidOperationException` at construction.
    /// </summary>
    public class WebStoreSync
    {
        /// <summary>
        /// Page size for every batched upload loop, read once from `SyncBatchSize`.
        /// </summary>
        private readonly int _batchSize;
        private readonly SyncToolVersion _version;
        private readonly Entities.Local.DBDataContext _localDb;
        /// <summary>
        /// Web store context, created in the constructor from `BusinessLimit.WebString` with a long
        /// command timeout; every statement the class sends to the cloud goes through it.
        /// </summary>
        private readonly Entities.Web.DBDataContext _webDb;
        /// <summary>
        /// Supplies `OutletId`, `WebSafeQuantity`, `SyncMode` and the online-sales switch used
        /// throughout.
        /// </summary>
        private readonly Entities.Local.AppConfig _localConfig;
        private readonly BusinessLimit _businessLimit;
        private readonly DataService _localDataService;
        /// <summary>
        /// Source of every list the upload sections send to the web store.
        /// </summary>
        private readonly ShopService _shopService;
        private readonly Logger _logger;

        internal WebStoreSync(SyncToolVersion version,
            Entities.Local.DBDataContext localDb,
            Entities.Local.AppConfig localConfig,
            BusinessLimit businessLimit,
            Logger logger,
            DataService localDataService,
            ShopService shopService)
        {
            _version = version;
            _localDb = localDb;
            _localConfig = localConfig;
            _businessLimit = businessLimit;
            _logger = logger;
            // Kept separately because every upload loop uses it to slice lists; the logged value
            // below is this one.
            _batchSize = localConfig.SyncBatchSize;
            _localDataService = localDataService;
            _shopService = shopService;

            _logger.LogLine("Preparing to run webstore synchronizations...");
            _logger.AddSpace();
            _logger.LogLine(string.Format("Batch size is set at {0}", _batchSize));
            _logger.AddSpace();

            _logger.LogLine("Checking web store synchronization status...");

            // Both switches must be on; the check comes before the web context is created, so a
            // disabled store never opens a web connection.
            if (!_localConfig.EnableOnlineSales || !businessLimit.WebActive)
                throw  new InvalidOperationException("E-commerce service is not enabled, please contact System Administrator.");

            _logger.AddSpace();
            _logger.LogLine("Creating web data context...");
            // The connection string comes from `BusinessLimit`, not from the local config.
            _webDb = new Entities.Web.DBDataContext(businessLimit.WebString);

            _logger.LogLine("preparing cloud command handler...");

            // `DataContext.CommandTimeout` is in seconds, so each web command may run up to 15
            // minutes; the large generated upsert batches rely on this.
            _webDb.CommandTimeout = 900;

            Entities.Web.Config c;

            try
            {
                _logger.LogLine("Loading web configurations...");
                _logger.AddSpace();

                // `First()` throws on an empty `Configs` table as well as on connection errors;
                // the catch below treats both alike.
                c = _webDb.Configs.First();
            }
            catch (Exception ex1)
            {
                // One retry only: the error is logged, and if the second `First()` also throws,
                // that exception leaves the constructor and the object is never built.
                _logger.LogLine(ex1.Message);
                _logger.AddSpace();
                _logger.LogLine("Attempting to Load web configurations again...");
                _logger.AddSpace();

                c = _webDb.Configs.First();
            }

            _logger.LogLine("Checking database compatibility...");
            _logger.AddSpace();

            // Exact match required: a web schema that is either older or newer than
            // `WebStoreDBVersion` stops construction.
            if (version.WebStoreDBVersion != c.Version)
            {
                _logger.LogLine("Database is incompatible...");
                _logger.LogLine("Expected database version is " + version.WebStoreDBVersion + "...");
                _logger.LogLine("Current database version is " + c.Version + "...");
                _logger.AddSpace();
                throw new InvalidOperationException("The database is incompatible");
            }
        }

        /// <summary>
        /// Imports each qualifying web order as a local invoice, marks it downloaded on the web,
        /// and may queue the invoice for cloud upload. Errors in the import are caught by the inner
        /// handler, which logs them and abandons the rest of the loop, so orders after a failing
        /// one wait for the next run. The outer handler only catches what escapes the inner block,
        /// such as a failing `SaveLog`. The log is saved at the end either way.
        /// </summary>
        public void DownloadOrders()
        {
            try
            {
                _logger.LogLine("Preparing to download data...");
                _logger.AddSpace();

                try
                {
                    _logger.LogLine("Retrieving web pending orders...");
                    _logger.AddSpace();

                    // Only orders with status 3 that have not yet been flagged `Downloaded`;
                    // `ToList` runs the query once, so orders added during the loop are not picked
                    // up.
                    var orders = _webDb.Orders.Where(x => x.StatusId == 3 && !x.Downloaded).ToList();

                    if (orders.Count > 0)
                    {
                        _logger.LogLine("Found some pending orders, now downloading as invoices...");

                        foreach (var o in orders)
                        {
                            _logger.AddSpace();

                            _logger.LogLine(string.Format("Processing order {0}...", o.Ref));

                            // Local invoice numbers are the web order reference with a `WEB`
                            // prefix; the same value is later used to look the invoice up in
                            // `vw_Invoices`.
                            var invoiceNo = "WEB" + o.Ref;

                            // `Pages` uses integer division by 20: 45 items give 2, 19 items give
                            // 0.
                            var invoice = new Entities.Local.Invoice
                            {
                                InvoiceNo = invoiceNo,
                                Customer = o.AspNetUser.Name,
                                EnteredBy = "system",
                                EnteredOn = DateTime.Now,
                                Pages = o.OrderItems.Count/20,
                                TypeId = 0,
                                StatusId = 0,
                                ProfileId = 0,
                                PrintCount = 0
                            };

                            invoice.InvoiceItems.AddRange(o.OrderItems.Select(x => new Entities.Local.InvoiceItem
                            {
                                ProductId = x.ProductId,
                                Quantity = x.Quantity,
                                TypeId = 0,
                                WholeSaleId = x.WholesaleId <= 0 ? (int?) null : x.WholesaleId
                            }));

                            _localDb.Invoices.InsertOnSubmit(invoice);
                            // Submitting here, before the script call below, means the invoice and
                            // its items are written locally before anything else touches them.
                            _localDb.SubmitChanges();

                            // Runs a script from `SqlFactory`, built from the new `InvoiceId` and
                            // the page size 20, against the local database.
                            _localDb.ExecuteCommand(
                                SqlFactory.GetBatchInvoiceItemsScript(invoice.InvoiceId, 20));

                            _logger.LogLine("Order " + o.Ref + " processed, updating it online...");

                            // The web flag is set only after the local insert succeeded; if this
                            // update fails, the order stays pending on the web even though the
                            // local invoice already exists.
                            var cmd = string.Format("UPDATE Orders set Downloaded = 1 WHERE Id = {0};\n", o.Id);

                            _webDb.ExecuteCommand(cmd);

                            // Cloud queuing happens only when the local sync mode is not `Push`
                            // and the cloud service is active; otherwise the invoice stays local.
                            if (_localConfig.SyncMode != (int) SyncMode.Push && _businessLimit.CloudActive)
                            {
                                _logger.LogLine("Queuing Invoice - " + invoiceNo + " to be upload to the cloud...");

                                // Reloads the invoice through the view by its number, doubling
                                // single quotes for the SQL literal; a null result just skips
                                // queuing.
                                var invoiceView =
                                    _localDataService.QueryFirstOfDefault<InvoiceView>(
                                        "SELECT * FROM vw_Invoices WHERE (InvoiceNo = '" + invoiceNo.Replace("'", "''") + "')");

                                if (invoiceView != null)
                                {
                                    // Items are fetched by the view's `Id`, which is the same id
                                    // stored as `ObjectId` on the queued row.
                                    var itemViews =
                                        _localDataService.Query<InvoiceItemView>(
                                            string.Format("SELECT * FROM vw_InvoiceItems WHERE (InvoiceId = '{0}')",
                                                invoiceView.Id));

                                    // The queued `BatchQuery` holds ready-made upload SQL from
                                    // `SqlFactory` for this outlet, stored in the local database
                                    // for a later upload step.
                                    _localDb.BatchQueries.InsertOnSubmit(
                                            new Entities.Local.BatchQuery
                                            {
                                                Date = DateTime.Now,
                                                OutletId = 0,
                                                TypeId = (int) Enums.DataType.Invoice,
                                                ObjectId = invoiceView.Id,
                                                FunctionId = (int) Enums.DataAction.Upload,
                                                Query =
                                                    SqlFactory.GetInvoiceUpload(invoiceView, itemViews, _localConfig.OutletId),
                                            });

                                    _localDb.SubmitChanges();
                                }
                            }
                            _logger.LogLine("Order " + o.Ref + " updated it online");
                        }

                        _logger.AddSpace();
                    }
                    else
                        _logger.LogLine("There are no pending orders, exiting...");

                    _logger.AddSpace();

                    _logger.LogLine("order synchronization complete.");
                    _logger.AddSpace();
                }
                catch (Exception ex)
                {
                    _logger.LogLine("Error occurred while uploading data to the web");
                    _logger.LogLine("error details - " + ex.Message + ".");
                    _logger.AddSpace();
                }
                // Saved here and again at the end, so the order results reach the log even if the
                // closing lines below fail.
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("Error occurred while running web sync:\n" + ex.Message + ".");
                _logger.AddSpace();
            }

            _logger.AddSpace();
            _logger.LogLine("End of webstore synchronization");
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }

        /// <summary>
        /// Mirrors the local catalogue to the web store in a fixed order: categories, brands (from
        /// manufacturers), groups (from brands), products with stock, universal ids, prices,
        /// wholesale items, attributes, attribute values, product-attribute links, then a
        /// stale-data purge. Rows that products point to are sent before the products, and the
        /// purge runs last so it sees the final `Active` flags. Each section has its own try/catch,
        /// so one failing section is logged and the next still runs. Because `ExecuteCloudCommand`
        /// swallows its own SQL errors, those catches mostly see failures from `ShopService` or
        /// from the direct `_webDb` calls.
        /// </summary>
        public void UploadStocks()
        {
            try
            {
                _logger.LogLine("preparing to upload changes...");
                _logger.AddSpace();

                try
                {
                    _logger.LogLine("Synchronizing products...");
                    _logger.AddSpace();
                    _logger.LogLine("Fetching data from the local db....");
                    _logger.AddSpace();

                    #region Categories Upload...

                    try
                    {
                        _logger.LogLine("Compiling categories list....");
                        // The whole category list goes out as one command, unbatched, as do
                        // manufacturers, brands and the three attribute sections.
                        ExecuteCloudCommand(GenerateQuery(_shopService.GetCategories()));
                        _logger.LogLine("Categories list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Manufacturers Upload...

                    try
                    {
                        _logger.LogLine("Compiling manufacturers list....");
                        // The `Manufacturer` overload writes to the web `Brands` table.
                        ExecuteCloudCommand(GenerateQuery(_shopService.GetManufacturers()));
                        _logger.LogLine("Manufacturers list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Brands Upload...

                    try
                    {
                        _logger.LogLine("Compiling brands list....");
                        // The `Brand` overload writes to the web `Groups` table, linking each
                        // group to a category and a web brand.
                        ExecuteCloudCommand(GenerateQuery(_shopService.GetBrands()));
                        _logger.LogLine("Brands list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Products Upload...

                    try
                    {
                        _logger.LogLine("Compiling products / stock list....");
                        var products = _shopService.GetProducts();

                        _logger.AddSpace();

                        // Number of batches is the rounded-up quotient: 2,500 products with a
                        // batch size of 1,000 give 3 batches of 1,000, 1,000 and 500; an empty
                        // list gives none.
                        for (var i = 0; i < Math.Ceiling((double) products.Count/_batchSize); i++)
                        {
                            _logger.LogLine(string.Format("compiling {0} products / stock item list...",
                                products.Skip(i*_batchSize).Take(_batchSize).Count()));
                            // A failed batch is logged with its SQL by `ExecuteCloudCommand` and
                            // the loop continues, so the deactivation below still runs.
                            ExecuteCloudCommand(GenerateQuery(products.Skip(i*_batchSize).Take(_batchSize).ToList()));
                            _logger.AddSpace();
                            _logger.SaveLog();
                        }

                        _logger.LogLine("Resetting other products status....");

                        // Every web product whose id is absent from the local list is marked
                        // inactive; the purge at the end of this method later deletes such
                        // products if nothing references them.
                        var cmd = "UPDATE Products SET Active = 0 WHERE Id NOT IN (" + string.Join(",", products.Select(x => x.Id)) + ");\n";

                        _webDb.ExecuteCommand(cmd);

                        _logger.LogLine("Products list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Products Universal ID Upload...

                    try
                    {
                        _logger.LogLine("Checking if there are products without universal id in the cloud....");

                        // `COUNT(*)` always returns a row, so `FirstOrDefault` yields the count;
                        // the id upload below runs only when at least one web product lacks a
                        // universal id.
                        var cnt =
                            _webDb.ExecuteQuery<int>("SELECT COUNT(*) FROM Products WHERE UniversalId IS NULL").FirstOrDefault();

                        if (cnt > 0)
                        {
                            _logger.LogLine(string.Format("{0} products found....", cnt));

                            _logger.LogLine("Compiling products universal id list....");
                            // When it runs, the whole list from `GetProductIds` is sent in
                            // batches, not just the products that lack an id.
                            var productIds = _shopService.GetProductIds();

                            _logger.AddSpace();

                            for (var i = 0; i < Math.Ceiling((double) productIds.Count/_batchSize); i++)
                            {
                                _logger.LogLine(string.Format("compiling {0} products universal id list...",
                                    productIds.Skip(i*_batchSize).Take(_batchSize).Count()));
                                ExecuteCloudCommand(
                                    GenerateQuery(productIds.Skip(i*_batchSize).Take(_batchSize).ToList()));
                                _logger.AddSpace();
                                _logger.SaveLog();
                            }

                            _logger.LogLine("Products list Updated");
                            _logger.AddSpace();
                        }
                        else
                        {
                            _logger.LogLine("There are no products with empty universal ids");
                            _logger.AddSpace();
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Price List Upload...

                    try
                    {
                        _logger.LogLine("Removing all Prices....");

                        // Clears this outlet's prices first, because the `PriceItem` overload
                        // emits plain INSERTs with no existence check; rows of other outlets are
                        // left alone.
                        var cmd = string.Format("DELETE FROM Prices WHERE OutletId = {0};\n", _localConfig.OutletId);

                        _webDb.ExecuteCommand(cmd);

                        _logger.LogLine("Compiling price list....");
                        // If fetching or sending fails after the delete, this outlet has no web
                        // prices until a later run succeeds.
                        var priceItems = _shopService.GetPrices();

                        _logger.AddSpace();

                        for (var i = 0; i < Math.Ceiling((double) priceItems.Count/_batchSize); i++)
                        {
                            _logger.LogLine(string.Format("compiling {0} price list...",
                                priceItems.Skip(i*_batchSize).Take(_batchSize).Count()));
                            ExecuteCloudCommand(
                                GenerateQuery(priceItems.Skip(i*_batchSize).Take(_batchSize).ToList()));
                            _logger.AddSpace();
                            _logger.SaveLog();
                        }

                        _logger.LogLine("Price list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region wholesaleList Upload...

                    try
                    {
                        _logger.LogLine("Compiling wholesale item list....");
                        // Each generated statement also sets `Active = 1`, so every wholesale row
                        // sent here ends up active.
                        var localList = _shopService.GetWholesaleItems();

                        _logger.AddSpace();

                        for (var i = 0; i < Math.Ceiling((double) localList.Count/_batchSize); i++)
                        {
                            _logger.LogLine(string.Format("compiling {0} wholesale item list...",
                                localList.Skip(i*_batchSize).Take(_batchSize).Count()));
                            var query = GenerateQuery(localList.Skip(i*_batchSize).Take(_batchSize).ToList());
                            ExecuteCloudCommand(query);
                            _logger.AddSpace();
                            _logger.SaveLog();
                        }

                        _logger.LogLine("Resetting all wholesale item status....");
                        // Duplicate ids are dropped before building the `NOT IN` list.
                        var wholesaleIds = localList.Select(x => x.Id).Distinct().ToList();

                        // With no local wholesale items the list becomes just 0, so the statement
                        // stays valid and deactivates every web wholesale row with a nonzero id.
                        if (!wholesaleIds.Any()) wholesaleIds.Add(0);

                        var q = "UPDATE Wholesales SET Active = 0 WHERE Id NOT IN (" +
                                string.Join(",", wholesaleIds) + ");\n";

                        _webDb.ExecuteCommand(q);
                        _logger.LogLine("Wholesale item list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Attributes Upload...

                    try
                    {
                        _logger.LogLine("Compiling attributes list....");
                        // `GenerateQuery` for attributes never returns an empty string, so this
                        // command is sent even when the list is empty.
                        ExecuteCloudCommand(GenerateQuery(_shopService.GetAttributes()));
                        _logger.LogLine("Attributes list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Attribute values Upload...

                    try
                    {
                        _logger.LogLine("Compiling attribute values list....");
                        ExecuteCloudCommand(GenerateQuery(_shopService.GetAttributeValues()));
                        _logger.LogLine("Attribute values list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Product Attributes Upload...

                    try
                    {
                        _logger.LogLine("Compiling product attributes list....");
                        // Links are only added here, never removed; links of inactive products are
                        // deleted by the purge below.
                        ExecuteCloudCommand(GenerateQuery(_shopService.GetProductAttributes()));
                        _logger.LogLine("Product attributes list Updated");
                        _logger.AddSpace();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                        _logger.AddSpace();
                    }

                    #endregion

                    #region Clean up stale data

                    // The purge is outside any section try, but `ExecuteCloudCommand` catches its
                    // errors, so a failure here is logged rather than ending the method.
                    _logger.LogLine("Cleaning up stale data....");

                    // Statement order matters: rows that point at inactive products (cart items,
                    // stocks, prices, attribute links) go first, then unused inactive wholesale
                    // rows, then inactive products with no order items or wholesale rows, and
                    // finally categories, brands, attribute values and attributes that no longer
                    // have anything pointing at them. Products tied to a wholesale row keep their
                    // dependants.
                    ExecuteCloudCommand(@"
                    DELETE FROM CartItems WHERE ProductId IN (SELECT Id FROM Products WHERE Active = 0) AND ProductId NOT IN (SELECT ProductId FROM WholeSales);
                    DELETE FROM Stocks WHERE ProductId IN (SELECT Id FROM Products WHERE Active = 0) AND ProductId NOT IN (SELECT ProductId FROM WholeSales);
                    DELETE FROM Prices WHERE ProductId IN (SELECT Id FROM Products WHERE Active = 0) AND ProductId NOT IN (SELECT ProductId FROM WholeSales);
                    DELETE FROM AttributeValueProduct WHERE ProductsId IN (SELECT Id FROM Products WHERE Active = 0) AND ProductsId NOT IN (SELECT ProductId FROM WholeSales);
                    DELETE FROM WholeSales WHERE (Active = 0) AND (Id NOT IN (SELECT WholesaleId FROM OrderItems));
                    DELETE FROM Products WHERE (Active = 0) AND (Id NOT IN (SELECT ProductId FROM OrderItems)) AND (Id NOT IN (SELECT ProductId FROM WholeSales));
                    DELETE FROM Categories WHERE (Id NOT IN (SELECT CategoryId FROM Products));
                    DELETE FROM Brands WHERE (Id NOT IN (SELECT BrandId FROM Products));
                    DELETE FROM AttributeValues WHERE (Id NOT IN (SELECT ProductAttributesId FROM AttributeValueProduct));
                    DELETE FROM Attributes WHERE (Id NOT IN (SELECT AttributeId FROM AttributeValues));
                    ");

                    _logger.AddSpace();

                    #endregion

                    _logger.LogLine("Product synchronization complete.");
                    _logger.AddSpace();
                }
                catch (Exception ex)
                {
                    _logger.LogLine("Error occurred while uploading data to the web");
                    _logger.LogLine(string.Format("error details - {0}.", ex.Message));
                    _logger.AddSpace();
                }

                _logger.AddSpace();

                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine(string.Format("Error occurred while running web sync:\n{0}.", ex.Message));
                _logger.AddSpace();
            }

            _logger.AddSpace();
            _logger.LogLine("End of webstore synchronization");
            _logger.AddSpace();
            _logger.LogLine("==========================================================");
            _logger.AddSpace();

            _logger.SaveLog();
        }

        /// <summary>
        /// Sends one SQL batch to the web store and never throws: on failure it logs the message
        /// and the full SQL text, then returns. Empty input, which the `GenerateQuery` overloads
        /// produce for empty lists, is skipped without a round trip.
        /// </summary>
        private void ExecuteCloudCommand(string sql)
        {
            try
            {
                if (string.IsNullOrEmpty(sql)) return;
                _logger.LogLine("updating the cloud...");
                _webDb.ExecuteCommand(sql);
            }
            catch (Exception ex)
            {
                _logger.LogLine("Terminated, because " + ex.Message + ", moving on...");
                _logger.AddSpace();
                _logger.LogLine(sql);
                _logger.AddSpace();
            }
        }

        /// <summary>
        /// Each category becomes an upsert keyed on the local `Id`: `UPDATE` if the web row exists,
        /// otherwise `INSERT` with the same explicit `Id`, so web ids mirror local ids. `UniqueKey`
        /// is computed from the serialized description via `GetUniqueKey`.
        /// </summary>
        public string GenerateQuery(List<Category> models)
        {
            return string.Join(string.Empty, (from x in models
                select "IF EXISTS (SELECT * FROM Categories WHERE Id = " + x.Id + ") " +
                       "BEGIN UPDATE Categories SET UniqueKey = '" + x.Description.SQLSerialize().GetUniqueKey() +
                       "', Description = '" + x.Description.SQLSerialize() + "', UniversalId = '" + x.UniversalId +
                       "' WHERE (Id = " + x.Id + "); END \n" + "ELSE " +
                       "BEGIN INSERT INTO Categories (Id, UniqueKey, Description, UniversalId) VALUES (" + x.Id + ", '" +
                       x.Description.SQLSerialize().GetUniqueKey() + "', '" + x.Description.SQLSerialize() + "', '" + x.UniversalId +
                       "'); END \n\n").ToArray());
        }

        /// <summary>
        /// Same upsert pattern as categories, but against the web `Brands` table, with `Name`
        /// feeding both `Description` and `UniqueKey`.
        /// </summary>
        public string GenerateQuery(List<Manufacturer> models)
        {
            return string.Join(string.Empty, (from x in models
                select "IF EXISTS (SELECT * FROM Brands WHERE Id = " + x.Id + ") " +
                       "BEGIN UPDATE Brands SET UniqueKey = '" + x.Name.SQLSerialize().GetUniqueKey() + "', Description = '" +
                       x.Name.SQLSerialize() + "', UniversalId = '" + x.UniversalId + "' WHERE (Id = " + x.Id + "); END \n" + "ELSE " +
                       "BEGIN INSERT INTO Brands (Id, UniqueKey, Description, UniversalId) VALUES (" + x.Id + ", '" +
                       x.Name.SQLSerialize().GetUniqueKey() + "', '" + x.Name.SQLSerialize() + "', '" + x.UniversalId +
                       "') END \n\n").ToArray());
        }

        /// <summary>
        /// Upserts into `Groups`; `ManufacturerId` is written to the web `BrandId` column, matching
        /// the `Brands` rows written by the `Manufacturer` overload.
        /// </summary>
        public string GenerateQuery(List<Brand> models)
        {
            return string.Join(string.Empty, (from x in models
                select "IF EXISTS (SELECT * FROM Groups WHERE Id = " + x.Id + ") " +
                       "BEGIN UPDATE  Groups SET Code = '" + x.Code.SQLSerialize() + "', Description = '" +
                       x.Description.SQLSerialize() + "', CategoryId = " + x.CategoryId + ", BrandId = " +
                       x.ManufacturerId + ", UniversalId = '" + x.UniversalId + "' WHERE (Id = " + x.Id + "); END \n" +
                       "ELSE " +
                       "BEGIN INSERT INTO Groups (Id, Code, Description, CategoryId, BrandId, UniversalId) " + "VALUES (" +
                       x.Id + ", '" + x.Code.SQLSerialize() + "', '" + x.Description.SQLSerialize() + "', " +
                       x.CategoryId + ", " + x.ManufacturerId + ", '" + x.UniversalId + "'); END \n\n").ToArray());
        }

        /// <summary>
        /// Product upsert keyed on `Id`, followed by that product's stock statement from
        /// `GenerateQueryForStocks`. On the web, `ManufacturerId` goes to `BrandId` and the local
        /// `BrandId` to `GroupId`, with a null local value written as SQL `NULL`. `Weight` and
        /// `Thumbs` are set to 0 and an empty string only on insert, so the update path leaves
        /// existing web values for them untouched. Boolean fields pass through `SQLSerialize`
        /// rather than being quoted.
        /// </summary>
        public string GenerateQuery(List<Product> models)
        {
            return string.Join(string.Empty, (from x in models
                select "IF EXISTS (SELECT * FROM Products WHERE Id = " + x.Id + ") " +
                       "BEGIN UPDATE Products SET Code = '" + x.Code.SQLSerialize() + "', Description = '" +
                       x.Description.SQLSerialize() + "', GenericName = '" + x.GenericName.SQLSerialize() + "'," +
                       " CategoryId = " + x.CategoryId + ", BrandId = " + x.ManufacturerId + ", GroupId = " +
                       (x.BrandId.HasValue ? x.BrandId.ToString() : "NULL") + ", Price = " + x.Price + ", Active = " +
                       x.Active.SQLSerialize() + ", Cost = " + x.Cost + "," +
                       " Tags = '" + x.Tags.SQLSerialize() + "', Taxable = " + x.Taxable.SQLSerialize() + ", Watched = " +
                       x.Watched.SQLSerialize() + ", UniversalId = '" + x.UniversalId + "'" +
                       " WHERE (Id = " + x.Id + "); " + "END \n" +
                       "ELSE BEGIN INSERT INTO Products (Id, Code, Description, GenericName, CategoryId, BrandId, GroupId, Weight, Price, Active, Cost, Thumbs, Tags, Taxable, Watched, UniversalId)" +
                       " VALUES (" + x.Id + ", '" + x.Code.SQLSerialize() + "', '" + x.Description.SQLSerialize() +
                       "', '" + x.GenericName.SQLSerialize() + "', " + x.CategoryId + ", " + x.ManufacturerId + ", " +
                       (x.BrandId.HasValue ? x.BrandId.ToString() : "NULL") + ", 0, " + x.Price +
                       ", " + x.Active.SQLSerialize() + ", " +
                       x.Cost + ", '', '" + x.Tags.SQLSerialize() + "', " + x.Taxable.SQLSerialize() + ", " +
                       x.Watched.SQLSerialize() + ", '" + x.UniversalId + "'); " + "END\n" +
                       GenerateQueryForStocks(x)).ToArray());
        }

        /// <summary>
        /// Private because only the universal-id section uses it; it emits bare `UPDATE`
        /// statements, so ids absent from the web `Products` table change nothing.
        /// </summary>
        private string GenerateQuery(List<ProductId> models)
        {
            return string.Join(string.Empty, (from x in models
                select
                    "UPDATE Products SET UniversalId = '" + x.UniversalId + "' WHERE Id = " + x.Id +
                    " \n").ToArray());
        }

        /// <summary>
        /// Plain inserts stamped with this outlet's `OutletId`; the caller deletes the outlet's
        /// existing prices first, so repeated runs do not pile up rows.
        /// </summary>
        public string GenerateQuery(List<PriceItem> models)
        {
            return string.Join(string.Empty, (from x in models
                select "INSERT INTO Prices (ProductId, OutletId, ProfileId, Description, Value) " +
                       "VALUES (" + x.ProductId + ", " + _localConfig.OutletId + ", " + x.ProfileId + ", '" +
                       x.Description.SQLSerialize() + "', " + x.Price + ") \n\n").ToArray());
        }

        /// <summary>
        /// Wrapped in `SET IDENTITY_INSERT ON/OFF`, which SQL Server requires before an `INSERT`
        /// may give an identity column an explicit value; the local `Id` is inserted as is. The
        /// wrapper is emitted even for an empty list.
        /// </summary>
        public string GenerateQuery(List<Data.Shop.Attribute> models)
        {
            return "SET IDENTITY_INSERT Attributes ON\n\n" +
                   string.Join(string.Empty, (from x in models
                       select "IF EXISTS (SELECT * FROM Attributes WHERE Id = " + x.Id + ") " +
                              "BEGIN UPDATE Attributes SET Description = '" + x.Description.SQLSerialize() +
                              "', ControlType = " + x.ControlType + ", UniversalId = '" + x.UniversalId + "'" +
                              " WHERE (Id = " + x.Id + "); END \n" +
                              "ELSE BEGIN INSERT INTO Attributes (Id, Description, ControlType, UniversalId) " +
                              "VALUES (" + x.Id + ", '" + x.Description.SQLSerialize() + "', " + x.ControlType + ", '" +
                              x.UniversalId + "'); END \n\n").ToArray()) + "SET IDENTITY_INSERT Attributes OFF";
        }

        /// <summary>
        /// Same identity-insert wrapper as attributes, so attribute values keep local ids and their
        /// `AttributeId` matches the attributes sent just before them.
        /// </summary>
        public string GenerateQuery(List<AttributeValue> models)
        {
            return "SET IDENTITY_INSERT AttributeValues ON\n\n" +
                   string.Join(string.Empty, (from x in models
                       select "IF EXISTS (SELECT * FROM AttributeValues WHERE Id = " + x.Id + ") " +
                              "BEGIN UPDATE AttributeValues SET AttributeId = " + x.AttributeId +
                              ", Description = '" + x.Description.SQLSerialize() + "', UniversalId = '" + x.UniversalId +
                              "' WHERE (Id = " + x.Id + "); END \n" + "ELSE BEGIN INSERT INTO AttributeValues (Id, AttributeId, Description, UniversalId) " +
                              "VALUES (" + x.Id + ", " + x.AttributeId + ", '" + x.Description.SQLSerialize() + "', '" +
                              x.UniversalId + "'); END \n\n").ToArray()) + "SET IDENTITY_INSERT AttributeValues OFF";
        }

        /// <summary>
        /// Insert-only link between a product and an attribute value, skipped when the pair already
        /// exists. The link table's columns are named `ProductAttributesId` and `ProductsId`.
        /// </summary>
        public string GenerateQuery(List<ProductAttribute> models)
        {
            return string.Join(string.Empty, (from x in models
                select
                    "IF NOT EXISTS (SELECT * FROM AttributeValueProduct WHERE ProductsId = " + x.ProductId +
                    " AND ProductAttributesId = " + x.AttributeId + ") " +
                    "BEGIN INSERT INTO AttributeValueProduct (ProductAttributesId, ProductsId) " +
                    "VALUES (" + x.AttributeId + ", " + x.ProductId + ") END \n\n").ToArray());
        }

        /// <summary>
        /// Upsert keyed on `Id` that always sets `Active = 1`; the wholesale section then
        /// deactivates web rows whose ids were not in the local list.
        /// </summary>
        public string GenerateQuery(List<WholesaleItem> models)
        {
            return string.Join(string.Empty, (from x in models
                select
                    "IF EXISTS (SELECT * FROM WholeSales WHERE Id = " + x.Id + ") " +
                    "BEGIN" + " UPDATE WholeSales SET ProductId = " + x.ProductId + ", Description = '" +
                    x.Description.SQLSerialize() + "', Threshold = " + x.Threshold + "," +
                    " Price = " + x.Price + ", Active = 1 WHERE (Id = " + x.Id + "); " + "END \n" + "ELSE BEGIN INSERT INTO WholeSales (Id, ProductId, Description, Threshold, Price, Active)" +
                    " VALUES (" + x.Id + ", " + x.ProductId + ", '" + x.Description.SQLSerialize() + "', " +
                    x.Threshold + ", " + x.Price + ", 1); " +
                    "END \n\n").ToArray());
        }

        /// <summary>
        /// Upserts the stock row for this product and outlet, publishing the local quantity minus
        /// `WebSafeQuantity`, floored at zero. With a safe quantity of 5, a quantity of 12
        /// publishes 7, while 5 or 4 publish 0.
        /// </summary>
        public string GenerateQueryForStocks(Product p)
        {
            return string.Format("IF EXISTS (SELECT * FROM Stocks WHERE ProductId = {0} AND OutletId = {1}) ", p.Id, _localConfig.OutletId) +
                   "BEGIN" + string.Format(" UPDATE Stocks SET Quantity = {0}", p.Quantity <= _localConfig.WebSafeQuantity ? 0 : p.Quantity - _localConfig.WebSafeQuantity) + 
                   string.Format(" WHERE (ProductId = {0}) AND (OutletId = {1}); ", p.Id, _localConfig.OutletId) + 
                   "END \nELSE BEGIN " + string.Format("INSERT INTO Stocks (ProductId, OutletId, Quantity) VALUES ({0}, {1},", p.Id, _localConfig.OutletId) + 
                   string.Format(" {0}) ", p.Quantity <= _localConfig.WebSafeQuantity ? 0 : p.Quantity - _localConfig.WebSafeQuantity) + 
                   "END\n\n";
        }
    }
}
