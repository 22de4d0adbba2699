using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        public static List<ListItem> GetStockValuationSummaryKeys()
        {
            return new List<ListItem>()
            {
                new ListItem(){ Id = (int)SalesSummaryKeys.Categories, Description = "Summarize by Categories" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Manufacturers, Description = "Summarize by Manufacturers" },
            };
        }

        /// <summary>
        /// The stock valuation at date (GetStockValuation, all products of the store or of all
        /// stores for a negative id) totalled by category or manufacturer.
        /// </summary>
        public static List<ClosingStock> GetStockValuationSummary(DateTime date, ListItem key, int storeId)
        {
            Func<ClosingStock, string> group = x => x.Category;
            if (key != null && key.Id == (int)SalesSummaryKeys.Manufacturers)
                group = x => x.Manufacturer;

            return GetStockValuation(date, -1, -1, -1, storeId, -1)
                .GroupBy(group)
                .Select(g => new ClosingStock
                {
                    Description = g.Key,
                    Quantity = g.Sum(x => x.Quantity),
                    StockValue = g.Sum(x => x.StockValue),
                    ProjectedValue = g.Sum(x => x.ProjectedValue),
                    EstimatedProfit = g.Sum(x => x.EstimatedProfit)
                })
                .OrderBy(x => x.Description).ToList();
        }

        /// <summary>
        /// Store stocks (vw_StoreStocks); a negative id turns its filter off, the mode (a stock-mode
        /// index: 1 less, 2 equal, 3 greater) compares the quantity with quantity.
        /// </summary>
        public static List<StoreStock> GetStoreStocks(int departmentId, int categoryId, int manufacturerId, int storeId, StockReportModes mode, int quantity)
        {
            var sql = new StringBuilder("SELECT * FROM vw_StoreStocks WHERE ProductId > 0 ");
            if (departmentId >= 0) sql.Append("AND DepartmentId = {0} ");
            if (categoryId >= 0) sql.Append("AND CategoryId = {1} ");
            if (manufacturerId >= 0) sql.Append("AND ManufacturerId = {2} ");
            if (storeId >= 0) sql.Append("AND StoreId = {3} ");
            switch (mode)
            {
                case StockReportModes.TotalLessThan: sql.Append("AND Quantity < {4} "); break;
                case StockReportModes.TotalEqualTo: sql.Append("AND Quantity = {4} "); break;
                case StockReportModes.TotalGreaterThan: sql.Append("AND Quantity > {4} "); break;
            }
            return Shared.DataContext.ExecuteQuery<StoreStock>(sql.ToString(), departmentId, categoryId, manufacturerId, storeId, quantity).ToList();
        }

        /// <summary>
        /// The items at or below their reorder level, as Misc.GetReorderItems, narrowed to the
        /// listed products, a product location (negative for all) and the products with stock
        /// activity in the last validityDays days (0 for no limit, as in Stocks' order generation).
        /// </summary>
        public static List<StockItem> GetReorderItems(SalesFilterList filterMode, List<int> filterIds, int locationId, int validityDays)
        {
            var sql = new StringBuilder("SELECT CAST(ROW_NUMBER() OVER (ORDER BY Description) AS INT) AS StockItemId, * FROM vw_StockItems WHERE Quantity <= ReorderLevel ");
            sql.Append(GetSalesFilterListQuery(filterMode, filterIds, "ProductId"));
            if (locationId >= 0) sql.Append("AND ProductId IN (SELECT ProductId FROM ProductLocations WHERE LocationId = {0}) ");
            if (validityDays > 0) sql.Append("AND ProductId IN (SELECT ProductId FROM vw_StoreStocks_ WHERE LastDate >= GETDATE() - {1}) ");
            return Shared.DataContext.ExecuteQuery<StockItem>(sql.ToString(), locationId, validityDays).ToList();
        }
        /// <summary>
        /// Stock per store as a pivot of vw_StoreStocks (one column per store, named as the store, as
        /// Stocks.GetAllStoreStocks builds it) with Total and TotalValue (Total x Price); a negative id
        /// turns its filter off, locationId keeps the products of that location and the mode (a
        /// stock-mode index: 1 less, 2 equal, 3 greater) compares Total with quantity.
        /// </summary>
        public static DataTable GetStocks(int departmentId, int categoryId, int manufacturerId, int locationId, StockReportModes mode, int quantity, out List<Store> stores)
        {
            stores = new Stocks().GetStoresWithTransit(true);
            var names = stores.Select(x => x.Name).FindAndRenameDuplicates();
            var columns = string.Join(",", names.Select(x => $"[{x?.Replace("]", "]]")}]"));
            var total = string.Join("+", names.Select(x => $"ISNULL([{x?.Replace("]", "]]")}], 0)"));

            var filter = new StringBuilder("WHERE ProductId > 0 ");
            if (departmentId >= 0) filter.Append("AND DepartmentId = @dept ");
            if (categoryId >= 0) filter.Append("AND CategoryId = @cat ");
            if (manufacturerId >= 0) filter.Append("AND ManufacturerId = @man ");
            if (locationId >= 0) filter.Append("AND ProductId IN (SELECT ProductId FROM ProductLocations WHERE LocationId = @loc) ");

            var sql = new StringBuilder($"SELECT * FROM (SELECT *, ({total}) AS Total, ({total}) * Price AS TotalValue FROM " +
                "(SELECT ProductId, Store, Code, Description, Category, Manufacturer, Price, CAST(Quantity AS float) AS Quantity " +
                $"FROM vw_StoreStocks {filter}) AS SourceTable PIVOT(SUM(Quantity) FOR [Store] IN ({columns})) AS PivotTable) AS T ");
            switch (mode)
            {
                case StockReportModes.TotalLessThan: sql.Append("WHERE Total < @qty "); break;
                case StockReportModes.TotalEqualTo: sql.Append("WHERE Total = @qty "); break;
                case StockReportModes.TotalGreaterThan: sql.Append("WHERE Total > @qty "); break;
            }
            sql.Append("ORDER BY Description");

            var command = new SqlCommand(sql.ToString(), new SqlConnection(Shared.Connection));
            command.Parameters.AddWithValue("@dept", departmentId);
            command.Parameters.AddWithValue("@cat", categoryId);
            command.Parameters.AddWithValue("@man", manufacturerId);
            command.Parameters.AddWithValue("@loc", locationId);
            command.Parameters.AddWithValue("@qty", quantity);
            var dt = new DataTable();
            new SqlDataAdapter(command).Fill(dt);
            return dt;
        }
    }
}
