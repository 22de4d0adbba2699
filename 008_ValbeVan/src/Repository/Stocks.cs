/*
 * Reads stock, store, outlet, supplier, product, customer, journal and production data for the
 * ValbeVan repository layer. Queries go through two routes: LINQ to SQL over Shared.DataContext,
 * and raw SQL strings run by Shared.GetGenericRepository or by ExecuteQuery. Methods returning
 * IEnumerable hand back deferred queries that run only when enumerated, while List results are
 * materialised at once. The two pivot methods build a chain of CTEs as text that spreads
 * quantities into one column per store or outlet name, optionally joins cached demand statistics,
 * and fills a DataTable. The only writes are marking transfers received and deleting a production
 * that has not started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data.Linq;
using System.Data;
using System.Data.SqlClient;
using ValbeVan.Entities;
using ValbeVan.Data;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Desktop.Common;
using Dapper;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using OutletTransferView = ValbeVan.Data.OutletTransferView;
using OutletStock = ValbeVan.Data.OutletStock;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        public IEnumerable<Supplier> GetSuppliers()
        {
            // Supplier ids 2 and 0 are excluded, and the result is ordered by the transactor's
            // first name. The query is deferred, so it runs against the database only when the
            // caller enumerates it.
            return Shared.DataContext.Suppliers.Where(x => x.SupplierId != 2 && x.SupplierId != 0).OrderBy(x => x.Transactor.FirstName);
        }

        public List<TodayItemModel> GetTodaysProducts()
        {
            // Joins the product view to the ids in vw_TodaysProductIds, so only those products
            // come back. GETDATE() fills Date with the server's current time on every row.
            return Shared.DataContext.ExecuteQuery<TodayItemModel>
            (
                @"SELECT vw_Products.ProductId AS Id, Code, Description, ManufacturerId, Manufacturer, CategoryId, Category, DepartmentId, Department, Tags, GETDATE() AS Date
                FROM vw_Products INNER JOIN vw_TodaysProductIds ON vw_Products.ProductId = vw_TodaysProductIds.ProductId"
            ).ToList();
        }

        public List<Journal> GetRecentTransactions(int count, params JournalTypes[] types)
        {
            // The enum values are cast to ints so LINQ to SQL can translate Contains into an IN
            // list. Ordering by JournalId descending before Take(count) returns the newest count
            // journals.
            return Shared.DataContext.Journals.Where(x => types.Select(t => (int)t).ToList().Contains(x.TypeId)).OrderByDescending(x => x.JournalId).Take(count).ToList();
        }

        public List<SupplierView> GetSupplierViews()
        {
            // Uses the same supplier exclusions as GetSuppliers, but ordered by FullName and
            // materialised into a list.
            return Shared.DataContext.SupplierViews.Where(x => x.SupplierId != 2 && x.SupplierId != 0).OrderBy(x => x.FullName).ToList();
        }

        public SupplierView GetSupplierView(int id)
        {
            // Returns null when no supplier view has this id.
            return Shared.DataContext.SupplierViews.FirstOrDefault(x => x.SupplierId == id);
        }

        public IEnumerable<Category> GetProductCategories()
        {
            return Shared.DataContext.Categories.OrderBy(x => x.Description);
        }

        public IEnumerable<Manufacturer> GetManufacturers()
        {
            return Shared.DataContext.Manufacturers.OrderBy(x => x.Name);
        }

        public IEnumerable<Stock> GetAdjustments()
        {
            // Returns only Adjustment-type stock rows, newest EnteredOn first.
            return Shared.DataContext.Stocks.Where(x => x.TypeId == (int)StockTypes.Adjustment).OrderByDescending(x => x.EnteredOn);
        }

        public List<Outlet> GetOutlets()
        {
            return Shared.DataContext.Outlets.Where(x => x.Active).ToList();
        }

        public List<Outlet> GetOutlets(int myOutletId)
        {
            // Returns every active outlet except the one whose id is passed in.
            return Shared.DataContext.Outlets.Where(x => x.OutletId != myOutletId && x.Active).ToList();
        }

        public Outlet GetOutlet(int outletId)
        {
            // First throws InvalidOperationException when no outlet has this id.
            return Shared.DataContext.Outlets.First(x => x.OutletId == outletId);
        }

        public List<Store> GetStoresWithTransit(bool hasAccessControlledStore)
        {
            // The context is disposed when the using block ends, so ToList must run inside the
            // block to load the rows first.
            using (var context = Shared.DataContext)
            {
                var query = new StringBuilder("SELECT * FROM vw_StoresWithTransit");

                // Without access to controlled stores, rows with IsControlled = 1 are filtered out
                // of the transit view.
                if (!hasAccessControlledStore) query.Append(" WHERE IsControlled = 0");

                return context.ExecuteQuery<Store>(query.ToString()).ToList();
            }
        }

        public IEnumerable<Store> GetStores(bool salesAllowed)
        {
            return Shared.DataContext.Stores.Where(x => x.AllowSales == salesAllowed).OrderBy(x => x.Name);
        }

        public List<Store> GetStores(User user)
        {
            using (var context = Shared.DataContext)
            {
                // The AccessControlledStockEntry role decides whether controlled stores are
                // included. Without it, only stores with IsControlled false are returned.
                var query = user.HasRole(Roles.AccessControlledStockEntry)
                    ? context.Stores
                    : context.Stores.Where(x => !x.IsControlled);

                return query.ToList();
            }
        }

        public List<Store> GetStoresByUser(int userId)
        {
            using (var context = Shared.DataContext)
            {
                // The user is looked up in UserViews by id so its roles can be checked.
                var user = context.UserViews.FirstOrDefault(x => x.UserId == userId);

                // A missing user throws here instead of returning an empty list.
                if (user == null) throw new InvalidOperationException("User not found");

                var query = user.HasRole(Roles.AccessControlledStockEntry)
                   ? context.Stores
                   : context.Stores.Where(x => !x.IsControlled);

                return query.ToList();
            }
        }

        public IEnumerable<Store> GetStoresForAdjustment()
        {
            // Returns every store ordered by id, whatever its AllowSales value.
            return Shared.DataContext.Stores.OrderBy(x => x.StoreId);
        }

        public IEnumerable<Store> GetStoresForAdjustment(bool salesAllowed)
        {
            return Shared.DataContext.Stores.Where(x => x.AllowSales == salesAllowed).OrderBy(x => x.StoreId);
        }

        public List<Location> GetLocations()
        {
            return Shared.DataContext.Locations.OrderBy(x => x.Description).ToList();
        }

        public List<Location> GetLocations(int storeId)
        {
            return Shared.DataContext.Locations.Where(x => x.StoreId == storeId).OrderBy(x => x.Description).ToList();
        }

        public List<Price> GetPrices()
        {
            return Shared.DataContext.Prices.OrderBy(x => x.Quantity).ToList();
        }

        public List<Price> GetPrices(List<int> productIds)
        {
            // Contains over the id list becomes an IN clause. Rows are returned unordered.
            return Shared.DataContext.Prices.Where(x => productIds.Contains(x.ProductId)).ToList();
        }

        public IEnumerable<PriceItem> GetAllPrices(int productId)
        {
            // Loads the product and then its PriceItems association. First throws if no product
            // has this id.
            return Shared.DataContext.Products.First(x => x.ProductId == productId).PriceItems;
        }

        public CustomerView GetCustomerView(int id)
        {
            // SqlFactory builds a select by id over vw_Customers, with Id as the key column.
            return Shared.GetGenericRepository().Get<CustomerView>(SqlFactory.GetSelectByIdQuery("vw_Customers", id, "Id"));
        }

        public List<CheckStockModel> GetPackPreview(int productId, double qty, int storeId)
        {
            // The quantity is formatted with the invariant culture, so 2.5 is written as 2.5 and
            // never as 2,5. For each material in formula productId at store storeId, ReqQuantity
            // is the material's per-unit quantity times qty, and Final is current stock minus
            // that. For example, 0.5 per unit × 4 gives 2 required, so stock 10 leaves 8.
            return Shared.GetGenericRepository().GetList<CheckStockModel>(
                $@"DECLARE @qty float = {qty.ToString(System.Globalization.CultureInfo.InvariantCulture)};
            SELECT	vw_StoreStocks_.ProductId, vw_StoreStocks_.Code, vw_StoreStocks_.Description, 
	               (ProductFormulaMaterials.Quantity * @qty) AS ReqQuantity, vw_StoreStocks_.Quantity, 
	               (vw_StoreStocks_.Quantity - (ProductFormulaMaterials.Quantity * @qty)) AS Final
            FROM vw_StoreStocks_ INNER JOIN ProductFormulaMaterials ON vw_StoreStocks_.ProductId = ProductFormulaMaterials.MaterialId
            WHERE (ProductFormulaMaterials.FormulaId = {productId}) AND (vw_StoreStocks_.StoreId = {storeId})");
        }

        public SimpleCustomer GetSimpleCustomer(string code)
        {
            // Single quotes are doubled so that a code containing an apostrophe stays inside the
            // SQL string literal.
            var safeCode = code?.Replace("'", "''");

            // The code is matched against both Code and MobileNo. TOP(1) picks a single row when
            // more than one matches.
            return Shared.GetGenericRepository().Get<SimpleCustomer>("SELECT TOP(1) Id AS Id, Code, FullName AS Name, CAST(IsLoyal AS bit) AS IsLoyal, CAST(IsCredit AS bit) AS IsCredit, Tags " +
                $"FROM vw_Customers WHERE (Code = '{safeCode}') OR (MobileNo = '{safeCode}')");
        }

        public SimpleCustomer GetSimpleCustomer(int id)
        {
            // Unlike the string overload, this one selects CustomerId as Id and filters on
            // CustomerId.
            return Shared.GetGenericRepository().Get<SimpleCustomer>("SELECT TOP(1) CustomerId AS Id, Code, FullName AS Name, CAST(IsLoyal AS bit) AS IsLoyal, CAST(IsCredit AS bit) AS IsCredit, Tags " +
                $"FROM vw_Customers WHERE (CustomerId = '{id}')");
        }

        public IEnumerable<InvoiceItem> GetPackedItems(int productId)
        {
            // Returns this product's invoice lines whose invoice is flagged Packed. The query is
            // deferred.
            return Shared.DataContext.InvoiceItems.Where(x => x.ProductId == productId && x.Invoice.Packed);
        }

        public Journal GetJournal(int id)
        {
            return Shared.DataContext.Journals.First(x => x.JournalId == id);
        }

        public Journal GetJournal(string receiptNo)
        {
            // The {0} placeholder is passed to ExecuteQuery as a parameter, not spliced into the
            // text. First throws when no journal of the listed types has this receipt number.
            return Shared.DataContext.ExecuteQuery<Journal>("SELECT * FROM Journals WHERE (ReceiptNo = {0}) AND (TypeId IN (1, 3, 18, 19, 20, 21))", receiptNo).First();
        }

        public List<Journal> GetJournalForRefund(string receiptNo)
        {
            // Keeps only TypeId 1. Returns every match, or an empty list when there is none.
            return Shared.DataContext.ExecuteQuery<Journal>("SELECT * FROM Journals WHERE (ReceiptNo = {0}) AND (TypeId IN (1))", receiptNo).ToList();
        }

        public void ResoveTransfers(List<Entities.OutletTransferView> transfers)
        {
            // Transfer ids are joined into a comma list, for example 4,9,12, which is placed
            // inside the IN clause.
            var ids = string.Join(",", transfers.Select(x => x.TransferId));

            // A single UPDATE sets every listed transfer to the Received status.
            var query = $"UPDATE OutletTransfers SET StatusId = {(int)TransferStatus.Received} " + $"WHERE (TransferId IN ({ids}))";

            Shared.DataContext.ExecuteCommand(query);
        }

        public IEnumerable<Product> GetProducts()
        {
            // Returns active products ordered by description. The query is deferred.
            return Shared.DataContext.Products.Where(x => x.Active).OrderBy(x => x.Description);
        }

        public Product GetProduct(int id)
        {
            // First throws when no product has this id.
            return Shared.DataContext.Products.First(x => x.ProductId == id);
        }

        public ProductView GetProductView(int id)
        {
            return Shared.GetGenericRepository().Get<ProductView>(SqlFactory.GetProductScript(id));
        }

        public List<StoreStockListItem> GetStoreStocks(int storeId, params int[] deptIds)
        {
            // The store filter always applies. The department filter is optional.
            StringBuilder query = new StringBuilder(
                "SELECT ProductId, Description, Quantity, Price, CostPrice, AllowFractions, Tags, " +
                $"Code, Unit, DepartmentId, Department FROM vw_StoreStocks_ WHERE StoreId = {storeId} ");

            // With no department ids, every department in the store is returned.
            if (deptIds.Any()) query.Append($" AND (DepartmentId IN ({string.Join(",", deptIds)}))");
            // ORDER BY is appended last so that it follows any department filter.
            query.Append(" ORDER BY Description");

            return Shared.GetGenericRepository().GetList<StoreStockListItem>(query.ToString());
        }

        public StoreStock GetStoreStock(int productId)
        {
            return Shared.DataContext.StoreStocks.First(x => x.ProductId == productId);
        }

        public void Delete(Production model)
        {
            var context = Shared.DataContext;
            // The production is reloaded from this context so the entity being deleted is tracked
            // by the same context that submits the change.
            model = context.Productions.First(x => x.Id == model.Id);

            // Only productions still in PendingStart may be deleted. Any other status throws
            // before anything is removed.
            if (model.Status != ProductionStatus.PendingStart)
                throw new InvalidOperationException("The production cannot be deleted as it's already started or completed");

            context.Productions.DeleteOnSubmit(model);
            context.SubmitChanges();
        }

        public Production GetProduction(int id)
        {
            return Shared.DataContext.Productions.First(x => x.Id == id);
        }

        public List<Production> GetRecentProductions(params ProductionType[] types)
        {
            // Keeps productions whose status id is below Completed, or whose EndDate falls within
            // the last two days, since GETDATE()-2 subtracts two days.
            StringBuilder builder = new StringBuilder(string.Format("SELECT * FROM Productions WHERE ((StatusId < {0}) OR (EndDate > GETDATE()-2))", (int)ProductionStatus.Completed));

            if (types.Length > 0)
            {
                // The optional type filter is ANDed after the parenthesised status-or-date
                // condition.
                builder.Append(" AND TypeId IN (" + string.Join(",", types.Select(x => (int)x)) + ")");
            }

            return Shared.DataContext.ExecuteQuery<Production>(builder.ToString()).ToList();
        }

        public List<OutletStock> GetOutletStocks()
        {
            return Shared.GetGenericRepository().GetList<OutletStock>("SELECT * FROM vw_OutletStocks ORDER BY Description");
        }

        public PivotResultModel GetAllStoreStocks(bool advance)
        {
            // Passing true includes controlled stores. The resulting name list serves both as the
            // pivot column list and as the column map given to PivotResultModel.
            var storeNames = GetStoresWithTransit(true).Select(x => x.Name).FindAndRenameDuplicates();

            // Each name is bracketed with any ] doubled, so a name like A]B becomes [A]]B] and
            // stays a single identifier. Total adds the pivoted store columns together.
            string sourceTable = $"SELECT *, ({string.Join("+", storeNames.Select(x => $"[{x?.Replace("]", "]]")}]"))}) AS Total " +
                $"FROM (SELECT ProductId, Store, Code, Description, Unit, CategoryId, Category, DepartmentId, Department, BrandId, Brand, " +
                "ManufacturerId, Manufacturer, CostPrice AS Cost, Markup, Price, Margin, Profit, Validity, CAST(Quantity AS float) AS Quantity, TotalStocks, " +
                "TotalReorderQty, TotalOrderQty, LastSupplierId, LastSupplier, Tags, UniversalId, QtyInOrder " +
                $"FROM vw_StoreStocks) AS SourceTable PIVOT(SUM(Quantity) FOR[Store] IN({string.Join(",", storeNames.Select(x => $"[{x?.Replace("]", "]]")}]"))})) AS PivotTable";

            // In advance mode, S joins cached stats R. DaysToLast is FLOOR(TotalStocks / Rate), so
            // 45 stock at rate 4 gives 11, and a zero rate gives 0 instead of dividing by zero.
            // The INNER JOIN keeps only products that have a stats row. Otherwise, the same
            // columns are filled with constants so the DataTable keeps the same shape.
            var select = advance ? @"SELECT     S.*, R.StartDate, R.CumulativeCategory AS Impact,     R.DemandDaysCategory AS Demand, R.Rate,     FLOOR(CASE         WHEN R.Rate > 0 THEN TotalStocks / R.Rate         ELSE 0     END) AS DaysToLast,     ISNULL(FLOOR(CASE         WHEN R.Rate > 0 THEN S.QtyInOrder / R.Rate         ELSE 0     END), 0) AS OrderDays,     R.Days, R.DemandDays, R.TotalDemand, R.MaxDemand,     R.MeanDemand, R.PercentageProfit, R.DemandDaysPercent, R.Date AS FromDate FROM S INNER JOIN R ON S.UniversalId = R.ProductUId " :
                    "SELECT S.*, GETDATE() AS StartDate, '-' AS Impact, '-' AS Demand, 0 AS Rate, 0 AS DaysToLast, 0 AS OrderDays, 0 AS Days, 0 AS DemandDays, 0 AS TotalDemand, 0 AS MaxDemand, 0 AS MeanDemand, 0 AS PercentageProfit, 0 AS DemandDaysPercent, GETDATE() AS FromDate FROM S ";

            var adapter = new
                SqlDataAdapter($@"WITH S AS (
                    {sourceTable}
                ),
                R AS (
	                SELECT * FROM vw_CachedProductStatsThisOutlet
                ),
                C AS (
                    {select} 
                )
                SELECT *, DaysToLast + OrderDays AS TotalDays 
                FROM C ORDER BY Description", new SqlConnection(Shared.Connection))
            {
                SelectCommand = { CommandTimeout = 60 } // Set timeout to 60 seconds
            };

            DataTable dt = new DataTable();

            // Fill opens the new connection itself and closes it when the read finishes.
            adapter.Fill(dt);

            return new PivotResultModel(dt, storeNames);
        }


        public List<int> GetValidProductIds(int count, PeriodOptions period)
        {
            // Shared.GetDays turns the count and period into a number of days. Products whose last
            // date falls within that many days of now are returned.
            return Shared.DataContext.ExecuteQuery<int>($"SELECT Id FROM ProductLastDates WHERE (Date > GETDATE()-{Shared.GetDays(count, period)})").ToList();
        }

        public PivotResultModel GetAllOutletStocks(bool advance)
        {
            // Pivot columns come from active outlets only, using their descriptions.
            var outletNames = Shared.DataContext.Outlets.Where(x => x.Active).Distinct().Select(x => x.Description).FindAndRenameDuplicates();

            string sourceTable = $"SELECT *, ({string.Join("+", outletNames.Select(x => $"[{x?.Replace("]", "]]")}]"))}) AS TotalQuantity " +
                $"FROM (SELECT ProductId, UniversalId, Outlet, Code, Description, Unit, CategoryId, Category, DepartmentId, Department, " +
                "BrandId, Brand, ManufacturerId, Manufacturer, CostPrice AS Cost, Markup, Price, Margin, Profit, Validity, Quantity, QtyInOrder, " +
                "LastSupplierId, LastSupplier, Tags FROM vw_OutletStocks) AS SourceTable " +
                $"PIVOT(SUM(Quantity) FOR[Outlet] IN({string.Join(",", outletNames.Select(x => $"[{x?.Replace("]", "]]")}]"))})) AS PivotTable ";

            // Without advance, R is built from S itself with zero rates. The INNER JOIN in joinSelect
            // then still matches every product on UniversalId, so no product is lost.
            var select = advance ? "SELECT ProductUId, Rate, StartDate, CumulativeCategory AS Impact, DemandDaysCategory AS Demand, Days, " +
                "DemandDays, TotalDemand, MaxDemand, MeanDemand, PercentageProfit, DemandDaysPercent " +
                "FROM [vw_CachedProductUniStats]" : "SELECT S.UniversalId AS ProductUId, 0 AS Rate, GETDATE() AS StartDate, '-' AS Impact, '-' AS Demand, 0 AS Days, " +
                    "0 AS DemandDays, 0 AS TotalDemand, 0 AS MaxDemand, 0 AS MeanDemand, 0 AS PercentageProfit, 0 AS DemandDaysPercent " +
                    "FROM S ";

            // DaysToLast divides the total outlet quantity by the rate and OrderDays divides the
            // quantity on order by the rate, each floored. For example, 30 on hand and 6 on order
            // at rate 4 give 7 and 1. A zero rate yields 0 for both.
            var joinSelect = "SELECT *, " +
                "FLOOR(CASE     WHEN R.Rate > 0 THEN S.TotalQuantity / R.Rate     ELSE 0 END) AS DaysToLast, " +
                "FLOOR(CASE     WHEN R.Rate > 0 THEN S.QtyInOrder / R.Rate     ELSE 0 END) AS OrderDays " +
                "FROM S INNER JOIN R ON S.UniversalId = R.ProductUId";

            var adapter = new
                SqlDataAdapter($@"WITH S AS (
                    {sourceTable} 
                ),
                R AS (
                    {select} 
                ),
                C AS (
                    {joinSelect} 
                )
                SELECT *, DaysToLast + OrderDays AS TotalDays
                FROM C ORDER BY Description", new SqlConnection(Shared.Connection))
            {
                SelectCommand = { CommandTimeout = 60 } // Set timeout to 60 seconds
            };

            DataTable dt = new DataTable();

            adapter.Fill(dt);

            // The same outlet name list used for the pivot columns goes to PivotResultModel.
            return new PivotResultModel(dt, outletNames);
        }


        public List<EmptyCostStockProduct> GetProductsWithEmptyCost()
        {
            // The query text comes entirely from SqlFactory.
            return Shared.GetGenericRepository().GetList<EmptyCostStockProduct>(SqlFactory.GetProductsWithEmptyCostScript());
        }

        public IEnumerable<Order> GetOrders()
        {
            // Returns all orders, newest EnteredOn first. The query is deferred.
            return Shared.DataContext.Orders.OrderByDescending(x => x.EnteredOn);
        }
        
        public IEnumerable<SupplierOrder> GetSupplierOrders()
        {
            // Supplier orders are sorted by the EnteredOn date of their parent Order.
            return Shared.DataContext.SupplierOrders.OrderByDescending(x => x.Order.EnteredOn);
        }


    }
}
