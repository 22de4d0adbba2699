/*
 * Builds and runs the read-only report queries for incentives, sales comparisons and summaries,
 * stock adjustments, discounts, room reservations, expenses, payments and cheques, and each method
 * returns a list of rows mapped to an entity or view type. Most methods start from a view filtered
 * by a date range. They then append one "AND column = value" clause for each integer filter that
 * is zero or more, so passing any negative number leaves that filter out. The SQL text is built
 * with string.Format and run through Shared.DataContext.ExecuteQuery, except GetPayments, which
 * goes through the generic repository, and GetDiscounts, which uses a LINQ query. Several sales
 * queries place the script from SqlFactory.GetUpdateStockCostScript ahead of their SELECT in the
 * same batch, and GetSalesSummaryDetails rebuilds the Id expressions of GetSalesSummary so that a
 * summary row can be expanded into its sales.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using StockAdjustmentView = ValbeVan.Data.StockAdjustmentView;
using PaymentView = ValbeVan.Entities.PaymentView;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        #region Find records

        /// <summary>
        /// Returns incentive rows entered within the exact from/to range, because both bounds keep
        /// their hours and minutes. The optional item filter and the staff, transactor, store,
        /// stock type and transaction filters narrow the result, and the rows come back ordered by
        /// No. The tranx argument is compared with the view's TypeId, while typeId is compared with
        /// StocksTypeId.
        /// </summary>
        public static List<IncentiveItemView> GetIncentiveItems(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int staffId, int transactorId, int storeId, int typeId, int tranx)
        {
            var sql = new StringBuilder("SELECT * FROM vw_IncentiveItems "
                + string.Format("WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy HH:mm}' AND '{1:dd/MMM/yyy HH:mm}') ", from, to));
                
            // The text from GetSalesFilterListQuery for the ItemId column is appended directly
            // after the date condition, ahead of the numeric filters.
            sql.Append(Report.GetSalesFilterListQuery(filterMode, filterIds, "ItemId"));
            if (staffId >= 0) sql.Append(string.Format("AND StaffId = {0} ", staffId));
            if (transactorId >= 0) sql.Append(string.Format("AND TransactorId = {0} ", transactorId));
            if (storeId >= 0) sql.Append(string.Format("AND StoreId = {0} ", storeId));
            if (typeId >= 0) sql.Append(string.Format("AND StocksTypeId = {0} ", typeId));
            if (tranx >= 0) sql.Append(string.Format("AND TypeId = {0} ", tranx));
            sql.Append("Order By No ");
            return Shared.DataContext.ExecuteQuery<IncentiveItemView>(sql.ToString()).ToList();
        }

        /// <summary>
        /// Returns every row of one incentive by its IncentiveId, with no date or other filter
        /// applied.
        /// </summary>
        public static List<IncentiveItemView> GetIncentiveItems(int incentiveId)
        {
            string sql = "SELECT * FROM vw_IncentiveItems "
                + string.Format("WHERE (IncentiveId = {0})", incentiveId);
            return Shared.DataContext.ExecuteQuery<IncentiveItemView>(sql).ToList();
        }

        /// <summary>
        /// Compares two periods, A and B, and returns one row per item that has sales in the span
        /// from fromA to toB, with summed quantity, gross, discount, net, cost and profit for each
        /// period side by side. Only the dates of the four bounds are used: each start is taken at
        /// midnight, and each end at 23:59:59 of its day.
        /// </summary>
        public static List<SalesAnalysisItem> GetSalesAnalysis(DateTime fromA, DateTime toA, DateTime fromB, DateTime toB, int departmentId, int categoryId, int manufacturerId, int storeId)
        {
            // The same filter text is placed into all three inserts, so the item list and both
            // period totals are narrowed by identical department, category, manufacturer and store
            // conditions.
            var sql = new StringBuilder();
            if (departmentId >= 0) sql.Append(string.Format("AND DepartmentId = {0} ", departmentId));
            if (categoryId >= 0) sql.Append(string.Format("AND CategoryId = {0} ", categoryId));
            if (manufacturerId >= 0) sql.Append(string.Format("AND ManufacturerId = {0} ", manufacturerId));
            if (storeId >= 0) sql.Append(string.Format("AND StoreId = {0} ", storeId));

            // The item list in @table covers the whole span from @startdate1 to @enddate2, so the
            // code expects period A to start no later than period B ends, or the list comes out
            // empty. The LEFT JOINs keep an item that sold in only one period, and ISNULL turns
            // its missing totals into 0. For example, an item sold only in B gets QuantityA = 0
            // next to its real QuantityB.
            string query = @"
            {0}

            DECLARE @startdate1 datetime = '{1:dd/MMM/yyy}';
            DECLARE @enddate1 datetime = '{2:dd/MMM/yyy} 23:59:59';
            DECLARE @startdate2 datetime = '{3:dd/MMM/yyy}';
            DECLARE @enddate2 datetime = '{4:dd/MMM/yyy} 23:59:59';

            DECLARE @table TABLE(Id varchar(50), Description varchar(150), ManufacturerId int, 
	            Manufacturer varchar(50), CategoryId int, Category varchar(50), DepartmentId int, Department varchar(50));
            DECLARE @salesa TABLE(Id varchar(50), Quantity float, Gross money, Discount money, Net money, TotalCost money, Profit money);
            DECLARE @salesb TABLE(Id varchar(50), Quantity float, Gross money, Discount money, Net money, TotalCost money, Profit money);

            INSERT INTO @table
            SELECT Id, Description, ManufacturerId, Manufacturer, CategoryId, Category, DepartmentId, Department
            FROM vw_SalesAnalysisItems_ WHERE (EnteredOn BETWEEN @startdate1 AND @enddate2) {5}
            GROUP BY Id, Description, ManufacturerId, Manufacturer, CategoryId, Category, DepartmentId, Department 

            INSERT INTO @salesa
            SELECT Id, SUM(Quantity), SUM(Gross), SUM(Discount), SUM(Net), SUM(TotalCost), SUM(Profit) 
            FROM vw_SalesAnalysisItems_ 
            WHERE EnteredOn BETWEEN @startdate1 AND @enddate1 {6}
            GROUP BY Id, Description, Category, Manufacturer

            INSERT INTO @salesb
            SELECT Id, SUM(Quantity), SUM(Gross), SUM(Discount), SUM(Net), SUM(TotalCost), SUM(Profit) 
            FROM vw_SalesAnalysisItems_ 
            WHERE EnteredOn BETWEEN @startdate2 AND @enddate2 {7}
            GROUP BY Id, Description, Category, Manufacturer

            SELECT IDs.*, 
	            ISNULL(SalesA.Quantity,0) AS QuantityA, ISNULL(SalesA.Gross,0) AS GrossA, ISNULL(SalesA.Discount,0) AS DiscountA, ISNULL(SalesA.Net,0) AS NetA, ISNULL(SalesA.TotalCost,0) AS TotalCostA, ISNULL(SalesA.Profit,0) AS ProfitA,
	            ISNULL(SalesB.Quantity,0) AS QuantityB, ISNULL(SalesB.Gross,0) AS GrossB, ISNULL(SalesB.Discount,0) AS DiscountB, ISNULL(SalesB.Net,0) AS NetB, ISNULL(SalesB.TotalCost,0) AS TotalCostB, ISNULL(SalesB.Profit,0) AS ProfitB
            FROM @table AS IDs
	            LEFT OUTER JOIN @salesa AS SalesA on IDs.Id = SalesA.Id
	            LEFT OUTER JOIN @salesb AS SalesB on IDs.Id = SalesB.Id
            ORDER BY Description
            ";
            // Placeholder 0 receives the stock cost script so that it runs first. Placeholders 1
            // to 4 receive the period bounds, and 5 to 7 receive the same filter text.
            string script = string.Format(query, SqlFactory.GetUpdateStockCostScript(), fromA, toA, fromB, toB, sql, sql, sql);

            return Shared.DataContext.ExecuteQuery<SalesAnalysisItem>(script).ToList();
        }

        /// <summary>
        /// Returns stock adjustments whose Date falls between midnight of from and 23:59 of to, so
        /// the time part of from is dropped. Store, adjustment type, stock type and staff are
        /// optional filters.
        /// </summary>
        public static List<StockAdjustmentView> GetAdjustments(DateTime from, DateTime to, int staffId, int storeId, int typeId, int stockTypeId)
        {
            var strcmd = new StringBuilder("SELECT * FROM vw_StockAdjustments "
                + string.Format("WHERE (Date BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') ", from, to));
            if (storeId >= 0)
                strcmd.Append(string.Format("AND (StoreId = {0}) ", storeId));
            if (typeId >= 0)
                strcmd.Append(string.Format("AND (TypeId = {0}) ", typeId));
            if (stockTypeId >= 0)
                strcmd.Append(string.Format("AND (StockTypeId = {0}) ", stockTypeId));
            if (staffId >= 0)
                strcmd.Append(string.Format("AND (StaffId = {0}) ", staffId));
            return Shared.DataContext.ExecuteQuery<StockAdjustmentView>(strcmd.ToString()).ToList();
        }

        /// <summary>
        /// Returns discount transactions from midnight of from up to, but not including, 23:59:59
        /// on the day of to. For example, a to value of any hour on a given day keeps entries up to
        /// 23:59:58 of that day.
        /// </summary>
        public static List<DiscountTransaction> GetDiscounts(DateTime from, DateTime to, string username)
        {
            // ToList runs inside the using block, so the query completes before the context is
            // disposed.
            using (var db = Shared.DataContext)
            {
                if (string.IsNullOrEmpty(username))
                    return db.DiscountTransactions.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1).AddSeconds(-1))
                        .ToList();
                // When a user name is given, the Discounter column is matched without regard to
                // case by lowering both sides.
                return db.DiscountTransactions.Where(x => 
                    x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1).AddSeconds(-1)
                    && x.Discounter.ToLower() == username.ToLower())
                    .ToList();
            }
        }

        /// <summary>
        /// Returns discounted sale lines within the exact from/to range. The stock cost script runs
        /// first, and the results can be filtered by item, by the discounting user and by
        /// transactor, point of sale and store.
        /// </summary>
        public static List<DiscountSale> GetDiscountSales(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, string username, int transactorId, int pointOfSaleId, int storeId)
        {
            var sql = new StringBuilder(SqlFactory.GetUpdateStockCostScript() + "\nSELECT * FROM vw_DiscountSales "
                + string.Format("WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy HH:mm}' AND '{1:dd/MMM/yyy HH:mm}') ", from, to));

            sql.Append(Report.GetSalesFilterListQuery(filterMode, filterIds, "ItemId"));
            // Single quotes in the user name are doubled, so a name that contains an apostrophe
            // stays inside the string literal.
            if (!string.IsNullOrEmpty(username)) sql.Append("AND (Discounter = '" + username.Replace("'", "''") + "') ");
            // Unlike the other methods, these ids are written inside quotes in the SQL text.
            if (transactorId >= 0) sql.Append(string.Format("AND TransactorId = '{0}' ", transactorId));
            if (pointOfSaleId >= 0) sql.Append(string.Format("AND PointOfSaleId = '{0}' ", pointOfSaleId));
            if (storeId >= 0) sql.Append(string.Format("AND StoreId = '{0}' ", storeId));
            return Shared.DataContext.ExecuteQuery<DiscountSale>(sql.ToString()).ToList();
        }

        /// <summary>
        /// Returns room reservations whose Date falls between midnight of from and 23:59 of to.
        /// Room, guest, staff and point of sale are optional filters.
        /// </summary>
        public static List<ReservedRoomView> GetReservedRooms(DateTime from, DateTime to, int roomId, int guestId, int staffId, int posId)
        {
            var sql = new StringBuilder("SELECT * FROM vw_ReservedRooms WHERE "
                + string.Format("(Date BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') ", from, to));
            if (roomId >= 0) sql.Append(string.Format("AND (RoomId = {0}) ", roomId));
            if (guestId >= 0) sql.Append(string.Format("AND (GuestId = {0}) ", guestId));
            if (staffId >= 0) sql.Append(string.Format("AND (StaffId = {0}) ", staffId));
            if (posId >= 0) sql.Append(string.Format("AND (PointOfSaleId = {0}) ", posId));
            return Shared.DataContext.ExecuteQuery<ReservedRoomView>(sql.ToString()).ToList();
        }

        /// <summary>
        /// An expense is kept when either its Date or its EnteredOn falls within the range, so an
        /// expense dated outside the range still appears if it was entered within it. Item and
        /// staff filters then apply to both cases.
        /// </summary>
        public static List<ExpenseView> GetExpenses(DateTime from, DateTime to, int itemId, int staffId)
        {
            var sql = new StringBuilder("SELECT * FROM vw_Expenses " 
                + string.Format("WHERE ((Date BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') OR ", from, to)
                + string.Format("(EnteredOn BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}')) ", from, to));
            if (itemId >= 0) sql.Append(string.Format("AND (ItemId = {0}) ", itemId));
            if (staffId >= 0) sql.Append(string.Format("AND (StaffId = {0}) ", staffId));
            return Shared.DataContext.ExecuteQuery<ExpenseView>(sql.ToString()).ToList();
        }

        /// <summary>
        /// Returns payments within the exact from/to range, ordered by Date. Note the mapping of
        /// the arguments: paymentId filters the payment TypeId column, and typeId filters
        /// TransactionTypeId.
        /// </summary>
        public static List<PaymentView> GetPayments(DateTime from, DateTime to, int typeId, int transactorId, int staffId, int posId, int paymentId, string receipt = "")
        {
            var sql = new StringBuilder("SELECT * FROM vw_Payments WHERE Date "
                + string.Format("BETWEEN '{0:dd/MMM/yyy HH:mm}' AND '{1:dd/MMM/yyy HH:mm}' ", from, to));
            if (paymentId >= 0)
                sql.Append(string.Format("AND TypeId = {0} ", paymentId));
            if (typeId >= 0)
                sql.Append(string.Format("AND TransactionTypeId = {0} ", typeId));
            if (transactorId >= 0)
                sql.Append(string.Format("AND TransactorId = {0} ", transactorId));
            if (staffId >= 0)
                sql.Append(string.Format("AND StaffId = {0} ", staffId));
            if (posId >= 0)
                sql.Append(string.Format("AND PointOfSaleId = {0} ", posId));
            // A non-empty receipt works as a free-text search: the row is kept when the text
            // appears anywhere in any of the eight listed columns. Quotes are doubled first so
            // that the text stays inside each literal, while % or _ typed by the user still act as
            // LIKE wildcards.
            if (!string.IsNullOrEmpty(receipt))
            {
                receipt = receipt.Replace("'", "''");
                sql.Append("AND ((ReceiptNo LIKE '%" + receipt + "%') OR " +
                  "  (Ref LIKE '%" + receipt + "%') OR " +
                  "  (Type LIKE '%" + receipt + "%') OR " +
                  "  (TransactionType LIKE '%" + receipt + "%') OR " +
                  "  (Transactor LIKE '%" + receipt + "%') OR " +
                  "  (Staff LIKE '%" + receipt + "%') OR " +
                  "  (PointOfSale LIKE '%" + receipt + "%') OR " +
                  "  (Description LIKE '%" + receipt + "%'))");
            }
            sql.Append("ORDER BY Date");
            // This method runs its SQL through the generic repository's GetList rather than
            // through DataContext.ExecuteQuery.
            return Shared.GetGenericRepository().GetList<PaymentView>(sql.ToString());
        }

        public static List<Payment> GetCheques(DateTime from, DateTime to, int statusId)
        {
            // The cheque payments of the range, in the status picked (-1, "All Cheques", takes every
            // status); a status change (UpdateChequeLog) sets the payment's ChequeStatus.
            var sql = "SELECT * FROM Payments WHERE TypeId = {0} AND Date >= {1} AND Date < {2} AND ({3} < 0 OR ChequeStatus = {3})";
            // The values are not formatted into the text here. They go to ExecuteQuery as the
            // arguments for the numbered placeholders, and the status fills both uses of
            // placeholder 3. The range runs from midnight of from up to, but not including,
            // midnight after to.
            return Shared.DataContext.ExecuteQuery<Payment>(sql, (int)PaymentMode.Cheque, from.Date, to.Date.AddDays(1), statusId).ToList();
        }

        /// <summary>
        /// Wraps a plain summary key in a ListItem and forwards it to the main overload, which
        /// reads the key from Id and the SaleSummaryKeyType from GroupId, set here to -1.
        /// </summary>
        public static List<SalesSummary> GetSalesSummary(DateTime from, DateTime to, SalesSummaryKeys key, SalesTranx tranxType)
        {
            return GetSalesSummary(from, to, new ListItem() { Id = (int)key, GroupId = -1 }, tranxType);
        }

        /// <summary>
        /// Sums the sales in the exact from/to range per group and also returns the first and last
        /// EnteredOn of each group. The group is chosen by summkey: GroupId selects the
        /// SaleSummaryKeyType, and Id is either a SalesSummaryKeys value or, for the tag types, the
        /// tag whose items form the groups. tranxType adds the transaction filter from
        /// GetSalesTranxFilter.
        /// </summary>
        public static List<SalesSummary> GetSalesSummary(DateTime from, DateTime to, ListItem summkey, SalesTranx tranxType)
        {
            using (var db = Shared.DataContext)
            {
                // First throws if the AppConfigs table has no rows, so a configuration row must
                // exist before any summary can run.
                var config = db.AppConfigs.First();
                bool hasStreak = Shared.CheckStreak(config.Streak);
                string streakJoin = "";
                // When CheckStreak accepts the configured Streak, UpdateStreak runs for the same
                // range on this context before the query. The inner join then keeps only the sales
                // that have a Streaks row with Reed equal to the sale Id and Mode 0.
                if (hasStreak)
                {
                    streakJoin = " INNER JOIN Streaks ON vw_Sales.Id = Streaks.Reed AND Streaks.Mode = 0 ";
                    UpdateStreak(db, from, to, config.Streak);
                }
                var skey = (SaleSummaryKeyType)summkey.GroupId;
                // In this template, placeholders 0 and 1 are the range, 2 is the Id and
                // Description select list, 3 is the extra WHERE text, 4 is the GROUP BY list, 5 is
                // the ORDER BY column, and 6 holds the joins. Each case below fills all seven
                // placeholders.
                string findSql = SqlFactory.GetUpdateStockCostScript() + "\nSELECT {2}, SUM(vw_Sales.Quantity) AS Quantity, SUM(vw_Sales.Gross) AS Gross, SUM(vw_Sales.Discount) AS Discount,\n"
                    + " SUM(vw_Sales.Net) AS Net, SUM(vw_Sales.TotalCost) AS TotalCost,\n"
                    + " SUM(vw_Sales.Profit) AS Profit, MIN(vw_Sales.EnteredOn) AS StartDate, MAX(vw_Sales.EnteredOn) AS EndDate\n"
                    + "FROM vw_Sales {6}\nWHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy HH:mm}' AND '{1:dd/MMM/yyy HH:mm}') {3} \nGROUP BY {4} \nORDER BY {5};";
                string tranxFilter = GetSalesTranxFilter(tranxType);
                switch (skey)
                {
                    case SaleSummaryKeyType.Normal:
                        var key = (SalesSummaryKeys)summkey.Id;
                        switch (key)
                        {
                            case SalesSummaryKeys.Departments:
                                findSql = string.Format(findSql, from, to, "DepartmentId AS Id, Department AS Description", tranxFilter, "DepartmentId, Department", "Description", streakJoin);
                                break;
                            case SalesSummaryKeys.Categories:
                                findSql = string.Format(findSql, from, to, "CategoryId AS Id, Category AS Description", tranxFilter, "CategoryId, Category", "Description", streakJoin);
                                break;
                            case SalesSummaryKeys.Manufacturers:
                                findSql = string.Format(findSql, from, to, "ManufacturerId AS Id, Manufacturer AS Description", tranxFilter, "ManufacturerId, Manufacturer", "Description", streakJoin);
                                break;
                            // Items are grouped by ItemType as well as by ItemId and Description,
                            // so one item id can produce more than one row when it is sold under
                            // different item types.
                            case SalesSummaryKeys.Items:
                                findSql = string.Format(findSql, from, to, "ItemId AS Id, Description", tranxFilter, "ItemId, Description, ItemType", "Description", streakJoin);
                                break;
                            case SalesSummaryKeys.PointOfSales:
                                findSql = string.Format(findSql, from, to, "PointOfSaleId AS Id, PointOfSale AS Description", tranxFilter, "PointOfSaleId, PointOfSale", "Description", streakJoin);
                                break;
                            case SalesSummaryKeys.Transactors:
                                findSql = string.Format(findSql, from, to, "TransactorId AS Id, Transactor AS Description", tranxFilter, "TransactorId, Transactor", "Description", streakJoin);
                                break;
                            case SalesSummaryKeys.Staff:
                                findSql = string.Format(findSql, from, to, "StaffId AS Id, Staff AS Description", tranxFilter, "StaffId, Staff", "Description", streakJoin);
                                break;
                            // Style 120 gives the text yyyy-mm-dd, and removing the dashes yields
                            // the integer yyyymmdd. Ordering by Id therefore sorts the days
                            // chronologically, and the same expression identifies the day in
                            // GetSalesSummaryDetails.
                            case SalesSummaryKeys.Calendar:
                                findSql = string.Format(findSql, from, to, "CAST(REPLACE(CONVERT(varchar(10), EnteredOn, 120), '-', '') AS int) AS Id, FORMAT(EnteredOn, 'dddd dd MMMM yyyy') AS Description", tranxFilter, "CAST(REPLACE(CONVERT(varchar(10), EnteredOn, 120), '-', '') AS int), FORMAT(EnteredOn, 'dddd dd MMMM yyyy')", "Id", streakJoin);
                                break;
                            // The week number is padded to two digits before the year is prefixed:
                            // RIGHT(CONCAT('0', 7), 2) gives '07' and RIGHT(CONCAT('0', 12), 2)
                            // gives '12'. The Id is therefore yyyyww and sorts in order within and
                            // across years.
                            case SalesSummaryKeys.Weeks:
                                findSql = string.Format(findSql, from, to, "CAST(CONCAT(DATEPART(YEAR, EnteredOn), RIGHT(CONCAT('0', DATEPART(WEEK, EnteredOn)), 2)) AS int) AS Id, CONCAT('Week ', DATEPART(WEEK, EnteredOn), ' in ', DATEPART(YEAR, EnteredOn)) AS Description", tranxFilter, "CAST(CONCAT(DATEPART(year, EnteredOn), RIGHT(CONCAT('0', DATEPART(week, EnteredOn)), 2)) AS int), CONCAT('Week ', DATEPART(WEEK, EnteredOn), ' in ', DATEPART(YEAR, EnteredOn))", "Id", streakJoin);
                                break;
                            // varchar(7) keeps yyyy-mm, so the Id becomes the integer yyyymm.
                            case SalesSummaryKeys.Months:
                                findSql = string.Format(findSql, from, to, "CAST(REPLACE(CONVERT(varchar(7), EnteredOn, 120), '-', '') AS int) AS Id, FORMAT(EnteredOn, 'MMMM yyyy') AS Description", tranxFilter, "CAST(REPLACE(CONVERT(varchar(7), EnteredOn, 120), '-', '') AS int), FORMAT(EnteredOn, 'MMMM yyyy')", "Id", streakJoin);
                                break;
                            case SalesSummaryKeys.Stores:
                                findSql = string.Format(findSql, from, to, "StoreId AS Id, Store AS Description", tranxFilter, "StoreId, Store", "Description", streakJoin);
                                break;
                            // varchar(13) keeps yyyy-mm-dd hh, and removing the dashes and the
                            // space gives the ten-digit integer yyyymmddhh.
                            case SalesSummaryKeys.Hours:
                                findSql = string.Format(findSql, from, to, "CAST(REPLACE(REPLACE(CONVERT(varchar(13), EnteredOn, 120), '-', ''), ' ', '') AS int) AS Id, FORMAT(EnteredOn, 'dddd dd MMMM yyyy HH') AS Description", tranxFilter, "CAST(REPLACE(REPLACE(CONVERT(varchar(13), EnteredOn, 120), '-', ''), ' ', '') AS int), FORMAT(EnteredOn, 'dddd dd MMMM yyyy HH')", "Id", streakJoin);
                                break;
                            // Any key without its own case, including Departments, is summarised
                            // by department.
                            default:
                                findSql = string.Format(findSql, from, to, "DepartmentId AS Id, Department AS Description", tranxFilter, "DepartmentId, Department", "Description", streakJoin);
                                break;
                        }
                        break;
                    // Here summkey.Id is a tag id. Only sales with ItemTypeId 0 that have
                    // ProductTags rows take part, and they are grouped by the tag items of that
                    // tag. A product linked to several items of the same tag is counted under each
                    // of them.
                    case SaleSummaryKeyType.CategoryTag:
                        findSql = string.Format(findSql, from, to, "CustomTagItems.Id, CustomTagItems.Description", string.Format("{0} AND CustomTagItems.TagId = {1} ", tranxFilter, summkey.Id), "CustomTagItems.Id, CustomTagItems.Description", "Description", streakJoin + " INNER JOIN ProductTags ON vw_Sales.ItemTypeId = 0 AND vw_Sales.ItemId = ProductTags.ProductId INNER JOIN CustomTagItems ON ProductTags.TagItemId = CustomTagItems.Id ");
                        break;
                    case SaleSummaryKeyType.CategoryItemTag:
                        // Services have no tag table of their own; a service tag's items are
                        // linked to sold items only through ProductTags, as product tags are.
                        goto case SaleSummaryKeyType.CategoryTag;
                    // Groups the sales by the tag items attached to the sale's transactor through
                    // TransactorTags, limited to the tag given in summkey.Id. Sales whose
                    // transactor has no item of that tag drop out.
                    case SaleSummaryKeyType.AccessoryTag:
                        findSql = string.Format(findSql, from, to, "CustomTagItems.Id, CustomTagItems.Description", string.Format("{0} AND CustomTagItems.TagId = {1} ", tranxFilter, summkey.Id), "CustomTagItems.Id, CustomTagItems.Description", "Description", streakJoin + " INNER JOIN TransactorTags ON vw_Sales.TransactorId = TransactorTags.TransactorId INNER JOIN CustomTagItems ON TransactorTags.TagItemId = CustomTagItems.Id ");
                        break;
                    default:
                        break;
                }
                return db.ExecuteQuery<SalesSummary>(findSql).ToList();
            }
        }

        public static List<SalesSummary> GetWholesaleSummary(DateTime from, DateTime to)
        {
            string findSql = SqlFactory.GetUpdateStockCostScript() + "\n"
+ @"SELECT WholeSaleId AS Id, Description, SUM(Quantity) AS Quantity, SUM(Gross) AS Gross, SUM(Discount) AS Discount, SUM(Net) AS Net, SUM(TotalCost) AS TotalCost, 
    SUM(Profit) AS Profit, MIN(EnteredOn) AS StartDate, MAX(EnteredOn) AS EndDate 
FROM vw_Wholesales 
" + string.Format("WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') \n", from, to)
+ "GROUP BY WholeSaleId, Description;";
            return Shared.DataContext.ExecuteQuery<SalesSummary>(findSql).ToList();
        }

        /// <summary>
        /// SalesTranx.All adds no filter. Retail keeps every TypeId except 9. SalesAndRefund keeps
        /// the Sales and SalesRefund stock types (4, 5). Wholesale keeps the stock lines sold in a
        /// wholesale unit (a StockWholeSales row; vw_Sales' Id is the stock row's). Every other
        /// value filters on TypeId equal to its enum number.
        /// </summary>
        private static string GetSalesTranxFilter(SalesTranx tranxType)
        {
            switch (tranxType)
            {
                // All returns an empty string, so the caller's WHERE clause gains nothing.
                case SalesTranx.All: return "";
                case SalesTranx.Retail:
                    return string.Format("AND (TypeId <> {0}) ", (int)StockTypes.TransferOut);
                case SalesTranx.SalesAndRefund:
                    return string.Format("AND (TypeId IN ({0}, {1})) ", (int)StockTypes.Sales, (int)StockTypes.SalesRefund);
                case SalesTranx.Wholesale:
                    // The Id column is written as vw_Sales.Id because the tag joins in
                    // GetSalesSummary bring in CustomTagItems, which has its own Id column.
                    return "AND (vw_Sales.Id IN (SELECT StockId FROM StockWholeSales)) ";
                default:
                    return string.Format("AND (TypeId = {0}) ", (int)tranxType);
            }
        }

        /// <summary>
        /// The id must be built the same way as the matching Id in GetSalesSummary, or the detail
        /// rows will not match the summary row. Keys with no case here fall through to the
        /// department filter.
        /// </summary>
        public static List<Sale> GetSalesSummaryDetails(DateTime from, DateTime to, SalesSummaryKeys key, int id, SalesTranx tranxType)
        {
            // Returns the individual sale rows behind one row of GetSalesSummary for the same
            // range and transaction filter. The id argument is compared with the column, or with
            // the rebuilt date expression, that the summary used as its Id. Placeholder 2 takes
            // that comparison and placeholder 3 takes the transaction filter.
            string findSql = SqlFactory.GetUpdateStockCostScript() + "\n"
                    + "SELECT * FROM vw_Sales WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy HH:mm}' AND '{1:dd/MMM/yyy HH:mm}') AND ({2}) {3};";
            var tranxFilter = GetSalesTranxFilter(tranxType);
            switch (key)
            {
                case SalesSummaryKeys.Categories:
                    findSql = string.Format(findSql, from, to, string.Format("CategoryId = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Manufacturers:
                    findSql = string.Format(findSql, from, to, string.Format("ManufacturerId = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Items:
                    findSql = string.Format(findSql, from, to, string.Format("ItemId = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.PointOfSales:
                    findSql = string.Format(findSql, from, to, string.Format("PointOfSaleId = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Transactors:
                    findSql = string.Format(findSql, from, to, string.Format("TransactorId = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Staff:
                    findSql = string.Format(findSql, from, to, string.Format("StaffId = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Stores:
                    findSql = string.Format(findSql, from, to, string.Format("StoreId = {0}", id), tranxFilter);
                    break;
                // For the date keys, id is the integer built in the summary, in the form yyyymmdd,
                // yyyyww, yyyymm or yyyymmddhh. Each row's EnteredOn is converted the same way and
                // compared with it.
                case SalesSummaryKeys.Calendar:
                    findSql = string.Format(findSql, from, to, string.Format("CAST(REPLACE(CONVERT(varchar(10), EnteredOn, 120), '-', '') AS int) = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Weeks:
                    findSql = string.Format(findSql, from, to, string.Format("CAST(CONCAT(DATEPART(YEAR, EnteredOn), RIGHT(CONCAT('0', DATEPART(WEEK, EnteredOn)), 2)) AS int) = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Months:
                    findSql = string.Format(findSql, from, to, string.Format("CAST(REPLACE(CONVERT(varchar(7), EnteredOn, 120), '-', '') AS int) = {0}", id), tranxFilter);
                    break;
                case SalesSummaryKeys.Hours:
                    findSql = string.Format(findSql, from, to, string.Format("CAST(REPLACE(REPLACE(CONVERT(varchar(13), EnteredOn, 120), '-', ''), ' ', '') AS int) = {0}", id), tranxFilter);
                    break;
                default:
                    findSql = string.Format(findSql, from, to, string.Format("DepartmentId = {0}", id), tranxFilter);
                    break;
            }
            // The script from GetUpdateStockCostScript runs first in the same batch, as it does
            // for the summary itself.
            return Shared.DataContext.ExecuteQuery<Sale>(findSql).ToList();
        }

        #endregion

    }
}
