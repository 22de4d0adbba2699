/*
 * Builds T-SQL batches for SQL Server as plain strings that callers run elsewhere; apart from
 * quoting one column name, no method here touches ADO.NET. Arguments are spliced straight into the
 * text: integers as they are, dates through dd/MMM/yyy patterns, and free text mostly with single
 * quotes doubled or through Common.Utils.SQLSerialize. Several builders compose others.
 * GetAlignStockBalanceScript wraps GetTodayStockBalanceScript, which runs the unstocked-product
 * insert, the balance rebuild and today's additions in that order, and GetEvacuationSummaryScripts
 * refreshes journal payments before its report. The product lookups all funnel into
 * GetProductsScript, and WrapSqlTryBlock can put any batch inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValbeVan.Data;
using Common = ValbeVan.Common;
using System.Net.Http;
using System.Runtime.CompilerServices;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Objects
{
    public static class SqlFactory
    {
        /// <summary>
        /// Returns one row holding the number of day boundaries between the newest journal's
        /// EnteredOn and now; TOP (1) with ORDER BY EnteredOn DESC picks that newest journal, and
        /// an empty Journals table returns no row at all. DATEDIFF(DAY) counts midnights crossed,
        /// so a journal entered at 23:59 and a check at 00:01 gives 1.
        /// </summary>
        public static string GetBeaconSql()
        {
            return "SELECT TOP (1) DATEDIFF(DAY, EnteredOn, GETDATE()) AS Diff FROM Journals ORDER BY EnteredOn DESC";
        }

        /// <summary>
        /// Rebuilds StockBalances from scratch: one row per product and store holding the net
        /// StockIn - StockOut of rows entered before today's midnight, keyed by the group's highest
        /// StockId and dated today. Example: product 3 in store 1 with stock 10 (in 5) and stock 12
        /// (out 2) gives Id 12, Balance 3. Rows entered today are left out here;
        /// GetInsertNewStockBalancesScript adds them one by one.
        /// </summary>
        public static string GetCreateTodayStockBalanceScript()
        {
            return "DECLARE @TodayStockBalanceDate date = CAST(GETDATE() AS date); " +
                "\nDELETE FROM StockBalances; " +
                "\nINSERT INTO StockBalances (Id, StoreId, ProductId, Balance, Date) " +
                "\nSELECT MAX(StockId) AS StockId, StoreId, ProductId, SUM(StockIn - StockOut) AS Balance, @TodayStockBalanceDate AS Date " +
                "\nFROM Stocks WHERE EnteredOn < @TodayStockBalanceDate GROUP BY ProductId, StoreId ORDER BY ProductId, StoreId; ";
        }
        /// <summary>
        /// Copies each stock row entered since today's midnight into StockBalances as its own row,
        /// with its StockId as Id and its own net movement as Balance. The LEFT JOIN with SB.Id IS
        /// NULL skips rows already copied, so running this again in the same day adds only newer
        /// rows.
        /// </summary>
        public static string GetInsertNewStockBalancesScript()
        {
            return "INSERT INTO StockBalances (Id, StoreId, ProductId, Balance, Date) " +
                "\nSELECT S.StockId, S.StoreId, S.ProductId, (S.StockIn - S.StockOut) AS Balance, S.EnteredOn " +
                "FROM Stocks S LEFT JOIN StockBalances SB ON S.StockId = SB.Id " +
                "WHERE S.EnteredOn >= CAST(GETDATE() AS date) AND SB.Id IS NULL; ";
        }

        /// <summary>
        /// Emits one INSERT per store id, joined by newlines, and each adds a zero-quantity Stocks
        /// row of type 6 for every product that has no Stocks row in that store, taking price and
        /// entry user and time from the product. An empty list gives an empty string. A repeated id
        /// repeats the statement, but by then the first copy has filled the gaps, so the second
        /// inserts nothing.
        /// </summary>
        public static string GetInsertUnstockedProductsScript(List<int> storeIds)
        {
            return string.Join("\n", storeIds.Select(storeid =>
                "INSERT INTO Stocks (StoreId, TypeId, ProductId, StockIn, StockOut, Price, PercentDiscount, StaffId, EnteredBy, EnteredOn) \n" +
                $"SELECT {storeid}, 6, P.ProductId, 0, 0, P.Price, 0, 7, P.UpdatedBy, P.UpdatedOn FROM Products AS P " +
                $"LEFT OUTER JOIN Stocks AS S ON P.ProductId = S.ProductId AND S.StoreId = {storeid} " +
                "WHERE (S.ProductId IS NULL); \n"));
        }
        /// <summary>
        /// Replaces the whole contents of AllPriceProfileProducts with the rows of
        /// vw_AllPriceProfileItems; the DELETE runs first, so pairs that left the view disappear as
        /// well.
        /// </summary>
        public static string GetInsertProfilePricesScript()
        {
            return "DELETE FROM AllPriceProfileProducts; INSERT INTO AllPriceProfileProducts " +
                "(ProfileId, ProductId, Price) SELECT ProfileId, ProductId, Price FROM vw_AllPriceProfileItems; ";
        }
        /// <summary>
        /// Refreshes Price only on profile/product pairs already in the table; new pairs need
        /// GetInsertProfilePricesScript. The text ends without a WHERE or semicolon so the two
        /// variants below can append a filter.
        /// </summary>
        public static string GetUpdateProfilePricesScript()
        {
            return "UPDATE AllPriceProfileProducts SET Price = vw_AllPriceProfileItems.Price " +
                "FROM AllPriceProfileProducts INNER JOIN vw_AllPriceProfileItems " +
                "ON AllPriceProfileProducts.ProfileId = vw_AllPriceProfileItems.ProfileId AND AllPriceProfileProducts.ProductId = vw_AllPriceProfileItems.ProductId";
        }
        /// <summary>
        /// Appends a profile filter to the base update; for id 4 the text ends with "WHERE
        /// vw_AllPriceProfileItems.ProfileId = 4 ", so only that profile's prices change.
        /// </summary>
        public static string GetUpdateProfilePricesByProfileScript(int id)
        {
            return $"{GetUpdateProfilePricesScript()} WHERE vw_AllPriceProfileItems.ProfileId = {id} ";
        }
        /// <summary>
        /// Same as the profile variant but filters on the product, refreshing that product's price
        /// in every profile.
        /// </summary>
        public static string GetUpdateProfilePricesByProductScript(int id)
        {
            return $"{GetUpdateProfilePricesScript()} WHERE vw_AllPriceProfileItems.ProductId = {id} ";
        }
        /// <summary>
        /// Seeds a ProductLastDates row from Products.UpdatedOn for each product lacking one, then
        /// overwrites dates from vw_ProductLastDates. The insert runs first so newly seeded
        /// products also pick up the view's date in the same batch; products absent from the view
        /// keep UpdatedOn.
        /// </summary>
        public static string GetUpdateProductLastDatesScript()
        {
            return "INSERT INTO ProductLastDates (Id, Date) SELECT ProductId, UpdatedOn " +
                "FROM Products WHERE ProductId NOT IN (SELECT Id FROM ProductLastDates); " +
                "\nUPDATE ProductLastDates SET Date = vw_ProductLastDates.LastDate " +
                "FROM ProductLastDates INNER JOIN vw_ProductLastDates ON ProductLastDates.Id = vw_ProductLastDates.ProductId; ";
        }
        /// <summary>
        /// Incrementally fills DailyStockStats with per-product daily totals: stock moved, sold and
        /// refunded, consumed and returned, plus the opening balance of each day.
        /// </summary>
        public static string GetInsertDailyStockStatsScript()
        {
            // The batch reads the newest Date in DailyStockStats, or a fixed early date when the
            // table is empty, deletes that day's rows because they may be partial, and recomputes
            // every day from there on. Style 23 turns EnteredOn into yyyy-mm-dd text, so the
            // window's ORDER BY Date still runs in calendar order. An opening balance is the net
            // of earlier recomputed days plus every non-2/3 movement before the start date.
            // Example: prior net 10, day one net +5, day two net -2 gives openings 10 and 15. The
            // LEFT JOINs leave NULL totals on days without sales or consumption, and the closing
            // UPDATEs turn every such NULL in the table into 0.
            return @"
        DECLARE @DailyStockStatsDate date;

        SELECT @DailyStockStatsDate = ISNULL(MAX(Date), '01/JAN/1800') FROM DailyStockStats;
        DELETE FROM DailyStockStats WHERE Date = @DailyStockStatsDate;

        WITH DailyStock AS (
            SELECT 
                CONVERT(VARCHAR, EnteredOn, 23) AS Date, 
                Stocks.ProductId, 
                Products.UniversalId, 
                SUM(StockIn) AS TotalStockIn, 
                SUM(StockOut) AS TotalStockOut
            FROM Stocks 
            INNER JOIN Products ON Stocks.ProductId = Products.ProductId
            WHERE TypeId NOT IN (2, 3) AND Products.Active = 1 AND EnteredOn >= @DailyStockStatsDate
            GROUP BY CONVERT(VARCHAR, EnteredOn, 23), Stocks.ProductId, Products.UniversalId
        ), 
        DailySales AS (
	        SELECT 
		        CONVERT(VARCHAR, EnteredOn, 23) AS Date, 
		        ProductId, 
		        SUM(StockOut) AS TotalSold, 
		        SUM(StockIn) AS TotalRefunded
	        FROM dbo.Stocks
	        WHERE TypeId IN (4, 5, 11, 21, 22, 23) AND EnteredOn >= @DailyStockStatsDate
	        GROUP BY CONVERT(VARCHAR, EnteredOn, 23), ProductId
        ),
        DailyConsumption AS (
	        SELECT 
		        CONVERT(VARCHAR, EnteredOn, 23) AS Date, 
		        ProductId, 
		        SUM(StockOut) AS TotalConsumed, 
		        SUM(StockIn) AS TotalReturned
	        FROM dbo.Stocks
	        WHERE TypeId IN (10, 14, 16, 17) AND EnteredOn >= @DailyStockStatsDate
	        GROUP BY CONVERT(VARCHAR, EnteredOn, 23), ProductId
        ),
        OpeningBalances AS (
            SELECT 
                ProductId, 
                Date, 
                COALESCE(
                    SUM(TotalStockIn - TotalStockOut) OVER (
                        PARTITION BY ProductId
                        ORDER BY Date 
                        ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING
                    ), 
                    0
                ) + ISNULL((
                    SELECT SUM(StockIn - StockOut) FROM Stocks AS PriorStocks
                    WHERE PriorStocks.ProductId = DailyStock.ProductId AND PriorStocks.TypeId NOT IN (2, 3) AND PriorStocks.EnteredOn < @DailyStockStatsDate
                ), 0) AS OpeningBalance
            FROM DailyStock
        )
        INSERT INTO DailyStockStats (
            Date, 
            ProductId, 
            OpeningBalance, 
            TotalStockIn, 
            TotalStockOut, 
            TotalSold, 
            TotalRefunded, 
            TotalConsumed, 
            TotalReturned
        )
        SELECT 
            DStocks.Date, 
            DStocks.ProductId, 
            OpenBal.OpeningBalance, 
            DStocks.TotalStockIn, 
            DStocks.TotalStockOut,
	        DSales.TotalSold,
	        DSales.TotalRefunded,
	        DCon.TotalConsumed,
	        DCon.TotalReturned --, @DailyStockStatsDate
        FROM DailyStock DStocks 
        JOIN OpeningBalances OpenBal ON DStocks.ProductId = OpenBal.ProductId AND DStocks.Date = OpenBal.Date
        LEFT JOIN DailySales DSales ON DStocks.ProductId = DSales.ProductId AND DStocks.Date = DSales.Date
        LEFT JOIN DailyConsumption DCon ON DStocks.ProductId = DCon.ProductId AND DStocks.Date = DCon.Date;

        UPDATE DailyStockStats SET TotalSold = 0 WHERE TotalSold IS NULL;
        UPDATE DailyStockStats SET TotalRefunded = 0 WHERE TotalRefunded IS NULL;
        UPDATE DailyStockStats SET TotalConsumed = 0 WHERE TotalConsumed IS NULL;
        UPDATE DailyStockStats SET TotalReturned = 0 WHERE TotalReturned IS NULL;
        ";
        }

        /// <summary>
        /// Rebuilds this outlet's CachedProductStats rows (the outlet comes from vw_ThisOutletId)
        /// at most once per day. The guard skips everything while any cached row is dated today or
        /// later.
        /// </summary>
        public static string GetUpdateProductConsumptionScript(int outletId)
        {
            // Inside the guard, the outlet's rows are deleted and refilled from the daily-rate and
            // cumulative-value views joined on ProductId, dated now. Each product still without a
            // row then gets one with zeros, dated ten days back; GROUP BY keeps one such row per
            // UniversalId. Because those zero rows are dated before today, a run that produces no
            // computed rows leaves the guard open and the next call tries again.
            return $@"
        IF NOT EXISTS(SELECT 1 FROM CachedProductStats WHERE Date >= CAST(GETDATE() as date)) BEGIN
            DELETE FROM CachedProductStats
	        WHERE OutletId IN (SELECT OutletId FROM vw_ThisOutletId)
	
            INSERT INTO CachedProductStats (
                ProductUId, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, 
                FlatMode, FlatModeDays, FlatAverage, FlatMax, TotalProfit, OverallProfit, 
                PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date
            )
            SELECT 
                D.UniversalId, O.OutletId, D.Days, D.DemandDays, D.TotalDemand, D.MaxDemand, 
                D.MeanDemand, D.FlatMode, D.FlatModeDays, D.FlatAverage, D.FlatMax, C.TotalProfit, 
                C.OverallProfit, C.PercentageProfit, C.AccumulatedPercentageProfit, D.DailyRate, GETDATE()
            FROM vw_ProductStatDailyRates AS D
            INNER JOIN vw_ProductStatCumulativeValues AS C ON D.ProductId = C.ProductId
            CROSS JOIN vw_ThisOutletId AS O;

            INSERT INTO CachedProductStats (
                ProductUId, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, 
                FlatMode, FlatModeDays, FlatAverage, FlatMax, TotalProfit, OverallProfit, 
                PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date
            )
            SELECT 
                P.UniversalId, O.OutletId, 0 AS Days, 0 AS DemandDays, 0 AS TotalDemand, 
                0 AS MaxDemand, 0 AS MeanDemand, 0 AS FlatMode, 0 AS FlatModeDays, 0 AS FlatAverage, 
                0 AS FlatMax, 0 AS TotalProfit, 0 AS OverallProfit, 0 AS PercentageProfit, 
                0 AS AccumulatedPercentageProfit, 0 AS DailyRate, GETDATE()-10 AS Date
            FROM   Products AS P 
            CROSS JOIN vw_ThisOutletId AS O
            LEFT OUTER JOIN CachedProductStats AS C ON P.UniversalId = C.ProductUId AND C.OutletId = O.OutletId
            WHERE C.ProductUId IS NULL
	        GROUP BY P.UniversalId, O.OutletId;
        END ";
        }

        /// <summary>
        /// Fills missing rows in five tables, each insert using a LEFT JOIN ... IS NULL test so a
        /// repeat run adds only rows still absent. The inserts add: a zero type-6 Stocks row for
        /// every product and store pair; a ProductLastDates row from UpdatedOn; a
        /// ProductLastSuppliers row with supplier 17; a zero OutletStocks row for every active
        /// product in every other active outlet; and a zero CachedProductStats row for every
        /// product and outlet, dated ten days back as in GetUpdateProductConsumptionScript.
        /// </summary>
        public static string GetEnsureProductCacheUpdateScript()
        {
            return @"
        INSERT INTO Stocks (StoreId, TypeId, ProductId, StockIn, StockOut, Price, PercentDiscount, StaffId, EnteredBy, EnteredOn)
        SELECT S.StoreId, 6, P.ProductId, 0, 0, P.Price, 0, 7, P.UpdatedBy, P.UpdatedOn FROM Products AS P CROSS JOIN Stores AS S
        LEFT JOIN Stocks AS ST ON ST.ProductId = P.ProductId AND ST.StoreId = S.StoreId
        WHERE ST.ProductId IS NULL AND ST.StoreId IS NULL;

        INSERT INTO ProductLastDates (Id, Date)
        SELECT P.ProductId, P.UpdatedOn FROM Products AS P
        LEFT JOIN ProductLastDates AS PL ON PL.Id = P.ProductId 
        WHERE PL.Id IS NULL;

        INSERT INTO ProductLastSuppliers (ProductId, SupplierId)
        SELECT P.ProductId, 17 FROM Products AS P
        LEFT JOIN ProductLastSuppliers AS PL ON PL.ProductId = P.ProductId 
        WHERE PL.ProductId IS NULL;

        INSERT INTO OutletStocks (OutletId, ProductId, Quantity, DailyRate)
        SELECT S.OutletId, P.UniversalId, 0, 0 FROM Products AS P CROSS JOIN Outlets AS S CROSS JOIN vw_ThisOutletId AS T
        LEFT JOIN OutletStocks AS ST ON ST.ProductId = P.UniversalId AND ST.OutletId = S.OutletId
        WHERE S.OutletId <> T.OutletId AND S.Active = 1 AND P.Active = 1 AND ST.ProductId IS NULL AND ST.OutletId IS NULL;

        INSERT INTO CachedProductStats (
	         ProductUId, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, 
	         FlatMode, FlatModeDays, FlatAverage, FlatMax, TotalProfit, OverallProfit, 
	         PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date
        )
        SELECT 
	        P.UniversalId, O.OutletId, 0 AS Days, 0 AS DemandDays, 0 AS TotalDemand, 
	        0 AS MaxDemand, 0 AS MeanDemand, 0 AS FlatMode, 0 AS FlatModeDays, 0 AS FlatAverage, 
	        0 AS FlatMax, 0 AS TotalProfit, 0 AS OverallProfit, 0 AS PercentageProfit, 
	        0 AS AccumulatedPercentageProfit, 0 AS DailyRate, GETDATE()-10 AS Date
        FROM Products AS P CROSS JOIN Outlets AS O
        LEFT OUTER JOIN CachedProductStats AS C ON C.ProductUId = P.UniversalId AND C.OutletId = O.OutletId
        WHERE C.ProductUId IS NULL 
		GROUP BY P.UniversalId, O.OutletId; ";
        }

        /// <summary>
        /// Deletes type-1 invoices entered more than the given number of days ago. Their items go
        /// first because the item delete finds its invoices through a subquery on Invoices, which
        /// would match nothing once the invoices are gone. With days 30 both statements compare
        /// against DATEADD(DAY, -30, GETDATE()); with 0 every such invoice entered before now goes.
        /// </summary>
        public static string GetClearStalePresalesScript(int days)
        {
            return $"DELETE FROM InvoiceItems WHERE InvoiceId in (SELECT InvoiceId FROM Invoices WHERE TypeId = 1 AND EnteredOn < DATEADD(DAY, -{days}, GETDATE())); \n" +
                $"DELETE FROM Invoices WHERE TypeId = 1 AND EnteredOn < DATEADD(DAY, -{days}, GETDATE()); ";
        }
        /// <summary>
        /// Moves the inactive customers into the archive customer (archiveCustomerId) the way
        /// Shared.Merge merges transactors: their rows point at the archive customer, their own
        /// customer and transactor rows go. A customer is inactive when it was created more than
        /// delayDays ago and has no journal in the last validityDays days (maxDays when no
        /// validity is set); system transactors, staff and suppliers are never moved.
        /// </summary>
        public static string GetClearInactiveCustomersScript(int validityDays, int archiveCustomerId, int delayDays, int maxDays)
        {
            // The arguments become T-SQL variables, and a validity of zero or less falls back to
            // maxDays. The inactive ids are captured once in a table variable with a primary key,
            // so every later statement works on the same set even after the Journals update
            // changes what the NOT IN test would see. References are repointed to the archive
            // customer or deleted before the Customers and Transactors rows themselves go.
            // MaxSystemId is spliced in as a constant from configuration.
            return $"DECLARE @ValidityDays int = {validityDays}, @ArchiveCustomerId int = {archiveCustomerId}, @DelayDays int = {delayDays}, @MaxDays int = {maxDays};\n" +
                @"IF (@ValidityDays <= 0) SET @ValidityDays = @MaxDays;
DECLARE @InactiveCustomers TABLE (TransactorId int PRIMARY KEY);
INSERT INTO @InactiveCustomers (TransactorId)
SELECT CustomerId FROM Customers
WHERE CustomerId > " + Common.Configuration.Defaults.Transactors.MaxSystemId + @" AND CustomerId <> @ArchiveCustomerId
AND CreatedOn < DATEADD(DAY, -@DelayDays, GETDATE())
AND CustomerId NOT IN (SELECT TransactorId FROM Journals WHERE TransactorId IS NOT NULL AND Date >= DATEADD(DAY, -@ValidityDays, GETDATE()))
AND CustomerId NOT IN (SELECT StaffId FROM Staffs)
AND CustomerId NOT IN (SELECT SupplierId FROM Suppliers);
UPDATE Consultations SET PatientId = @ArchiveCustomerId WHERE PatientId IN (SELECT TransactorId FROM @InactiveCustomers);
DELETE FROM Patients WHERE PatientId IN (SELECT TransactorId FROM @InactiveCustomers);
DELETE FROM Guests WHERE Id IN (SELECT TransactorId FROM @InactiveCustomers);
UPDATE Coupons SET CustomerId = @ArchiveCustomerId WHERE CustomerId IN (SELECT TransactorId FROM @InactiveCustomers);
UPDATE PaymentPlans SET CustomerId = @ArchiveCustomerId WHERE CustomerId IN (SELECT TransactorId FROM @InactiveCustomers);
UPDATE ReservedRooms SET GuestId = @ArchiveCustomerId WHERE GuestId IN (SELECT TransactorId FROM @InactiveCustomers);
UPDATE Incentives SET TransactorId = @ArchiveCustomerId WHERE TransactorId IN (SELECT TransactorId FROM @InactiveCustomers);
DELETE FROM TransactorTags WHERE TransactorId IN (SELECT TransactorId FROM @InactiveCustomers);
UPDATE Journals SET TransactorId = @ArchiveCustomerId WHERE TransactorId IN (SELECT TransactorId FROM @InactiveCustomers);
DELETE FROM Customers WHERE CustomerId IN (SELECT TransactorId FROM @InactiveCustomers);
DELETE FROM Transactors WHERE TransactorId IN (SELECT TransactorId FROM @InactiveCustomers); ";
        }
        /// <summary>
        /// The cloud's side of GetClearInactiveCustomersScript: drops the customers (CustomerId is
        /// the universal id) created before the last validityDays days whose transactor shows no
        /// activity since (Transactors.LastActivityDate, as the data migration fills it); nothing
        /// is cleared while no validity is set.
        /// </summary>
        public static string GetClearCustomersInTheCloudSql(int validityDays)
        {
            // The validity check happens in SQL: for 0 or less the IF is false and the DELETE
            // never runs. With 90, a customer created more than 90 days ago goes only when its
            // transactor's LastActivityDate is older than 90 days. A NULL LastActivityDate fails
            // the comparison, so such customers stay.
            return $"DECLARE @ValidityDays int = {validityDays};\n" +
                @"IF (@ValidityDays > 0)
DELETE FROM Customers
WHERE CreatedOn < DATEADD(DAY, -@ValidityDays, GETDATE())
AND CustomerId IN (SELECT Id FROM Transactors WHERE LastActivityDate < DATEADD(DAY, -@ValidityDays, GETDATE())); ";
        }
        /// <summary>
        /// Deletes every BatchMessages row dated before today's midnight; today's rows stay.
        /// </summary>
        public static string GetClearStaleInvoiceEmailsScript()
        {
            return "DELETE FROM BatchMessages WHERE (Date < CAST(GETDATE() AS date)); ";
        }
        /// <summary>
        /// Runs the full stock balance rebuild only when vw_BadStoreStocks plus the vw_xStocks rows
        /// whose product is missing from vw_PreStocks number more than one, or when StockBalances
        /// is empty. A combined count of 1 skips the rebuild, 2 runs it. The whole
        /// GetTodayStockBalanceScript text sits inside BEGIN ... END, so the condition governs all
        /// its statements.
        /// </summary>
        public static string GetAlignStockBalanceScript(List<int> storeIds)
        {
            return "IF ((SELECT COUNT(*) FROM vw_BadStoreStocks) + (SELECT COUNT(*) FROM vw_xStocks " +
                "WHERE ProductId NOT IN (SELECT ProductId FROM vw_PreStocks)) > 1 OR (SELECT COUNT(*) FROM StockBalances) = 0)\nBEGIN\n\n" +
                GetTodayStockBalanceScript(storeIds) + "\n\nEND";
        }
        /// <summary>
        /// Trims the listed text columns and upper-cases them, except the e-mail columns, which are
        /// lower-cased. Each statement touches every row of its table, and NULL values stay NULL
        /// because UPPER, LOWER and the trims return NULL for NULL.
        /// </summary>
        public static string GetCapitalizeScript()
        {
            return "UPDATE Departments SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Categories SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Manufacturers SET Name = UPPER(LTRIM(RTRIM(Name)));\n" +
                "UPDATE Products SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Products SET Unit = UPPER(LTRIM(RTRIM(Unit)));\n" +
                "UPDATE Transactors SET FirstName = UPPER(LTRIM(RTRIM(FirstName)));\n" +
                "UPDATE Transactors SET LastName = UPPER(LTRIM(RTRIM(LastName)));\n" +
                "UPDATE Transactors SET Address = UPPER(LTRIM(RTRIM(Address)));\n" +
                "UPDATE Transactors SET EmailAddress = LOWER(LTRIM(RTRIM(EmailAddress)));\n" +
                "UPDATE AttendanceGroups SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Designations SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE FreeDays SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Guarantors SET FirstName = UPPER(LTRIM(RTRIM(FirstName)));\n" +
                "UPDATE Guarantors SET LastName = UPPER(LTRIM(RTRIM(LastName)));\n" +
                "UPDATE Guarantors SET Relationship = UPPER(LTRIM(RTRIM(Relationship)));\n" +
                "UPDATE Guarantors SET EmailAddress = LOWER(LTRIM(RTRIM(EmailAddress)));\n" +
                "UPDATE HealthRecords SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE HealthRecords SET JsonData = UPPER(LTRIM(RTRIM(JsonData)));\n" +
                "UPDATE Invoices SET Customer = UPPER(LTRIM(RTRIM(Customer)));\n" +
                "UPDATE Locations SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Logs SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Orders SET Remarks = UPPER(LTRIM(RTRIM(Remarks)));\n" +
                "UPDATE Patients SET NOKName = UPPER(LTRIM(RTRIM(NOKName)));\n" +
                "UPDATE Patients SET NOKPhone = UPPER(LTRIM(RTRIM(NOKPhone)));\n" +
                "UPDATE Patients SET NOKRelationship = UPPER(LTRIM(RTRIM(NOKRelationship)));\n" +
                "UPDATE PayrollAdjustments SET Remarks = UPPER(LTRIM(RTRIM(Remarks)));\n" +
                "UPDATE PayrollBanks SET Code = UPPER(LTRIM(RTRIM(Code)));\n" +
                "UPDATE PayrollBanks SET Name = UPPER(LTRIM(RTRIM(Name)));\n" +
                "UPDATE PointOfSales SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE PriceProfiles SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Prices SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE SalesExtras SET CustomerName = UPPER(LTRIM(RTRIM(CustomerName)));\n" +
                "UPDATE SalesExtras SET CustomerAddress = UPPER(LTRIM(RTRIM(CustomerAddress)));\n" +
                "UPDATE SalesExtras SET CustomerEmail = LOWER(LTRIM(RTRIM(CustomerEmail)));\n" +
                "UPDATE Services SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE StockAdjustmentTypes SET Description = UPPER(LTRIM(RTRIM(Description)));\n" +
                "UPDATE Stores SET Name = UPPER(LTRIM(RTRIM(Name)));\n" +
                "UPDATE Suppliers SET Rep = UPPER(LTRIM(RTRIM(Rep)));\n" +
                "UPDATE WholeSales SET Description = UPPER(LTRIM(RTRIM(Description)));";

        }

        /// <summary>
        /// Chains three scripts in an order that matters. Products with no stock row in a store
        /// first get a zero row dated by their UpdatedOn. The rebuild then covers everything
        /// entered before today, and the last script adds today's rows, so a newly seeded row
        /// reaches StockBalances through whichever of the last two steps its date fits.
        /// </summary>
        public static string GetTodayStockBalanceScript(List<int> storeIds)
        {
            return $"{GetInsertUnstockedProductsScript(storeIds)}\n{GetCreateTodayStockBalanceScript()}\n{GetInsertNewStockBalancesScript()}\n";
        }
        /// <summary>
        /// The cutoff is the first day of the month monthsToKeep months back: DATEADD(MONTH,
        /// DATEDIFF(MONTH, 0, x), 0) cuts x to its month start. With 3 and today in the middle of a
        /// month, journals dated before the 1st of the month three months earlier get Synced = 1.
        /// </summary>
        public static string GetUpdateStaleJournalSyncStatusScripts(int monthsToKeep)
        {
            return $"DECLARE @UpdateStaleJournalStatusDate date = DATEADD(MONTH, DATEDIFF(MONTH, 0, DATEADD(MM, -{monthsToKeep}, GETDATE())), 0);\n" +
                "UPDATE Journals SET Synced = 1 WHERE date < @UpdateStaleJournalStatusDate; ";
        }

        /// <summary>
        /// Gives each journal whose UniversalId is NULL or blank an id from
        /// dbo.GenerateUniversalId, built from its JournalId and the OutletId of the first
        /// AppConfig row.
        /// </summary>
        public static string GetUpdateJournalUniversalIdsScripts()
        {
            return "UPDATE Journals SET UniversalId = dbo.GenerateUniversalId(JournalId, (SELECT Top(1) OutletId FROM AppConfig)) " +
                "WHERE UniversalId = '' OR UniversalId IS NULL; ";
        }

        /// <summary>
        /// Removes JournalPayments rows whose six amounts add up to a different total than the
        /// view's six payment columns, and every copy of an Id that appears more than once. It then
        /// inserts a row from vw_JournalPayments for each journal left without one. Example: an Id
        /// stored twice loses both copies, and the insert adds back a single row. Only the totals
        /// are compared, so a row with the same sum split differently stays.
        /// </summary>
        public static string GetUpdateJournalPaymentsScripts()
        {
            return @"
        DELETE FROM JournalPayments 
        WHERE Id IN (
            SELECT JournalId 
            FROM vw_JournalPayments 
            INNER JOIN JournalPayments ON JournalId = Id 
            WHERE (CashPayment + ChequePayment + CardPayment + CreditPayment + BankPayment + WebPayment) <> 
                  (Cash + Card + Bank + Cheque + Credit + Web)
        ) 
        OR Id IN (
            SELECT Id 
            FROM JournalPayments 
            GROUP BY Id 
            HAVING COUNT(*) > 1
        );

        INSERT INTO JournalPayments (Id, Cash, Cheque, Card, Credit, Bank, Web) 
        SELECT vw.JournalId, vw.CashPayment, vw.ChequePayment, vw.CardPayment, vw.CreditPayment, vw.BankPayment, vw.WebPayment 
        FROM vw_JournalPayments vw
        LEFT JOIN JournalPayments jp ON vw.JournalId = jp.Id
        WHERE jp.Id IS NULL;";
        }

        /// <summary>
        /// Sets LastExternalBackup to two days before now on every AppConfig row; GETDATE()-2
        /// subtracts whole days from the datetime.
        /// </summary>
        public static string GetExtendBackupReqByOneDayScript()
        {
            return "UPDATE AppConfig SET LastExternalBackup = GETDATE()-2";
        }
        /// <summary>
        /// Builds a per-staff cash-up report for a day or a range of days.
        /// </summary>
        public static string GetEvacuationSummaryScripts(DateTime? startDate = null, DateTime? endDate = null)
        {
            var startCriteria = "CAST(GETDATE() AS date)";
            var endCriteria = "DATEADD(ss,-1,CAST(GETDATE()+1 AS date))";

            // With no startDate the range runs from today's midnight to one second before
            // tomorrow, and endDate is ignored even when given.
            if (startDate.HasValue)
            {
                // A startDate alone covers that calendar day up to 23:59:59. With an endDate, the
                // end becomes one second before that date's midnight, so the end day itself is
                // excluded: start on the 3rd and end on the 5th covers the 3rd 00:00 to the 4th
                // 23:59:59. Month names come from the current culture because no format provider
                // is passed.
                startCriteria = $"'{startDate.Value.Date:dd/MMM/yyy}'";
                endCriteria = $"'{startDate.Value.Date.AddDays(1).AddSeconds(-1):dd/MMM/yyy HH:mm:ss}'";

                if (endDate.HasValue)
                {
                    endCriteria = $"'{endDate.Value.Date.AddSeconds(-1):dd/MMM/yyy HH:mm:ss}'";
                }
            }

            // The journal payment refresh runs first in the same batch, then the totals are
            // grouped by staff over RPTTransactions for the listed journal types. Each correlated
            // subquery adds one total for the same staff and range: sales, refunds, deposits, tax,
            // evacuations and coupon-linked amounts. Deposits, like the main rows, skip receipts
            // whose number also appears on a type-13 journal. ISNULL turns a missing total into 0.
            return $"{GetUpdateJournalPaymentsScripts()}\nDECLARE @startdate datetime = {startCriteria};" +
                $"\nDECLARE @enddate datetime = {endCriteria};\nSELECT\n CAST(@startdate AS " +
                $"datetime) AS Date,\n StaffId,\n StaffUId,\n Staff AS FullName,\n SUM(Amount) AS " +
                $"TotalAmount,\n ISNULL((SELECT SUM(Amount) AS Total FROM vw_Transactions WHERE " +
                $"(StaffId = RPTTransactions.StaffId) AND (Date BETWEEN @startdate AND @enddate) " +
                $"AND (TypeId IN ({Tools.SalesJournalTypesString}))), 0) AS TotalSales,\n ISNULL((SELECT SUM(Amount) AS Total FROM " +
                $"vw_Transactions WHERE (StaffId = RPTTransactions.StaffId) AND (Date BETWEEN @startdate AND @enddate) AND " +
                $"(TypeId IN ({Tools.RefundJournalTypesString}))), 0) AS TotalRefund,\n" +
                $" ISNULL((SELECT SUM(Amount) AS Total FROM vw_Transactions WHERE " +
                $"(StaffId = RPTTransactions.StaffId) AND (Date BETWEEN @startdate AND @enddate) AND " +
                $"(TypeId = {(int)JournalTypes.Deposit}) AND (ReceiptNo NOT IN " +
                $"(SELECT ReceiptNo FROM Journals WHERE (TypeId = 13)))), 0) AS TotalDeposit,\n" +
                $" ISNULL((SELECT SUM(Amount) AS Total FROM vw_Transactions WHERE " +
                $"(StaffId = RPTTransactions.StaffId) AND (Date BETWEEN @startdate AND @enddate) AND " +
                $"(TypeId = {(int)JournalTypes.SalesTax})), 0) AS TotalTax,\n " +
                $"ISNULL((SELECT SUM(Amount) AS Total FROM Evacuations WHERE " +
                $"(StaffId = RPTTransactions.StaffId) AND (Date BETWEEN @startdate AND @enddate)), 0) AS TotalEvacuated,\n " +
                $"ISNULL((SELECT SUM(vw_Transactions.Amount) AS Total FROM vw_Transactions " +
                $"INNER JOIN Coupons ON vw_Transactions.JournalId = Coupons.JournalId WHERE " +
                $"(vw_Transactions.StaffId = RPTTransactions.StaffId) AND (Date BETWEEN @startdate AND @enddate)), 0) AS TotalCoupon,\n " +
                $"SUM(Cash) AS CashAccount,\n " +
                $"SUM(CashPayment) AS TotalCashPayment,\n " +
                $"SUM(ChequePayment) AS TotalChequePayment,\n " +
                $"SUM(CardPayment) AS TotalCardPayment,\n " +
                $"SUM(CreditPayment) AS TotalCreditPayment,\n " +
                $"SUM(BankPayment) AS TotalBankPayment,\n " +
                $"SUM(WebPayment) AS TotalWebPayment,\n " +
                $"MIN(Date) AS StartDate,\n " +
                $"MAX(Date) AS EndDate\n" +
                $"FROM RPTTransactions\n" +
                $"WHERE (Date BETWEEN @startdate AND @enddate)\n" +
                $"AND (TypeId IN (1,2,3,4,18,19,20,21,22))\n" +
                $"AND (ReceiptNo NOT IN (SELECT ReceiptNo FROM Journals WHERE (TypeId = 13)))\n" +
                $"GROUP BY StaffId, StaffUId, Staff";
        }
        /// <summary>
        /// Lists rooms not in status 3 or 4 that have no overlapping reservation, ignoring reserved
        /// rooms whose status is NotArrived or Cancelled. A booking holds the nights from CheckIn
        /// to CheckOut-1, and four BETWEEN tests catch any overlap. Example: a booking from the
        /// 10th to the 12th holds the 10th and 11th, so a request from the 12th to the 14th passes
        /// all four tests and the room is listed.
        /// </summary>
        public static string GetAvailableRoomsScript(DateTime checkIn, DateTime checkOut)
        {
            return $@"DECLARE @firstCheckIn date = '{checkIn:dd/MMM/yyy}';
            DECLARE @lastCheckIn date = '{checkOut:dd/MMM/yyy}';

            SELECT vw_Rooms.* FROM vw_Rooms WHERE StatusId NOT IN (3,4) AND Id NOT IN
                (SELECT RoomId FROM ReservedRooms 
                INNER JOIN Reservations ON ReservedRooms.ReservationId = Reservations.Id
	            WHERE ReservedRooms.StatusId NOT IN ({(int)ReservationStatus.NotArrived},{(int)Common.Enums.ReservationStatus.Cancelled}) AND
	                ((@firstCheckIn BETWEEN CAST(CheckIn as date) AND CAST(CheckOut-1 as date)) OR
		            (@lastCheckIn BETWEEN CAST(CheckIn as date) AND CAST(CheckOut-1 as date)) OR
		            (CheckIn BETWEEN CAST(@firstCheckIn as date) AND CAST(@lastCheckIn as date)) OR
		            (CheckOut-1 BETWEEN CAST(@firstCheckIn as date) AND CAST(@lastCheckIn as date))))";
        }
        /// <summary>
        /// Same overlap test as GetAvailableRoomsScript, but it returns the room types that still
        /// have a free room, and only NotArrived reservations are ignored here.
        /// </summary>
        public static string GetAvailableRoomTypesScript(DateTime checkIn, DateTime checkOut)
        {
            return $@"DECLARE @firstCheckIn date = '{checkIn:dd/MMM/yyy}';
            DECLARE @lastCheckIn date = '{checkOut:dd/MMM/yyy}';

            SELECT * FROM RoomTypes WHERE Id IN
            (SELECT Rooms.RoomTypeId FROM Rooms WHERE StatusId NOT IN (3,4) AND Id NOT IN
                (SELECT RoomId FROM ReservedRooms 
                INNER JOIN Reservations ON ReservedRooms.ReservationId = Reservations.Id
	            WHERE StatusId <> {(int)ReservationStatus.NotArrived} AND
	                ((@firstCheckIn BETWEEN CAST(CheckIn as date) AND CAST(CheckOut-1 as date)) OR
		            (@lastCheckIn BETWEEN CAST(CheckIn as date) AND CAST(CheckOut-1 as date)) OR
		            (CheckIn BETWEEN CAST(@firstCheckIn as date) AND CAST(@lastCheckIn as date)) OR
		            (CheckOut-1 BETWEEN CAST(@firstCheckIn as date) AND CAST(@lastCheckIn as date)))))";
        }

        /// <summary>
        /// Wraps a batch so it commits as a whole. Any error rolls everything back, and THROW
        /// re-raises the original error to the caller. The sql is followed by its own semicolon, so
        /// a batch without a final terminator still ends its last statement.
        /// </summary>
        public static string WrapSqlTryBlock(string sql)
        {
            return $"BEGIN TRANSACTION\nBEGIN TRY\n\n{sql};\n\nCOMMIT TRANSACTION;\n\nEND TRY\nBEGIN CATCH\n\nROLLBACK TRANSACTION;\nTHROW;\n\nEND CATCH";
        }

        public static string GetResolveMarginScript(int limit = 1000)
        {
            return $"EXEC ResolveAnyMargin\n" +
                $"\t@limit = {limit}";
        }
        /// <summary>
        /// Points the listed bank deposits at one journal. At least one deposit id is needed,
        /// because with none the text reads IN () and SQL Server will not parse it.
        /// </summary>
        public static string GetBankDepositJournalUpdateScript(int journalId, params int[] depositIds)
        {
            return $@"UPDATE BankDeposits SET JournalId = {journalId} WHERE (Id IN ({string.Join(",", depositIds)}))";
        }
        /// <summary>
        /// Makes one DELETE per non-empty reference, with single quotes doubled, removing
        /// auto-created deposits with StatusId 0 whose Reference or GatewayRef equals it or whose
        /// Remarks contain it. A reference AB'1 becomes 'AB''1'. A % or _ inside a reference still
        /// acts as a LIKE wildcard in the Remarks test, and an empty array gives an empty string.
        /// </summary>
        public static string GetDeleteUsedBankPaymentByReferenceSql(params string[] references)
        {
            return string.Join("\n", references.Where(x => !string.IsNullOrEmpty(x))
                .Select(x => x.Replace("'", "''"))
                .Select(x => "DELETE FROM BankDeposits WHERE StatusId = 0 AND IsAuto = 1 AND (Reference = '" + x + "' OR GatewayRef = '" + x + "' OR Remarks like '%" + x + "%')"));
        }
        public static string GetUpdateStockCostScript()
        {
            return "";
        }
        public static string GetUpdateStockCompleteScript()
        {
            return "";
        }

        /// <summary>
        /// Summarises old journals into Archive.Journals, one row per year, journal type, outlet
        /// and transactor.
        /// </summary>
        public static string GetArchiveJournalsScript()
        {
            // The year is the first four characters of the style-23 date. A year string compared
            // against the current year minus one is converted to a number, so with current year Y
            // only years up to Y-2 qualify. Only types 1, 3, 4 and 12 are taken, and journals tied
            // to type-8 or type-9 stock rows are skipped. UniqueKey joins year, transactor, id
            // range, type and store, and the final insert skips keys already archived, so a rerun
            // adds only groups whose key is new. Done (always 0 here) fills Archived, Cleared and
            // Transferred.
            return @"DECLARE @table TABLE(Year varchar(4), MinJournalId int, MaxJournalId int, TypeId int, StoreId int, 
				TransactorId int, MinEnteredOn datetime, MaxEnteredOn datetime, 
				MinDate datetime, MaxDate datetime, Done bit, 
				UniqueKey AS (CAST(Year AS varchar) + '-' + CAST(TransactorId AS varchar) + '-' + CAST(MinJournalId AS varchar) + '-' + CAST(MaxJournalId AS varchar) + '-' + CAST(TypeId AS varchar) + '-' + CAST(StoreId AS varchar)));

        INSERT INTO @table
        SELECT	CONVERT(varchar(4), Date, 23) AS Year, MIN(JournalId) AS MinJournalId, 
		        MAX(JournalId) AS MaxJournalId, TypeId, OutletId AS StoreId, TransactorId, 
		        MIN(EnteredOn) AS MinEnteredOn, MAX(EnteredOn) AS MaxEnteredOn, 
		        MIN(Date) AS MinDate, MAX(Date) AS MaxDate, CAST(0 AS bit) AS Done
        FROM Journals
        WHERE (TypeId IN (1,3,4,12))
        AND (CONVERT(varchar(4), Date, 23) < CONVERT(varchar(4), GETDATE(), 23) - 1)
        AND (JournalId NOT IN (SELECT JournalId FROM Stocks WHERE (JournalId IS NOT NULL) AND (TypeId IN (8, 9))))
        GROUP BY TypeId, TransactorId, OutletId, CONVERT(varchar(4), Date, 23)
        ORDER BY Year, TransactorId, TypeId

        INSERT INTO Archive.Journals (UniqueKey, Year, MinJournalId, MaxJournalId, TypeId, StoreId, 
        TransactorId, MinEnteredOn, MaxEnteredOn, MinDate, MaxDate, Archived, Cleared, Transferred)
        SELECT UniqueKey, Year, MinJournalId, MaxJournalId, TypeId, 
        StoreId, TransactorId, MinEnteredOn, MaxEnteredOn, MinDate, MaxDate, Done, Done, Done
        FROM @table WHERE UniqueKey NOT IN (SELECT UniqueKey FROM Archive.Journals)
        ORDER BY Year";
        }
        /// <summary>
        /// Shapes price profiles as list items, with the lower-cased description serving as the
        /// Tags text.
        /// </summary>
        public static string GetPriceProfileAsListItemScript()
        {
            return "SELECT ProfileId AS Id, Description, UniversalId AS [Key], LOWER(Description) AS Tags FROM PriceProfiles";
        }
        /// <summary>
        /// Filters guests by Tags containing text, with quotes doubled. A null text concatenates as
        /// nothing, so the pattern becomes '%%' and every row with non-null Tags matches.
        /// </summary>
        public static string GetGuestViewsScript(string text)
        {
            return "SELECT * FROM vw_Guests WHERE Tags LIKE '%" + text?.Replace("'", "''") + "%'";
        }

        public static string GetInvoice(int id)
        {
            return $"SELECT * FROM vw_Invoices WHERE Id = {id}";
        }
        /// <summary>
        /// The Id &gt; 0 base lets every optional filter start with AND. Example: type and status
        /// set, username empty, gives "... WHERE Id &gt; 0 AND TypeId = t AND StatusId = s", where
        /// t and s are the enums' integer values.
        /// </summary>
        public static string GetInvoices(Common.Enums.InvoiceTypes? type = null, string username = "", Common.Enums.SalesStatus? status = null)
        {
            var query = new StringBuilder("SELECT * FROM vw_Invoices WHERE Id > 0");
            if (type != null)
            {
                query.Append($" AND TypeId = {(int)type}");
            }
            if (!string.IsNullOrEmpty(username))
            {
                query.Append($" AND EnteredBy = '{username.Replace("'", "''")}'");
            }
            if (status != null)
            {
                query.Append($" AND StatusId = {(int)status}");
            }

            return query.ToString();
        }
        /// <summary>
        /// A batchNo of zero or less returns the lines of every batch.
        /// </summary>
        public static string GetInvoiceItems(int invoiceId, int batchNo = 0)
        {
            var query = new StringBuilder($"SELECT * FROM vw_InvoiceItems WHERE InvoiceId = {invoiceId}");
            if (batchNo > 0)
            {
                query.Append($" AND BatchNo = {batchNo}");
            }
            query.Append($" ORDER BY Description");

            return query.ToString();
        }
        /// <summary>
        /// Needs all three arguments, so a two-argument call binds to the overload above. Each line
        /// gets its product's location in currentStoreId. The join only matches lines with
        /// SalesItemTypeId 0, so other lines and unplaced products get NULL location columns.
        /// </summary>
        public static string GetInvoiceItems(int invoiceId, int currentStoreId, int batchNo)
        {
            var query = new StringBuilder("SELECT I.*, PL.LocationId AS CurrentLocationId, PL.Location AS CurrentLocation FROM vw_InvoiceItems AS I " +
                $"LEFT OUTER JOIN vw_PreProductLocations AS PL ON I.SalesItemId = PL.ProductId AND I.SalesItemTypeId = 0 AND PL.StoreId = {currentStoreId} " +
                $"WHERE I.InvoiceId = {invoiceId}");
            if (batchNo > 0)
            {
                query.Append($" AND I.BatchNo = {batchNo}");
            }
            query.Append(" ORDER BY I.Description");

            return query.ToString();
        }
        public static string GetInvoiceItemUnits(int invoiceId)
        {
            return $"SELECT * FROM vw_InvoiceItemUnits WHERE InvoiceId = {invoiceId} ORDER BY Description";
        }
        /// <summary>
        /// Builds an upsert for one invoice and its product lines, keyed by OutletId together with
        /// Id. FormattableString.Invariant keeps decimal amounts written with a dot whatever the
        /// current culture.
        /// </summary>
        public static string GetInvoiceUpload(InvoiceView invoice, List<InvoiceItemView> invoiceItems, int outletId)
        {
            var script = new StringBuilder();
            script.AppendLine(FormattableString.Invariant($@"
            IF NOT EXISTS(SELECT * FROM Invoices WHERE OutletId = {outletId} AND Id = {invoice.Id}) BEGIN
                INSERT INTO Invoices (Id, OutletId, Type, Status, InvoiceNo, Customer, Amount, Date) 
                VALUES ({invoice.Id}, {outletId}, {invoice.TypeId}, {invoice.StatusId}, '{Common.Utils.SQLSerialize(invoice.InvoiceNo)}', 
                        '{Common.Utils.SQLSerialize(invoice.Customer)}', {invoice.Amount}, '{Common.Utils.SQLSerialize(invoice.EnteredOn)}')
            END
            ELSE BEGIN
	            UPDATE Invoices SET Customer = '{Common.Utils.SQLSerialize(invoice.Customer)}', Amount = {invoice.Amount}, Status = {invoice.StatusId} 
                WHERE (Id = {invoice.Id}) AND (OutletId = {outletId});
            END"));

            // Only lines whose SalesItemTypeId is Products are inserted or updated. Each update
            // rewrites quantities, prices, stock, pick and count values and BatchNo, but leaves
            // Description and SalesItemId as first inserted. NewCount and NewPick start at 0 only
            // on insert.
            script.AppendLine(string.Join("\n", invoiceItems.Where(x => x.SalesItemTypeId == Common.Enums.SalesItemType.Products).Select(x => FormattableString.Invariant($@"
            IF NOT EXISTS(SELECT * FROM InvoiceItems WHERE OutletId = {outletId} AND Id = {x.Id}) BEGIN
                INSERT INTO InvoiceItems 
                    (Id, OutletId, InvoiceId, SalesItemId, Type, Description, Quantity, Price, Amount, Stock, Picked, Counted, NewCount, NewPick, BatchNo) 
                VALUES ({x.Id}, {outletId}, {x.InvoiceId}, '{x.SalesItemUId}', {(int)x.SalesItemTypeId}, '{Common.Utils.SQLSerialize(x.Description)}', 
                        {x.Quantity}, {x.Price}, {x.Amount}, {x.Stock}, {x.Picked}, {x.Counted.GetValueOrDefault()}, 0, 0, {x.BatchNo});
            END
            ELSE BEGIN
	            UPDATE InvoiceItems
	            SET Quantity = {x.Quantity}, Price = {x.Price}, Amount = {x.Amount}, Stock = {x.Stock}, 
                    Picked = {x.Picked}, Counted = {x.Counted.GetValueOrDefault()}, BatchNo = {x.BatchNo}
	            WHERE (Id = {x.Id}) AND (OutletId = {outletId});
            END"))));
            // Removes this invoice's lines at the outlet whose ids are not in the list, taking the
            // ids of every passed line, not only product lines. An empty list drops the NOT IN
            // clause, so every line of the invoice there is deleted.
            script.AppendLine($"\nDELETE FROM InvoiceItems WHERE OutletId = {outletId} " +
                $"AND InvoiceId = {invoice.Id}" + (invoiceItems.Any() ? $" AND Id NOT IN ({string.Join(",", invoiceItems.Select(o => o.Id))})" : "") + ";");

            return script.ToString();
        }
        /// <summary>
        /// Assigns BatchNo to an invoice's product lines so they can be handled in groups ordered
        /// by storage location. The store is the given one or, failing that, the first store by
        /// AllowSales descending and then StoreId.
        /// </summary>
        public static string GetBatchInvoiceItemsScript(int invoiceId, int batchSize, int? storeId = null)
        {
            var storeIdScript = storeId.HasValue ? $"SET @storeid = {storeId.Value};" : $"SELECT TOP (1) @storeid = StoreId FROM Stores ORDER BY AllowSales DESC, StoreId;";

            // Rows are numbered by location, then description, and BatchNo = CEILING(row /
            // batchSize.0). The .0 forces decimal division; integer division would truncate and
            // make CEILING useless. With batchSize 10, rows 1 to 10 get batch 1 and row 11 gets
            // batch 2. Lines with no location have NULL LocationId, which sorts first. A batchSize
            // of 0 makes SQL Server fail with a divide-by-zero error.
            return $@"
            DECLARE @storeid int;
            {storeIdScript} 

            WITH NumberedRows AS (
	            SELECT 
		            I.Id, I.InvoiceId, PL.LocationId, PL.Location, PL.StoreId, I.Description, I.SalesItemType, 
		            CEILING(ROW_NUMBER() OVER (ORDER BY LocationId, Description) / {batchSize}.0) AS BatchNo
	            FROM vw_InvoiceItems AS I 
	            LEFT OUTER JOIN vw_PreProductLocations AS PL ON I.SalesItemId = PL.ProductId 
	            AND I.SalesItemTypeId = 0 AND PL.StoreId = @storeid
	            WHERE I.InvoiceId = {invoiceId} AND SalesItemTypeId = 0
            )
            UPDATE InvoiceItems
            SET BatchNo = NR.BatchNo
            FROM InvoiceItems I
            JOIN NumberedRows NR ON I.ItemId = NR.Id;";
        }
        /// <summary>
        /// Run after an invoice's lines are saved, its id the one parameter ({0}): each line's StockValue in stock
        /// units (packs times the pack's units) and IsWholeSale (sold by a pack, as the till's InvoiceItemModel sets it),
        /// and the invoice's IsWholeSale when a line is sold by a pack.
        /// </summary>
        public static string GetInvoiceStockValuesScript()
        {
            // The text holds three {0} placeholders, all for the same invoice id, to be filled by
            // string.Format. Example: quantity 3 on a pack holding 12 gives StockValue 36; a line
            // with no pack keeps 3, since ISNULL turns the missing pack quantity into 1.
            return "UPDATE I SET StockValue = I.Quantity * ISNULL(W.Quantity, 1), IsWholeSale = CASE WHEN I.WholeSaleId IS NULL THEN 0 ELSE 1 END FROM InvoiceItems AS I LEFT OUTER JOIN WholeSales AS W ON W.WholeSaleId = I.WholeSaleId WHERE (I.InvoiceId = {0});\n"
                + "UPDATE Invoices SET IsWholeSale = CASE WHEN EXISTS(SELECT * FROM InvoiceItems WHERE (InvoiceId = {0}) AND (WholeSaleId IS NOT NULL)) THEN 1 ELSE 0 END WHERE (InvoiceId = {0})";
        }
        /// <summary>
        /// Moves Open invoices to Picked once every line has Picked equal to Quantity. COUNT over
        /// the CASE counts only lines meeting the test, since unmatched lines yield NULL. Three
        /// lines with two fully picked compare 3 with 2, so the invoice stays Open. An invoice with
        /// no lines never appears in the grouping and is left alone.
        /// </summary>
        public static string GetUpdatePickedInvoicesScript()
        {
            return $@"
            UPDATE Invoices SET StatusId = {(int)Common.Enums.SalesStatus.Picked} WHERE StatusId = {(int)SalesStatus.Open} AND InvoiceId IN
            (
	            SELECT InvoiceId FROM vw_InvoiceItems GROUP BY InvoiceId
	            HAVING (COUNT(*) = COUNT(CASE WHEN Picked = Quantity THEN 1 END))
            )";
        }
        /// <summary>
        /// Returns 1 only when every line has a non-null Picked and Quantity equal to Stock. For an
        /// invoice with no lines, COUNT(*) is 0 and the SUM is NULL; 0 = NULL is not true, so the
        /// result is 0.
        /// </summary>
        public static string GetAllInvoiceItemsPickedScript(int id)
        {
            return $@"
            SELECT 
                CASE 
                    WHEN COUNT(*) = SUM(CASE WHEN Picked IS NOT NULL AND Quantity = Stock THEN 1 ELSE 0 END) 
                    THEN 1 
                    ELSE 0 
                END AS AllItemsPicked
            FROM vw_InvoiceItems
            WHERE InvoiceId = {id}";
        }
        /// <summary>
        /// Lists an invoice's distinct batch numbers as list items with the description "Batch n".
        /// A NULL BatchNo makes the concatenated description NULL as well.
        /// </summary>
        public static string GetInvoiceItemsBatchesScript(int invoiceId)
        {
            return $"SELECT BatchNo AS Id, 'Batch ' + CAST(BatchNo as varchar) AS Description, InvoiceId AS GroupId " +
                $"FROM vw_InvoiceItems WHERE (InvoiceId = {invoiceId}) GROUP BY BatchNo, InvoiceId";
        }
        /// <summary>
        /// Zero or negative ids skip their filter; the Id &gt; 0 base lets each added filter start
        /// with AND.
        /// </summary>
        public static string GetBrandsScript(int manufacturerId = 0, int categoryId = 0)
        {
            var condition = new StringBuilder("SELECT * FROM vw_Brands WHERE Id > 0 ");
            if (manufacturerId > 0)
            {
                condition.Append($"AND ManufacturerId = {manufacturerId} ");
            }
            if (categoryId > 0)
            {
                condition.Append($"AND CategoryId = {categoryId} ");
            }
            condition.Append("ORDER BY Description ");

            return condition.ToString();
        }
        /// <summary>
        /// Finds other products of the same brand whose tag combination exactly matches the chosen
        /// tag items. STUFF over FOR XML PATH joins TagId=ItemId pairs sorted by TagId and drops
        /// the leading comma: items (TagId 2, Id 7) and (TagId 1, Id 5) give 1=5,2=7. The match is
        /// an exact string comparison against vw_ProductTagPairs.TagPairs, and the given product is
        /// excluded. At least one tag item id is needed, since an empty IN () will not parse.
        /// </summary>
        public static string GetCheckTagPairsByBrandScript(int brandId, IEnumerable<int> tagItemIds, int productId)
        {
            return @"DECLARE @tags varchar(MAX);
SELECT @tags = STUFF((
  SELECT ',' + CAST(TagId AS NVARCHAR(10)) + '=' + CAST(Id AS NVARCHAR(10))
  FROM CustomTagItems WHERE Id in (" + string.Join(",", tagItemIds) + @") ORDER BY TagId
  FOR XML PATH(''), TYPE
).value('.', 'NVARCHAR(MAX)'), 1, 1, '');
SELECT P.Description FROM vw_ProductTagPairs AS PTP
INNER JOIN Products AS P ON PTP.ProductId = P.ProductId
" + $"WHERE (P.BrandId = {brandId}) AND (PTP.TagPairs = @tags) AND (PTP.ProductId <> {productId});";
        }
        /// <summary>
        /// Counts TagPairs strings shared by more than one product among the brand's products and
        /// the listed ones. The final join is not limited to the brand, so every product carrying a
        /// shared combination is returned, possibly with repeated descriptions. The id list must
        /// not be empty, because IN () will not parse.
        /// </summary>
        public static string GetProductsWithDuplicateTagPairs(int brandId, IEnumerable<int> productIds)
        {
            return @"WITH DuplicateTagPairs AS (
  SELECT PTP.TagPairs, COUNT(*) AS Count FROM vw_ProductTagPairs AS PTP
  INNER JOIN Products AS P ON PTP.ProductId = P.ProductId
" + $"  WHERE P.BrandId = {brandId} OR PTP.ProductId IN ({string.Join(",", productIds)})\n" + @"  GROUP BY PTP.TagPairs
  HAVING COUNT(*) > 1
)
SELECT wP.Description FROM DuplicateTagPairs AS DTP
INNER JOIN vw_ProductTagPairs AS wPTP ON DTP.TagPairs = wPTP.TagPairs
INNER JOIN Products AS wP ON wPTP.ProductId = wP.ProductId";
        }
        /// <summary>
        /// Returns the descriptions of the listed products that have no ProductTags row at all; the
        /// list must not be empty.
        /// </summary>
        public static string GetProductsWithNoTags(IEnumerable<int> productIds)
        {
            return $"SELECT Description FROM Products WHERE ProductId IN ({string.Join(",", productIds)})\n" +
                $"AND ProductId NOT IN (SELECT ProductId FROM ProductTags)";
        }
        /// <summary>
        /// Moves the products to the brand, then copies the brand's manufacturer and category onto
        /// every product of that brand, including ones already there. The second statement runs
        /// after the first so the newly moved products are included.
        /// </summary>
        public static string GetUpdateBrandScript(IEnumerable<int> productIds, int brandId)
        {
            return $"UPDATE Products SET BrandId = {brandId} WHERE ProductId IN ({string.Join(",", productIds)})\n" +
                @"UPDATE P SET 
  P.ManufacturerId = B.ManufacturerId,
  P.CategoryId = B.CategoryId
FROM Products AS P
INNER JOIN Brands AS B ON P.BrandId = B.Id
" + $"WHERE P.BrandId = {brandId};";
        }
        public static string GetProductScript(int productId)
        {
            return GetProductsScript(productId: productId);
        }
        public static string GetProductScript(string code)
        {
            return GetProductsScript(code: code);
        }
        /// <summary>
        /// Same filters as GetProductsScript with isActive fixed to true.
        /// </summary>
        public static string GetActiveProductsScript(int? manufacturerId = null, int? categoryId = null, int? brandId = null,
            int? productId = null, IEnumerable<int> productIds = null, string code = null, ProductSwitchRequestModel productSwitch = null, string query = null)
        {
            return GetProductsScript(manufacturerId: manufacturerId, categoryId: categoryId, brandId: brandId,
                productId: productId, productIds: productIds, code: code, query: query, productSwitch: productSwitch, isActive: true);
        }
        /// <summary>
        /// The ProductId &gt; 0 base lets each filter start with AND, and filters appear in a fixed
        /// order before ORDER BY Description. Code must match exactly, while query matches anywhere
        /// in Tags; both have quotes doubled. An empty productIds is ignored rather than producing
        /// IN (). Example: manufacturerId 3 and isActive true give "... WHERE ProductId &gt; 0 AND
        /// ManufacturerId = 3 AND Active = v ORDER BY Description ", where v is SQLSerialize(true).
        /// </summary>
        public static string GetProductsScript(int? manufacturerId = null, int? categoryId = null, int? brandId = null,
            int? productId = null, IEnumerable<int> productIds = null, string code = null, string query = null, ProductSwitchRequestModel productSwitch = null, bool? isActive = null)
        {
            var condition = new StringBuilder("SELECT * FROM vw_Products WHERE ProductId > 0 ");
            if (manufacturerId != null)
            {
                condition.Append($"AND ManufacturerId = {manufacturerId.Value} ");
            }
            if (categoryId != null)
            {
                condition.Append($"AND CategoryId = {categoryId.Value} ");
            }
            if (brandId != null)
            {
                condition.Append($"AND BrandId = {brandId.Value} ");
            }
            if (productId != null)
            {
                condition.Append($"AND ProductId = {productId.Value} ");
            }
            if (!string.IsNullOrEmpty(code))
            {
                condition.Append($"AND Code = '{code.Replace("'", "''")}' ");
            }
            if (!string.IsNullOrEmpty(query))
            {
                condition.Append($"AND Tags LIKE '%{query.Replace("'", "''")}%' ");
            }
            if (isActive != null)
            {
                condition.Append($"AND Active = " + Common.Utils.SQLSerialize(isActive.Value) + " ");
            }
            if (productIds != null && productIds.Any())
            {
                condition.Append($"AND ProductId IN ({string.Join(",", productIds)}) ");
            }
            if (productSwitch != null)
            {
                // The column name comes from the switch item's GetName result, quoted by
                // QuoteColumnName, and the compared value from SQLSerialize of the switch status.
                condition.Append($"AND {QuoteColumnName(productSwitch.Item.GetName())} = {Common.Utils.SQLSerialize(productSwitch.Status)} ");
            }
            condition.Append("ORDER BY Description ");

            return condition.ToString();
        }
        /// <summary>
        /// SqlCommandBuilder.QuoteIdentifier wraps the name in square brackets and doubles any
        /// closing bracket inside it: Active becomes [Active] and a]b becomes [a]]b]. The builder
        /// is created without a connection and only used for quoting.
        /// </summary>
        private static string QuoteColumnName(object name)
        {
            using (var builder = new SqlCommandBuilder())
            {
                return builder.QuoteIdentifier(Convert.ToString(name));
            }
        }
        /// <summary>
        /// Detaches the listed products from any brand; the list must not be empty, because IN ()
        /// will not parse.
        /// </summary>
        public static string GetRemoveProductsFromBrandScript(IEnumerable<int> productIds)
        {
            return $"UPDATE Products SET BrandId = NULL WHERE (ProductId IN ({string.Join(",", productIds)}))";
        }
        /// <summary>
        /// Sums the picked quantity per staff member for one invoice.
        /// </summary>
        public static string GetInvoicePickersScript(int id)
        {
            return $@"SELECT  StaffId, Staff, SUM(Quantity) AS Quantity FROM vw_InvoiceItemPicks " +
                $"WHERE (InvoiceId = {id}) GROUP BY StaffId, Staff";
        }
        /// <summary>
        /// Covers whole days from from through to: the lower bound is from's date and the upper
        /// bound is the day after to, exclusive, so from the 1st to the 3rd means on or after the
        /// 1st and before the 4th. Time parts are dropped by the format. Rows with TypeId 0 and
        /// TypeId 1 are counted separately.
        /// </summary>
        public static string GetCouponStatsScript(DateTime from, DateTime to)
        {
            return $"SELECT CustomerId, CustomerUId, Code, FullName, SUM(Credit) AS Credit, SUM(Debit) AS Debit, " +
                $" COUNT(1) AS Count, COUNT(CASE WHEN TypeId = 0 THEN 1 END) AS TransactionCount, " +
                $" COUNT(CASE WHEN TypeId = 1 THEN 1 END) AS CouponCount, MIN(Date) AS StartDate, MAX(Date) AS EndDate " +
                $"FROM vw_LoyalTransactions WHERE Date >= '{from:dd/MMM/yyy}' AND Date < '{to.AddDays(1):dd/MMM/yyy}' " +
                $"GROUP BY CustomerId, CustomerUId, Code, FullName ";
        }
        /// <summary>
        /// Produces a stock ledger for a date range: one opening-balance row per product and store,
        /// then each movement with its running balance.
        /// </summary>
        public static string GetInventoryTrackerScript(DateTime from, DateTime to, int? productId, int? storeId)
        {
            // @ProductId and @StoreId are declared only when given, and the filters that use them
            // are added under the same conditions, so the batch never refers to an undeclared
            // variable. The running total is partitioned by product and store; with the default
            // window frame, rows sharing the same EnteredOn get the same total. Each movement's
            // Balance is its opening balance plus the running total: opening 10, then +5 and -3,
            // gives 15 and 12. SortKey 0 puts the opening row before that product's movements.
            // Rows with zero in and zero out are left out.
            return $@"
            DECLARE @StartDate datetime = '{from:dd/MMM/yyy}';
            DECLARE @EndDate datetime = '{to.AddDays(1):dd/MMM/yyy}';
            {(productId.HasValue ? $"DECLARE @ProductId int = {productId.Value};" : "")}
            {(storeId.HasValue ? $"DECLARE @StoreId int = {storeId.Value};" : "")}

            WITH StockMovements AS (
                SELECT 
		            StockId,
                    EnteredOn AS Date,
                    StoreId,
                    Store,
                    ProductId,
                    Code,
                    Description,
		            CostPrice,
		            SellingPrice,
		            Type,
                    CAST(StockIn AS money) AS StockIn,
                    CAST(StockOut AS money) AS StockOut,
                    SUM(CAST(StockIn AS money) - CAST(StockOut AS money)) OVER (PARTITION BY ProductId, StoreId ORDER BY EnteredOn, StoreId) AS RunningBalance,
		            Price,
		            StaffId,
		            Staff,
		            StockNo,
		            Remarks
                FROM 
                    vw_StockHistoryItems
                WHERE 
                    (StockIn > 0 OR StockOut > 0) AND EnteredOn >= @StartDate AND EnteredOn < @EndDate { (productId.HasValue ? "AND ProductId = @ProductId" : "") } { (storeId.HasValue ? "AND StoreId = @StoreId" : "") } 
            ),
            OpeningBalance AS (
                SELECT 
                    @StartDate AS Date,
                    StoreId,
                    Store,
                    ProductId,
		            Code,
		            Description,
		            CostPrice,
		            SellingPrice,
		            'Opening Balance' AS Type,
                    SUM(CAST(StockIn AS money)) AS StockIn,
                    SUM(CAST(StockOut AS money)) AS StockOut,
                    SUM(CAST(StockIn AS money) - CAST(StockOut AS money)) AS Balance,
		            'Opening Balance in ' + Store AS Remarks,
                    0 AS SortKey
                FROM 
                    vw_Stocks
                WHERE 
                    EnteredOn < @StartDate { (productId.HasValue ? "AND ProductId = @ProductId" : "") } { (storeId.HasValue ? "AND StoreId = @StoreId" : "") } 
                GROUP BY 
                    ProductId, Code, Description, CostPrice, SellingPrice, StoreId, Store
            ),
            CombinedResults AS (

	            SELECT 
		            0 AS StockId,
		            ob.Date,
		            ob.StoreId,
		            ob.Store,
		            ob.ProductId,
                    ob.Code,
                    ob.Description,
		            CostPrice,
		            SellingPrice,
		            ob.Type,
		            ob.StockIn,
		            ob.StockOut,
		            ob.Balance AS Balance,
		            0 AS Price,
		            0 AS StaffId,
		            '' AS Staff,
		            '' AS StockNo,
		            ob.Remarks,
		            ob.SortKey
	            FROM 
		            OpeningBalance ob

	            UNION ALL

	            SELECT 
		            sm.StockId,
		            sm.Date,
		            sm.StoreId,
		            sm.Store,
		            sm.ProductId,
                    sm.Code,
                    sm.Description,
		            sm.CostPrice,
		            sm.SellingPrice,
		            sm.Type,
		            sm.StockIn,
		            sm.StockOut,
		            COALESCE(ob.Balance, 0) + sm.RunningBalance AS Balance,
		            sm.Price,
		            sm.StaffId,
		            sm.Staff,
		            sm.StockNo,
		            sm.Remarks,
                    1 AS SortKey
	            FROM 
		            StockMovements sm
	            LEFT JOIN 
		            OpeningBalance ob ON sm.ProductId = ob.ProductId AND sm.StoreId = ob.StoreId
            )
            SELECT 
	            StockId,
	            Date,
	            StoreId,
	            Store,
	            ProductId,
                Code,
                Description,
	            CostPrice,
	            SellingPrice,
	            Type,
	            StockIn,
	            StockOut,
	            Balance,
	            Price,
	            StaffId,
	            Staff,
	            StockNo,
	            Remarks,
                SortKey
            FROM 
                CombinedResults
            ORDER BY 
                Description, SortKey, Date, Store;";
        }
        public static string GetSupplyRefundProductsScript(int supplierId)
        {
            return $"SELECT * FROM vw_SupplyRefundProducts WHERE (SupplierId = {supplierId})";
        }
        /// <summary>
        /// Passes only the stock id and view choice, so productId and quantity stay at zero and the
        /// batch reads both from the stock row.
        /// </summary>
        public static string GetFetchStockInsForStockScript(int stockId, bool useAll = false)
        {
            return GetFetchStockInsForStock(stockId, useAll: useAll);
        }
        private static string GetFetchStockInsForStock(int stockId, int productId = 0, double quantity = 0, bool useAll = false)
        {
            return $@"
            DECLARE @StockId int = {stockId};

            DECLARE @ProductId int{(productId > 0 ? $" = {productId}" : "")};
            DECLARE @Quantity float{(quantity > 0 ? $" = {quantity}" : "")};
            DECLARE @TotalStockOut money;
            DECLARE @StockBalance money = 0;

            IF (@StockId > 0) BEGIN
	            SELECT @ProductId = ProductId, @Quantity = StockOut 
	            FROM Stocks 
	            WHERE StockId = @StockId;

                SELECT @StockBalance = SUM(StockIn - StockOut) 
                FROM Stocks 
                WHERE ProductId = @ProductId 
				AND TypeId NOT IN (2,3) 
                AND StockId < @StockId;

                SELECT @TotalStockOut = ISNULL(SUM(StockOut - StockIn),0)
                FROM Stocks 
                WHERE ProductId = @ProductId 
                AND TypeId IN (SELECT TypeId FROM vw_StockOutTypes) 
                AND StockId < @StockId;
            END
            ELSE BEGIN
                SELECT @StockBalance = SUM(StockIn - StockOut) 
                FROM Stocks 
                WHERE ProductId = @ProductId
				AND TypeId NOT IN (2,3);

                SELECT @TotalStockOut = ISNULL(SUM(StockOut - StockIn),0) 
                FROM Stocks 
                WHERE ProductId = @ProductId 
                AND TypeId IN (SELECT TypeId FROM vw_StockOutTypes) 
                AND EnteredOn < GETDATE();
            END

            IF (@StockBalance IS NULL OR @StockBalance <= 0)
            BEGIN
	            SELECT
		            1 AS SN,
                    0 AS StockId, 
                    0 AS TypeId,
                    @ProductId AS ProductId, 
                    @Quantity AS StockIn, 
                    Cost AS Price,
                    GETDATE() AS Date,
                    0 AS RunningTotal,
                    @StockBalance AS StockBalance,
                    @TotalStockOut AS TotalStockOut,
                    @StockBalance AS Diff,
                    @Quantity AS Quantity,
                    @TotalStockOut + @Quantity AS FinalBalance,
                    @StockBalance - @Quantity AS FinalDiff,
		            1 AS RowsCount,
		            1 AS First,
		            1 AS Last
                FROM Products 
                WHERE ProductId = @ProductId;
            END
            ELSE
            BEGIN
                WITH RStocks AS
                (
                    SELECT
                        ROW_NUMBER() OVER (ORDER BY StockId) AS SN,
                        StockId, 
                        TypeId,
                        ProductId, 
                        StockIn,
                        Price,
                        Date,
                        SUM(StockIn) OVER (ORDER BY StockId) AS RunningTotal
                    FROM {(useAll ? "vw_StockInItemsAll" : "vw_StockInItems")} 
                    WHERE ProductId = @ProductId
                ),
                List AS
                (
                    SELECT   
                        RStocks.*,
                        @StockBalance AS StockBalance,
                        @TotalStockOut AS TotalStockOut,
                        RStocks.RunningTotal - @TotalStockOut AS Diff,
                        @Quantity AS Quantity,
                        @TotalStockOut + @Quantity AS FinalBalance,
                        RStocks.RunningTotal - (@TotalStockOut + @Quantity) AS FinalDiff
                    FROM RStocks
                    WHERE RStocks.RunningTotal > @TotalStockOut 
                ),
                FirstLast AS
                (
                    SELECT 
                        (SELECT TOP (1) SN FROM List WHERE RunningTotal > @TotalStockOut) AS First,
                        (SELECT TOP (1) SN FROM List WHERE RunningTotal - (@TotalStockOut + @Quantity) >= 0) AS Last
                ),
	            FinalList AS
	            (
		            SELECT * FROM List, FirstLast
		            WHERE SN <= FirstLast.Last OR FirstLast.Last IS NULL
	            ),
                RowCounts AS
                (
                    SELECT COUNT(*) AS RowsCount
                    FROM FinalList
                )
	            SELECT * FROM FinalList, RowCounts
            END;
            ";
        }
        public static string GetFetchStockIdsForJournalScript(int id)
        {
            return $"SELECT StockId FROM Stocks WHERE (JournalId = {id})";
        }
        public static string GetFetchStockIdsForProductionScript(int id)
        {
            return $"SELECT StockId FROM ProductionStocks WHERE (ProductionId = {id}) AND (StockId IS NOT NULL)";
        }
        public static string GetFetchStockIdsForIncentiveScript(int id)
        {
            return $"SELECT StockId FROM IncentiveStocks WHERE (IncentiveId = {id})";
        }
        /// <summary>
        /// Returns only the outgoing stock rows of the given transfers, those with StockOut &gt; 0;
        /// at least one transfer id is needed for IN () to parse.
        /// </summary>
        public static string GetFetchStockIdsForTransferScript(params int[] ids)
        {
            return $"SELECT S.StockId FROM " +
                $"  OutletTransferItems AS OT INNER JOIN Stocks AS S ON OT.StockId = S.StockId " +
                $"WHERE (S.StockOut > 0) AND (OT.TransferId IN ({string.Join(",", ids)}))";
        }
        /// <summary>
        /// Returns the outgoing stock rows created by a count session's adjustments, matching
        /// AdjustmentId to StockId.
        /// </summary>
        public static string GetFetchStockIdsForCountSessionScript(int id)
        {
            return $@"SELECT S.StockId FROM StockSessionAdjustments AS SSA INNER JOIN Stocks AS S ON S.StockId = SSA.AdjustmentId " +
                $"WHERE (SSA.SessionId = {id}) AND (S.StockOut > 0)";
        }
        /// <summary>
        /// Picks up to count stock-out rows still lacking a Cost, newest first. An empty productIds
        /// array leaves out the product filter instead of producing IN ().
        /// </summary>
        public static string GetFetchStockIdsForFixScript(int count = 10, params int[] productIds)
        {
            return $"SELECT TOP ({count}) StockId FROM vw_StockOutItems " +
                $"WHERE (Cost IS NULL) " +
                $"{(productIds.Length > 0 ? $"AND (ProductId IN ({string.Join(",", productIds)})) " : "")}" +
                $" ORDER BY StockId DESC";
        }
        /// <summary>
        /// For stock-in type rows with no MarginCost yet, takes the row's own Price as MarginCost;
        /// rows already set are untouched.
        /// </summary>
        public static string GetUpdateStockCostForStockInScript()
        {
            return "UPDATE S SET MarginCost = S.Price FROM Stocks AS S INNER JOIN vw_StockInTypes AS T ON S.TypeId = T.TypeId WHERE (S.MarginCost IS NULL)";
        }
        /// <summary>
        /// Lists a product's stock-in rows with how much of each is still on hand, taking
        /// stock-outs from the oldest receipt first. QuantityLeft is the running total minus all
        /// stock-outs, kept between 0 and the row's own StockIn. Example: ins of 10, 10, 10 with
        /// stock-outs totalling 15 give Diff -5, 5, 15 and QuantityLeft 0, 5, 10.
        /// onlyAvailableStocks keeps only rows with Diff above zero. Rows are not split by store.
        /// </summary>
        public static string GetFetchStockItemsScript(int productId, bool onlyAvailableStocks = false)
        {
            return $@"
            DECLARE @ProductId int = {productId};
            DECLARE @TotalStockOut money;
            DECLARE @StockBalance money = 0;

            SELECT @StockBalance = SUM(StockIn - StockOut) 
            FROM Stocks 
            WHERE ProductId = @ProductId;

            SELECT @TotalStockOut = ISNULL(SUM(StockOut - StockIn),0) 
            FROM Stocks 
            WHERE ProductId = @ProductId 
            AND TypeId IN (SELECT TypeId FROM vw_StockOutTypes);

            WITH RStocks AS
            (
                SELECT
                    ROW_NUMBER() OVER (ORDER BY StockId) AS SN,
                    StockId, 
                    ProductId, 
		            ProductUId,
		            Code,
		            Description,
		            ManufacturerId,
		            ManufacturerUId,
		            Manufacturer,
		            CategoryId,
		            CategoryUId,
		            Category,
		            DepartmentId,
		            DepartmentUId,
		            Department,
		            CostPrice,
		            Markup,
		            SellingPrice,
		            Margin,
		            Profit,
		            StoreId,
		            Store,
                    TypeId,
		            Type,
                    StockIn,
                    Price AS Cost,
                    EnteredOn AS Date,
                    SUM(StockIn) OVER (ORDER BY StockId) AS RunningTotal
	            FROM vw_Stocks 
	            WHERE ProductId = @ProductId AND TypeId IN (SELECT TypeId FROM vw_StockInTypes)
            ),
            List AS
            (
                SELECT   
                    RStocks.*,
                    @StockBalance AS StockBalance,
                    @TotalStockOut AS TotalStockOut,
                    RStocks.RunningTotal - @TotalStockOut AS Diff,
		            CASE 
			            WHEN (RStocks.RunningTotal - @TotalStockOut) < 0 THEN 0
			            WHEN (RStocks.RunningTotal - @TotalStockOut) > RStocks.StockIn THEN RStocks.StockIn
			            ELSE RStocks.RunningTotal - @TotalStockOut
		            END AS QuantityLeft
                FROM RStocks
            )
            SELECT S.*, E.Batch, E.Date AS ExpiryDate 
            FROM List AS S LEFT JOIN ExpiryDates AS E on S.StockId = E.StockId {(onlyAvailableStocks ? "WHERE S.Diff > 0" : "")}
            ORDER BY S.StockId;          
            ";
        }
        /// <summary>
        /// Same oldest-first leftover calculation as GetFetchStockItemsScript, across all active
        /// products, with the running total partitioned per product.
        /// </summary>
        public static string GetFetchAvailableStockItemsScript(int? manufacturerId = null, int? categoryId = null, int? departmentId = null, DateTime? expiryFrom = null, DateTime? expiryTo = null)
        {
            var sqlProducts = new StringBuilder();
            // A lifted comparison like categoryId >= 0 is false for null, so a null id skips its
            // filter while 0 still adds "= 0".
            if (categoryId >= 0)
                sqlProducts.Append($" AND CategoryId = {categoryId}");
            if (departmentId >= 0)
                sqlProducts.Append($" AND DepartmentId = {departmentId}");
            if (manufacturerId >= 0)
                sqlProducts.Append($" AND ManufacturerId = {manufacturerId}");

            var sqlExpiryFilter = new StringBuilder();
            // Either expiry bound compares E.Date, which the LEFT JOIN leaves NULL for stock
            // without an expiry row, so setting a bound also drops all such rows. expiryTo is
            // inclusive because the bound is the following day, exclusive.
            if (expiryFrom != null)
            {
                sqlExpiryFilter.Append($" AND E.Date >= '{expiryFrom.Value:dd/MMM/yyy}'");
            }
            if (expiryTo != null)
            {
                sqlExpiryFilter.Append($" AND E.Date < '{expiryTo.Value.AddDays(1):dd/MMM/yyy}'");
            }

            // Balances works out each product's overall stock and total stock-outs once. The INNER
            // JOIN keeps only stock-ins of active products that pass the category, department and
            // manufacturer filters, and the WHERE keeps rows with something left.
            return $@"
            WITH Balances AS 
            (
	            SELECT 
                    ProductId, 
		            UniversalId AS ProductUId,
		            Code,
		            Description,
		            ManufacturerId,
		            ManufacturerUId,
		            Manufacturer,
		            CategoryId,
		            CategoryUId,
		            Category,
		            DepartmentId,
		            DepartmentUId,
		            Department,
		            CostPrice,
		            Markup,
		            Price AS SellingPrice,
		            Margin,
		            Profit,
		            (
			            SELECT ISNULL(SUM(StockIn - StockOut),0) 
			            FROM Stocks 
			            WHERE ProductId = P.ProductId
		            ) AS StockBalance,
		            (
			            SELECT ISNULL(SUM(StockOut - StockIn),0)
			            FROM Stocks AS S
			            INNER JOIN vw_StockOutTypes AS T ON S.TypeId = T.TypeId
			            WHERE ProductId = P.ProductId
		            ) AS TotalStockOut
	            FROM vw_Products AS P
	            WHERE Active = 1 {(sqlProducts.Length > 0 ? sqlProducts.ToString() : "")} 
            ),
            RStocks AS
            (
                SELECT
                    ROW_NUMBER() OVER (ORDER BY StockId) AS SN,
                    ProductId, 
                    StockId, 
                    TypeId,
                    Type,
                    StockIn,
                    Price AS Cost,
                    Date,
                    SUM(StockIn) OVER (PARTITION BY ProductId ORDER BY StockId) AS RunningTotal
	            FROM vw_StockInItems AS S
            )
            SELECT 
                S.SN,
                S.StockId, 
                S.TypeId,
                S.Type,
	            B.*,
                S.StockIn,
                S.Cost,
                S.Date,
                S.RunningTotal,
                S.RunningTotal - B.TotalStockOut AS Diff,
	            CASE 
		            WHEN (S.RunningTotal - B.TotalStockOut) < 0 THEN 0
		            WHEN (S.RunningTotal - B.TotalStockOut) > S.StockIn THEN S.StockIn
		            ELSE S.RunningTotal - B.TotalStockOut
	            END AS QuantityLeft,
	            E.Batch,
	            E.Date AS ExpiryDate,
	            GETDATE() AS CurrentDate
            FROM RStocks AS S
            INNER JOIN Balances AS B ON S.ProductId = B.ProductId
            LEFT JOIN ExpiryDates AS E ON S.StockId = E.StockId
            WHERE (S.RunningTotal - B.TotalStockOut) > 0 {(sqlExpiryFilter.Length > 0 ? sqlExpiryFilter.ToString() : "")} 
            ORDER BY S.ProductId, S.StockId
            ";
        }
        public static string GetProductsWithEmptyCostScript()
        {
            return $@"SELECT * FROM vw_EmptyCostStockProducts ORDER BY Description";
        }

        /// <summary>
        /// Matches the single id against either UniversalId or Code, with single quotes doubled.
        /// </summary>
        public static string GetCustomerView(string id)
        {
            var safeId = id?.Replace("'", "''");
            return $"SELECT * FROM vw_Customers WHERE (UniversalId = '{safeId}') OR (Code = '{safeId}')";
        }

        /// <summary>
        /// Lists the pick records for one product, restricted to lines with SalesItemTypeId 0.
        /// </summary>
        public static string GetInvoiceItemPicksScript(int productId)
        {
            return $"SELECT * FROM vw_InvoiceItemPicks " +
                $"WHERE (SalesItemId = {productId}) AND (SalesItemTypeId = 0)";
        }

        /// <summary>
        /// Reads vw_AutoReorders, optionally narrowed to one department, category, manufacturer or
        /// brand.
        /// </summary>
        public static string GetAutoReorderScript(bool useUniversal, Common.Enums.ProductSelectMode selectMode, int value)
        {
            string GetSelectionFilter()
            {
                // A value of zero or less, or a mode not listed in the switch, yields an empty
                // filter and so every row. Category with 5 gives WHERE (CategoryId = 5).
                if (value <= 0)
                {
                    return "";
                }
                var script = string.Empty;
                switch (selectMode)
                {
                    case Common.Enums.ProductSelectMode.Department:
                        script = $"WHERE (DepartmentId = {value})";
                        break;
                    case Common.Enums.ProductSelectMode.Category:
                        script = $"WHERE (CategoryId = {value})";
                        break;
                    case Common.Enums.ProductSelectMode.Manufacturer:
                        script = $"WHERE (ManufacturerId = {value})";
                        break;
                    case Common.Enums.ProductSelectMode.Brand:
                        script = $"WHERE (BrandId = {value})";
                        break;
                }

                return script;
            }

            // useUniversal is not a filter; it is echoed on every row as the bit column
            // UseUniversal.
            return $@"
            SELECT 
	            ProductId, Code, Description, BrandId, Brand, ManufacturerId, Manufacturer, CategoryId, Category, DepartmentId, 
	            Department, Unit, ReorderThreshold, ReorderSaferPeriod, OrderPeriod, ReorderStartDate, ReorderEndDate, 
	            AllowFractions, CurrentReorderLevel, CurrentOrderQuantity, LastDate, Validity, Days, TotalUsage, 
	            LocalRate, LocalDailyAvg, LocalReorderQty, LocalOrderQty, LocalStock, OtherOutletsRate, OtherDailyAvg, 
	            OtherReorderQty, OtherOrderQty, OtherStock, UniversalRate, UniversalDailyAvg, UniversalReorderQty, 
                UniversalOrderQty, UniversalStock, CAST({Common.Utils.SQLSerialize(useUniversal)} AS bit) AS UseUniversal, Tags
            FROM   vw_AutoReorders 
            {GetSelectionFilter()}";
        }
        /// <summary>
        /// A count above zero adds TOP; Stores with 5 gives "SELECT TOP(5) * FROM Stores ". The
        /// name is inserted exactly as given.
        /// </summary>
        public static string GetSelectQuery(string name, int count = 0)
        {
            return $"SELECT {(count > 0 ? $"TOP({count})" : "")} * FROM {name} ";
        }
        /// <summary>
        /// Selects one row by an integer key, with the key column named by idName, Id unless
        /// another name is passed.
        /// </summary>
        public static string GetSelectByIdQuery(string name, int id, string idName = "Id")
        {
            return $"SELECT * FROM {name} WHERE {idName} = {id} ";
        }
        /// <summary>
        /// Sets DailyTaskLastDate on every AppConfig row to exactly one day before now.
        /// </summary>
        public static string GetResetDailyTaskDateScript()
        {
            return "UPDATE AppConfig SET DailyTaskLastDate = GETDATE()-1;";
        }
        public static string GetResetLastSyncDateScript()
        {
            return "UPDATE AppConfig SET LastSyncDate = GETDATE()-1;";
        }

        /// <summary>
        /// Strips every character except digits and ASCII letters from product codes and stamps
        /// UpdatedOn. The same text serves two databases that name the key column differently.
        /// </summary>
        public static class ProductCodeCleanUp
        {
            /// <summary>
            /// Key column used by the cloud database's Products table.
            /// </summary>
            const string cloudId = "Id";
            /// <summary>
            /// Key column used by the local database's Products table.
            /// </summary>
            const string localId = "ProductId";
            /// <summary>
            /// master..spt_values rows of type P supply the numbers 0 to 2047 as positions, so only
            /// the first 2047 characters of a code are examined. Kept characters are joined in
            /// position order by FOR XML PATH, so AB-12 3 becomes AB123. {0} is the key column
            /// name, and the leading semicolon ends any statement before the WITH. Every product
            /// gets a new UpdatedOn, even when its code does not change.
            /// </summary>
            const string baseQuery = @"
            ;WITH cte AS (
                SELECT p.{0}, 
                       (SELECT SUBSTRING(p.Code, v.number, 1)
                        FROM master..spt_values v
                        WHERE v.type = 'P'
                          AND v.number BETWEEN 1 AND LEN(p.Code)
                          AND SUBSTRING(p.Code, v.number, 1) LIKE '[0-9A-Za-z]'
                        ORDER BY v.number
                        FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)') AS CleanedValue
                FROM Products p
            )
            UPDATE p
            SET Code = c.CleanedValue, UpdatedOn = GETDATE()
            FROM Products p
            JOIN cte c ON p.{0} = c.{0};";
            public static string GetCloudScript()
            {
                return string.Format(baseQuery, cloudId);
            }
            public static string GetLocalScript()
            {
                return string.Format(baseQuery, localId);
            }
        }

        /// <summary>
        /// Fixed queries used around backups: selected AppConfig columns, pending BatchMessages of
        /// TypeId 0, and removal of processed ones.
        /// </summary>
        public static class Backup
        {
            public static string GetAppConfig()
            {
                return $"SELECT SettingId, CompanyName, Address, PhoneNo, EmailAddress, EnableSync, OutletId, BusinessId, LastSyncDate, LastCloudBackup, LastExternalBackup FROM AppConfig";
            }
            public static string GetBatchMessages()
            {
                return $"SELECT * FROM BatchMessages WHERE (TypeId = 0)";
            }
            /// <summary>
            /// Deletes the processed message ids; the list must not be empty, since IN () will not
            /// parse.
            /// </summary>
            public static string DeleteMessages(List<int> processedIds)
            {
                return $"DELETE FROM BatchMessages WHERE (Id IN ({string.Join(",", processedIds)}))";
            }
        }
    }
}
