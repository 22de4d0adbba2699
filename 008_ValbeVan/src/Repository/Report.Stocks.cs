using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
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
                case StockReportModes.TotalLessThan:
                case StockReportModes.LessThan: sql.Append("AND Quantity < {4} "); break;
                case StockReportModes.TotalEqualTo:
                case StockReportModes.EqualTo: sql.Append("AND Quantity = {4} "); break;
                case StockReportModes.TotalGreaterThan:
                case StockReportModes.GreaterThan: sql.Append("AND Quantity > {4} "); break;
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
            var sql = new StringBuilder("SELECT ROW_NUMBER() OVER (ORDER BY Description) AS StockItemId, * FROM vw_StockItems WHERE Quantity <= ReorderLevel ");
            sql.Append(GetSalesFilterListQuery(filterMode, filterIds, "ProductId"));
            if (locationId >= 0) sql.Append("AND ProductId IN (SELECT ProductId FROM ProductLocations WHERE LocationId = {0}) ");
            if (validityDays > 0) sql.Append("AND ProductId IN (SELECT ProductId FROM vw_StoreStocks_ WHERE LastDate >= GETDATE() - {1}) ");
            return Shared.DataContext.ExecuteQuery<StockItem>(sql.ToString(), locationId, validityDays).ToList();
        }
    }
}
