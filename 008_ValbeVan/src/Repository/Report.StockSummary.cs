/*
 * Builds the stock summary report and the list of sales summary choices. GetStockSummary first
 * reads which stock movement types occur in the period. It then uses those types as the columns of
 * a SQL PIVOT that totals quantities per product, with opening and closing balances taken from
 * subqueries over the Stocks table. The store choice shapes both queries: a store id narrows every
 * part to that store, while a negative id merges all stores into one row per product.
 * GetSalesSummaryKeys joins fixed summary keys with custom tags from the database into one list
 * sorted by description.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// When no movement types fall in the range, the pivot query is skipped, because PIVOT
        /// needs at least one column, and Items is left as the new model sets it.
        /// </summary>
        public static StockSummaryModel GetStockSummary(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int storeId)
        {
            var model = new StockSummaryModel();
            using (var context = Shared.DataContext)
            {
                // By default StoreId and Store stay in the pivot source, so PIVOT groups rows per
                // product and store.
                var defaultPivotColumnQuery = "StoreId, Store";
                var defaultFilterStoreQuery = "";

                var filterQuery = new StringBuilder();
                filterQuery.Append(GetSalesFilterListQuery(filterMode, filterIds, "ProductId"));

                // Zero counts as a store id; only negative values mean all stores.
                if (storeId >= 0)
                {
                    // The clause starts with AND because it is appended after the date condition
                    // inside each WHERE.
                    filterQuery.Append($" AND (StoreId = {storeId}) ");
                    defaultFilterStoreQuery = $" AND StoreId = {storeId}";
                }
                else
                {
                    // Replacing the store columns with constants makes PIVOT, which groups by
                    // every column it does not pivot or aggregate, fold all stores into one row
                    // per product labelled 'All Stores' with StoreId 0.
                    defaultPivotColumnQuery = $"0 AS StoreId, 'All Stores' AS Store";
                }

                // Each distinct type found here becomes one pivot column below; the type name is
                // read into Description, which is then bracketed into the PIVOT IN list.
                model.StockTypes = context.ExecuteQuery<StockType>(
                    $@"SELECT TypeId, Type AS Description FROM vw_Stocks 
                    WHERE (EnteredOn BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy} 23:59') {filterQuery} 
                    GROUP BY TypeId, Type").ToList();
                
                if (model.StockTypes.Any())
                {
                    // openingDate holds the start of the period. closingDate is the day after
                    // the end, so a strict less-than comparison includes the whole last day.
                    var openingDate = from.ToString("dd/MMM/yyy"); var closingDate = to.AddDays(1).ToString("dd/MMM/yyy");
                    // Opening sums StockIn minus StockOut over the product's entries before
                    // openingDate, and Closing over those before closingDate. For example, from 1
                    // Mar and to 31 Mar give balances as of the start of 1 Mar and the start of 1
                    // Apr. When a store is chosen, its filter applies to both subqueries, and each
                    // type column holds the summed Quantity for that type.
                    var pivotQu = $@"SELECT *, " +
                    @" (SELECT TOP (1) SUM(StockIn-StockOut) FROM Stocks WHERE ProductId = P.ProductId AND EnteredOn < '" + openingDate  + "'" + defaultFilterStoreQuery + ") AS Opening, " +
                    @" (SELECT TOP (1) SUM(StockIn-StockOut) FROM Stocks WHERE ProductId = P.ProductId AND EnteredOn < '" + closingDate + "'" + defaultFilterStoreQuery + ") AS Closing" +
                    @" FROM ( SELECT  ProductId, Type, " + defaultPivotColumnQuery + ", Code, Description, Unit, Category, Department, Manufacturer, Quantity, Tags" +
                    $@" FROM vw_Stocks WHERE (EnteredOn >= '{openingDate}') AND (EnteredOn < '{closingDate}') {filterQuery}) AS SourceTable" +
                    @" PIVOT (SUM(Quantity) FOR [Type] IN (" + string.Join(",", model.StockTypes.Select(x => "[" + x.Description +"]")) + @")) AS P";

                    model.Items = context.ExecuteQuery<InventorySummary>(pivotQu).ToList();
                }
                
            }
            return model;
        }



        public static List<ListItem> GetSalesSummaryKeys()
        {
            var list = new List<ListItem>()
            {
                new ListItem(){ Id = (int)SalesSummaryKeys.Department, GroupId = -1, Description = "Summarize by Departments" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Category, GroupId = -1, Description = "Summarize by Categories" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Manufacturer, GroupId = -1, Description = "Summarize by Manufacturers" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Product, GroupId = -1, Description = "Summarize by Products" }, 
                new ListItem(){ Id = (int)SalesSummaryKeys.Pos, GroupId = -1, Description = "Summarize by Point of Sales" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Transactor, GroupId = -1, Description = "Summarize by Transactors" }, 
                new ListItem(){ Id = (int)SalesSummaryKeys.Staff, GroupId = -1, Description = "Summarize by Staff" }, 
                new ListItem(){ Id = (int)SalesSummaryKeys.Hour, GroupId = -1, Description = $"Summarize by Hour" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Day, GroupId = -1, Description = $"Summarize by Day" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Week, GroupId = -1, Description = $"Summarize by Week" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Month, GroupId = -1, Description = $"Summarize by Month" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Store, GroupId = -1, Description = "Summarize by Store" },
            };

            var tags = Shared.DataContext.CustomTags.ToList();
            if (tags.Any())
            {
                // Built-in keys carry GroupId -1, while tag entries carry the tag's own Id and its
                // type as GroupId, so GroupId is what separates a tag from a built-in key with the
                // same number.
                list.AddRange(tags.Select(x => new ListItem() { Id = x.Id, Description = string.Format("Summarize by {0} {1}", x.Type.GetName(), x.Description), GroupId = (int)x.Type }));
            }

            // Sorting by Description interleaves built-in keys and tag entries alphabetically
            // instead of keeping enum order.
            return list.OrderBy(x => x.Description).ToList();
        }


     
    }
}
