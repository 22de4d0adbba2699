/*
 * Reads and posts product stock data. The read methods return lists of invoices, services, retail,
 * wholesale, proforma, location and supplier items, mostly through raw SQL run on the shared data
 * context. The write methods build a Production or Incentive record whose child rows each carry a
 * Stock entry. They pass the outgoing stock to Shared.CheckStocks before inserting, submit once,
 * and then call the margin-cost update with the new record's id. StartProduction posts
 * ProductionOut stock only for a run whose status is pending. FinalizeProduction posts
 * ProductionIn stock only for a run marked started, and CancelProduction works only before the
 * start.
 */
namespace ValbeVan.Repository
{
    using ValbeVan.Common.Enums;
    using Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Common;

    public partial class Stocks
    {
        public IEnumerable<Invoice> GetInvoices()
        {
            // The query is deferred and runs against the shared context when enumerated, newest
            // EnteredOn first.
            return Shared.DataContext.Invoices.OrderByDescending(x => x.EnteredOn);
        }
        public List<InvoiceOrderItem> GetInvoicesItemsForOrder()
        {
            // Groups invoice lines per product with its product columns. Quantity sums the raw
            // line quantities, while Stock multiplies each line by its wholesale unit's quantity,
            // or by 1 when the line has no wholesale unit. Example: one line of 2 packs of 12 and
            // one retail line of 5 give Quantity 7 and Stock 2×12+5 = 29. Every selected
            // non-aggregate column must also appear in the GROUP BY.
            var sql = @"SELECT InvoiceItems.ProductId, Products.Code, Products.Description, Products.ManufacturerId, Products.Cost, Products.Price, Products.CategoryId, Products.AllowFractions, Products.Unit, SUM(InvoiceItems.Quantity) AS Quantity, SUM(InvoiceItems.Quantity * ISNULL(WholeSales.Quantity, 1)) AS Stock
            FROM InvoiceItems INNER JOIN Products ON InvoiceItems.ProductId = Products.ProductId LEFT OUTER JOIN WholeSales ON InvoiceItems.WholeSaleId = WholeSales.WholeSaleId
            GROUP BY InvoiceItems.ProductId, Products.Cost, Products.Code, Products.Description, Products.ManufacturerId, Products.Price, Products.CategoryId, Products.Unit, Products.AllowFractions";

            return Shared.DataContext.ExecuteQuery<InvoiceOrderItem>(sql).ToList();
        }

        public IEnumerable<Service> GetServices()
        {
            // Deferred and sorted by Description; inactive services are included here, unlike in
            // GetServicesAsProducts.
            return Shared.DataContext.Services.OrderBy(x => x.Description);
        }

        public IEnumerable<StoreItem> GetServicesAsProducts(int storeId)
        {
            // Only active services are projected into StoreItem so they can be listed beside
            // products. ProductId holds the ServiceId, and the department description fills both
            // Department and Category. Tags is a comma-joined text starting with "services", and
            // quantity is 0, untaxed and unwatched.
            return Shared.DataContext.Services.Where(x => x.Active).Select(x => new StoreItem
            {
                ProductId = x.ServiceId,
                Price = x.Price,
                Code = x.Code,
                Description = x.Description,
                DepartmentId = x.DepartmentId,
                Department = x.Department.Description,
                Category = x.Department.Description,
                Tags = string.Format("services,{0},{1},{2}", x.Description, x.Department.Description, x.Code),
                Type = ValbeVan.Common.Enums.CartItemType.Service,
                CostPrice = x.Cost,
                Quantity = 0,
                Taxable = false,
                Watched = false,
                StoreId = storeId
            }).OrderBy(x => x.Description);
        }

        public List<StoreSalesItem> GetRetailItems(int storeId, bool overrideHideQty)
        {
            // Shorthand with no price profile, no packed monitoring, no lab mode and an empty
            // department list, so no department filter is added.
            return GetRetailItems(storeId, false, 0, false, overrideHideQty);
        }

        /// <summary>
        /// Retail items without lab mode; a user who may not see costs gets them as zero.
        /// </summary>
        public List<StoreSalesItem> GetRetailItems(int storeId, bool monitorPacked, int profileId, bool retrieveCostPrice, int[] depts)
        {
            var items = GetRetailItems(storeId, monitorPacked, profileId, false, false, depts);
            // Cost prices are zeroed on the returned objects after the query, not in the SQL.
            if (!retrieveCostPrice) items.ForEach(x => x.CostPrice = decimal.Zero);
            return items;
        }

        public List<StoreSalesItem> GetRetailItems(int storeId, bool monitorPacked, int profileId, bool labMode, bool overrideHideQty, params int[] deptIds)
        {
            var db = Shared.DataContext;
            // A negative profile id is treated as 0, meaning no price profile and plain selling
            // prices.
            profileId = profileId < 0 ? 0 : profileId;

            // Non-positive department ids are dropped; if none remain, no department filter is
            // applied.
            deptIds = deptIds.Where(x => x > 0).ToArray();
            var sql = new StringBuilder();
            // HideQuantity is either forced to false for every row or taken from the view's
            // HideSalesQuantity column.
            var hideQtySql = overrideHideQty ? ", CAST(0 AS bit) AS HideQuantity " : ", HideSalesQuantity AS HideQuantity ";
            // With a profile, the first SELECT joins the profile prices and ends without a WHERE,
            // which is added by the next statement. Without one, a single SELECT uses SellingPrice
            // and filters the store. Example: storeId 3, no profile gives "SELECT *, SellingPrice
            // AS Price, HideSalesQuantity AS HideQuantity FROM vw_StoreSalesItems WHERE (StoreId =
            // 3)".
            sql.Append((profileId > 0) ? "SELECT vw_StoreSalesItems.*, CAST(AllPriceProfileProducts.Price AS money) AS Price" + hideQtySql + " FROM vw_StoreSalesItems INNER JOIN AllPriceProfileProducts ON vw_StoreSalesItems.Id = AllPriceProfileProducts.ProductId " :
                                                                    string.Format("SELECT *, SellingPrice AS Price{0} FROM vw_StoreSalesItems WHERE (StoreId = {1})", hideQtySql, storeId));
            if (profileId > 0)
                sql.Append(string.Format("WHERE (StoreId = {0}) AND (AllPriceProfileProducts.ProfileId = {1}) AND (vw_StoreSalesItems.TypeId = 0)", storeId, profileId));
            var filter = "";
            if (deptIds.Any())
            {
                // Example: deptIds {4, 7} gives " AND (vw_StoreSalesItems.DepartmentId IN (4,7))";
                // it is kept in a variable so the union half can reuse it.
                filter = " AND (vw_StoreSalesItems.DepartmentId IN (" + string.Join(",", deptIds) + "))";
                sql.Append(filter);
            }

            // Appended to the first SELECT, keeping only service-type rows whose Id is in
            // LabTests.
            if (labMode)
                sql.Append(string.Format(" AND TypeId = {0} AND vw_StoreSalesItems.Id IN (SELECT Id FROM LabTests)", (int)ValbeVan.Common.Enums.SalesItemType.Service));

            if (profileId > 0) //then do union
            {
                // UNION ALL keeps duplicate rows; both halves select the view's columns plus Price
                // and HideQuantity so their column lists line up.
                sql.AppendLine("\nUNION ALL");
                // Services are priced at their selling price here because the profile half covers
                // only TypeId 0.
                sql.AppendLine(string.Format("SELECT *, SellingPrice AS Price{0} FROM vw_StoreSalesItems WHERE (StoreId = {1}) AND (TypeId = {2})", hideQtySql, storeId, (int)ValbeVan.Common.Enums.SalesItemType.Service));
                // The department filter is appended to the second SELECT as well, so both halves
                // of the union are restricted to the same departments. In lab mode the lab filter
                // is appended here too.
                sql.Append(filter);
                if (labMode)
                    sql.Append(" AND vw_StoreSalesItems.Id IN (SELECT Id FROM LabTests)");
            }

            // Columns are mapped onto StoreSalesItem by name. ToList materializes the rows so the
            // loops below change the same objects that are returned.
            var stockItems = db.ExecuteQuery<StoreSalesItem>(sql.ToString()).ToList();

            if (labMode)
            {
                // Lab mode turns off the packed-quantity pass below whatever the caller passed.
                monitorPacked = false;
                foreach (var item in stockItems)
                {
                    item.HideQuantity = true;
                    item.Manufacturer = "Lab";
                    item.Category = "Medical Test";
                    item.MonitorPackedInvoices = false;
                }
            }

            if (monitorPacked)
                foreach (var pk in db.PackedItems.ToList().Where(pk => stockItems.Any(x => x.Id == pk.ProductId && x.SalesItemType == ValbeVan.Common.Enums.SalesItemType.StockItem)))
                {
                    // Writes the packed StockValue into PackedQuantity of the first matching
                    // stock-item row only.
                    stockItems.First(x => x.Id == pk.ProductId && x.SalesItemType == ValbeVan.Common.Enums.SalesItemType.StockItem).PackedQuantity = pk.StockValue;
                }

            return stockItems;
        }

        public void PackProduct(Product product, double quantity, Store store, User user)
        {
            // One timestamp is shared by the production dates and every stock entry, so all of
            // them carry the same EnteredOn.
            var currentDate = (Shared.Now);
            var production = new Production
            {
                BatchNo = Shared.GenerateCode(),
                Status = ProductionStatus.FINALIZED,
                Type = ProductionType.PACKING,
                Date = currentDate,
                Description = string.Format("{0} OF {1} PACKED FROM {2}", quantity, product.Description, store.Name).ToUpper(),
                StartDate = currentDate,
                EndDate = currentDate,
                Yeild = 100
            };
            // Each formula material gets one PackingOut entry priced at the material's cost, with
            // StockOut equal to the per-unit formula quantity times the packed quantity. Example:
            // 0.5 per unit while packing 10 gives StockOut 5. The product must have a
            // ProductFormula, or this line throws.
            var stocks = product.ProductFormula.ProductFormulaMaterials.Select(x => new Stock
            {
                StoreId = store.StoreId,
                Price = x.Product.Cost,
                StaffId = user.UserId,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                ProductId = x.MaterialId,
                StockOut = (x.Quantity * quantity),
                StockIn = 0,
                TypeId = (int)StockTypes.PackingOut,
                PercentDiscount = 0
            }).ToList();

            var db = Shared.DataContext;

            // Only the outgoing materials are checked, and before anything is attached or
            // inserted.
            Shared.CheckStocks(stocks, store.StoreId, NegativeStockType.ApplicationEnteredNegative);

            // Each material stock becomes an input row (IsOutput false) linked to its Stock entry.
            production.ProductionStocks.AddRange(stocks.Select(x => new ProductionStock
            {
                ProductId = x.ProductId,
                Quantity = x.Quantity,
                IsOutput = false,
                Stock = x
            }));

            // A single PackingIn entry is written for the packed product itself, costed at the
            // product's own cost.
            production.ProductionStocks.Add(new ProductionStock
            {
                ProductId = product.ProductId,
                Quantity = quantity,
                IsOutput = true,
                Stock = new Stock
                {
                    StoreId = store.StoreId,
                    Price = product.Cost,
                    StaffId = user.UserId,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate,
                    ProductId = product.ProductId,
                    StockOut = 0,
                    StockIn = quantity,
                    TypeId = (int)StockTypes.PackingIn,
                    PercentDiscount = 0
                }
            });

            db.Productions.InsertOnSubmit(production);
            // A single SubmitChanges persists the production, its ProductionStock rows and their
            // Stock entries together.
            db.SubmitChanges();

            // Called after SubmitChanges so that production.Id refers to the saved record.
            Shared.UpdateStocksMarginCostForProductionAsync(production.Id);
        }

        public List<string> GetRecentComboDescriptions()
        {
            // GROUP BY yields each description once, in alphabetical order.
            var sql = "SELECT Description FROM ComboSales GROUP BY Description ORDER BY Description";
            return Shared.DataContext.ExecuteQuery<string>(sql).ToList();
        }

        public void UnpackProduct(Product product, double quantity, Store store, User user)
        {
            var currentDate = (Shared.Now);
            var production = new Production
            {
                BatchNo = Shared.GenerateCode(),
                Status = ProductionStatus.FINALIZED,
                Type = ProductionType.UNPACKING,
                Date = Shared.Now,
                Description = string.Format("{0} OF {1} UPPACKED FROM {2}", quantity, product.Description, store.Name).ToUpper(),
                StartDate = currentDate,
                EndDate = currentDate,
                Yeild = 100
            };

            // The packed product leaves the store as a single UnpackingOut entry at the product's
            // own cost; this reverses PackProduct.
            var stocks = new List<Stock>
                                    {
                                        new Stock
                                        {
                                            StoreId = store.StoreId,
                                            Price = product.Cost,
                                            StaffId = user.UserId,
                                            EnteredBy = user.Username,
                                            EnteredOn = currentDate,
                                            ProductId = product.ProductId,
                                            StockOut = quantity,
                                            StockIn = 0,
                                            TypeId = (int)StockTypes.UnpackingOut,
                                            PercentDiscount = 0
                                        }
                                    };

            var db = Shared.DataContext;

            // Only the outgoing packed product is checked; the material entries added below are
            // incoming.
            Shared.CheckStocks(stocks, store.StoreId, NegativeStockType.ApplicationEnteredNegative);

            production.ProductionStocks.AddRange(stocks.Select(x => new ProductionStock
            {
                ProductId = x.ProductId,
                Quantity = x.Quantity,
                IsOutput = false,
                Stock = x
            }));

            // Each material yields its formula quantity times the unpacked quantity. The
            // ProductionStock row and the Stock row both carry the material's id and yield.
            production.ProductionStocks.AddRange(product.ProductFormula.ProductFormulaMaterials.Select(x => new ProductionStock
            {
                ProductId = x.MaterialId,
                Quantity = x.Quantity * quantity,
                IsOutput = true,
                Stock = new Stock
                {
                    StoreId = store.StoreId,
                    Price = x.Product.Cost,
                    StaffId = user.UserId,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate,
                    ProductId = x.MaterialId,
                    StockOut = 0,
                    StockIn = x.Quantity * quantity,
                    TypeId = (int)StockTypes.UnpackingIn,
                    PercentDiscount = 0
                }
            }));
            db.Productions.InsertOnSubmit(production);
            // One submit saves the production with its input row and every material output row.
            db.SubmitChanges();

            // Runs once the production has been saved, so the margin update receives its Id.
            Shared.UpdateStocksMarginCostForProductionAsync(production.Id);
        }

        public IEnumerable<WholesaleItem> GetStoreWholeSaleItems(int storeId, bool monitorPacked, bool overrideHideQty, params int[] deptIds)
        {
            var db = Shared.DataContext;
            // Non-positive department ids are dropped; an empty result means no department filter.
            deptIds = deptIds.Where(x => x > 0).ToArray();
            var hideQtySql = overrideHideQty ? ", CAST(0 AS bit) AS HideQuantity " : ", HideSalesQuantity AS HideQuantity ";
            // Example: storeId 2 with overrideHideQty true gives "SELECT *, CAST(0 AS bit) AS
            // HideQuantity  FROM vw_WholesaleItems WHERE StoreId = 2".
            var sql = string.Format("SELECT *{0} FROM vw_WholesaleItems WHERE StoreId = {1}", hideQtySql, storeId);
            if (deptIds.Any())
                sql = sql + " AND (vw_WholesaleItems.DepartmentId IN (" + string.Join(",", deptIds) + "))";
            return db.ExecuteQuery<WholesaleItem>(sql).ToList();
        }

        public List<WholesaleItem> GetProformaItems(int storeId, ProformaSource source, bool monitorPacked, int profileId, bool overrideHideQty, bool restrictNegative, params int[] deptIds)
        {
            // The wholesale source reads the wholesale view. Any other source takes the retail
            // items without lab mode and wraps each one through the WholesaleItem constructor.
            if (source == ProformaSource.WHOLE_SALE)
                return GetStoreWholeSaleItems(storeId, monitorPacked, overrideHideQty, deptIds).ToList();

            return GetRetailItems(storeId, monitorPacked, profileId, false, overrideHideQty, deptIds).Select(x => new WholesaleItem(x)).ToList();
        }

        public List<LocationProduct> GetLocationProducts(int storeId, int locationId)
        {
            // -1 returns the store's products that have no location, and 0 returns every product
            // of the store. Any other value returns that location's products regardless of store.
            switch (locationId)
            {
                case -1:
                    return Shared.DataContext.LocationProducts.Where(x => x.StoreId == storeId && x.LocationId == null).OrderBy(x => x.Description).ToList();
                case 0:
                    return Shared.DataContext.LocationProducts.Where(x => x.StoreId == storeId).OrderBy(x => x.Description).ToList();
                default:
                    return Shared.DataContext.LocationProducts.Where(x => x.LocationId == locationId).OrderBy(x => x.Description).ToList();
            }
        }

        public IEnumerable<SupplierProduct> GetSupplierProducts(int supplierId)
        {
            // The table and column names are fixed, and supplierId is an int, so it is formatted
            // as a plain number.
            return Shared.DataContext.ExecuteQuery<SupplierProduct>(string.Format("SELECT * FROM {0} WHERE {1} = {2}", "SupplierProducts", "SupplierId", supplierId));
        }

        public List<int> GetSupplierProductIds(int supplierId)
        {
            return Shared.DataContext.ExecuteQuery<int>(string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", "ProductId", "SupplierProducts", "SupplierId", supplierId)).ToList();
        }

        public IEnumerable<Product> GetNoneSupplierProducts(int supplierId)
        {
            // Returns active products that are not yet linked to the supplier, the complement of
            // GetSupplierProductIds among active products.
            return Shared.DataContext.ExecuteQuery<Product>(string.Format("SELECT * FROM Products where Active = 1 AND ProductId NOT IN (SELECT {0} FROM {1} WHERE {2} = {3})", "ProductId", "SupplierProducts", "SupplierId", supplierId));
        }

        public List<StockAdjustmentType> GetAdjustmentTypes()
        {
            return Shared.DataContext.StockAdjustmentTypes.ToList();
        }

        public IEnumerable<Refund> GetRefunds(RefundStatus status)
        {
            // Compares the enum's numeric value with StatusId; the query is deferred.
            return Shared.DataContext.Refunds.Where(x => x.StatusId == (int)status);
        }

        public void Save(Supplier model)
        {
            var db = Shared.DataContext;
            // The sync action is Insert unless the model already has a positive SupplierId.
            SyncFunctions fun = SyncFunctions.Insert;

            if (model.SupplierId > 0)
            {
                fun = SyncFunctions.Update;
                // An existing supplier is loaded and its fields are copied onto the tracked
                // entity; the passed model itself is not attached. First throws if no supplier has
                // that id. Name goes into FirstName, and LastName is cleared.
                var oldModel = db.Suppliers.First(x => x.SupplierId == model.SupplierId);
                oldModel.Rep = model.Rep;
                oldModel.Transactor.FirstName = model.Name;
                oldModel.Transactor.LastName = string.Empty;
                oldModel.Transactor.Address = model.Transactor.Address;
                oldModel.Transactor.MobileNo = model.Transactor.MobileNo;
                oldModel.Transactor.EmailAddress = model.Transactor.EmailAddress;
                oldModel.Transactor.UpdatedBy = model.Transactor.UpdatedBy;
                oldModel.Transactor.UpdatedOn = model.Transactor.UpdatedOn;
            }
            else
            {
                db.Suppliers.InsertOnSubmit(model);
            }
            db.SubmitChanges();
            db.SetUniversalIds();
            // The supplier is read back by id after saving, which relies on model.SupplierId
            // holding the saved id once SubmitChanges returns.
            Shared.SyncGenerator.Generate(db.Suppliers.First(x => x.SupplierId == model.SupplierId), fun);
        }

        public void Save(SupplierProduct model)
        {
            var db = Shared.DataContext;
            // Inserted as given, with no check for an existing supplier-product link.
            db.SupplierProducts.InsertOnSubmit(model);
            db.SubmitChanges();
        }

        public void Save(IEnumerable<SupplierProduct> model)
        {
            var db = Shared.DataContext;
            db.SupplierProducts.InsertAllOnSubmit(model);
            db.SubmitChanges();
        }

        public void Save(Production model)
        {
            var db = Shared.DataContext;
            db.Productions.InsertOnSubmit(model);
            db.SubmitChanges();
        }

        public void Save(IncentiveModel model, PointOfSale pos)
        {
            var db = Shared.DataContext;
            var date = Shared.Now;
            //validate stocks
            var incentive = new Incentive
            {
                No = Shared.MinutesSince2014,
                TransactorId = model.TransactorId,
                Type = model.Type
            };
            // Stocks are built with one date shared by every entry.
            var stocks = model.GetStocks(date);
            // Stock is checked only in send mode; the margin-cost update below is likewise limited
            // to send mode.
            if (model.SendMode)
                Shared.CheckStocks(stocks, model.StoreId, NegativeStockType.ApplicationEnteredNegative);
            incentive.IncentiveStocks.AddRange(stocks.Select(x => new IncentiveStock { Stock = x }));
            db.Incentives.InsertOnSubmit(incentive);
            db.SubmitChanges();
            if (model.SendMode)
                Shared.UpdateStocksMarginCostForIncentiveAsync(incentive.Id);
        }

        public void StartProduction(int productionId, int storeId, User user)
        {
            var db = Shared.DataContext;
            var production = db.Productions.First(x => x.Id == productionId);
            // Any other status leaves the production untouched, and nothing is thrown.
            if (production.StatusId == (int)ProductionStatus.Pending)
            {
                production.StatusId = (int)ProductionStatus.InProgress;
                production.StartDate = (Shared.Now);

                // Each input becomes one ProductionOut entry at the input's cost, dated at the new
                // StartDate.
                var stocks = production.Inputs.Select(x => new Stock
                {
                    ProductId = x.ProductId,
                    StockOut = x.Quantity,
                    StockIn = 0,
                    StaffId = user.UserId,
                    Price = x.Cost,
                    EnteredBy = user.Username,
                    EnteredOn = production.StartDate.Value,
                    PercentDiscount = 0,
                    TypeId = (int)StockTypes.ProductionOut,
                    StoreId = storeId
                }).ToList();

                Shared.CheckStocks(stocks, storeId, NegativeStockType.ApplicationEnteredNegative);

                // Each stock is attached to the first ProductionStock with the same product id. If
                // a product is listed twice, the same row is assigned again and later stocks win.
                foreach (var stock in stocks)
                    production.ProductionStocks.First(x => x.ProductId == stock.ProductId).Stock = stock;

                db.SubmitChanges();
                Shared.UpdateStocksMarginCostForProductionAsync(production.Id);
            }
        }

        public void CancelProduction(int id)
        {
            var db = Shared.DataContext;
            var prod = db.Productions.First(x => x.Id == id);
            // Only pending productions can be cancelled; any other status throws.
            if (prod.Status != ProductionStatus.PENDING)
                throw new InvalidOperationException("the production is already started!");
            prod.Status = ProductionStatus.CANCELLED;
            db.SubmitChanges();
        }

        public void FinalizeProduction(int id, int storeId, List<ProductionItem> stocks, User user)
        {
            var db = Shared.DataContext;
            var date = (Shared.Now);
            var prod = db.Productions.First(x => x.Id == id);
            // Only a started production can be finalized; pending, finalized or cancelled ones
            // throw.
            if (prod.Status != ProductionStatus.STARTED)
                throw new InvalidOperationException("the production is either not started or is already finalized!");

            // Each output row gets a ProductionIn entry at its cost. Its quantity comes from the
            // ProductionItem with the same Id, and First throws if the list lacks an item for any
            // output.
            foreach (var output in prod.ProductionStocks.Where(x => x.IsOutput))
            {
                output.Stock = new Stock
                {
                    StoreId = storeId,
                    Price = output.Cost,
                    StaffId = user.UserId,
                    EnteredBy = user.Username,
                    EnteredOn = date,
                    ProductId = output.ProductId,
                    StockOut = 0,
                    StockIn = stocks.First(x => x.Id == output.Id).Quantity,
                    TypeId = (int)StockTypes.ProductionIn,
                    PercentDiscount = 0
                };
            }

            prod.Status = ProductionStatus.FINALIZED;
            prod.EndDate = date;
            // Yield is recomputed after the output stocks are set and before the single submit.
            prod.Yeild = prod.GetYield();

            db.SubmitChanges();
        }

        public void Save(List<SupplierProduct> models)
        {
            var db = Shared.DataContext;
            // A List<SupplierProduct> argument binds to this overload rather than the IEnumerable
            // one; both insert every model and submit once.
            db.SupplierProducts.InsertAllOnSubmit(models);
            db.SubmitChanges();
        }
    }
}
