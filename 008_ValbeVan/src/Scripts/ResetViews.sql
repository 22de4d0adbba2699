-- ValbeVan.Scripts.ResetViews.sql
-- Drops and creates the views, functions and stored procedures the program maps (StoreDataContext)
-- or names in its SQL text. Run after Schema.sql (a new database, Shared.GenerateDBObjectsAsync) and
-- after the update scripts (Shared.CompareVersionsAsync, Shared.ResetDBViewsAndFunctionsAsync).
-- The database version is the constant dbo.GetDBVersion() returns: this script records it, so a
-- database holds the version of the last ResetViews.sql run on it.
-- Views the code shows no logic for have the plainest definition returning their columns, and say so.

SET ANSI_NULLS ON;
SET QUOTED_IDENTIFIER ON;
GO

-- The database version (Shared.AutoVersion of this release): the version of the last ResetViews.sql run.
IF OBJECT_ID(N'dbo.GetDBVersion') IS NOT NULL DROP FUNCTION dbo.GetDBVersion;
GO
CREATE FUNCTION dbo.GetDBVersion()
RETURNS varchar(20)
AS
BEGIN
    RETURN '1.8.0.425';
END;
GO

IF OBJECT_ID(N'dbo.CheckVersion') IS NOT NULL DROP FUNCTION dbo.CheckVersion;
GO
CREATE FUNCTION dbo.CheckVersion(@appversion varchar(10))
RETURNS int
AS
BEGIN
    -- Compares the database version with the application version Shared.CompareVersionsAsync sends
    -- (major.minor.build, the build two digits wide): the first three parts, as numbers.
    -- VersionResults: 0 Lower (database below the application: update it), 1 Uptodate (they match),
    -- 2 Higher (database above the application: the application is out of date).
    DECLARE @db varchar(20) = dbo.GetDBVersion();
    DECLARE @dbkey bigint = CAST(PARSENAME(@db, 4) AS bigint) * 1000000 + CAST(PARSENAME(@db, 3) AS bigint) * 1000 + CAST(PARSENAME(@db, 2) AS bigint);
    DECLARE @appkey bigint = CAST(PARSENAME(@appversion, 3) AS bigint) * 1000000 + CAST(PARSENAME(@appversion, 2) AS bigint) * 1000 + CAST(PARSENAME(@appversion, 1) AS bigint);
    RETURN CASE WHEN @dbkey < @appkey THEN 0 WHEN @dbkey = @appkey THEN 1 ELSE 2 END;
END;
GO

IF OBJECT_ID(N'dbo.CurrentDate') IS NOT NULL DROP FUNCTION dbo.CurrentDate;
GO
CREATE FUNCTION dbo.CurrentDate()
RETURNS datetime
AS
BEGIN
    RETURN GETDATE();
END;
GO

IF OBJECT_ID(N'dbo.GetCustomerId') IS NOT NULL DROP FUNCTION dbo.GetCustomerId;
GO
CREATE FUNCTION dbo.GetCustomerId(@code varchar(20))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) CustomerId FROM dbo.Customers WHERE Code = @code);
END;
GO

IF OBJECT_ID(N'dbo.GetCustomerBalance') IS NOT NULL DROP FUNCTION dbo.GetCustomerBalance;
GO
CREATE FUNCTION dbo.GetCustomerBalance(@customerid int)
RETURNS money
AS
BEGIN
    -- The transactor's balance on Receivables (account 2): credit less debit.
    RETURN ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid AND L.AccountId = 2), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetCustomerBalanceInOtherStores') IS NOT NULL DROP FUNCTION dbo.GetCustomerBalanceInOtherStores;
GO
CREATE FUNCTION dbo.GetCustomerBalanceInOtherStores(@customerid int, @exemptedstoreid int)
RETURNS money
AS
BEGIN
    -- Credit less debit on Receivables of the transactor's journals entered at other outlets.
    RETURN ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid AND L.AccountId = 2 AND J.OutletId <> @exemptedstoreid), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetCreditDays') IS NOT NULL DROP FUNCTION dbo.GetCreditDays;
GO
CREATE FUNCTION dbo.GetCreditDays(@customerid int)
RETURNS int
AS
BEGIN
    -- Days since the customer's oldest journal still standing in debit on Receivables (0 when none).
    RETURN ISNULL((SELECT DATEDIFF(day, MIN(J.Date), GETDATE()) FROM dbo.Journals AS J INNER JOIN dbo.Ledgers AS L ON L.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid AND L.AccountId = 2 AND L.Debit > 0
                   AND dbo.GetCustomerBalance(@customerid) < 0), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetCreditOpeningBalance') IS NOT NULL DROP FUNCTION dbo.GetCreditOpeningBalance;
GO
CREATE FUNCTION dbo.GetCreditOpeningBalance(@customerid int, @date datetime)
RETURNS money
AS
BEGIN
    RETURN ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid AND L.AccountId = 2 AND J.Date < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetLoyaltyBalance') IS NOT NULL DROP FUNCTION dbo.GetLoyaltyBalance;
GO
CREATE FUNCTION dbo.GetLoyaltyBalance(@customerid int)
RETURNS money
AS
BEGIN
    -- Loyalty balance: credit less debit of the customer's loyal sales.
    RETURN ISNULL((SELECT SUM(S.Credit - S.Debit) FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetLoyaltyOpeningBalance') IS NOT NULL DROP FUNCTION dbo.GetLoyaltyOpeningBalance;
GO
CREATE FUNCTION dbo.GetLoyaltyOpeningBalance(@customerid int, @date datetime)
RETURNS money
AS
BEGIN
    RETURN ISNULL((SELECT SUM(S.Credit - S.Debit) FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid AND J.Date < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetAmountPaidOnLoan') IS NOT NULL DROP FUNCTION dbo.GetAmountPaidOnLoan;
GO
CREATE FUNCTION dbo.GetAmountPaidOnLoan(@loanid int)
RETURNS money
AS
BEGIN
    -- Loan payments are ledger lines: the credits of the payment items booked against the loan.
    RETURN ISNULL((SELECT SUM(L.Credit) FROM dbo.LoanPayments AS P INNER JOIN dbo.Ledgers AS L ON L.Id = P.ItemId WHERE P.LoanId = @loanid), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetPremiumAmountOnPayroll') IS NOT NULL DROP FUNCTION dbo.GetPremiumAmountOnPayroll;
GO
CREATE FUNCTION dbo.GetPremiumAmountOnPayroll(@payrollid int, @premiumid int)
RETURNS money
AS
BEGIN
    -- Credit less debit of the staff premiums of the payroll's wages.
    RETURN ISNULL((SELECT SUM(SP.Credit - SP.Debit) FROM dbo.StaffPremiums AS SP INNER JOIN dbo.Wages AS W ON W.StaffId = SP.StaffId
                   WHERE W.PayrollId = @payrollid AND SP.PremiumId = @premiumid), 0);
END;
GO

IF OBJECT_ID(N'dbo.ValidateCoupon') IS NOT NULL DROP FUNCTION dbo.ValidateCoupon;
GO
CREATE FUNCTION dbo.ValidateCoupon(@code varchar(20))
RETURNS bit
AS
BEGIN
    -- A coupon is valid while it exists and has not been redeemed.
    RETURN CASE WHEN EXISTS (SELECT * FROM dbo.Coupons WHERE Code = @code AND RedeemedOn IS NULL) THEN 1 ELSE 0 END;
END;
GO

IF OBJECT_ID(N'dbo.GetUserId') IS NOT NULL DROP FUNCTION dbo.GetUserId;
GO
CREATE FUNCTION dbo.GetUserId(@username varchar(56))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) UserId FROM dbo.Users WHERE Username = @username);
END;
GO

IF OBJECT_ID(N'dbo.GetSalesTotal') IS NOT NULL DROP FUNCTION dbo.GetSalesTotal;
GO
CREATE FUNCTION dbo.GetSalesTotal(@staffid int, @date1 datetime, @date2 datetime)
RETURNS money
AS
BEGIN
    -- Sales (stock out at price) of the journals the staff entered in the range.
    RETURN ISNULL((SELECT SUM(S.StockOut * S.Price) FROM dbo.Stocks AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
                   WHERE J.StaffId = @staffid AND J.Date BETWEEN @date1 AND @date2), 0);
END;
GO

IF OBJECT_ID(N'dbo.RoleExists') IS NOT NULL DROP FUNCTION dbo.RoleExists;
GO
CREATE FUNCTION dbo.RoleExists(@roleid int)
RETURNS bit
AS
BEGIN
    -- A role exists when the host user's role list (comma separated ids) names it.
    RETURN CASE WHEN EXISTS (SELECT * FROM dbo.Users WHERE LOWER(Username) = 'host'
                AND ',' + REPLACE(ISNULL(RoleString, ''), ' ', '') + ',' LIKE '%,' + CAST(@roleid AS varchar(12)) + ',%') THEN 1 ELSE 0 END;
END;
GO

-- Plainest definition: the code shows no ASP.NET user table; a user of that name in Users.
IF OBJECT_ID(N'dbo.AspNetUserExists') IS NOT NULL DROP FUNCTION dbo.AspNetUserExists;
GO
CREATE FUNCTION dbo.AspNetUserExists(@username nvarchar(max))
RETURNS bit
AS
BEGIN
    RETURN CASE WHEN EXISTS (SELECT * FROM dbo.Users WHERE Username = @username) THEN 1 ELSE 0 END;
END;
GO

-- Plainest definition: the code shows no ASP.NET user table; the id of the user of that name in Users.
IF OBJECT_ID(N'dbo.GetAspUserId') IS NOT NULL DROP FUNCTION dbo.GetAspUserId;
GO
CREATE FUNCTION dbo.GetAspUserId(@username varchar(max))
RETURNS varchar(128)
AS
BEGIN
    RETURN (SELECT TOP(1) CAST(UserId AS varchar(128)) FROM dbo.Users WHERE Username = @username);
END;
GO

IF OBJECT_ID(N'dbo.PayrollExists') IS NOT NULL DROP FUNCTION dbo.PayrollExists;
GO
CREATE FUNCTION dbo.PayrollExists(@id int)
RETURNS bit
AS
BEGIN
    RETURN CASE WHEN EXISTS (SELECT * FROM dbo.Payrolls WHERE PayrollId = @id) THEN 1 ELSE 0 END;
END;
GO

IF OBJECT_ID(N'dbo.GetCostPrice') IS NOT NULL DROP FUNCTION dbo.GetCostPrice;
GO
CREATE FUNCTION dbo.GetCostPrice(@productid int)
RETURNS money
AS
BEGIN
    RETURN (SELECT Cost FROM dbo.Products WHERE ProductId = @productid);
END;
GO

IF OBJECT_ID(N'dbo.CheckDeposit') IS NOT NULL DROP FUNCTION dbo.CheckDeposit;
GO
CREATE FUNCTION dbo.CheckDeposit(@transactorId int, @amount money, @datebefore datetime)
RETURNS int
AS
BEGIN
    -- Deposits of the same amount by the same customer since the given date (duplicates).
    RETURN (SELECT COUNT(*) FROM dbo.BankDeposits WHERE CustomerId = @transactorId AND Amount = @amount AND Date >= @datebefore);
END;
GO

IF OBJECT_ID(N'dbo.CheckPayment') IS NOT NULL DROP FUNCTION dbo.CheckPayment;
GO
CREATE FUNCTION dbo.CheckPayment(@transactorId int, @amount money, @datebefore datetime)
RETURNS int
AS
BEGIN
    -- Payments of the same amount on the transactor's journals since the given date (duplicates).
    RETURN (SELECT COUNT(*) FROM dbo.Payments AS P INNER JOIN dbo.Journals AS J ON P.JournalId = J.JournalId
            WHERE J.TransactorId = @transactorId AND P.Amount = @amount AND P.Date >= @datebefore);
END;
GO

-- Stock of a product in one store: stock in less stock out.
IF OBJECT_ID(N'dbo.GetStoreQuantity') IS NOT NULL DROP FUNCTION dbo.GetStoreQuantity;
GO
CREATE FUNCTION dbo.GetStoreQuantity(@productid int, @storeid int)
RETURNS float
AS
BEGIN
    RETURN ISNULL((SELECT SUM(StockIn - StockOut) FROM dbo.Stocks WHERE ProductId = @productid AND StoreId = @storeid), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetStockQuantity') IS NOT NULL DROP FUNCTION dbo.GetStockQuantity;
GO
CREATE FUNCTION dbo.GetStockQuantity(@productid int)
RETURNS float
AS
BEGIN
    RETURN ISNULL((SELECT SUM(StockIn - StockOut) FROM dbo.Stocks WHERE ProductId = @productid), 0);
END;
GO

-- The first active store that sells (a shop).
IF OBJECT_ID(N'dbo.GetFirstShop') IS NOT NULL DROP FUNCTION dbo.GetFirstShop;
GO
CREATE FUNCTION dbo.GetFirstShop()
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) StoreId FROM dbo.Stores WHERE Active = 1 AND AllowSales = 1 ORDER BY StoreId);
END;
GO

-- The first active store that does not sell (a warehouse); NULL when there is none.
IF OBJECT_ID(N'dbo.GetFirstWarehouse') IS NOT NULL DROP FUNCTION dbo.GetFirstWarehouse;
GO
CREATE FUNCTION dbo.GetFirstWarehouse()
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) StoreId FROM dbo.Stores WHERE Active = 1 AND AllowSales = 0 ORDER BY StoreId);
END;
GO

IF OBJECT_ID(N'dbo.GetFirstPointOfSale') IS NOT NULL DROP FUNCTION dbo.GetFirstPointOfSale;
GO
CREATE FUNCTION dbo.GetFirstPointOfSale()
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) PointOfSaleId FROM dbo.PointOfSales ORDER BY PointOfSaleId);
END;
GO

IF OBJECT_ID(N'dbo.GetWarehouseQuantity') IS NOT NULL DROP FUNCTION dbo.GetWarehouseQuantity;
GO
CREATE FUNCTION dbo.GetWarehouseQuantity(@productid int)
RETURNS float
AS
BEGIN
    RETURN ISNULL((SELECT SUM(S.StockIn - S.StockOut) FROM dbo.Stocks AS S INNER JOIN dbo.Stores AS T ON S.StoreId = T.StoreId
                   WHERE S.ProductId = @productid AND T.AllowSales = 0), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetShopQuantity') IS NOT NULL DROP FUNCTION dbo.GetShopQuantity;
GO
CREATE FUNCTION dbo.GetShopQuantity(@productid int)
RETURNS float
AS
BEGIN
    RETURN ISNULL((SELECT SUM(S.StockIn - S.StockOut) FROM dbo.Stocks AS S INNER JOIN dbo.Stores AS T ON S.StoreId = T.StoreId
                   WHERE S.ProductId = @productid AND T.AllowSales = 1), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetOpeningBalance') IS NOT NULL DROP FUNCTION dbo.GetOpeningBalance;
GO
CREATE FUNCTION dbo.GetOpeningBalance(@accountid int, @date datetime)
RETURNS money
AS
BEGIN
    -- Balance of an account before the date: credit less debit.
    RETURN ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                   WHERE L.AccountId = @accountid AND J.Date < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetOpeningCashBalance') IS NOT NULL DROP FUNCTION dbo.GetOpeningCashBalance;
GO
CREATE FUNCTION dbo.GetOpeningCashBalance(@accountid int, @date datetime)
RETURNS money
AS
BEGIN
    -- Cash balance of an account before the date: debit less credit (cash in less cash out).
    RETURN ISNULL((SELECT SUM(L.Debit - L.Credit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                   WHERE L.AccountId = @accountid AND J.Date < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetOpeningTransactorBalance') IS NOT NULL DROP FUNCTION dbo.GetOpeningTransactorBalance;
GO
CREATE FUNCTION dbo.GetOpeningTransactorBalance(@transactorid int, @date datetime)
RETURNS money
AS
BEGIN
    RETURN ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                   WHERE J.TransactorId = @transactorid AND L.AccountId IN (2, 3) AND J.Date < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetOpeningStock') IS NOT NULL DROP FUNCTION dbo.GetOpeningStock;
GO
CREATE FUNCTION dbo.GetOpeningStock(@productid int, @date datetime)
RETURNS float
AS
BEGIN
    RETURN ISNULL((SELECT SUM(StockIn - StockOut) FROM dbo.Stocks WHERE ProductId = @productid AND EnteredOn < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetOpeningStockInStore') IS NOT NULL DROP FUNCTION dbo.GetOpeningStockInStore;
GO
CREATE FUNCTION dbo.GetOpeningStockInStore(@productid int, @storeid int, @date datetime)
RETURNS float
AS
BEGIN
    RETURN ISNULL((SELECT SUM(StockIn - StockOut) FROM dbo.Stocks WHERE ProductId = @productid AND StoreId = @storeid AND EnteredOn < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetTransferId') IS NOT NULL DROP FUNCTION dbo.GetTransferId;
GO
CREATE FUNCTION dbo.GetTransferId(@transferno varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) TransferId FROM dbo.OutletTransfers WHERE TransferNo = @transferno);
END;
GO

-- A universal id unique across outlets: the outlet id and the local id.
IF OBJECT_ID(N'dbo.GenerateUniversalId') IS NOT NULL DROP FUNCTION dbo.GenerateUniversalId;
GO
CREATE FUNCTION dbo.GenerateUniversalId(@id int, @outletid int)
RETURNS varchar(50)
AS
BEGIN
    RETURN CAST(ISNULL(@outletid, 0) AS varchar(12)) + '-' + CAST(@id AS varchar(12));
END;
GO

-- GetLocalProductId: the local id of the Products row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalProductId') IS NOT NULL DROP FUNCTION dbo.GetLocalProductId;
GO
CREATE FUNCTION dbo.GetLocalProductId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) ProductId FROM dbo.Products WHERE UniversalId = @universalid);
END;
GO

-- GetLocalAccountId: the local id of the Accounts row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalAccountId') IS NOT NULL DROP FUNCTION dbo.GetLocalAccountId;
GO
CREATE FUNCTION dbo.GetLocalAccountId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) AccountId FROM dbo.Accounts WHERE UniversalId = @universalid);
END;
GO

-- GetLocalCategoryId: the local id of the Categories row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalCategoryId') IS NOT NULL DROP FUNCTION dbo.GetLocalCategoryId;
GO
CREATE FUNCTION dbo.GetLocalCategoryId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) CategoryId FROM dbo.Categories WHERE UniversalId = @universalid);
END;
GO

-- GetLocalDepartmentId: the local id of the Departments row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalDepartmentId') IS NOT NULL DROP FUNCTION dbo.GetLocalDepartmentId;
GO
CREATE FUNCTION dbo.GetLocalDepartmentId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) DepartmentId FROM dbo.Departments WHERE UniversalId = @universalid);
END;
GO

-- GetLocalDesignationId: the local id of the Designations row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalDesignationId') IS NOT NULL DROP FUNCTION dbo.GetLocalDesignationId;
GO
CREATE FUNCTION dbo.GetLocalDesignationId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) DesignationId FROM dbo.Designations WHERE UniversalId = @universalid);
END;
GO

-- GetLocalManufacturerId: the local id of the Manufacturers row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalManufacturerId') IS NOT NULL DROP FUNCTION dbo.GetLocalManufacturerId;
GO
CREATE FUNCTION dbo.GetLocalManufacturerId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) ManufacturerId FROM dbo.Manufacturers WHERE UniversalId = @universalid);
END;
GO

-- GetLocalProfileId: the local id of the PriceProfiles row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalProfileId') IS NOT NULL DROP FUNCTION dbo.GetLocalProfileId;
GO
CREATE FUNCTION dbo.GetLocalProfileId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) ProfileId FROM dbo.PriceProfiles WHERE UniversalId = @universalid);
END;
GO

-- GetLocalServiceId: the local id of the Services row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalServiceId') IS NOT NULL DROP FUNCTION dbo.GetLocalServiceId;
GO
CREATE FUNCTION dbo.GetLocalServiceId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) ServiceId FROM dbo.Services WHERE UniversalId = @universalid);
END;
GO

-- GetLocalTagId: the local id of the CustomTags row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalTagId') IS NOT NULL DROP FUNCTION dbo.GetLocalTagId;
GO
CREATE FUNCTION dbo.GetLocalTagId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) Id FROM dbo.CustomTags WHERE UniversalId = @universalid);
END;
GO

-- GetLocalTagItemId: the local id of the CustomTagItems row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalTagItemId') IS NOT NULL DROP FUNCTION dbo.GetLocalTagItemId;
GO
CREATE FUNCTION dbo.GetLocalTagItemId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) Id FROM dbo.CustomTagItems WHERE UniversalId = @universalid);
END;
GO

-- GetLocalTransactorId: the local id of the Transactors row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalTransactorId') IS NOT NULL DROP FUNCTION dbo.GetLocalTransactorId;
GO
CREATE FUNCTION dbo.GetLocalTransactorId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) TransactorId FROM dbo.Transactors WHERE UniversalId = @universalid);
END;
GO

-- GetLocalUserGroupId: the local id of the UserGroups row that carries the given universal id (sync scripts).
IF OBJECT_ID(N'dbo.GetLocalUserGroupId') IS NOT NULL DROP FUNCTION dbo.GetLocalUserGroupId;
GO
CREATE FUNCTION dbo.GetLocalUserGroupId(@universalid varchar(50))
RETURNS int
AS
BEGIN
    RETURN (SELECT TOP(1) Id FROM dbo.UserGroups WHERE UniversalId = @universalid);
END;
GO

IF OBJECT_ID(N'dbo.GetSalesSummary') IS NOT NULL DROP FUNCTION dbo.GetSalesSummary;
GO
CREATE FUNCTION dbo.GetSalesSummary(@startdate date, @enddate date, @storeid int, @departmentid int, @categoryid int)
RETURNS TABLE
AS
RETURN
(
    -- Sales of the range per product (GetSalesSummaryResult maps no column): stock out at price.
    SELECT P.ProductId, P.Description, SUM(S.StockOut) AS Quantity, SUM(S.StockOut * S.Price) AS Amount
    FROM dbo.Stocks AS S
    INNER JOIN dbo.Products AS P ON S.ProductId = P.ProductId
    INNER JOIN dbo.Categories AS C ON P.CategoryId = C.CategoryId
    WHERE CAST(S.EnteredOn AS date) BETWEEN @startdate AND @enddate AND S.StockOut > 0
      AND (@storeid IS NULL OR @storeid <= 0 OR S.StoreId = @storeid)
      AND (@departmentid IS NULL OR @departmentid <= 0 OR C.DepartmentId = @departmentid)
      AND (@categoryid IS NULL OR @categoryid <= 0 OR P.CategoryId = @categoryid)
    GROUP BY P.ProductId, P.Description
);
GO

IF OBJECT_ID(N'dbo.[vw_WholesaleItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_WholesaleItems];

IF OBJECT_ID(N'dbo.[vw_ValidTransactorIds]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ValidTransactorIds];

IF OBJECT_ID(N'dbo.[vw_ValbeVanGlobalProducts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ValbeVanGlobalProducts];

IF OBJECT_ID(N'dbo.[vw_UniversalBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_UniversalBalances];

IF OBJECT_ID(N'dbo.[vw_TodaysProductIds]', N'V') IS NOT NULL DROP VIEW dbo.[vw_TodaysProductIds];

IF OBJECT_ID(N'dbo.[vw_ThisOutletId]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ThisOutletId];

IF OBJECT_ID(N'dbo.[vw_SupplyRefundProducts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_SupplyRefundProducts];

IF OBJECT_ID(N'dbo.[vw_StoreStocks_]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoreStocks_];

IF OBJECT_ID(N'dbo.[vw_StoreRequests]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoreRequests];

IF OBJECT_ID(N'dbo.[vw_StoreClosingStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoreClosingStocks];

IF OBJECT_ID(N'dbo.[vw_StockOutTypes]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockOutTypes];

IF OBJECT_ID(N'dbo.[vw_StockOutItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockOutItems];

IF OBJECT_ID(N'dbo.[vw_StockItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockItems];

IF OBJECT_ID(N'dbo.[vw_StockItemCounts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockItemCounts];

IF OBJECT_ID(N'dbo.[vw_StockInTypes]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockInTypes];

IF OBJECT_ID(N'dbo.[vw_StockInItemsAll]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockInItemsAll];

IF OBJECT_ID(N'dbo.[vw_StockInItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockInItems];

IF OBJECT_ID(N'dbo.[vw_StockCountSessions]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockCountSessions];

IF OBJECT_ID(N'dbo.[vw_StockCountItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockCountItems];

IF OBJECT_ID(N'dbo.[vw_StaleProfileIds]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StaleProfileIds];

IF OBJECT_ID(N'dbo.[vw_SalesAnalysisItems_]', N'V') IS NOT NULL DROP VIEW dbo.[vw_SalesAnalysisItems_];

IF OBJECT_ID(N'dbo.[vw_RefundSalesStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_RefundSalesStocks];

IF OBJECT_ID(N'dbo.[vw_Products]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Products];

IF OBJECT_ID(N'dbo.[vw_ProductTagPairs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductTagPairs];

IF OBJECT_ID(N'dbo.[vw_ProductStatDailyRates]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductStatDailyRates];

IF OBJECT_ID(N'dbo.[vw_ProductStatCumulativeValues]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductStatCumulativeValues];

IF OBJECT_ID(N'dbo.[vw_ProductLogs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductLogs];

IF OBJECT_ID(N'dbo.[vw_ProductLastDates]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductLastDates];

IF OBJECT_ID(N'dbo.[vw_PriceProfileProducts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PriceProfileProducts];

IF OBJECT_ID(N'dbo.[vw_PreThisOutletStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PreThisOutletStocks];

IF OBJECT_ID(N'dbo.[vw_PreStaffScores]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PreStaffScores];

IF OBJECT_ID(N'dbo.[vw_PreProductLocations]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PreProductLocations];

IF OBJECT_ID(N'dbo.[vw_PayrollAdjustments]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PayrollAdjustments];

IF OBJECT_ID(N'dbo.[vw_Patients]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Patients];

IF OBJECT_ID(N'dbo.[vw_OutletStocks_]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OutletStocks_];

IF OBJECT_ID(N'dbo.[vw_OrderItems_]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OrderItems_];

IF OBJECT_ID(N'dbo.[vw_OnlineWholesaleItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineWholesaleItems];

IF OBJECT_ID(N'dbo.[vw_OnlineProducts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineProducts];

IF OBJECT_ID(N'dbo.[vw_OnlineProductAttributes]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineProductAttributes];

IF OBJECT_ID(N'dbo.[vw_OnlinePrices]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlinePrices];

IF OBJECT_ID(N'dbo.[vw_OnlineManufacturers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineManufacturers];

IF OBJECT_ID(N'dbo.[vw_OnlineCategories]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineCategories];

IF OBJECT_ID(N'dbo.[vw_OnlineBrands]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineBrands];

IF OBJECT_ID(N'dbo.[vw_OnlineAttributes]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineAttributes];

IF OBJECT_ID(N'dbo.[vw_OnlineAttributeValues]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OnlineAttributeValues];

IF OBJECT_ID(N'dbo.[vw_StoresWithTransit]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoresWithTransit];

IF OBJECT_ID(N'dbo.[vw_PreThisOutletStoreStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PreThisOutletStoreStocks];

IF OBJECT_ID(N'dbo.[vw_OStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OStocks];

IF OBJECT_ID(N'dbo.[vw_OJournalServices]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OJournalServices];

IF OBJECT_ID(N'dbo.[vw_JournalPayments]', N'V') IS NOT NULL DROP VIEW dbo.[vw_JournalPayments];

IF OBJECT_ID(N'dbo.[vw_Invoices]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Invoices];

IF OBJECT_ID(N'dbo.[vw_InvoiceItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_InvoiceItems];

IF OBJECT_ID(N'dbo.[vw_InvoiceItemUnits]', N'V') IS NOT NULL DROP VIEW dbo.[vw_InvoiceItemUnits];

IF OBJECT_ID(N'dbo.[vw_InvoiceItemPicks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_InvoiceItemPicks];

IF OBJECT_ID(N'dbo.[vw_IntegratedOutlets]', N'V') IS NOT NULL DROP VIEW dbo.[vw_IntegratedOutlets];

IF OBJECT_ID(N'dbo.[vw_Infractions]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Infractions];

IF OBJECT_ID(N'dbo.[vw_Guests]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Guests];

IF OBJECT_ID(N'dbo.[vw_GroupedTempItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_GroupedTempItems];

IF OBJECT_ID(N'dbo.[vw_GenerateOrderItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_GenerateOrderItems];

IF OBJECT_ID(N'dbo.[vw_EmptyCostStockProducts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_EmptyCostStockProducts];

IF OBJECT_ID(N'dbo.[vw_Customers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Customers];

IF OBJECT_ID(N'dbo.[vw_CustomerSalesSummary]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CustomerSalesSummary];

IF OBJECT_ID(N'dbo.[vw_Coupons]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Coupons];

IF OBJECT_ID(N'dbo.[vw_Consultations]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Consultations];

IF OBJECT_ID(N'dbo.[vw_CloudTranxUploadBatch]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudTranxUploadBatch];

IF OBJECT_ID(N'dbo.[vw_CloudTransactorBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudTransactorBalances];

IF OBJECT_ID(N'dbo.[vw_CloudStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudStocks];

IF OBJECT_ID(N'dbo.[vw_CloudRooms]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudRooms];

IF OBJECT_ID(N'dbo.[vw_CloudReservations]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudReservations];

IF OBJECT_ID(N'dbo.[vw_CloudProductStats]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudProductStats];

IF OBJECT_ID(N'dbo.[vw_CloudOutletStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudOutletStocks];

IF OBJECT_ID(N'dbo.[vw_CloudLoyalBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudLoyalBalances];

IF OBJECT_ID(N'dbo.[vw_CloudLedgerBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CloudLedgerBalances];

IF OBJECT_ID(N'dbo.[vw_ClosingStockDate]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ClosingStockDate];

IF OBJECT_ID(N'dbo.[vw_Services]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Services];

IF OBJECT_ID(N'dbo.[vw_Manufacturers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Manufacturers];

IF OBJECT_ID(N'dbo.[vw_Departments]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Departments];

IF OBJECT_ID(N'dbo.[vw_Categories]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Categories];

IF OBJECT_ID(N'dbo.[vw_CachedProductUniStats]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CachedProductUniStats];

IF OBJECT_ID(N'dbo.[vw_CachedProductStatsThisOutlet]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CachedProductStatsThisOutlet];

IF OBJECT_ID(N'dbo.[vw_Brands]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Brands];

IF OBJECT_ID(N'dbo.[vw_BankDeposits]', N'V') IS NOT NULL DROP VIEW dbo.[vw_BankDeposits];

IF OBJECT_ID(N'dbo.[vw_PreStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PreStocks];

IF OBJECT_ID(N'dbo.[vw_xStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_xStocks];

IF OBJECT_ID(N'dbo.[vw_BadStoreStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_BadStoreStocks];

IF OBJECT_ID(N'dbo.[vw_AutoReorders]', N'V') IS NOT NULL DROP VIEW dbo.[vw_AutoReorders];

IF OBJECT_ID(N'dbo.[vw_AllPriceProfileItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_AllPriceProfileItems];

IF OBJECT_ID(N'dbo.[vw_Staffs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Staffs];

IF OBJECT_ID(N'dbo.[vw_SupplyRefunds]', N'V') IS NOT NULL DROP VIEW dbo.[vw_SupplyRefunds];

IF OBJECT_ID(N'dbo.[vw_ReservedRooms]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ReservedRooms];

IF OBJECT_ID(N'dbo.[vw_UserGroups]', N'V') IS NOT NULL DROP VIEW dbo.[vw_UserGroups];

IF OBJECT_ID(N'dbo.[vw_ClosingStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ClosingStocks];

IF OBJECT_ID(N'dbo.[vw_MonthlySalesTaxes]', N'V') IS NOT NULL DROP VIEW dbo.[vw_MonthlySalesTaxes];

IF OBJECT_ID(N'dbo.[vw_Logs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Logs];

IF OBJECT_ID(N'dbo.[vw_Assets]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Assets];

IF OBJECT_ID(N'dbo.[vw_NominalLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_NominalLedgers];

IF OBJECT_ID(N'dbo.[vw_PriceLogs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PriceLogs];

IF OBJECT_ID(N'dbo.[vw_DiscountSales]', N'V') IS NOT NULL DROP VIEW dbo.[vw_DiscountSales];

IF OBJECT_ID(N'dbo.[vw_Sales]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Sales];
IF OBJECT_ID(N'dbo.[vw_Payments]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Payments];

IF OBJECT_ID(N'dbo.[vw_Margins]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Margins];

IF OBJECT_ID(N'dbo.[vw_OutletTransferItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OutletTransferItems];

IF OBJECT_ID(N'dbo.[vw_IncentiveItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_IncentiveItems];

IF OBJECT_ID(N'dbo.[vw_Incentives]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Incentives];

IF OBJECT_ID(N'dbo.[vw_AccountBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_AccountBalances];

IF OBJECT_ID(N'dbo.[vw_Reservations]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Reservations];

IF OBJECT_ID(N'dbo.[vw_RoomBookings]', N'V') IS NOT NULL DROP VIEW dbo.[vw_RoomBookings];

IF OBJECT_ID(N'dbo.[vw_Rooms]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Rooms];

IF OBJECT_ID(N'dbo.[vw_TempItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_TempItems];

IF OBJECT_ID(N'dbo.[vw_Refills]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Refills];

IF OBJECT_ID(N'dbo.[vw_StoreSalesItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoreSalesItems];

IF OBJECT_ID(N'dbo.[vw_StaffLogs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StaffLogs];

IF OBJECT_ID(N'dbo.[vw_Meals]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Meals];

IF OBJECT_ID(N'dbo.[vw_Prices]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Prices];

IF OBJECT_ID(N'dbo.[vw_ComboSales]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ComboSales];

IF OBJECT_ID(N'dbo.[vw_Transactions]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Transactions];

IF OBJECT_ID(N'dbo.[vw_Payrolls]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Payrolls];

IF OBJECT_ID(N'dbo.[vw_DriveJobs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_DriveJobs];

IF OBJECT_ID(N'dbo.[vw_ConsultationItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ConsultationItems];

IF OBJECT_ID(N'dbo.[vw_ExternalLoans]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ExternalLoans];

IF OBJECT_ID(N'dbo.[vw_OutletTransfers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OutletTransfers];

IF OBJECT_ID(N'dbo.[vw_LabResults]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LabResults];

IF OBJECT_ID(N'dbo.[vw_LabResultItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LabResultItems];

IF OBJECT_ID(N'dbo.[vw_Users]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Users];

IF OBJECT_ID(N'dbo.[vw_AttendanceLogs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_AttendanceLogs];

IF OBJECT_ID(N'dbo.[vw_Attendance]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Attendance];

IF OBJECT_ID(N'dbo.[vw_LastPriceDates]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LastPriceDates];

IF OBJECT_ID(N'dbo.[vw_Stocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Stocks];

IF OBJECT_ID(N'dbo.[vw_WageItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_WageItems];

IF OBJECT_ID(N'dbo.[vw_Wages]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Wages];

IF OBJECT_ID(N'dbo.[vw_Accounts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Accounts];

IF OBJECT_ID(N'dbo.[vw_ProductFormulas]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductFormulas];

IF OBJECT_ID(N'dbo.[vw_StoreStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoreStocks];

IF OBJECT_ID(N'dbo.[vw_xStoreStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_xStoreStocks];

IF OBJECT_ID(N'dbo.[vw_PackedItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PackedItems];

IF OBJECT_ID(N'dbo.[vw_DailyCashLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_DailyCashLedgers];

IF OBJECT_ID(N'dbo.[vw_CashLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CashLedgers];

IF OBJECT_ID(N'dbo.[vw_DailyLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_DailyLedgers];

IF OBJECT_ID(N'dbo.[vw_DailyTransactorLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_DailyTransactorLedgers];

IF OBJECT_ID(N'dbo.[vw_Ledgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Ledgers];

IF OBJECT_ID(N'dbo.[vw_TransactorLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_TransactorLedgers];

IF OBJECT_ID(N'dbo.[vw_StockHistoryItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockHistoryItems];

IF OBJECT_ID(N'dbo.[vw_MovementItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_MovementItems];

IF OBJECT_ID(N'dbo.[vw_CashAudits]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CashAudits];

IF OBJECT_ID(N'dbo.[vw_OutletStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_OutletStocks];

IF OBJECT_ID(N'dbo.[vw_StoreItems]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StoreItems];

IF OBJECT_ID(N'dbo.[vw_InventoryUnits]', N'V') IS NOT NULL DROP VIEW dbo.[vw_InventoryUnits];

IF OBJECT_ID(N'dbo.[vw_LoyalTransactions]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LoyalTransactions];

IF OBJECT_ID(N'dbo.[vw_PresaleTransactions]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PresaleTransactions];

IF OBJECT_ID(N'dbo.[vw_LocationProducts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LocationProducts];

IF OBJECT_ID(N'dbo.[vw_Refunds]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Refunds];

IF OBJECT_ID(N'dbo.[vw_Movements]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Movements];

IF OBJECT_ID(N'dbo.[vw_Wholesales]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Wholesales];

IF OBJECT_ID(N'dbo.[vw_StockAdjustments]', N'V') IS NOT NULL DROP VIEW dbo.[vw_StockAdjustments];

IF OBJECT_ID(N'dbo.[vw_ProductSupplies]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductSupplies];

IF OBJECT_ID(N'dbo.[vw_ProductSales]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ProductSales];

IF OBJECT_ID(N'dbo.[vw_PaymentSchedules]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PaymentSchedules];

IF OBJECT_ID(N'dbo.[vw_TransactorAccounts]', N'V') IS NOT NULL DROP VIEW dbo.[vw_TransactorAccounts];

IF OBJECT_ID(N'dbo.[vw_Expenses]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Expenses];

IF OBJECT_ID(N'dbo.[vw_Supplies]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Supplies];

IF OBJECT_ID(N'dbo.[vw_CreditorSummaries]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CreditorSummaries];

IF OBJECT_ID(N'dbo.[vw_Suppliers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Suppliers];

IF OBJECT_ID(N'dbo.[vw_PayrollStaffs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PayrollStaffs];

IF OBJECT_ID(N'dbo.[vw_Transactors]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Transactors];

IF OBJECT_ID(N'dbo.[vw_FreeDaysSummary]', N'V') IS NOT NULL DROP VIEW dbo.[vw_FreeDaysSummary];

IF OBJECT_ID(N'dbo.[vw_LoyalBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LoyalBalances];

GO

-- vw_LoyalBalances: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from LoyalSales and the tables its ...Id columns name; the rest are constants.
-- rows read as LoyalBalance
CREATE VIEW dbo.[vw_LoyalBalances]
AS
SELECT ISNULL(J2.[CustomerId], 0) AS [CustomerId],
       ISNULL(J1.[OutletId], 0) AS [OutletId],
       CAST('' AS varchar(250)) AS [UniversalId],
       CAST(0 AS money) AS [Balance],
       B.[LoyalSaleId] AS [LoyalSaleId],
       B.[JournalId] AS [JournalId],
       B.[PromoId] AS [PromoId],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit]
FROM dbo.LoyalSales AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId;
GO

-- vw_FreeDaysSummary: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Payables and the tables its ...Id columns name; the rest are constants.
-- rows read as FreeDaysSummary
CREATE VIEW dbo.[vw_FreeDaysSummary]
AS
SELECT ISNULL(J1.[StaffId], 0) AS [StaffId],
       B.[FullName] AS [FullName],
       CAST(B.[TotalCredit] AS int) AS [TotalCredit],
       CAST(B.[TotalDebit] AS int) AS [TotalDebit],
       CAST(B.[Balance] AS int) AS [Balance]
FROM dbo.Payables AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.TransactorId;
GO

-- vw_Transactors: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Transactors and the tables its ...Id columns name; the rest are constants.
-- rows read as TransactorView
CREATE VIEW dbo.[vw_Transactors]
AS
SELECT B.[Address] AS [Address],
       B.[EmailAddress] AS [EmailAddress],
       B.[FirstName] AS [FirstName],
       B.[FullName] AS [FullName],
       B.[LastName] AS [LastName],
       B.[MobileNo] AS [MobileNo],
       CAST('' AS varchar(250)) AS [Tags],
       B.[TransactorId] AS [TransactorId],
       B.[UniversalId] AS [UniversalId],
       B.[TaxNumber] AS [TaxNumber],
       B.[UpdatedBy] AS [UpdatedBy]
FROM dbo.Transactors AS B;
GO

-- vw_PayrollStaffs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PayrollStaffs and the tables its ...Id columns name; the rest are constants.
-- rows read as PayrollStaffView
CREATE VIEW dbo.[vw_PayrollStaffs]
AS
SELECT B.[StaffId] AS [StaffId],
       B.[BankId] AS [BankId],
       CAST('' AS varchar(250)) AS [BankCode],
       CAST('' AS varchar(250)) AS [Bank],
       B.[AccountNo] AS [AccountNo],
       B.[GroupId] AS [GroupId],
       CAST('' AS varchar(250)) AS [AttendanceGroup],
       0 AS [MinutesOfGrace],
       0 AS [NoOfSundays],
       0 AS [NoOfSaturdays],
       CAST('' AS varchar(250)) AS [FirstName],
       CAST('' AS varchar(250)) AS [LastName],
       CAST('' AS varchar(250)) AS [FullName],
       CAST('' AS varchar(250)) AS [Address],
       CAST('' AS varchar(250)) AS [MobileNo],
       CAST('' AS varchar(250)) AS [EmailAddress],
       CAST(NULL AS datetime) AS [DateOfBirth],
       0 AS [QualificationId],
       CAST('' AS varchar(250)) AS [Qualification],
       0 AS [DesignationId],
       CAST('' AS varchar(250)) AS [Designation],
       CAST(0 AS datetime) AS [ResumedOn],
       CAST(0 AS bit) AS [Active],
       CAST(0 AS bit) AS [Disengaged],
       CAST('' AS varchar(250)) AS [DisengagementRemarks],
       CAST('' AS varchar(250)) AS [Tags],
       CAST('' AS varchar(250)) AS [UniversalId]
FROM dbo.PayrollStaffs AS B;
GO

-- vw_Suppliers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Suppliers and the tables its ...Id columns name; the rest are constants.
-- rows read as SupplierView
CREATE VIEW dbo.[vw_Suppliers]
AS
SELECT J1.[Address] AS [Address],
       J1.[EmailAddress] AS [EmailAddress],
       J1.[FirstName] AS [FirstName],
       J1.[FullName] AS [FullName],
       J1.[LastName] AS [LastName],
       J1.[MobileNo] AS [MobileNo],
       B.[Rep] AS [Rep],
       B.[SupplierId] AS [SupplierId],
       CAST('' AS varchar(250)) AS [Tags],
       CAST('' AS varchar(250)) AS [UniversalId]
FROM dbo.Suppliers AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.TransactorId;
GO

-- vw_CreditorSummaries: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Customers and the tables its ...Id columns name; the rest are constants.
-- rows read as CreditorSummary
CREATE VIEW dbo.[vw_CreditorSummaries]
AS
SELECT B.[CreatedOn] AS [CreatedOn],
       B.[CreditLimit] AS [CreditLimit],
       B.[DaysLimit] AS [DaysLimit],
       J3.[EmailAddress] AS [EmailAddress],
       B.[FullName] AS [FullName],
       J3.[MobileNo] AS [MobileNo],
       CAST(0 AS money) AS [TotalCredit],
       CAST(0 AS money) AS [TotalDebit]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Guests AS J1 ON J1.Id = B.GuestId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J1.TransactorId;
GO

-- vw_Supplies: Each supply (journals of type ProductPurchase, 0) with its supplier, staff (the staff's transactor),
-- the store its lines went into and its amount (the lines' quantity at their price less discount).
-- rows read as SupplyView
CREATE VIEW dbo.[vw_Supplies]
AS
SELECT ISNULL(X.[Amount], CAST(0 AS money)) AS [Amount],
       B.[EnteredOn] AS [EnteredOn],
       B.[JournalId] AS [JournalId],
       B.[ReceiptNo] AS [ReceiptNo],
       B.[Remarks] AS [Remarks],
       J2.[FullName] AS [Staff],
       J1.[FullName] AS [Transactor],
       B.[StaffId] AS [StaffId],
       B.[TransactorId] AS [TransactorId],
       B.[PointOfSaleId] AS [PointOfSaleId],
       X.[StoreId] AS [StoreId]
FROM dbo.Journals AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.TransactorId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = B.StaffId
OUTER APPLY (SELECT CAST(SUM(S.StockIn * S.Price * (1 - S.PercentDiscount / 100)) AS money) AS Amount, MIN(S.StoreId) AS StoreId
             FROM dbo.Stocks AS S WHERE S.JournalId = B.JournalId) AS X
WHERE B.TypeId = 0;
GO

-- vw_Expenses: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Expenses and the tables its ...Id columns name; the rest are constants.
-- rows read as ExpenseView
CREATE VIEW dbo.[vw_Expenses]
AS
SELECT CAST(0 AS money) AS [Amount],
       B.[Cost] AS [Cost],
       ISNULL(J1.[Date], CAST(0 AS datetime)) AS [Date],
       J4.[Description] AS [Description],
       ISNULL(J1.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       CAST(B.[Quantity] AS float) AS [Quantity],
       J1.[ReceiptNo] AS [ReceiptNo],
       J1.[Remarks] AS [Remarks],
       CAST('' AS varchar(250)) AS [Staff],
       J2.[FullName] AS [Transactor],
       J1.[StaffId] AS [StaffId],
       B.[ItemId] AS [ItemId]
FROM dbo.Expenses AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.PointOfSales AS J4 ON J4.PointOfSaleId = J1.PointOfSaleId;
GO

-- vw_TransactorAccounts: Each transactor with its totals on Receivables (2) and Payables (3); balance credit less debit.
-- rows read as TransactorAccount
CREATE VIEW dbo.[vw_TransactorAccounts]
AS
SELECT T.TransactorId, T.FullName, T.MobileNo, T.EmailAddress, T.SearchText AS Tags,
       ISNULL(X.TotalCredit, 0) AS TotalCredit, ISNULL(X.TotalDebit, 0) AS TotalDebit,
       ISNULL(X.TotalCredit - X.TotalDebit, 0) AS Balance,
       ISNULL(X.Receivable, 0) AS Receivable, ISNULL(X.Payable, 0) AS Payable
FROM dbo.Transactors AS T
LEFT OUTER JOIN (SELECT J.TransactorId, SUM(L.Credit) AS TotalCredit, SUM(L.Debit) AS TotalDebit,
                        SUM(CASE WHEN L.AccountId = 2 THEN L.Debit - L.Credit ELSE 0 END) AS Receivable,
                        SUM(CASE WHEN L.AccountId = 3 THEN L.Credit - L.Debit ELSE 0 END) AS Payable
                 FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
                 WHERE L.AccountId IN (2, 3)
                 GROUP BY J.TransactorId) AS X ON X.TransactorId = T.TransactorId;
GO

-- vw_PaymentSchedules: The installments of the payment plans (a paid installment is deleted), with the plan's customer.
-- rows read as PaymentScheduleView
CREATE VIEW dbo.[vw_PaymentSchedules]
AS
SELECT B.[Id] AS [Id],
       B.[Amount] AS [Amount],
       J1.[CustomerId] AS [CustomerId],
       J2.[FullName] AS [FullName],
       B.[DueDate] AS [DueDate]
FROM dbo.Installments AS B
LEFT OUTER JOIN dbo.PaymentPlans AS J1 ON J1.PaymentPlanId = B.PaymentPlanId
LEFT OUTER JOIN dbo.Customers AS J2 ON J2.CustomerId = J1.CustomerId;
GO

-- vw_ProductSales: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Stocks and the tables its ...Id columns name; the rest are constants.
-- rows read as ProductSale
CREATE VIEW dbo.[vw_ProductSales]
AS
SELECT B.[ProductId] AS [ProductId],
       J2.[Description] AS [Description],
       B.[EnteredOn] AS [EnteredOn],
       CAST(0 AS float) AS [Quantity],
       CAST(0 AS money) AS [Amount],
       B.[StockId] AS [StockId],
       B.[StoreId] AS [StoreId],
       B.[TypeId] AS [TypeId],
       B.[StockIn] AS [StockIn],
       B.[StockOut] AS [StockOut],
       B.[Price] AS [Price],
       B.[PercentDiscount] AS [PercentDiscount],
       B.[StaffId] AS [StaffId],
       B.[JournalId] AS [JournalId],
       B.[EnteredBy] AS [EnteredBy],
       B.[MarginCost] AS [MarginCost],
       B.[Complete] AS [Complete]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.Stores AS J1 ON J1.StoreId = B.StoreId
LEFT OUTER JOIN dbo.Outlets AS J2 ON J2.OutletId = J1.OutletId;
GO

-- vw_ProductSupplies: The supplied lines (stock lines of type Supply, 0) with their supply journal (receipt no,
-- supplier, staff, till), store and product (description, category, manufacturer); Gross is the quantity at the
-- line's price, Discount its percent discount of it, Net the rest.
-- rows read as ProductSupply
CREATE VIEW dbo.[vw_ProductSupplies]
AS
SELECT J4.[Description] AS [Category],
       J3.[Description] AS [Description],
       CAST(B.[StockIn] * B.[Price] * B.[PercentDiscount] / 100 AS money) AS [Discount],
       B.[EnteredOn] AS [EnteredOn],
       CAST(B.[StockIn] * B.[Price] AS money) AS [Gross],
       J5.[Name] AS [Manufacturer],
       CAST(B.[StockIn] * B.[Price] * (1 - B.[PercentDiscount] / 100) AS money) AS [Net],
       B.[Price] AS [Price],
       B.[StockIn] AS [Quantity],
       J1.[ReceiptNo] AS [ReceiptNo],
       J6.[FullName] AS [Staff],
       B.[StockId] AS [StockId],
       J2.[FullName] AS [Transactor],
       J1.[StaffId] AS [StaffId],
       J1.[TransactorId] AS [TransactorId],
       J1.[PointOfSaleId] AS [PointOfSaleId],
       B.[StoreId] AS [StoreId],
       B.[ProductId] AS [ProductId]
FROM dbo.Stocks AS B
INNER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Categories AS J4 ON J4.CategoryId = J3.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS J5 ON J5.ManufacturerId = J3.ManufacturerId
LEFT OUTER JOIN dbo.Transactors AS J6 ON J6.TransactorId = J1.StaffId
WHERE B.TypeId = 0;
GO

-- vw_StockAdjustments: Each stock adjustment with its stock line (store, outlet, product, quantities, cost as Price,
-- Value the quantity gained less lost at it, date, staff), its adjustment type (StockAdjustmentTypes) and stock type
-- (StockTypes), and the product's current location in the store (ProductLocations). No table names location groups
-- or keeps the location at the time of the adjustment, so those columns are NULL.
-- rows read as StockAdjustmentView
CREATE VIEW dbo.[vw_StockAdjustments]
AS
SELECT ISNULL(B.[StockId], 0) AS [StockId],
       ISNULL(B.[TypeId], 0) AS [TypeId],
       J6.[Description] AS [Type],
       ISNULL(J1.[StoreId], 0) AS [StoreId],
       J2.[Name] AS [Store],
       ISNULL(J1.[ProductId], 0) AS [ProductId],
       J3.[UniversalId] AS [ProductUId],
       J3.[Code] AS [Code],
       J3.[Description] AS [Description],
       ISNULL(J3.[ManufacturerId], 0) AS [ManufacturerId],
       J7.[UniversalId] AS [ManufacturerUId],
       J7.[Name] AS [Manufacturer],
       ISNULL(J3.[CategoryId], 0) AS [CategoryId],
       J8.[UniversalId] AS [CategoryUId],
       J8.[Description] AS [Category],
       ISNULL(J8.[DepartmentId], 0) AS [DepartmentId],
       J9.[UniversalId] AS [DepartmentUId],
       J9.[Description] AS [Department],
       ISNULL(J1.[StockIn], CAST(0 AS float)) AS [StockIn],
       ISNULL(J1.[StockOut], CAST(0 AS float)) AS [StockOut],
       ISNULL(J1.[Price], CAST(0 AS money)) AS [Price],
       ISNULL(CAST((J1.[StockIn] - J1.[StockOut]) * J1.[Price] AS money), CAST(0 AS money)) AS [Value],
       B.[Remarks] AS [Remarks],
       ISNULL(J1.[TypeId], 0) AS [StockTypeId],
       CAST(J10.[Description] AS varchar(50)) AS [StockType],
       ISNULL(J1.[StaffId], 0) AS [StaffId],
       J11.[FullName] AS [Staff],
       ISNULL(J1.[EnteredOn], CAST(0 AS datetime)) AS [Date],
       B.[UniqueKey] AS [UniqueKey],
       J2.[OutletId] AS [OutletId],
       J12.[Description] AS [Outlet],
       J3.[Unit] AS [Unit],
       J11.[UniversalId] AS [StaffUId],
       J1.[EnteredBy] AS [EnteredBy],
       LOC.[LocationId] AS [CurrentLocationId],
       LOC.[Description] AS [CurrentLocation],
       LOC.[LocationGroupId] AS [CurrentLocationGroupId],
       CAST(NULL AS varchar(250)) AS [CurrentLocationGroup], -- no table names location groups
       CAST(NULL AS int) AS [SnapLocationId], -- no table keeps the location at the time of the adjustment
       CAST(NULL AS varchar(250)) AS [SnapLocation],
       CAST(NULL AS int) AS [SnapLocationGroupId],
       CAST(NULL AS varchar(250)) AS [SnapLocationGroup]
FROM dbo.StockAdjustments AS B
LEFT OUTER JOIN dbo.Stocks AS J1 ON J1.StockId = B.StockId
LEFT OUTER JOIN dbo.Stores AS J2 ON J2.StoreId = J1.StoreId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = J1.ProductId
LEFT OUTER JOIN dbo.StockAdjustmentTypes AS J6 ON J6.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Manufacturers AS J7 ON J7.ManufacturerId = J3.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J8 ON J8.CategoryId = J3.CategoryId
LEFT OUTER JOIN dbo.Departments AS J9 ON J9.DepartmentId = J8.DepartmentId
LEFT OUTER JOIN dbo.StockTypes AS J10 ON J10.TypeId = J1.TypeId
LEFT OUTER JOIN dbo.Transactors AS J11 ON J11.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.Outlets AS J12 ON J12.OutletId = J2.OutletId
OUTER APPLY (SELECT TOP(1) L.LocationId, L.Description, L.LocationGroupId FROM dbo.ProductLocations AS PL
             INNER JOIN dbo.Locations AS L ON L.LocationId = PL.LocationId
             WHERE PL.ProductId = J1.ProductId AND L.StoreId = J1.StoreId ORDER BY PL.ProductLocationId) AS LOC;
GO

-- vw_Wholesales: Stock lines sold in a wholesale unit (StockWholeSales) with their journal (receipt no, customer, staff,
-- till), store, product and the unit's description; amounts as vw_Sales: quantity (out less in) at the line's price
-- less discount, cost the line's margin cost or else the product's cost.
-- rows read as Wholesale
CREATE VIEW dbo.[vw_Wholesales]
AS
SELECT J4.[Description] AS [Category],
       ISNULL(W.[Description], J3.[Description]) AS [Description],
       CAST((S.StockOut - S.StockIn) * S.Price * S.PercentDiscount / 100 AS money) AS [Discount],
       S.[EnteredOn] AS [EnteredOn],
       CAST((S.StockOut - S.StockIn) * S.Price AS money) AS [Gross],
       ISNULL(S.[JournalId], 0) AS [JournalId],
       J5.[Name] AS [Manufacturer],
       CAST(CASE WHEN ISNULL(S.MarginCost, J3.Cost) = 0 THEN 0 ELSE (S.Price - ISNULL(S.MarginCost, J3.Cost)) * 100 / ISNULL(S.MarginCost, J3.Cost) END AS money) AS [MarkUp],
       CAST((S.StockOut - S.StockIn) * S.Price * (1 - S.PercentDiscount / 100) AS money) AS [Net],
       S.[Price] AS [Price],
       CAST((S.StockOut - S.StockIn) * (S.Price * (1 - S.PercentDiscount / 100) - ISNULL(S.MarginCost, J3.Cost)) AS money) AS [Profit],
       S.StockOut - S.StockIn AS [Quantity],
       J1.[ReceiptNo] AS [ReceiptNo],
       CAST((S.StockOut - S.StockIn) * ISNULL(S.MarginCost, J3.Cost) AS money) AS [TotalCost],
       J1.[StaffId] AS [StaffId],
       J1.[TransactorId] AS [TransactorId],
       J1.[PointOfSaleId] AS [PointOfSaleId],
       S.[TypeId] AS [TypeId],
       S.[StoreId] AS [StoreId],
       S.[ProductId] AS [ItemId],
       W.[WholeSaleId] AS [WholeSaleId]
FROM dbo.StockWholeSales AS W
INNER JOIN dbo.Stocks AS S ON S.StockId = W.StockId
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = S.JournalId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = S.ProductId
LEFT OUTER JOIN dbo.Categories AS J4 ON J4.CategoryId = J3.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS J5 ON J5.ManufacturerId = J3.ManufacturerId;
GO

-- vw_Movements: Each movement between stores with its stores' names, who received it, the staff who moved it (the
-- staff of its stock-out lines, by the staff's transactor) and its value (the stock-out lines' quantity at their
-- price). MoveId is the movement's key (MovementId): no writer sets Movements.MoveId.
-- rows read as MovementView
CREATE VIEW dbo.[vw_Movements]
AS
SELECT ISNULL(B.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       J1.[Name] AS [FromStore],
       B.[MovementId] AS [MoveId],
       B.[MovementNo] AS [MovementNo],
       B.[ReceivedBy] AS [Received],
       J3.[FullName] AS [Staff],
       J2.[Name] AS [ToStore],
       ISNULL(X.[TotalValue], CAST(0 AS money)) AS [TotalValue],
       X.[StaffId] AS [StaffId]
FROM dbo.Movements AS B
LEFT OUTER JOIN dbo.Stores AS J1 ON J1.StoreId = B.FromStoreId
LEFT OUTER JOIN dbo.Stores AS J2 ON J2.StoreId = B.ToStoreId
OUTER APPLY (SELECT CAST(SUM(S.StockOut * S.Price) AS money) AS TotalValue, MIN(S.StaffId) AS StaffId
             FROM dbo.MovementItems AS I INNER JOIN dbo.Stocks AS S ON S.StockId = I.StockId
             WHERE I.MovementId = B.MovementId AND S.StockOut > 0) AS X
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = X.StaffId;
GO

-- vw_Refunds: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Refunds and the tables its ...Id columns name; the rest are constants.
-- rows read as RefundView
CREATE VIEW dbo.[vw_Refunds]
AS
SELECT B.[RefundId] AS [RefundId],
       J1.[ReceiptNo] AS [ReceiptNo],
       J4.[Description] AS [Description],
       B.[StatusId] AS [StatusId],
       B.[TypeId] AS [TypeId],
       CAST(0 AS money) AS [Gross],
       CAST(0 AS money) AS [Discount],
       B.[Net] AS [Net],
       B.[EnteredBy] AS [EnteredBy],
       B.[EnteredOn] AS [EnteredOn],
       CAST('' AS varchar(250)) AS [Rejection],
       CAST('' AS varchar(250)) AS [RejectedBy],
       CAST(NULL AS datetime) AS [RejectedOn],
       CAST('' AS varchar(250)) AS [Authorization],
       CAST('' AS varchar(250)) AS [AuthorizedBy],
       CAST(NULL AS datetime) AS [AuthorizedOn],
       CAST('' AS varchar(250)) AS [Payment],
       CAST('' AS varchar(250)) AS [PaidBy],
       CAST(NULL AS datetime) AS [PaidOn],
       B.[JournalId] AS [JournalId],
       CAST('' AS varchar(250)) AS [PaymentReceiptNo],
       CAST(NULL AS money) AS [AmountPaid],
       CAST(NULL AS money) AS [CashPaid],
       J1.[TransactorId] AS [TransactorId],
       J2.[FullName] AS [Transactor],
       J1.[StaffId] AS [StaffId],
       CAST('' AS varchar(250)) AS [Staff],
       J1.[PointOfSaleId] AS [PointOfSaleId],
       J4.[Description] AS [PointOfSale],
       CAST('' AS varchar(250)) AS [PaymentRemarks]
FROM dbo.Refunds AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.PointOfSales AS J4 ON J4.PointOfSaleId = J1.PointOfSaleId;
GO

-- vw_LocationProducts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WholesaleItems and the tables its ...Id columns name; the rest are constants.
-- rows read as LocationProduct
CREATE VIEW dbo.[vw_LocationProducts]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       J4.[Unit] AS [Unit],
       B.[ManufacturerId] AS [ManufacturerId],
       J3.[Name] AS [Manufacturer],
       B.[CategoryId] AS [CategoryId],
       J1.[Description] AS [Category],
       B.[DepartmentId] AS [DepartmentId],
       J2.[Description] AS [Department],
       CAST(B.[Quantity] AS float) AS [Quantity],
       B.[CostPrice] AS [CostPrice],
       B.[Price] AS [Price],
       B.[StoreId] AS [StoreId],
       J7.[Name] AS [Store],
       B.[Tags] AS [Tags],
       CAST('' AS varchar(250)) AS [Location],
       CAST(NULL AS int) AS [LocationId]
FROM dbo.WholesaleItems AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Products AS J4 ON J4.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Stocks AS J6 ON J6.StockId = B.StockId
LEFT OUTER JOIN dbo.Stores AS J7 ON J7.StoreId = J6.StoreId;
GO

-- vw_PresaleTransactions: the transactions (RPTTransactions) that have Presales rows, with the preseller those rows name.
-- rows read as PresaleTransaction
CREATE VIEW dbo.[vw_PresaleTransactions]
AS
SELECT B.[JournalId] AS [JournalId],
       B.[TypeId] AS [TypeId],
       B.[Type] AS [Type],
       B.[ReceiptNo] AS [ReceiptNo],
       B.[Amount] AS [Amount],
       B.[Cash] AS [Cash],
       B.[TransactorId] AS [TransactorId],
       B.[Transactor] AS [Transactor],
       B.[CustomerName] AS [CustomerName],
       ISNULL(U.[UserId], 0) AS [PresellerId],
       P.[Preseller] AS [Preseller],
       B.[StaffId] AS [StaffId],
       B.[Staff] AS [Staff],
       B.[PointOfSaleId] AS [PointOfSaleId],
       B.[PointOfSale] AS [PointOfSale],
       B.[Remarks] AS [Remarks],
       B.[Date] AS [Date],
       B.[EnteredOn] AS [EnteredOn],
       B.[EnteredBy] AS [EnteredBy]
FROM dbo.RPTTransactions AS B
-- the transactions that were presold: those with Presales rows, and their preseller
INNER JOIN (SELECT JournalId, MAX(Preseller) AS Preseller FROM dbo.Presales GROUP BY JournalId) AS P ON P.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Users AS U ON U.Username = P.Preseller;
GO

-- vw_LoyalTransactions: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Payments and the tables its ...Id columns name; the rest are constants.
-- rows read as LoyalTransaction
CREATE VIEW dbo.[vw_LoyalTransactions]
AS
SELECT B.[CustomerId] AS [CustomerId],
       J3.[Code] AS [Code],
       J3.[FullName] AS [FullName],
       CAST(0 AS money) AS [Credit],
       CAST(0 AS money) AS [Debit],
       B.[Description] AS [Description],
       B.[Date] AS [Date],
       J8.[ReceiptNo] AS [ReceiptNo],
       B.[JournalId] AS [JournalId],
       0 AS [TypeId], -- the rows are payments (TypeId 0, transactions), none a coupon (1)
       J9.[UniversalId] AS [CustomerUId]
FROM dbo.Payments AS B
LEFT OUTER JOIN dbo.Customers AS J3 ON J3.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.Journals AS J8 ON J8.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J9 ON J9.TransactorId = J3.TransactorId;
GO

-- vw_InventoryUnits: Each stock line with the text a receipt prints for its quantity (Stock): in wholesale units
-- (StockWholeSales: quantity over the unit's size, and the unit's description) when sold so, else the quantity in the
-- product's unit.
-- rows read as InventoryUnit
CREATE VIEW dbo.[vw_InventoryUnits]
AS
SELECT B.[StockId] AS [StockId],
       B.[JournalId] AS [JournalId],
       CASE WHEN W.[StockWholeSaleId] IS NOT NULL AND W.[Quantity] > 0
            THEN CONCAT(CONVERT(varchar(30), ABS(B.[StockIn] - B.[StockOut]) / W.[Quantity]), ' ', W.[Description])
            ELSE CONCAT(CONVERT(varchar(30), ABS(B.[StockIn] - B.[StockOut])), ' ', J1.[Unit]) END AS [Stock],
       B.[StoreId] AS [StoreId],
       B.[TypeId] AS [TypeId],
       B.[ProductId] AS [ProductId],
       B.[StockIn] AS [StockIn],
       B.[StockOut] AS [StockOut],
       B.[Price] AS [Price],
       B.[PercentDiscount] AS [PercentDiscount],
       B.[StaffId] AS [StaffId],
       B.[EnteredBy] AS [EnteredBy],
       B.[EnteredOn] AS [EnteredOn],
       B.[MarginCost] AS [MarginCost],
       B.[Complete] AS [Complete]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
LEFT OUTER JOIN dbo.StockWholeSales AS W ON W.StockId = B.StockId;
GO

-- vw_StoreItems: Every product in every store with its stock there (stock in less stock out, whole units as the
-- StoreItem mapping reads it), its stock in every store (TotalStocks), prices, reorder levels, category, department
-- and tags (code, description and the product's ProductTags' CustomTagItems).
-- rows read as StoreItem
CREATE VIEW dbo.[vw_StoreItems]
AS
SELECT J1.[Description] AS [Category],
       P.[Code] AS [Code],
       P.[Cost] AS [CostPrice],
       J2.[Description] AS [Department],
       ISNULL(J1.[DepartmentId], 0) AS [DepartmentId],
       P.[Description] AS [Description],
       P.[OrderQuantity] AS [OrderQuantity],
       P.[Price] AS [Price],
       P.[ProductId] AS [ProductId],
       CAST(ISNULL(X.[Quantity], 0) AS int) AS [Quantity],
       P.[ReorderLevel] AS [ReorderLevel],
       T.[StoreId] AS [StoreId],
       P.[Code] + ' ' + P.[Description] + ISNULL((SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT
              INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId WHERE PT.ProductId = P.ProductId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), '') AS [Tags],
       P.[Taxable] AS [Taxable],
       0 AS [Type], -- CartItemType.Products
       P.[Watched] AS [Watched],
       ISNULL(TS.[TotalStocks], CAST(0 AS float)) AS [TotalStocks]
FROM dbo.Products AS P
CROSS JOIN dbo.Stores AS T
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
OUTER APPLY (SELECT SUM(S.StockIn - S.StockOut) AS Quantity FROM dbo.Stocks AS S WHERE S.ProductId = P.ProductId AND S.StoreId = T.StoreId) AS X
OUTER APPLY (SELECT SUM(Y.StockIn - Y.StockOut) AS TotalStocks FROM dbo.Stocks AS Y WHERE Y.ProductId = P.ProductId) AS TS;
GO

-- vw_OutletStocks: The stock of each outlet (OutletStocks, whose ProductId holds the product's universal id, as
-- Stocks.4.cs joins it) with the product's columns; Margin is the category's, Profit the price less the cost.
-- rows read as OutletStockView
CREATE VIEW dbo.[vw_OutletStocks]
AS
SELECT J1.[Description] AS [Outlet],
       B.[OutletId] AS [OutletId],
       P.[ProductId] AS [ProductId],
       CAST(B.[Quantity] AS float) AS [Quantity],
       B.[OutletStockId] AS [OutletStockId],
       B.[DailyRate] AS [DailyRate],
       P.[UniversalId] AS [UniversalId],
       P.[Code] AS [Code],
       P.[Description] AS [Description],
       P.[Unit] AS [Unit],
       P.[CategoryId] AS [CategoryId],
       J2.[Description] AS [Category],
       J2.[DepartmentId] AS [DepartmentId],
       J3.[Description] AS [Department],
       P.[BrandId] AS [BrandId],
       J4.[Description] AS [Brand],
       P.[ManufacturerId] AS [ManufacturerId],
       J5.[Name] AS [Manufacturer],
       P.[Cost] AS [CostPrice],
       P.[Markup] AS [Markup],
       P.[Price] AS [Price],
       ISNULL(J2.[Margin], CAST(0 AS money)) AS [Margin],
       P.[Price] - P.[Cost] AS [Profit],
       0 AS [Validity], -- no table holds a validity
       CAST(0 AS float) AS [QtyInOrder], -- no table holds quantities on order
       0 AS [LastSupplierId],
       CAST('' AS varchar(250)) AS [LastSupplier], -- no table names the last supplier
       P.[Code] + ' ' + P.[Description] AS [Tags]
FROM dbo.OutletStocks AS B
LEFT OUTER JOIN dbo.Outlets AS J1 ON J1.OutletId = B.OutletId
LEFT OUTER JOIN dbo.Products AS P ON P.UniversalId = CAST(B.ProductId AS varchar(20))
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS J3 ON J3.DepartmentId = J2.DepartmentId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = P.BrandId
LEFT OUTER JOIN dbo.Manufacturers AS J5 ON J5.ManufacturerId = P.ManufacturerId;
GO

-- vw_CashAudits: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from CashAudits and the tables its ...Id columns name; the rest are constants.
-- rows read as CashAuditView
CREATE VIEW dbo.[vw_CashAudits]
AS
SELECT B.[Id] AS [Id],
       CAST(0 AS money) AS [Amount],
       J1.[ReceiptNo] AS [ReceiptNo],
       B.[Resolved] AS [Resolved],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.CashAudits AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId;
GO

-- vw_MovementItems: The stock lines of each movement between stores with the movement's no and the line's product.
-- rows read as MovementItemView
CREATE VIEW dbo.[vw_MovementItems]
AS
SELECT J1.[MovementNo] AS [MovementNo],
       ISNULL(J2.[ProductId], 0) AS [ProductId],
       B.[MovementItemId] AS [MovementItemId],
       B.[MovementId] AS [MovementId],
       B.[StockId] AS [StockId]
FROM dbo.MovementItems AS B
LEFT OUTER JOIN dbo.Movements AS J1 ON J1.MovementId = B.MovementId
LEFT OUTER JOIN dbo.Stocks AS J2 ON J2.StockId = B.StockId;
GO

-- vw_StockHistoryItems: Every stock line with its store, product (code, description, cost and selling price), stock
-- type name (StockTypes), staff name (the staff's transactor) and its journal's receipt no (StockNo) and remarks.
-- rows read as StockHistoryItem
CREATE VIEW dbo.[vw_StockHistoryItems]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[StoreId] AS [StoreId],
       J1.[Name] AS [Store],
       J2.[Code] AS [Code],
       J2.[Description] AS [Description],
       J2.[Cost] AS [CostPrice],
       J2.[Price] AS [SellingPrice],
       B.[EnteredOn] AS [EnteredOn],
       B.[StockIn] AS [StockIn],
       B.[StockOut] AS [StockOut],
       B.[StockId] AS [StockId],
       B.[TypeId] AS [TypeId],
       CAST(J3.[Description] AS varchar(50)) AS [Type],
       B.[Price] AS [Price],
       B.[PercentDiscount] AS [PercentDiscount],
       B.[StaffId] AS [StaffId],
       J4.[FullName] AS [Staff],
       B.[JournalId] AS [JournalId],
       J5.[ReceiptNo] AS [StockNo],
       J5.[Remarks] AS [Remarks],
       B.[EnteredBy] AS [EnteredBy],
       B.[MarginCost] AS [MarginCost],
       B.[Complete] AS [Complete]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.Stores AS J1 ON J1.StoreId = B.StoreId
LEFT OUTER JOIN dbo.Products AS J2 ON J2.ProductId = B.ProductId
LEFT OUTER JOIN dbo.StockTypes AS J3 ON J3.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Transactors AS J4 ON J4.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.Journals AS J5 ON J5.JournalId = B.JournalId;
GO

-- vw_TransactorLedgers: Ledger lines of each transactor on Receivables and Payables (accounts 2 and 3).
-- rows read as TransactorLedger
CREATE VIEW dbo.[vw_TransactorLedgers]
AS
SELECT J.TransactorId, T.FullName AS Transactor, L.Credit, L.Debit, L.JournalId,
       J.Date, J.EnteredBy, J.EnteredOn, J.ReceiptNo, J.Remarks
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId
WHERE L.AccountId IN (2, 3);
GO

-- vw_Ledgers: Ledger lines with their account and journal.
-- rows read as LedgerView
CREATE VIEW dbo.[vw_Ledgers]
AS
SELECT L.Id, L.AccountId, A.Description AS Account, L.Credit, L.Debit, L.JournalId,
       J.Date, J.EnteredBy, J.EnteredOn, J.ReceiptNo, J.Remarks,
       A.NominalId, N.Description AS Nominal, N.AccountHeadId, J.TransactorId, T.FullName AS Transactor,
       H.Description AS AccountHead, A.UniversalId AS AccountUId, T.UniversalId AS TransactorUId,
       J.TypeId, JT.Description AS Type
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
LEFT OUTER JOIN dbo.Accounts AS A ON L.AccountId = A.AccountId
LEFT OUTER JOIN dbo.NominalLedgers AS N ON A.NominalLedgerId = N.NominalLedgerId
LEFT OUTER JOIN dbo.AccountHeads AS H ON N.AccountHeadId = H.AccountHeadId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON J.TypeId = JT.TypeId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId;
GO

-- vw_DailyTransactorLedgers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PayrollAdjustments and the tables its ...Id columns name; the rest are constants.
-- rows read as DailyTransactorLedger
CREATE VIEW dbo.[vw_DailyTransactorLedgers]
AS
SELECT B.[Date] AS [Date],
       0 AS [TransactorId],
       CAST('' AS varchar(250)) AS [Transactor],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       0 AS [Count],
       B.[EnteredOn] AS [EnteredOn]
FROM dbo.PayrollAdjustments AS B;
GO

-- vw_DailyLedgers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PayrollAdjustments and the tables its ...Id columns name; the rest are constants.
-- rows read as DailyLedger
CREATE VIEW dbo.[vw_DailyLedgers]
AS
SELECT B.[Date] AS [Date],
       0 AS [AccountId],
       CAST('' AS varchar(250)) AS [Account],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       0 AS [Count],
       B.[EnteredOn] AS [EnteredOn]
FROM dbo.PayrollAdjustments AS B;
GO

-- vw_CashLedgers: Ledger lines on the cash account (Defaults.Accounts.Cash, 1) and every cash and bank account
-- (Accounts.TypeId AccountType.Cash 1, Bank 2), with the journal type.
-- rows read as CashLedger
CREATE VIEW dbo.[vw_CashLedgers]
AS
SELECT L.Id, L.Credit, L.Debit, L.AccountId, A.Description AS Account, L.JournalId, T.Description AS Type,
       J.ReceiptNo, J.Remarks, J.Date, J.EnteredBy, J.EnteredOn
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
LEFT OUTER JOIN dbo.Accounts AS A ON L.AccountId = A.AccountId
LEFT OUTER JOIN dbo.JournalTypes AS T ON J.TypeId = T.TypeId
WHERE L.AccountId = 1 OR A.TypeId IN (1, 2);
GO

-- vw_DailyCashLedgers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PayrollAdjustments and the tables its ...Id columns name; the rest are constants.
-- rows read as DailyCashLedger
CREATE VIEW dbo.[vw_DailyCashLedgers]
AS
SELECT B.[Date] AS [Date],
       0 AS [AccountId],
       CAST('' AS varchar(250)) AS [Account],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       0 AS [Count],
       B.[EnteredOn] AS [EnteredOn]
FROM dbo.PayrollAdjustments AS B;
GO

-- vw_PackedItems: Each product's quantity on packed invoices (Invoices.Packed): Quantity as invoiced, StockValue in
-- stock units (a wholesale line's quantity times its unit's size, WholeSales.Quantity), Threashold the largest unit
-- size it was packed in (1 for single units).
-- rows read as PackedItem
CREATE VIEW dbo.[vw_PackedItems]
AS
SELECT B.[ProductId] AS [ProductId],
       SUM(ISNULL(B.[Quantity], 0)) AS [Quantity],
       MAX(CASE WHEN B.[IsWholeSale] = 1 THEN ISNULL(J2.[Quantity], 1) ELSE 1 END) AS [Threashold],
       SUM(ISNULL(B.[Quantity], 0) * CASE WHEN B.[IsWholeSale] = 1 THEN ISNULL(J2.[Quantity], 1) ELSE 1 END) AS [StockValue]
FROM dbo.InvoiceItems AS B
INNER JOIN dbo.Invoices AS J1 ON J1.InvoiceId = B.InvoiceId
LEFT OUTER JOIN dbo.WholeSales AS J2 ON J2.WholeSaleId = B.WholeSaleId
WHERE J1.Packed = 1
GROUP BY B.[ProductId];
GO

-- vw_xStoreStocks: Stock of each product in each store: stock in less stock out.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_xStoreStocks]
AS
SELECT S.ProductId, S.StoreId, T.OutletId, SUM(S.StockIn - S.StockOut) AS Quantity, T.Active
FROM dbo.Stocks AS S
INNER JOIN dbo.Stores AS T ON S.StoreId = T.StoreId
GROUP BY S.ProductId, S.StoreId, T.OutletId, T.Active;
GO

-- vw_StoreStocks: Stock of each product in each store (stock in less stock out) and its value at cost; TotalStocks is the
-- product's stock in every store. Margin is the category's (as vw_Products), Profit the price less the cost. Validity
-- is the days since the product last moved in the store; LastSupplier the supplier of its last supply (journals of
-- its Supply lines); QtyInOrder what its pending orders (OrderStatus.Pending) ask; Tags its code, description and
-- tags (ProductTags' CustomTagItems).
-- rows read as StoreStock
CREATE VIEW dbo.[vw_StoreStocks]
AS
SELECT X.StoreId, T.Name AS Store, P.ProductId, P.CategoryId, C.DepartmentId, P.ManufacturerId, P.Code, P.Description, C.Description AS Category, M.Name AS Manufacturer,
       P.Price, X.Quantity, CAST(X.Quantity * P.Cost AS money) AS StockValue,
       P.Unit, D.Description AS Department, P.BrandId, BR.Description AS Brand, P.Cost AS CostPrice, P.Markup,
       ISNULL(C.Margin, CAST(0 AS money)) AS Margin, P.Price - P.Cost AS Profit,
       ISNULL(DATEDIFF(DAY, LD.LastDate, GETDATE()), 0) AS Validity,
       TS.TotalStocks, P.ReorderLevel AS TotalReorderQty, P.OrderQuantity AS TotalOrderQty,
       ISNULL(LS.TransactorId, 0) AS LastSupplierId, LS.FullName AS LastSupplier,
       P.Code + ' ' + P.Description + ISNULL((SELECT ' ' + TI.Description FROM dbo.ProductTags AS PT
              INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId WHERE PT.ProductId = P.ProductId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), '') AS Tags, P.UniversalId,
       ISNULL(QO.QtyInOrder, CAST(0 AS float)) AS QtyInOrder,
       ISNULL(T.IsControlled, CAST(0 AS bit)) AS IsControlled
FROM dbo.vw_xStoreStocks AS X
INNER JOIN dbo.Products AS P ON X.ProductId = P.ProductId
INNER JOIN dbo.Stores AS T ON X.StoreId = T.StoreId
LEFT OUTER JOIN dbo.Categories AS C ON P.CategoryId = C.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON C.DepartmentId = D.DepartmentId
LEFT OUTER JOIN dbo.Brands AS BR ON P.BrandId = BR.Id
LEFT OUTER JOIN dbo.Manufacturers AS M ON P.ManufacturerId = M.ManufacturerId
OUTER APPLY (SELECT SUM(Y.StockIn - Y.StockOut) AS TotalStocks FROM dbo.Stocks AS Y WHERE Y.ProductId = P.ProductId) AS TS
OUTER APPLY (SELECT MAX(SL.EnteredOn) AS LastDate FROM dbo.Stocks AS SL WHERE SL.ProductId = P.ProductId AND SL.StoreId = X.StoreId) AS LD
OUTER APPLY (SELECT TOP(1) SJ.TransactorId, ST.FullName FROM dbo.Stocks AS SS
             INNER JOIN dbo.Journals AS SJ ON SJ.JournalId = SS.JournalId
             LEFT OUTER JOIN dbo.Transactors AS ST ON ST.TransactorId = SJ.TransactorId
             WHERE SS.ProductId = P.ProductId AND SS.TypeId = 0 ORDER BY SS.StockId DESC) AS LS
OUTER APPLY (SELECT SUM(OI.Quantity) AS QtyInOrder FROM dbo.OrderItems AS OI
             INNER JOIN dbo.Orders AS O ON O.OrderId = OI.OrderId
             WHERE OI.ProductId = P.ProductId AND O.StatusId = 0) AS QO;
GO

-- vw_ProductFormulas: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ProductFormulas and the tables its ...Id columns name; the rest are constants.
-- rows read as ProductFormulaView
CREATE VIEW dbo.[vw_ProductFormulas]
AS
SELECT B.[Id] AS [Id],
       J1.[Code] AS [Code],
       J1.[Description] AS [Description],
       B.[Quantity] AS [Quantity],
       CAST(0 AS money) AS [CostPrice],
       ISNULL(J1.[Markup], CAST(0 AS money)) AS [Markup],
       CAST(0 AS money) AS [Price],
       J1.[Unit] AS [Unit],
       ISNULL(J1.[ManufacturerId], 0) AS [ManufacturerId],
       J2.[Name] AS [Manufacturer],
       ISNULL(J1.[CategoryId], 0) AS [CategoryId],
       J3.[Description] AS [Category],
       ISNULL(J3.[DepartmentId], 0) AS [DepartmentId],
       CAST('' AS varchar(250)) AS [Department],
       ISNULL(J1.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       J1.[GenericName] AS [GenericName],
       ISNULL(J1.[ReorderLevel], 0) AS [ReorderLevel],
       ISNULL(J1.[OrderQuantity], 0) AS [OrderQuantity],
       CAST(0 AS bit) AS [Active],
       ISNULL(J1.[Taxable], CAST(0 AS bit)) AS [Taxable],
       ISNULL(J1.[Watched], CAST(0 AS bit)) AS [Watched],
       ISNULL(J1.[Online], CAST(0 AS bit)) AS [Online],
       CAST('' AS varchar(250)) AS [UniversalId],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.ProductFormulas AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Manufacturers AS J2 ON J2.ManufacturerId = J1.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J3 ON J3.CategoryId = J1.CategoryId;
GO

-- vw_Accounts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Accounts and the tables its ...Id columns name; the rest are constants.
-- rows read as AccountView
CREATE VIEW dbo.[vw_Accounts]
AS
SELECT B.[AccountId] AS [AccountId],
       B.[Description] AS [Description],
       CAST(0 AS money) AS [Balance],
       CAST('' AS varchar(250)) AS [Nominal],
       B.[NominalId] AS [NominalId],
       B.[TypeId] AS [TypeId],
       B.[UniversalId] AS [UniversalId]
FROM dbo.Accounts AS B;
GO

-- vw_Wages: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Wages and the tables its ...Id columns name; the rest are constants.
-- rows read as WageView
CREATE VIEW dbo.[vw_Wages]
AS
SELECT CAST('' AS varchar(250)) AS [AccountNo],
       CAST('' AS varchar(250)) AS [BankCode],
       0 AS [BankId],
       CAST(0 AS money) AS [BasicAllowance],
       CAST('' AS varchar(250)) AS [FullName],
       CAST(0 AS money) AS [MiscAllowance],
       CAST(0 AS money) AS [OtherAllowance],
       CAST(0 AS money) AS [OtherDeductions],
       CAST(0 AS money) AS [Payee],
       B.[Pension] AS [Pension],
       CAST(0 AS money) AS [Total],
       CAST(0 AS money) AS [TotalAllowance],
       CAST(0 AS money) AS [TotalDeduction],
       ISNULL(J1.[ValueDate], CAST(0 AS datetime)) AS [ValueDate],
       B.[WageId] AS [WageId]
FROM dbo.Wages AS B
LEFT OUTER JOIN dbo.Payrolls AS J1 ON J1.PayrollId = B.PayrollId;
GO

-- vw_WageItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WageItems and the tables its ...Id columns name; the rest are constants.
-- rows read as WageItemView
CREATE VIEW dbo.[vw_WageItems]
AS
SELECT CAST('' AS varchar(250)) AS [AccountNo],
       0 AS [BankId],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       CAST('' AS varchar(250)) AS [FullName],
       B.[Remarks] AS [Remarks],
       B.[ValueDate] AS [ValueDate]
FROM dbo.WageItems AS B;
GO

-- vw_Stocks: Every stock line (Stocks) with its store, product (code, description, unit, manufacturer, category,
-- department, prices, category margin), stock type name (StockTypes), staff name (the staff's transactor) and
-- product tags (ProductTags' CustomTagItems); Quantity is stock in less stock out, Cost the line's margin cost
-- or else the product's cost, StockTotal Quantity at Cost.
-- rows read as StockView
CREATE VIEW dbo.[vw_Stocks]
AS
SELECT B.[StockId] AS [StockId],
       B.[StoreId] AS [StoreId],
       J1.[Name] AS [Store],
       B.[ProductId] AS [ProductId],
       J3.[UniversalId] AS [ProductUId],
       J3.[Code] AS [Code],
       J3.[Description] AS [Description],
       J3.[Unit] AS [Unit],
       J3.[ManufacturerId] AS [ManufacturerId],
       J4.[UniversalId] AS [ManufacturerUId],
       J4.[Name] AS [Manufacturer],
       J3.[CategoryId] AS [CategoryId],
       J5.[UniversalId] AS [CategoryUId],
       J5.[Description] AS [Category],
       ISNULL(J5.[DepartmentId], 0) AS [DepartmentId],
       J6.[UniversalId] AS [DepartmentUId],
       J6.[Description] AS [Department],
       B.[TypeId] AS [TypeId],
       CAST(J7.[Description] AS varchar(50)) AS [Type],
       B.[StockIn] AS [StockIn],
       B.[StockOut] AS [StockOut],
       B.[StockIn] - B.[StockOut] AS [Quantity],
       B.[Price] AS [Price],
       ISNULL(B.[MarginCost], J3.[Cost]) AS [Cost],
       CAST((B.[StockIn] - B.[StockOut]) * ISNULL(B.[MarginCost], J3.[Cost]) AS money) AS [StockTotal],
       J3.[Cost] AS [CostPrice],
       J3.[Price] AS [SellingPrice],
       J3.[Markup] AS [Markup],
       ISNULL(J5.[Margin], CAST(0 AS money)) AS [Margin],
       J3.[Price] - J3.[Cost] AS [Profit],
       B.[JournalId] AS [JournalId],
       B.[EnteredOn] AS [EnteredOn],
       J3.[Code] + ' ' + J3.[Description] + ISNULL((SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT
              INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId WHERE PT.ProductId = B.ProductId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), '') AS [Tags],
       B.[PercentDiscount] AS [PercentDiscount],
       B.[StaffId] AS [StaffId],
       J8.[FullName] AS [Staff],
       B.[EnteredBy] AS [EnteredBy],
       B.[MarginCost] AS [MarginCost],
       B.[Complete] AS [Complete]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.Stores AS J1 ON J1.StoreId = B.StoreId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Manufacturers AS J4 ON J4.ManufacturerId = J3.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J5 ON J5.CategoryId = J3.CategoryId
LEFT OUTER JOIN dbo.Departments AS J6 ON J6.DepartmentId = J5.DepartmentId
LEFT OUTER JOIN dbo.StockTypes AS J7 ON J7.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Transactors AS J8 ON J8.TransactorId = B.StaffId;
GO

-- vw_LastPriceDates: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from LastPriceDates and the tables its ...Id columns name; the rest are constants.
-- rows read as LastPriceDateView
CREATE VIEW dbo.[vw_LastPriceDates]
AS
SELECT CAST(B.[Id] AS varchar(250)) AS [Id],
       CAST('' AS varchar(250)) AS [Code],
       CAST('' AS varchar(250)) AS [Description],
       CAST(0 AS money) AS [Price],
       0 AS [ProductId]
FROM dbo.LastPriceDates AS B;
GO

-- vw_Attendance: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Staffs and the tables its ...Id columns name; the rest are constants.
-- rows read as AttendanceView
CREATE VIEW dbo.[vw_Attendance]
AS
SELECT B.[StaffId] AS [StaffId],
       B.[AttendanceId] AS [AttendanceId],
       T.[FirstName] AS [FirstName],
       T.[LastName] AS [LastName],
       T.[FullName] AS [FullName],
       CAST(0 AS datetime) AS [TimeIn],
       CAST(0 AS datetime) AS [TimeOut],
       B.[Active] AS [Active],
       B.[Disengaged] AS [Disengaged]
FROM dbo.Staffs AS B
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId;
GO

-- vw_AttendanceLogs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from AttendanceLogs and the tables its ...Id columns name; the rest are constants.
-- rows read as AttendanceLogView
CREATE VIEW dbo.[vw_AttendanceLogs]
AS
SELECT CAST(B.[StaffId] AS int) AS [StaffId],
       B.[Time] AS [Time]
FROM dbo.AttendanceLogs AS B;
GO

-- vw_Users: Users with their staff (Staffs, by UserId) and the staff's transactor (the same id) for FullName and UniversalId; the rest are constants.
-- rows read as UserView
CREATE VIEW dbo.[vw_Users]
AS
SELECT B.[Active] AS [Active],
       ISNULL(J1.[Disengaged], CAST(0 AS bit)) AS [Disengaged],
       B.[EnteredOn] AS [EnteredOn],
       T.[FullName] AS [FullName],
       B.[GroupId] AS [GroupId],
       0 AS [GroupUId],
       B.[OpenTill] AS [OpenTill],
       ISNULL(J1.[OutletId], 0) AS [OutletId],
       B.[Password] AS [Password],
       B.[RoleString] AS [RoleString],
       CAST('' AS varchar(250)) AS [Tags],
       T.[UniversalId] AS [UniversalId],
       B.[UserId] AS [UserId],
       B.[Username] AS [Username]
FROM dbo.Users AS B
LEFT OUTER JOIN dbo.Staffs AS J1 ON J1.StaffId = B.UserId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.UserId;
GO

-- vw_LabResultItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from LabResultItems and the tables its ...Id columns name; the rest are constants.
-- rows read as LabResultItemView
CREATE VIEW dbo.[vw_LabResultItems]
AS
SELECT B.[LabResultItemId] AS [LabResultItemId],
       B.[LabReferenceId] AS [LabReferenceId],
       B.[LabResultId] AS [LabResultId],
       B.[ReferenceId] AS [ReferenceId],
       B.[ResultId] AS [ResultId],
       B.[Value] AS [Value]
FROM dbo.LabResultItems AS B;
GO

-- vw_LabResults: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from LabResults and the tables its ...Id columns name; the rest are constants.
-- rows read as LabResultView
CREATE VIEW dbo.[vw_LabResults]
AS
SELECT B.[Id] AS [Id],
       B.[Date] AS [Date]
FROM dbo.LabResults AS B;
GO

-- vw_OutletTransfers: Each outlet transfer with its originating and destination outlets (Outlets), its status named as
-- ValbeVan.Common.Enums.TransferStatus (no table holds the names), its amount (the items' quantity at their price) and
-- its universal id, the transfer no both outlets know it by; ReceivedBy and ReceivedOn are as the transfer sync
-- writes them.
-- rows read as OutletTransferView
CREATE VIEW dbo.[vw_OutletTransfers]
AS
SELECT ISNULL(B.[Date], CAST(0 AS datetime)) AS [Date],
       ISNULL(B.[DestinationId], 0) AS [DestinationId],
       J2.[Description] AS [DestinationOutlet],
       ISNULL(B.[OriginatingId], 0) AS [OriginatingId],
       J1.[Description] AS [OriginatingOutlet],
       CAST(CASE B.[StatusId] WHEN 0 THEN 'Pending' WHEN 1 THEN 'Sent' WHEN 2 THEN 'Downloaded' WHEN 3 THEN 'Received'
            WHEN 5 THEN 'Closed' ELSE '' END AS varchar(20)) AS [Status],
       ISNULL(B.[StatusId], 0) AS [StatusId],
       B.[TransferId] AS [TransferId],
       B.[TransferNo] AS [TransferNo],
       B.[Username] AS [Username],
       B.[TransferNo] AS [UniversalId],
       ISNULL(J1.[IsFranchise], CAST(0 AS bit)) AS [OriginatingIsFranchise],
       J1.[CustomerId] AS [OriginatingCustomerId],
       ISNULL(J1.[Active], CAST(0 AS bit)) AS [OriginatingOutletActive],
       ISNULL(J2.[IsFranchise], CAST(0 AS bit)) AS [DestinationIsFranchise],
       J2.[CustomerId] AS [DestinationCustomerId],
       ISNULL(J2.[Active], CAST(0 AS bit)) AS [DestinationOutletActive],
       ISNULL((SELECT CAST(SUM(ABS(S.StockIn - S.StockOut) * S.Price) AS money) FROM dbo.OutletTransferItems AS I
               INNER JOIN dbo.Stocks AS S ON S.StockId = I.StockId WHERE I.TransferId = B.TransferId), CAST(0 AS money)) AS [Amount],
       B.[JournalId] AS [JournalId],
       B.[ReceivedBy] AS [ReceivedBy],
       B.[ReceivedOn] AS [ReceivedOn]
FROM dbo.OutletTransfers AS B
LEFT OUTER JOIN dbo.Outlets AS J1 ON J1.OutletId = B.OriginatingId
LEFT OUTER JOIN dbo.Outlets AS J2 ON J2.OutletId = B.DestinationId;
GO

-- vw_ExternalLoans: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ExternalLoans and the tables its ...Id columns name; the rest are constants.
-- rows read as ExternalLoanView
CREATE VIEW dbo.[vw_ExternalLoans]
AS
SELECT B.[Id] AS [Id],
       B.[Schedule] AS [Schedule],
       B.[Interest] AS [Interest],
       B.[StartDate] AS [StartDate],
       B.[JournalId] AS [JournalId],
       J1.[ReceiptNo] AS [ReceiptNo],
       0 AS [TypeId],
       CAST('' AS varchar(250)) AS [Type],
       ISNULL(J1.[TransactorId], 0) AS [TransactorId],
       J2.[UniversalId] AS [TransactorUId],
       J2.[FullName] AS [Transactor],
       B.[Amount] AS [Amount],
       CAST(0 AS money) AS [Cash],
       ISNULL(J1.[StaffId], 0) AS [StaffId],
       CAST('' AS varchar(250)) AS [StaffUId],
       CAST('' AS varchar(250)) AS [Staff],
       ISNULL(J1.[PointOfSaleId], 0) AS [PointOfSaleId],
       J4.[Description] AS [PointOfSale],
       J1.[Remarks] AS [Remarks],
       ISNULL(J1.[Date], CAST(0 AS datetime)) AS [Date],
       ISNULL(J1.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       J1.[EnteredBy] AS [EnteredBy],
       CAST('' AS varchar(250)) AS [UniversalId],
       ISNULL(J1.[Synced], CAST(0 AS bit)) AS [Synced],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.ExternalLoans AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.PointOfSales AS J4 ON J4.PointOfSaleId = J1.PointOfSaleId;
GO

-- vw_ConsultationItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ConsultationItems and the tables its ...Id columns name; the rest are constants.
-- rows read as ConsultationItemView
CREATE VIEW dbo.[vw_ConsultationItems]
AS
SELECT B.[ItemId] AS [Id],
       CAST(0 AS bit) AS [AllowFractions],
       0 AS [CartItemType],
       B.[ConsultationId] AS [ConsultationId],
       CAST(0 AS money) AS [CostPrice],
       J1.[Description] AS [Description],
       CAST(0 AS money) AS [Gross],
       CAST(0 AS bit) AS [IsSelected],
       B.[ItemId] AS [ItemId],
       B.[Price] AS [Price],
       B.[Quantity] AS [Quantity],
       CAST(0 AS bit) AS [Taxable],
       B.[TypeId] AS [TypeId],
       CAST(0 AS bit) AS [Watched]
FROM dbo.ConsultationItems AS B
LEFT OUTER JOIN dbo.Consultations AS J1 ON J1.Id = B.ConsultationId;
GO

-- vw_DriveJobs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from DriveJobs and the tables its ...Id columns name; the rest are constants.
-- rows read as DriveJobView
CREATE VIEW dbo.[vw_DriveJobs]
AS
SELECT B.[Id] AS [Id],
       B.[ActualTime] AS [ActualTime],
       B.[Description] AS [Description],
       B.[Destination] AS [Destination],
       CAST(B.[Distance] AS float) AS [Distance],
       B.[EndDate] AS [EndDate],
       B.[Enteredon] AS [Enteredon],
       B.[EstimatedTime] AS [EstimatedTime],
       CAST('' AS varchar(250)) AS [FullName],
       CAST('' AS varchar(250)) AS [MobileNo],
       B.[NoOfCartons] AS [NoOfCartons],
       B.[PickUp] AS [PickUp],
       B.[StartDate] AS [StartDate],
       CAST('' AS varchar(250)) AS [Status],
       CAST(B.[Stops] AS float) AS [Stops],
       CAST('' AS varchar(250)) AS [Tags],
       B.[DriverId] AS [DriverId],
       CAST(NULL AS varchar(50)) AS [DriverUId], -- Staffs hold no universal id
       B.[OdoAfter] AS [OdoAfter],
       0 AS [OdoBefore], -- DriveJobs hold only the reading after
       DATEDIFF(MINUTE, CAST('00:00' AS time), B.[EstimatedTime]) AS [EstimatedMinutes],
       DATEDIFF(MINUTE, CAST('00:00' AS time), B.[ActualTime]) AS [ActualMinutes]
FROM dbo.DriveJobs AS B;
GO

-- vw_Payrolls: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Payrolls and the tables its ...Id columns name; the rest are constants.
-- rows read as PayrollView
CREATE VIEW dbo.[vw_Payrolls]
AS
SELECT B.[Description] AS [Description],
       B.[PayrollId] AS [PayrollId],
       B.[ValueDate] AS [ValueDate]
FROM dbo.Payrolls AS B;
GO

-- vw_Transactions: one row per journal with its type, receipt, staff, transactor, till and dates; Amount is the
-- journal's amount as the code's RPTTransactions update (SqlFactory.GetUpdateJournalPaymentsScripts) records it.
-- rows read as Transaction
CREATE VIEW dbo.[vw_Transactions]
AS
SELECT J.[JournalId] AS [JournalId],
       J.[TypeId] AS [TypeId],
       J.[ReceiptNo] AS [ReceiptNo],
       J.[TransactorId] AS [TransactorId],
       J.[StaffId] AS [StaffId],
       J.[PointOfSaleId] AS [PointOfSaleId],
       J.[Remarks] AS [Remarks],
       J.[Date] AS [Date],
       J.[EnteredOn] AS [EnteredOn],
       J.[EnteredBy] AS [EnteredBy],
       ISNULL(R.[Amount], CAST(0 AS money)) AS [Amount],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Journals AS J
LEFT OUTER JOIN dbo.RPTTransactions AS R ON R.JournalId = J.JournalId;
GO

-- vw_ComboSales: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ComboSales and the tables its ...Id columns name; the rest are constants.
-- rows read as ComboSaleView
CREATE VIEW dbo.[vw_ComboSales]
AS
SELECT B.[Id] AS [Id],
       B.[Description] AS [Description],
       B.[JournalId] AS [JournalId],
       B.[MealId] AS [MealId],
       B.[PercentDiscount] AS [PercentDiscount],
       B.[Price] AS [Price],
       B.[Quantity] AS [Quantity],
       B.[StoreId] AS [StoreId]
FROM dbo.ComboSales AS B;
GO

-- vw_Prices: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Prices and the tables its ...Id columns name; the rest are constants.
-- rows read as PriceView
CREATE VIEW dbo.[vw_Prices]
AS
SELECT B.[PriceId] AS [Id],
       B.[ProductId] AS [ProductId],
       B.[Description] AS [Description],
       B.[Quantity] AS [Quantity],
       B.[Value] AS [Value],
       B.[UpdatedOn] AS [UpdatedOn],
       B.[PriceId] AS [PriceId],
       B.[BulkPrice] AS [BulkPrice],
       B.[RetailPrice] AS [RetailPrice],
       B.[UniversalId] AS [UniversalId],
       B.[UpdatedBy] AS [UpdatedBy]
FROM dbo.Prices AS B;
GO

-- vw_Meals: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Meals and the tables its ...Id columns name; the rest are constants.
-- rows read as MealView
CREATE VIEW dbo.[vw_Meals]
AS
SELECT B.[Id] AS [Id],
       J1.[Description] AS [Description],
       CAST(0 AS float) AS [Quantity],
       CAST(B.[Status] AS varchar(250)) AS [Status],
       CAST('' AS varchar(250)) AS [Transactor],
       J2.[EnteredOn] AS [EnteredOn]
FROM dbo.Meals AS B
LEFT OUTER JOIN dbo.ComboSales AS J1 ON J1.Id = B.ComboSaleId
LEFT OUTER JOIN dbo.Journals AS J2 ON J2.JournalId = J1.JournalId;
GO

-- vw_StaffLogs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from StaffLogs and the tables its ...Id columns name; the rest are constants.
-- rows read as StaffLogView
CREATE VIEW dbo.[vw_StaffLogs]
AS
SELECT B.[Date] AS [Date],
       B.[EnteredOn] AS [EnteredOn],
       CAST('' AS varchar(250)) AS [Tags],
       B.[StaffId] AS [StaffId]
FROM dbo.StaffLogs AS B;
GO

-- vw_StoreSalesItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WholesaleItems and the tables its ...Id columns name; the rest are constants.
-- rows read as StoreSalesItem
CREATE VIEW dbo.[vw_StoreSalesItems]
AS
SELECT B.[WholesaleItemId] AS [Id],
       B.[AllowFractions] AS [AllowFractions],
       B.[CartItemType] AS [CartItemType],
       J1.[Description] AS [Category],
       B.[CategoryId] AS [CategoryId],
       B.[Code] AS [Code],
       B.[CostPrice] AS [CostPrice],
       B.[DepartmentId] AS [DepartmentId],
       B.[Description] AS [Description],
       CAST(0 AS bit) AS [HideQuantity],
       B.[IsSelected] AS [IsSelected],
       J3.[Name] AS [Manufacturer],
       B.[ManufacturerId] AS [ManufacturerId],
       CAST(0 AS bit) AS [MonitorPackedInvoices],
       CAST(0 AS float) AS [PackedQuantity],
       B.[Price] AS [Price],
       B.[Quantity] AS [Quantity],
       0 AS [SalesItemType],
       B.[StoreId] AS [StoreId],
       B.[Tags] AS [Tags],
       B.[Taxable] AS [Taxable],
       B.[TotalStocks] AS [TotalStocks],
       0 AS [TypeId],
       J4.[Unit] AS [Unit],
       B.[Watched] AS [Watched],
       B.[key] AS [key],
       B.[Price] AS [SellingPrice],
       CAST(0 AS bit) AS [HideSalesQuantity] -- no table holds it
FROM dbo.WholesaleItems AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Products AS J4 ON J4.ProductId = B.ProductId;
GO

-- vw_Refills: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Stocks and the tables its ...Id columns name; the rest are constants.
-- rows read as Refill
CREATE VIEW dbo.[vw_Refills]
AS
SELECT CAST(0 AS datetime) AS [NotifyDate],
       B.[StockId] AS [StockId],
       B.[StoreId] AS [StoreId],
       B.[TypeId] AS [TypeId],
       B.[ProductId] AS [ProductId],
       B.[StockIn] AS [StockIn],
       B.[StockOut] AS [StockOut],
       B.[Price] AS [Price],
       B.[PercentDiscount] AS [PercentDiscount],
       B.[StaffId] AS [StaffId],
       B.[JournalId] AS [JournalId],
       B.[EnteredBy] AS [EnteredBy],
       B.[EnteredOn] AS [EnteredOn],
       B.[MarginCost] AS [MarginCost],
       B.[Complete] AS [Complete]
FROM dbo.Stocks AS B;
GO

-- vw_TempItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WholeSales and the tables its ...Id columns name; the rest are constants.
-- rows read as TempItemView
CREATE VIEW dbo.[vw_TempItems]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       CAST(0 AS float) AS [CurrentStock],
       B.[Quantity] AS [Quantity],
       CAST(NULL AS datetime) AS [Expiry],
       CAST(0 AS datetime) AS [TimeStamp],
       B.[Active] AS [Active]
FROM dbo.WholeSales AS B;
GO

-- vw_Rooms: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Rooms and the tables its ...Id columns name; the rest are constants.
-- rows read as RoomView
CREATE VIEW dbo.[vw_Rooms]
AS
SELECT B.[Id] AS [Id],
       0 AS [BuildingNo],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       0 AS [FloorNo],
       B.[No] AS [No],
       CAST(0 AS money) AS [Price],
       J1.[Description] AS [RoomType],
       B.[RoomTypeId] AS [RoomTypeId],
       0 AS [Status],
       CAST('' AS varchar(250)) AS [StatusDescription],
       B.[StatusId] AS [StatusId]
FROM dbo.Rooms AS B
LEFT OUTER JOIN dbo.RoomTypes AS J1 ON J1.Id = B.RoomTypeId;
GO

-- vw_RoomBookings: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from RoomBookings and the tables its ...Id columns name; the rest are constants.
-- rows read as RoomBookingView
CREATE VIEW dbo.[vw_RoomBookings]
AS
SELECT B.[Id] AS [Id],
       B.[CheckIn] AS [CheckIn],
       B.[CheckOut] AS [CheckOut],
       B.[Customer] AS [Customer],
       B.[CustomerId] AS [CustomerId],
       B.[Date] AS [Date],
       B.[Email] AS [Email],
       B.[Phone] AS [Phone],
       B.[RoomTypeId] AS [RoomTypeId]
FROM dbo.RoomBookings AS B;
GO

-- vw_Reservations: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Reservations and the tables its ...Id columns name; the rest are constants.
-- rows read as ReservationView
CREATE VIEW dbo.[vw_Reservations]
AS
SELECT B.[Id] AS [Id],
       B.[CheckIn] AS [CheckIn],
       B.[CheckOut] AS [CheckOut],
       B.[JournalId] AS [JournalId],
       B.[NoOfNights] AS [NoOfNights]
FROM dbo.Reservations AS B;
GO

-- vw_AccountBalances: Each account with its balance: credit less debit of its ledger lines.
-- rows read as AccountBalance
CREATE VIEW dbo.[vw_AccountBalances]
AS
SELECT A.AccountId, A.Description, A.TypeId, A.UniversalId,
       ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L WHERE L.AccountId = A.AccountId), 0) AS Balance,
       CAST(CASE WHEN EXISTS (SELECT * FROM dbo.StaffAccounts AS S WHERE S.AccountId = A.AccountId) THEN 1 ELSE 0 END AS bit) AS IsStaffAccount
FROM dbo.Accounts AS A;
GO

-- vw_Incentives: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Incentives and the tables its ...Id columns name; the rest are constants.
-- rows read as IncentiveView
CREATE VIEW dbo.[vw_Incentives]
AS
SELECT B.[Id] AS [Id],
       CAST('' AS varchar(250)) AS [EnteredBy],
       CAST(0 AS datetime) AS [EnteredOn],
       B.[No] AS [No],
       CAST('' AS varchar(250)) AS [Remarks],
       CAST('' AS varchar(250)) AS [Staff],
       CAST('' AS varchar(250)) AS [Store],
       J1.[FullName] AS [Transactor],
       CAST(0 AS money) AS [Value]
FROM dbo.Incentives AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.TransactorId;
GO

-- vw_IncentiveItems: the stock lines of each incentive (IncentiveStocks), with their product, store, journal
-- and transactor; Value is the line's quantity at its price.
-- rows read as IncentiveItemView
CREATE VIEW dbo.[vw_IncentiveItems]
AS
SELECT C.[Description] AS [Category],
       P.[Code] AS [Code],
       P.[Description] AS [Description],
       CAST((S.[StockIn] + S.[StockOut]) * S.[Price] * ISNULL(S.[PercentDiscount], 0) / 100 AS money) AS [Discount],
       S.[EnteredBy] AS [EnteredBy],
       S.[EnteredOn] AS [EnteredOn],
       CAST((S.[StockIn] + S.[StockOut]) * S.[Price] AS money) AS [Gross],
       I.[Id] AS [IncentiveId],
       M.[Name] AS [Manufacturer],
       CAST((S.[StockIn] + S.[StockOut]) * S.[Price] * (1 - ISNULL(S.[PercentDiscount], 0) / 100) AS money) AS [Net],
       I.[No] AS [No],
       S.[Price] AS [Price],
       S.[ProductId] AS [ProductId],
       S.[StockIn] + S.[StockOut] AS [Quantity],
       J.[Remarks] AS [Remarks],
       P.[Price] AS [SellingPrice],
       SF.[FullName] AS [Staff],
       S.[StockId] AS [StockId],
       S.[StockIn] AS [StockIn],
       S.[StockOut] AS [StockOut],
       St.[Name] AS [Store],
       T.[FullName] AS [Transactor],
       P.[Unit] AS [Unit],
       CAST((S.[StockIn] + S.[StockOut]) * S.[Price] AS money) AS [Value],
       S.[ProductId] AS [ItemId],
       S.[StaffId] AS [StaffId],
       I.[TransactorId] AS [TransactorId],
       S.[StoreId] AS [StoreId],
       S.[TypeId] AS [StocksTypeId],
       J.[TypeId] AS [TypeId]
FROM dbo.IncentiveStocks AS B
INNER JOIN dbo.Incentives AS I ON I.Id = B.IncentiveId
INNER JOIN dbo.Stocks AS S ON S.StockId = B.StockId
LEFT OUTER JOIN dbo.Products AS P ON P.ProductId = S.ProductId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS M ON M.ManufacturerId = P.ManufacturerId
LEFT OUTER JOIN dbo.Journals AS J ON J.JournalId = S.JournalId
LEFT OUTER JOIN dbo.Stores AS St ON St.StoreId = S.StoreId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = I.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = S.StaffId;
GO

-- vw_OutletTransferItems: The stock lines of each outlet transfer with the transfer (no, outlets, status, user), the
-- product (code, description, unit, manufacturer, category, department, selling price), the line's store, stock type
-- (StockTypes) and staff (the staff's transactor); Quantity is the quantity moved, Gross it at the line's price less
-- its percent discount for Net, CostPrice the line's margin cost or else the product's cost. Tags are the transfer no,
-- product code, description and the product's tags (ProductTags' CustomTagItems), which the history search reads.
-- rows read as OutletTransferItemView
CREATE VIEW dbo.[vw_OutletTransferItems]
AS
SELECT J3.[Code] AS [Code],
       ISNULL(J6.[Date], CAST(0 AS datetime)) AS [Date],
       J3.[Description] AS [Description],
       CAST(ABS(J1.[StockIn] - J1.[StockOut]) * J1.[Price] * J1.[PercentDiscount] / 100 AS money) AS [Discount],
       J1.[EnteredBy] AS [EnteredBy],
       CAST(ABS(J1.[StockIn] - J1.[StockOut]) * J1.[Price] AS money) AS [Gross],
       CAST(ABS(J1.[StockIn] - J1.[StockOut]) * J1.[Price] * (1 - J1.[PercentDiscount] / 100) AS money) AS [Net],
       ISNULL(J1.[PercentDiscount], CAST(0 AS money)) AS [PercentDiscount],
       ISNULL(J1.[Price], CAST(0 AS money)) AS [Price],
       ISNULL(J1.[ProductId], 0) AS [ProductId],
       J3.[UniversalId] AS [ProductUId],
       ISNULL(ABS(J1.[StockIn] - J1.[StockOut]), CAST(0 AS float)) AS [Quantity],
       ISNULL(J3.[Price], CAST(0 AS money)) AS [SellingPrice],
       J7.[FullName] AS [Staff],
       ISNULL(J1.[StaffId], 0) AS [StaffId],
       J7.[UniversalId] AS [StaffUId],
       ISNULL(B.[StockId], 0) AS [StockId],
       ISNULL(J1.[StockIn], CAST(0 AS float)) AS [StockIn],
       ISNULL(J1.[StockOut], CAST(0 AS float)) AS [StockOut],
       J2.[Name] AS [Store],
       ISNULL(B.[TransferId], 0) AS [TransferId],
       J3.[Unit] AS [Unit],
       B.[OutletTransferItemId] AS [Id],
       J5.[Remarks] AS [Remarks],
       ISNULL(J1.[StoreId], 0) AS [StoreId],
       ISNULL(J1.[TypeId], 0) AS [TypeId],
       CAST(J8.[Description] AS varchar(50)) AS [Type],
       J3.[ManufacturerId] AS [ManufacturerId],
       J4.[Name] AS [Manufacturer],
       J3.[CategoryId] AS [CategoryId],
       J9.[Description] AS [Category],
       J9.[DepartmentId] AS [DepartmentId],
       J11.[Description] AS [Department],
       ISNULL(ISNULL(J1.[MarginCost], J3.[Cost]), CAST(0 AS money)) AS [CostPrice],
       ISNULL(J1.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       J6.[TransferNo] AS [TransferUId],
       J6.[TransferNo] AS [TransferNo],
       ISNULL(J6.[OriginatingId], 0) AS [OriginatingId],
       J12.[Description] AS [OriginatingOutlet],
       ISNULL(J6.[DestinationId], 0) AS [DestinationId],
       J13.[Description] AS [DestinationOutlet],
       ISNULL(J6.[StatusId], 0) AS [StatusId],
       J6.[Username] AS [Username],
       J6.[ReceivedBy] AS [ReceivedBy],
       J6.[ReceivedOn] AS [ReceivedOn],
       J6.[TransferNo] + ' ' + J3.[Code] + ' ' + J3.[Description] + ISNULL((SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT
              INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId WHERE PT.ProductId = J1.ProductId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), '') AS [Tags],
       J5.[TransactorId] AS [TransactorId]
FROM dbo.OutletTransferItems AS B
LEFT OUTER JOIN dbo.Stocks AS J1 ON J1.StockId = B.StockId
LEFT OUTER JOIN dbo.Stores AS J2 ON J2.StoreId = J1.StoreId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = J1.ProductId
LEFT OUTER JOIN dbo.Manufacturers AS J4 ON J4.ManufacturerId = J3.ManufacturerId
LEFT OUTER JOIN dbo.Journals AS J5 ON J5.JournalId = J1.JournalId
LEFT OUTER JOIN dbo.OutletTransfers AS J6 ON J6.TransferId = B.TransferId
LEFT OUTER JOIN dbo.Transactors AS J7 ON J7.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.StockTypes AS J8 ON J8.TypeId = J1.TypeId
LEFT OUTER JOIN dbo.Categories AS J9 ON J9.CategoryId = J3.CategoryId
LEFT OUTER JOIN dbo.Departments AS J11 ON J11.DepartmentId = J9.DepartmentId
LEFT OUTER JOIN dbo.Outlets AS J12 ON J12.OutletId = J6.OriginatingId
LEFT OUTER JOIN dbo.Outlets AS J13 ON J13.OutletId = J6.DestinationId;
GO

-- vw_Margins: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Margins and the tables its ...Id columns name; the rest are constants.
-- rows read as MarginView
CREATE VIEW dbo.[vw_Margins]
AS
SELECT B.[MarginId] AS [MarginId],
       B.[Cost] AS [Cost],
       B.[ProductId] AS [ProductId],
       B.[StockId] AS [StockId],
       B.[StockIn] AS [StockIn],
       B.[StockInId] AS [StockInId],
       B.[StockOut] AS [StockOut]
FROM dbo.Margins AS B;
GO

-- vw_Sales: Sales lines: stock rows of type Sales (004 StockTypes 4), at their price less discount; profit over cost.
-- rows read as Sale
CREATE VIEW dbo.[vw_Sales]
AS
SELECT S.StockId AS Id, S.StockId AS ItemId, S.JournalId, S.TypeId, J.ReceiptNo, S.EnteredOn,
       P.Description, C.Description AS Category, D.Description AS Department, M.Name AS Manufacturer,
       S.StockOut AS Quantity, S.Price,
       CAST(S.StockOut * S.Price AS money) AS Gross,
       CAST(S.StockOut * S.Price * ISNULL(S.PercentDiscount, 0) / 100 AS money) AS Discount,
       CAST(S.StockOut * S.Price * (1 - ISNULL(S.PercentDiscount, 0) / 100) AS money) AS Net,
       CAST(S.StockOut * ISNULL(S.MarginCost, P.Cost) AS money) AS TotalCost,
       CAST(S.StockOut * (S.Price * (1 - ISNULL(S.PercentDiscount, 0) / 100) - ISNULL(S.MarginCost, P.Cost)) AS money) AS Profit,
       CAST(CASE WHEN ISNULL(S.MarginCost, P.Cost) = 0 THEN 0 ELSE (S.Price - ISNULL(S.MarginCost, P.Cost)) * 100 / ISNULL(S.MarginCost, P.Cost) END AS money) AS MarkUp,
       P.Code, P.Unit, P.CategoryId, C.DepartmentId, P.ManufacturerId,
       0 AS ItemType, 0 AS ItemTypeId, -- stock rows are products (SalesReportItemType.Product)
       S.StoreId, St.Name AS Store, J.TransactorId, T.FullName AS Transactor,
       J.StaffId, SF.FullName AS Staff, J.PointOfSaleId, PS.Description AS PointOfSale
FROM dbo.Stocks AS S
INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
INNER JOIN dbo.Products AS P ON S.ProductId = P.ProductId
LEFT OUTER JOIN dbo.Categories AS C ON P.CategoryId = C.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON C.DepartmentId = D.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS M ON P.ManufacturerId = M.ManufacturerId
LEFT OUTER JOIN dbo.Stores AS St ON S.StoreId = St.StoreId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON J.StaffId = SF.TransactorId
LEFT OUTER JOIN dbo.PointOfSales AS PS ON J.PointOfSaleId = PS.PointOfSaleId
WHERE S.TypeId = 4;
GO

-- vw_Payments: payments with their journal, its type, transactor, staff and point of sale; Type names the
-- payment's TypeId as ValbeVan.Common.Enums.PaymentMode does.
-- rows read as PaymentView
CREATE VIEW dbo.[vw_Payments]
AS
SELECT P.PaymentId, P.TypeId,
       CAST(CASE P.TypeId WHEN 0 THEN 'Cash' WHEN 1 THEN 'Cheque' WHEN 2 THEN 'Card' WHEN 3 THEN 'Credit' WHEN 4 THEN 'Bank'
            WHEN 5 THEN 'Web' WHEN 6 THEN 'Uncategorized' WHEN 7 THEN 'USSD' WHEN 8 THEN 'DirectDeposit' WHEN 9 THEN 'MobileAccount'
            WHEN 10 THEN 'Advance' WHEN 11 THEN 'Other' WHEN 12 THEN 'Dr' WHEN 13 THEN 'Charge' WHEN 14 THEN 'Points'
            WHEN 15 THEN 'Mpesa' WHEN 16 THEN 'Deposit' WHEN 17 THEN 'PosDeposit' WHEN 18 THEN 'Account' WHEN 19 THEN 'AutoBank'
            WHEN 20 THEN 'InsuranceCover' ELSE '' END AS varchar(14)) AS Type,
       P.Amount, P.Cash, P.Ref, ISNULL(P.Description, '') AS Description, P.JournalId,
       J.TypeId AS TransactionTypeId, ISNULL(JT.Description, '') AS TransactionType, ISNULL(J.ReceiptNo, '') AS ReceiptNo,
       X.Amount AS TransactionAmount, ISNULL(X.Cash, 0) AS TransactionCash,
       J.TransactorId, T.FullName AS Transactor, C.FullName AS CustomerName,
       J.StaffId, SF.FullName AS Staff, J.PointOfSaleId, ISNULL(PS.Description, '') AS PointOfSale, P.Date
FROM dbo.Payments AS P
INNER JOIN dbo.Journals AS J ON P.JournalId = J.JournalId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON J.TypeId = JT.TypeId
LEFT OUTER JOIN (SELECT JournalId, SUM(Amount) AS Amount, SUM(Cash) AS Cash FROM dbo.Payments GROUP BY JournalId) AS X ON X.JournalId = P.JournalId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId
LEFT OUTER JOIN dbo.Customers AS CU ON P.CustomerId = CU.CustomerId
LEFT OUTER JOIN dbo.Transactors AS C ON CU.TransactorId = C.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON J.StaffId = SF.TransactorId
LEFT OUTER JOIN dbo.PointOfSales AS PS ON J.PointOfSaleId = PS.PointOfSaleId;
GO

-- vw_DiscountSales: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Presales and the tables its ...Id columns name; the rest are constants.
-- rows read as DiscountSale
CREATE VIEW dbo.[vw_DiscountSales]
AS
SELECT B.[Category] AS [Category],
       B.[Description] AS [Description],
       B.[Discount] AS [Discount],
       CAST('' AS varchar(250)) AS [Discounter],
       B.[EnteredOn] AS [EnteredOn],
       B.[Gross] AS [Gross],
       B.[JournalId] AS [JournalId],
       B.[Manufacturer] AS [Manufacturer],
       B.[MarkUp] AS [MarkUp],
       B.[Net] AS [Net],
       B.[Price] AS [Price],
       B.[Profit] AS [Profit],
       B.[Quantity] AS [Quantity],
       B.[ReceiptNo] AS [ReceiptNo],
       B.[Staff] AS [Staff],
       B.[TotalCost] AS [TotalCost],
       CAST('' AS varchar(250)) AS [Type],
       J1.[TransactorId] AS [TransactorId],
       J1.[PointOfSaleId] AS [PointOfSaleId],
       CAST(NULL AS int) AS [StoreId], -- Presales and Journals hold no store
       CAST(NULL AS int) AS [ItemId] -- Presales hold no product id
FROM dbo.Presales AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId;
GO

-- vw_PriceLogs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from JournalAssists and the tables its ...Id columns name; the rest are constants.
-- rows read as PriceLogView
CREATE VIEW dbo.[vw_PriceLogs]
AS
SELECT B.[Code] AS [Code],
       B.[Date] AS [Date],
       J4.[Description] AS [Description],
       CAST(0 AS money) AS [NewPrice],
       CAST(0 AS money) AS [OldPrice],
       0 AS [ProductId],
       CAST(B.[Type] AS varchar(250)) AS [Type],
       CAST('' AS varchar(250)) AS [Username],
       B.[Type] AS [TypeId]
FROM dbo.JournalAssists AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.PointOfSales AS J4 ON J4.PointOfSaleId = J1.PointOfSaleId;
GO

-- vw_NominalLedgers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from NominalLedgers and the tables its ...Id columns name; the rest are constants.
-- rows read as NominalLedgerView
CREATE VIEW dbo.[vw_NominalLedgers]
AS
SELECT B.[NominalLedgerId] AS [Id],
       B.[Description] AS [Description],
       0 AS [TypeId]
FROM dbo.NominalLedgers AS B;
GO

-- vw_Assets: Assets with their journal (Journal.Asset: Assets.Id is the journal's id; its ReceiptNo is the tag number) and
-- amortization (Amortizations.Id, the same id): Amount is the scrap value plus every schedule, CurrentValue the scrap
-- value plus the schedules not yet posted (JournalId NULL, as Shared.Amortize leaves them) and Pending their count.
-- rows read as AssetView
CREATE VIEW dbo.[vw_Assets]
AS
SELECT B.[Id] AS [Id],
       CAST(ISNULL(B.[ScrapValue], 0) + ISNULL(SC.[Total], 0) AS money) AS [Amount],
       B.[CategoryId] AS [CategoryId],
       ISNULL(J4.[CreditId], 0) AS [CreditId],
       ISNULL(J4.[DebitId], 0) AS [DebitId],
       B.[Description] AS [Description],
       B.[Existing] AS [Existing],
       B.[PurchaseDate] AS [PurchaseDate],
       B.[ScrapValue] AS [ScrapValue],
       B.[StartDate] AS [StartDate],
       J3.[ReceiptNo] AS [TagNo],
       CAST(NULL AS int) AS [TotalCount],
       ISNULL(J3.[TransactorId], 0) AS [TransactorId],
       CAST(ISNULL(B.[ScrapValue], 0) + ISNULL(SC.[Remaining], 0) AS money) AS [CurrentValue],
       ISNULL(SC.[Pending], 0) AS [Pending],
       J3.[EnteredBy] AS [EnteredBy],
       J3.[Remarks] AS [Remarks],
       J3.[OutletId] AS [StoreId],
       J5.[UniversalId] AS [TransactorUId],
       ST.[UniversalId] AS [StaffUId]
FROM dbo.Assets AS B
LEFT OUTER JOIN dbo.Journals AS J3 ON J3.JournalId = B.Id
LEFT OUTER JOIN dbo.Amortizations AS J4 ON J4.Id = B.Id
LEFT OUTER JOIN dbo.Transactors AS J5 ON J5.TransactorId = J3.TransactorId
OUTER APPLY (SELECT TOP(1) X.UniversalId FROM dbo.Transactors AS X WHERE X.StaffId = J3.StaffId ORDER BY X.TransactorId) AS ST
OUTER APPLY (SELECT SUM(S.Amount) AS Total, SUM(CASE WHEN S.JournalId IS NULL THEN S.Amount END) AS Remaining,
                    COUNT(CASE WHEN S.JournalId IS NULL THEN 1 END) AS Pending
             FROM dbo.AmortizationSchedules AS S WHERE S.AmortizationId = B.Id) AS SC;
GO

-- vw_Logs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Logs and the tables its ...Id columns name; the rest are constants.
-- rows read as LogView
CREATE VIEW dbo.[vw_Logs]
AS
SELECT B.[LogId] AS [LogId],
       B.[Date] AS [Date],
       B.[Description] AS [Description],
       B.[ItemUId] AS [ItemUId],
       B.[MealViewId] AS [MealViewId],
       B.[OutletId] AS [OutletId],
       B.[ReservedRoomId] AS [ReservedRoomId],
       B.[StaffUId] AS [StaffUId],
       B.[TypeId] AS [TypeId]
FROM dbo.Logs AS B;
GO

-- vw_MonthlySalesTaxes: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from SalesSummaries and the tables its ...Id columns name; the rest are constants.
-- rows read as MonthlySalesTax
CREATE VIEW dbo.[vw_MonthlySalesTaxes]
AS
SELECT 0 AS [CategoryId],
       0 AS [DepartmentId],
       B.[Description] AS [Description],
       B.[Discount] AS [Discount],
       B.[Gross] AS [Gross],
       CAST(0 AS money) AS [InputTax],
       0 AS [ManufacturerId],
       B.[Net] AS [Net],
       CAST(0 AS money) AS [OutputTax],
       B.[Profit] AS [Profit],
       CAST(0 AS money) AS [TaxPayable],
       CAST(0 AS bit) AS [Taxable],
       B.[TotalCost] AS [TotalCost],
       CAST(NULL AS int) AS [ModeId], -- SalesSummaries hold no tax mode
       CAST(NULL AS varchar(20)) AS [Month] -- SalesSummaries hold no date
FROM dbo.SalesSummaries AS B;
GO

-- vw_ClosingStocks: Stock of each product over all stores at the closing date (stock lines entered up to the end of the day that
-- dbo.UpdateClosingDate keeps in AppConfig), at its cost then (the price of its last supply line up to that day, else
-- the product's cost; StockValue) and its price (ProjectedValue).
-- rows read as ClosingStock
CREATE VIEW dbo.[vw_ClosingStocks]
AS
SELECT P.ProductId AS ProductId,
       P.Code AS Code,
       P.Description AS Description,
       P.Unit AS Unit,
       P.CategoryId AS CategoryId,
       C.Description AS Category,
       ISNULL(C.DepartmentId, 0) AS DepartmentId,
       D.Description AS Department,
       P.ManufacturerId AS ManufacturerId,
       M.Name AS Manufacturer,
       X.Quantity AS Quantity,
       ISNULL(LC.Cost, P.Cost) AS Cost,
       P.Price AS CurrentPrice,
       CAST(X.Quantity * ISNULL(LC.Cost, P.Cost) AS money) AS StockValue,
       CAST(X.Quantity * P.Price AS money) AS ProjectedValue,
       CAST(X.Quantity * (P.Price - ISNULL(LC.Cost, P.Cost)) AS money) AS EstimatedProfit
FROM (SELECT TOP(1) DATEADD(DAY, 1, CAST(DailyTaskLastDate AS date)) AS Cutoff FROM dbo.AppConfig) AS A
CROSS APPLY (SELECT S.ProductId, SUM(S.StockIn - S.StockOut) AS Quantity
             FROM dbo.Stocks AS S WHERE S.EnteredOn < A.Cutoff
             GROUP BY S.ProductId) AS X
INNER JOIN dbo.Products AS P ON P.ProductId = X.ProductId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON D.DepartmentId = C.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS M ON M.ManufacturerId = P.ManufacturerId
OUTER APPLY (SELECT TOP(1) SP.Price AS Cost FROM dbo.Stocks AS SP
             WHERE SP.ProductId = P.ProductId AND SP.TypeId = 0 AND SP.EnteredOn < A.Cutoff ORDER BY SP.EnteredOn DESC) AS LC;
GO

-- vw_UserGroups: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from UserGroups and the tables its ...Id columns name; the rest are constants.
-- rows read as UserGroupView
CREATE VIEW dbo.[vw_UserGroups]
AS
SELECT B.[Id] AS [Id],
       B.[Description] AS [Description],
       B.[RoleString] AS [RoleString],
       B.[UniversalId] AS [UniversalId]
FROM dbo.UserGroups AS B;
GO

-- vw_ReservedRooms: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ReservedRooms and the tables its ...Id columns name; the rest are constants.
-- rows read as ReservedRoomView
CREATE VIEW dbo.[vw_ReservedRooms]
AS
SELECT B.[Id] AS [Id],
       B.[CheckIn] AS [CheckIn],
       B.[CheckOut] AS [CheckOut],
       ISNULL(J6.[Date], CAST(0 AS datetime)) AS [Date],
       J1.[FullName] AS [Guest],
       B.[GuestId] AS [GuestId],
       CAST('' AS varchar(250)) AS [PointOfSale],
       B.[Price] AS [Price],
       J6.[ReceiptNo] AS [ReceiptNo],
       J7.[Description] AS [Room],
       CAST('' AS varchar(250)) AS [RoomCode],
       J8.[Description] AS [RoomType],
       CAST('' AS varchar(250)) AS [Staff],
       CAST('' AS varchar(250)) AS [Status],
       CAST('' AS varchar(250)) AS [Tags],
       B.[Tax] AS [Tax],
       CAST(NULL AS money) AS [TotalAmount],
       J6.[StaffId] AS [StaffId],
       J6.[PointOfSaleId] AS [PointOfSaleId],
       B.[RoomId] AS [RoomId],
       B.[StatusId] AS [StatusId],
       CAST(NULL AS int) AS [PriceProfileId] -- ReservedRooms and Rooms hold no price profile
FROM dbo.ReservedRooms AS B
LEFT OUTER JOIN dbo.Guests AS J1 ON J1.Id = B.GuestId
LEFT OUTER JOIN dbo.Reservations AS J5 ON J5.Id = B.ReservationId
LEFT OUTER JOIN dbo.Journals AS J6 ON J6.JournalId = J5.JournalId
LEFT OUTER JOIN dbo.Rooms AS J7 ON J7.Id = B.RoomId
LEFT OUTER JOIN dbo.RoomTypes AS J8 ON J8.Id = J7.RoomTypeId;
GO

-- vw_SupplyRefunds: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from SupplyRefunds and the tables its ...Id columns name; the rest are constants.
-- rows read as SupplyRefundView
CREATE VIEW dbo.[vw_SupplyRefunds]
AS
SELECT CAST(NULL AS datetime) AS [ReturnedOn],
       B.[StockId] AS [StockId]
FROM dbo.SupplyRefunds AS B;
GO

-- vw_Staffs: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Staffs and the tables its ...Id columns name; the rest are constants.
-- rows read as StaffView
CREATE VIEW dbo.[vw_Staffs]
AS
SELECT T.[TaxNumber] AS [TaxNumber],
       B.[StaffId] AS [StaffId],
       T.[FirstName] AS [FirstName],
       T.[LastName] AS [LastName],
       T.[FullName] AS [FullName],
       T.[Address] AS [Address],
       T.[MobileNo] AS [MobileNo],
       T.[EmailAddress] AS [EmailAddress],
       B.[DateOfBirth] AS [DateOfBirth],
       CAST(NULL AS int) AS [Age],
       B.[QualificationId] AS [QualificationId],
       J1.[Description] AS [Qualification],
       B.[DesignationId] AS [DesignationId],
       J2.[Description] AS [Designation],
       B.[ResumedOn] AS [ResumedOn],
       B.[Active] AS [Active],
       B.[Disengaged] AS [Disengaged],
       B.[DisengagementRemarks] AS [DisengagementRemarks],
       T.[UniversalId] AS [UniversalId],
       CAST(NULL AS int) AS [YearsSpent],
       B.[NotifiedYears] AS [NotifiedYears],
       CAST(NULL AS int) AS [YearsLeft],
       B.[AttendanceId] AS [AttendanceId],
       B.[Photo] AS [Photo],
       B.[FingerPrint] AS [FingerPrint],
       B.[OutletId] AS [OutletId],
       J3.[Description] AS [Outlet],
       U.[Username] AS [Username],
       CAST('' AS varchar(250)) AS [Tags],
       J2.[UniversalId] AS [DesignationUId]
FROM dbo.Staffs AS B
LEFT OUTER JOIN dbo.Qualifications AS J1 ON J1.QualificationId = B.QualificationId
LEFT OUTER JOIN dbo.Designations AS J2 ON J2.DesignationId = B.DesignationId
LEFT OUTER JOIN dbo.Outlets AS J3 ON J3.OutletId = B.OutletId
-- a staff member is the transactor and the user of the same id (Staff.Transactor, Staff.User)
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.Users AS U ON U.UserId = B.StaffId;
GO

-- vw_AllPriceProfileItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PriceProfileProducts and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_AllPriceProfileItems]
AS
SELECT B.[ProfileId] AS [ProfileId],
       B.[ProductId] AS [ProductId],
       B.[Price] AS [Price]
FROM dbo.PriceProfileProducts AS B;
GO

-- vw_AutoReorders: Plainest definition: the code shows no logic for the usage rates. Products with their category,
-- department, brand, manufacturer, stock (every store) and last stock movement; no table holds usage, so the rates
-- are 0 and the proposed reorder levels and order quantities are the product's own (Shared.UpdateAutoReorder keeps them).
-- rows read as AutoReorderModel
CREATE VIEW dbo.[vw_AutoReorders]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[ReorderLevel] AS [ReorderLevel],
       B.[OrderQuantity] AS [OrderQuantity],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[BrandId] AS [BrandId],
       J4.[Description] AS [Brand],
       B.[ManufacturerId] AS [ManufacturerId],
       J1.[Name] AS [Manufacturer],
       B.[CategoryId] AS [CategoryId],
       J2.[Description] AS [Category],
       J2.[DepartmentId] AS [DepartmentId],
       J3.[Description] AS [Department],
       B.[Unit] AS [Unit],
       B.[Cost] AS [CostPrice],
       B.[Price] AS [SellingPrice],
       0 AS [ReorderThreshold],
       0 AS [ReorderSaferPeriod],
       0 AS [OrderPeriod],
       CAST(NULL AS datetime) AS [ReorderStartDate],
       CAST(NULL AS datetime) AS [ReorderEndDate],
       B.[AllowFractions] AS [AllowFractions],
       CAST(B.[ReorderLevel] AS money) AS [CurrentReorderLevel],
       CAST(B.[OrderQuantity] AS money) AS [CurrentOrderQuantity],
       SS.[LastDate] AS [LastDate],
       0 AS [Validity],
       0 AS [Days],
       0 AS [UsageDays],
       CAST(0 AS money) AS [TotalUsage],
       CAST(0 AS money) AS [LocalRate],
       CAST(0 AS money) AS [LocalDailyAvg],
       CAST(B.[ReorderLevel] AS money) AS [LocalReorderQty],
       CAST(B.[OrderQuantity] AS money) AS [LocalOrderQty],
       CAST(ISNULL(SS.[Stock], 0) AS money) AS [LocalStock],
       CAST(0 AS money) AS [OtherOutletsRate],
       CAST(0 AS money) AS [OtherDailyAvg],
       CAST(0 AS money) AS [OtherReorderQty],
       CAST(0 AS money) AS [OtherOrderQty],
       CAST(0 AS money) AS [OtherStock],
       CAST(0 AS money) AS [UniversalRate],
       CAST(0 AS money) AS [UniversalDailyAvg],
       CAST(B.[ReorderLevel] AS money) AS [UniversalReorderQty],
       CAST(B.[OrderQuantity] AS money) AS [UniversalOrderQty],
       CAST(ISNULL(SS.[Stock], 0) AS money) AS [UniversalStock],
       0 AS [LastSupplierId],
       CAST('' AS varchar(250)) AS [LastSupplier],
       B.[Code] + ' ' + B.[Description] AS [Tags]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.Manufacturers AS J1 ON J1.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J3 ON J3.DepartmentId = J2.DepartmentId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = B.BrandId
OUTER APPLY (SELECT SUM(S.StockIn - S.StockOut) AS Stock, MAX(S.EnteredOn) AS LastDate FROM dbo.Stocks AS S WHERE S.ProductId = B.ProductId) AS SS;
GO

-- vw_BadStoreStocks: Products in stores whose stored balance (StockBalances) differs from their stock lines (stock in
-- less stock out); Quantity is the stock lines' quantity.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_BadStoreStocks]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[StoreId] AS [StoreId],
       SUM(B.[StockIn] - B.[StockOut]) AS [Quantity]
FROM dbo.Stocks AS B
GROUP BY B.[ProductId], B.[StoreId]
HAVING SUM(B.[StockIn] - B.[StockOut]) <> ISNULL((SELECT SUM(SB.[Balance]) FROM dbo.StockBalances AS SB
                                                 WHERE SB.ProductId = B.ProductId AND SB.StoreId = B.StoreId), 0);
GO

-- vw_xStocks: Stock of each product over all stores: stock in less stock out.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_xStocks]
AS
SELECT B.[ProductId] AS [ProductId],
       SUM(B.[StockIn] - B.[StockOut]) AS [Quantity]
FROM dbo.Stocks AS B
GROUP BY B.[ProductId];
GO

-- vw_PreStocks: Stock of each product as the stored balances (StockBalances, written by the stock-balance script) give it.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_PreStocks]
AS
SELECT B.[ProductId] AS [ProductId],
       J1.[Description] AS [Description],
       SUM(B.[Balance]) AS [Quantity]
FROM dbo.StockBalances AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
GROUP BY B.[ProductId], J1.[Description];
GO

-- vw_BankDeposits: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from BankDeposits and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.BankDepositView
CREATE VIEW dbo.[vw_BankDeposits]
AS
SELECT B.[Id] AS [Id],
       B.[Amount] AS [Amount],
       B.[Reference] AS [Reference],
       B.[AccountId] AS [AccountId],
       J1.[UniversalId] AS [AccountUId],
       J1.[Description] AS [Account],
       B.[CustomerId] AS [CustomerId],
       B.[PaidBy] AS [PaidBy],
       B.[Date] AS [Date],
       B.[StatusId] AS [StatusId],
       B.[Remarks] AS [Remarks],
       ISNULL(J8.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       B.[EnteredBy] AS [EnteredBy],
       B.[JournalId] AS [JournalId],
       0 AS [TypeId],
       CAST('' AS varchar(250)) AS [Type],
       J8.[ReceiptNo] AS [ReceiptNo],
       CAST(0 AS money) AS [TransactionAmount],
       CAST(0 AS money) AS [Cash],
       ISNULL(J3.[TransactorId], 0) AS [TransactorId],
       J7.[UniversalId] AS [TransactorUId],
       J7.[FullName] AS [Transactor],
       CAST('' AS varchar(250)) AS [CustomerName],
       ISNULL(J7.[StaffId], 0) AS [StaffId],
       CAST('' AS varchar(250)) AS [StaffUId],
       CAST('' AS varchar(250)) AS [Staff],
       ISNULL(J8.[PointOfSaleId], 0) AS [PointOfSaleId],
       J10.[Description] AS [PointOfSale],
       0 AS [StoreId],
       CAST('' AS varchar(250)) AS [Store],
       CAST(0 AS datetime) AS [TransactionDate],
       CAST(0 AS datetime) AS [TransactionOn],
       CAST('' AS varchar(250)) AS [TransactionBy],
       J8.[UniversalId] AS [JournalUId],
       B.[GatewayRef] AS [GatewayRef],
       B.[PaymentType] AS [PaymentType],
       ISNULL(B.[IsAuto], CAST(0 AS bit)) AS [IsAuto],
       CAST(0 AS bit) AS [Flagged],
       CAST(NULL AS datetime) AS [LockedTill],
       CAST(NULL AS int) AS [LockedById],
       CAST(NULL AS int) AS [InitiationSourceId],
       CAST(NULL AS int) AS [GatewayId],
       B.[HashKey] AS [HashKey],
       CAST('' AS varchar(250)) AS [Tags],
       B.[StatusId] AS [Status]
FROM dbo.BankDeposits AS B
LEFT OUTER JOIN dbo.Accounts AS J1 ON J1.AccountId = B.AccountId
LEFT OUTER JOIN dbo.Customers AS J3 ON J3.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.Transactors AS J7 ON J7.TransactorId = J3.TransactorId
LEFT OUTER JOIN dbo.Journals AS J8 ON J8.JournalId = B.JournalId
LEFT OUTER JOIN dbo.PointOfSales AS J10 ON J10.PointOfSaleId = J8.PointOfSaleId;
GO

-- vw_Brands: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Brands and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.BrandView
CREATE VIEW dbo.[vw_Brands]
AS
SELECT B.[Id] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[ManufacturerId] AS [ManufacturerId],
       J3.[UniversalId] AS [ManufacturerUId],
       J3.[Name] AS [Manufacturer],
       B.[CategoryId] AS [CategoryId],
       J1.[UniversalId] AS [CategoryUId],
       J1.[Description] AS [Category],
       ISNULL(J1.[DepartmentId], 0) AS [DepartmentId],
       J2.[UniversalId] AS [DepartmentUId],
       J2.[Description] AS [Department],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Brands AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId;
GO

-- vw_CachedProductStatsThisOutlet: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CachedProductStatsThisOutlet]
AS
SELECT 0 AS [ProductId],
       CAST('' AS varchar(250)) AS [ProductUId],
       CAST(0 AS float) AS [Rate],
       CAST(0 AS datetime) AS [StartDate],
       0 AS [Days],
       CAST(0 AS float) AS [DailyRate]
WHERE 1 = 0;
GO

-- vw_CachedProductUniStats: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CachedProductUniStats]
AS
SELECT CAST('' AS varchar(250)) AS [ProductUId],
       CAST(0 AS float) AS [Rate],
       CAST(0 AS datetime) AS [StartDate],
       CAST('' AS varchar(250)) AS [CumulativeCategory],
       CAST('' AS varchar(250)) AS [DemandDaysCategory],
       0 AS [Days],
       0 AS [DemandDays],
       CAST(0 AS float) AS [TotalDemand],
       CAST(0 AS float) AS [MaxDemand],
       CAST(0 AS float) AS [MeanDemand],
       CAST(0 AS float) AS [PercentageProfit],
       CAST(0 AS float) AS [DemandDaysPercent]
WHERE 1 = 0;
GO

-- vw_Categories: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Categories and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Categories]
AS
SELECT B.[CategoryId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Description] AS [Description],
       B.[DepartmentId] AS [DepartmentId],
       J1.[Description] AS [Department],
       B.[Margin] AS [Margin],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Categories AS B
LEFT OUTER JOIN dbo.Departments AS J1 ON J1.DepartmentId = B.DepartmentId;
GO

-- vw_Departments: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Departments and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Departments]
AS
SELECT B.[DepartmentId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Description] AS [Description],
       B.[Margin] AS [Margin],
       B.[Taxable] AS [Taxable],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Departments AS B;
GO

-- vw_Manufacturers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Manufacturers and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Manufacturers]
AS
SELECT B.[ManufacturerId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Name] AS [Name],
       CAST('' AS varchar(250)) AS [Description],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Manufacturers AS B;
GO

-- vw_Services: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Services and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Services]
AS
SELECT B.[ServiceId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[DepartmentId] AS [DepartmentId],
       J1.[Description] AS [Department],
       B.[Cost] AS [Cost],
       B.[Price] AS [Price],
       B.[Active] AS [Active],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Services AS B
LEFT OUTER JOIN dbo.Departments AS J1 ON J1.DepartmentId = B.DepartmentId;
GO

-- vw_ClosingStockDate: The closing date the stock valuation last set (dbo.UpdateClosingDate keeps it in AppConfig).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ClosingStockDate]
AS
SELECT TOP(1) B.[DailyTaskLastDate] AS [Date]
FROM dbo.AppConfig AS B;
GO

-- vw_CloudLedgerBalances: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudLedgerBalances]
AS
SELECT 0 AS [LocalAccountId],
       CAST(0 AS datetime) AS [EnteredOn],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudLoyalBalances: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudLoyalBalances]
AS
SELECT 0 AS [LocalCustomerId],
       CAST(0 AS datetime) AS [EnteredOn],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudOutletStocks: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudOutletStocks]
AS
SELECT 0 AS [ProductId],
       CAST(0 AS datetime) AS [Validity],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudProductStats: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudProductStats]
AS
SELECT 0 AS [ProductId],
       CAST(0 AS datetime) AS [Date],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudReservations: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudReservations]
AS
SELECT 0 AS [Id],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudRooms: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudRooms]
AS
SELECT 0 AS [Id],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudStocks: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudStocks]
AS
SELECT 0 AS [Id],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudTransactorBalances: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudTransactorBalances]
AS
SELECT 0 AS [LocalTransactorId],
       CAST(0 AS datetime) AS [EnteredOn],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_CloudTranxUploadBatch: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as ValbeVan.Objects.TransactionUploadBatchModel
CREATE VIEW dbo.[vw_CloudTranxUploadBatch]
AS
SELECT 0 AS [TypeId],
       CAST('' AS varchar(250)) AS [Id],
       CAST('' AS varchar(250)) AS [UploadScript]
WHERE 1 = 0;
GO

-- vw_Consultations: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Consultations and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.ConsultationView
CREATE VIEW dbo.[vw_Consultations]
AS
SELECT B.[Id] AS [Id],
       B.[Age] AS [Age],
       J2.[Description] AS [BloodGroup],
       B.[Code] AS [Code],
       0 AS [CurrentAge],
       B.[Description] AS [Description],
       CAST('' AS varchar(250)) AS [Doctor],
       B.[EndDate] AS [EndDate],
       J1.[FullName] AS [FullName],
       J4.[Description] AS [Gender],
       J5.[Description] AS [Genotype],
       CAST('' AS varchar(250)) AS [HasVitals],
       J6.[Description] AS [Marital],
       B.[PatientId] AS [PatientId],
       B.[StartDate] AS [StartDate],
       CAST('' AS varchar(250)) AS [Status],
       CAST('' AS varchar(250)) AS [Tags],
       J1.[GenderId] AS [GenderId],
       J1.[BloodGroupId] AS [BloodGroupId],
       J1.[MaritalId] AS [MaritalId],
       J1.[GenotypeId] AS [GenotypeId],
       B.[IsClosed] AS [IsClosed],
       B.[TypeId] AS [TypeId]
FROM dbo.Consultations AS B
LEFT OUTER JOIN dbo.Patients AS J1 ON J1.PatientId = B.PatientId
LEFT OUTER JOIN dbo.BloodGroups AS J2 ON J2.BloodGroupId = J1.BloodGroupId
LEFT OUTER JOIN dbo.Genders AS J4 ON J4.GenderId = J1.GenderId
LEFT OUTER JOIN dbo.Genotypes AS J5 ON J5.GenotypeId = J1.GenotypeId
LEFT OUTER JOIN dbo.Maritals AS J6 ON J6.MaritalId = J1.MaritalId;
GO

-- vw_Coupons: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Coupons and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.CouponStats
CREATE VIEW dbo.[vw_Coupons]
AS
SELECT B.[CustomerId] AS [CustomerId],
       CAST('' AS varchar(250)) AS [CustomerUId],
       B.[Code] AS [Code],
       J1.[FullName] AS [FullName],
       CAST(0 AS money) AS [Credit],
       CAST(0 AS money) AS [Debit],
       0 AS [Count],
       0 AS [TransactionCount],
       0 AS [CouponCount],
       CAST(0 AS datetime) AS [StartDate],
       CAST(0 AS datetime) AS [EndDate],
       B.[CouponId] AS [Id],
       B.[EnteredOn] AS [EnteredOn],
       B.[RedeemedOn] AS [RedeemedOn]
FROM dbo.Coupons AS B
LEFT OUTER JOIN dbo.Customers AS J1 ON J1.CustomerId = B.CustomerId;
GO

-- vw_CustomerSalesSummary: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Customers and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.CustomerSalesSummary
CREATE VIEW dbo.[vw_CustomerSalesSummary]
AS
SELECT CAST(0 AS datetime) AS [LastDate],
       0 AS [Validity],
       CAST(0 AS money) AS [TotalAmount],
       CAST(0 AS money) AS [BaseAmount],
       CAST(0 AS real) AS [AmountPercent],
       0 AS [TotalCount],
       0 AS [BaseCount],
       CAST(0 AS real) AS [CountPercent],
       CAST(0 AS money) AS [TotalAverage],
       CAST(0 AS money) AS [BaseAverage],
       CAST(0 AS real) AS [AveragePercent],
       B.[CustomerId] AS [Id],
       CAST('' AS varchar(250)) AS [UniversalId],
       B.[Code] AS [Code],
       J3.[FirstName] AS [FirstName],
       J3.[LastName] AS [LastName],
       B.[FullName] AS [FullName],
       J3.[Address] AS [Address],
       J3.[MobileNo] AS [MobileNo],
       J3.[EmailAddress] AS [EmailAddress],
       B.[Birthday] AS [Birthday],
       CAST('' AS varchar(250)) AS [BirthdayCode],
       CAST('' AS varchar(250)) AS [BirthDayMonth],
       CAST(NULL AS int) AS [BirthdayWeek],
       CAST(NULL AS datetime) AS [BirthdayThisYear],
       B.[CreditLimit] AS [CreditLimit],
       B.[DaysLimit] AS [DaysLimit],
       B.[ExemptTax] AS [ExemptTax],
       B.[CreatedOn] AS [CreatedOn],
       CAST(0 AS bit) AS [IsCredit],
       CAST('' AS varchar(250)) AS [CreatedOutletId],
       CAST('' AS varchar(250)) AS [CreatedAt],
       B.[PriceProfileId] AS [PriceProfileId],
       J8.[Description] AS [PriceProfile],
       CAST(0 AS bit) AS [IsLoyal],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Guests AS J1 ON J1.Id = B.GuestId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.PriceProfiles AS J8 ON J8.ProfileId = B.PriceProfileId;
GO

-- vw_Customers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Customers and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.CustomerView
CREATE VIEW dbo.[vw_Customers]
AS
SELECT B.[CustomerId] AS [Id],
       CAST('' AS varchar(250)) AS [UniversalId],
       B.[Code] AS [Code],
       J3.[FirstName] AS [FirstName],
       J3.[LastName] AS [LastName],
       B.[FullName] AS [FullName],
       J3.[Address] AS [Address],
       J3.[MobileNo] AS [MobileNo],
       J3.[EmailAddress] AS [EmailAddress],
       B.[Birthday] AS [Birthday],
       CAST('' AS varchar(250)) AS [BirthdayCode],
       CAST('' AS varchar(250)) AS [BirthDayMonth],
       CAST(NULL AS int) AS [BirthdayWeek],
       CAST(NULL AS datetime) AS [BirthdayThisYear],
       B.[CreditLimit] AS [CreditLimit],
       B.[DaysLimit] AS [DaysLimit],
       B.[ExemptTax] AS [ExemptTax],
       B.[CreatedOn] AS [CreatedOn],
       CAST(0 AS bit) AS [IsCredit],
       CAST('' AS varchar(250)) AS [CreatedOutletId],
       CAST('' AS varchar(250)) AS [CreatedAt],
       B.[PriceProfileId] AS [PriceProfileId],
       J8.[Description] AS [PriceProfile],
       CAST(0 AS bit) AS [IsLoyal],
       CAST('' AS varchar(250)) AS [Tags],
       B.[CustomerId] AS [CustomerId],
       B.[TransactorId] AS [TransactorId],
       B.[Active] AS [Active],
       CAST(0 AS datetime) AS [UpdatedOn]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Guests AS J1 ON J1.Id = B.GuestId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.PriceProfiles AS J8 ON J8.ProfileId = B.PriceProfileId;
GO

-- vw_EmptyCostStockProducts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Products and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.EmptyCostStockProduct
CREATE VIEW dbo.[vw_EmptyCostStockProducts]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[UniversalId] AS [UniversalId]
FROM dbo.Products AS B;
GO

-- vw_GenerateOrderItems: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_GenerateOrderItems]
AS
SELECT 0 AS [ProductId],
       0 AS [StoreId],
       CAST(0 AS float) AS [Factor]
WHERE 1 = 0;
GO

-- vw_GroupedTempItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WholeSales and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_GroupedTempItems]
AS
SELECT B.[ProductId] AS [ProductId],
       0 AS [StoreId],
       B.[Quantity] AS [Quantity],
       CAST(0 AS float) AS [CurrentStock],
       CAST(0 AS datetime) AS [Expiry],
       B.[Active] AS [Active]
FROM dbo.WholeSales AS B;
GO

-- vw_Guests: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Guests and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.GuestView
CREATE VIEW dbo.[vw_Guests]
AS
SELECT B.[IdTypeId] AS [IdTypeId],
       B.[IdNo] AS [IdNo],
       B.[IssueDate] AS [IssueDate],
       B.[ExpiryDate] AS [ExpiryDate],
       CAST('' AS varchar(250)) AS [LicensePlate],
       B.[Nationality] AS [Nationality],
       B.[GenderId] AS [GenderId],
       J5.[Description] AS [Gender],
       B.[IdFileName] AS [IdFileName],
       B.[Id] AS [Id],
       CAST('' AS varchar(250)) AS [UniversalId],
       J1.[Code] AS [Code],
       J4.[FirstName] AS [FirstName],
       J4.[LastName] AS [LastName],
       B.[FullName] AS [FullName],
       J4.[Address] AS [Address],
       J4.[MobileNo] AS [MobileNo],
       J4.[EmailAddress] AS [EmailAddress],
       J1.[Birthday] AS [Birthday],
       CAST('' AS varchar(250)) AS [BirthdayCode],
       CAST('' AS varchar(250)) AS [BirthDayMonth],
       CAST(NULL AS int) AS [BirthdayWeek],
       CAST(NULL AS datetime) AS [BirthdayThisYear],
       ISNULL(J1.[CreditLimit], CAST(0 AS money)) AS [CreditLimit],
       ISNULL(J1.[DaysLimit], 0) AS [DaysLimit],
       ISNULL(J1.[ExemptTax], CAST(0 AS bit)) AS [ExemptTax],
       ISNULL(J1.[CreatedOn], CAST(0 AS datetime)) AS [CreatedOn],
       CAST(0 AS bit) AS [IsCredit],
       CAST('' AS varchar(250)) AS [CreatedOutletId],
       CAST('' AS varchar(250)) AS [CreatedAt],
       J1.[PriceProfileId] AS [PriceProfileId],
       J3.[Description] AS [PriceProfile],
       CAST(0 AS bit) AS [IsLoyal],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Guests AS B
LEFT OUTER JOIN dbo.Customers AS J1 ON J1.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.PriceProfiles AS J3 ON J3.ProfileId = J1.PriceProfileId
LEFT OUTER JOIN dbo.Transactors AS J4 ON J4.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.Genders AS J5 ON J5.GenderId = B.GenderId;
GO

-- vw_Infractions: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Infractions and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.InfractionView
CREATE VIEW dbo.[vw_Infractions]
AS
SELECT B.[Id] AS [Id],
       B.[Date] AS [Date],
       B.[Description] AS [Description],
       B.[EnteredOn] AS [EnteredOn],
       B.[Notified] AS [Notified],
       B.[Remarks] AS [Remarks],
       B.[ResolveId] AS [ResolveId],
       B.[ResolvedBy] AS [ResolvedBy],
       B.[ResolvedOn] AS [ResolvedOn],
       B.[ReviewedBy] AS [ReviewedBy],
       B.[ReviewedId] AS [ReviewedId],
       B.[ReviewedOn] AS [ReviewedOn],
       CAST('' AS varchar(250)) AS [Staff],
       B.[StaffId] AS [StaffId],
       CAST('' AS varchar(250)) AS [StaffUId],
       B.[Status] AS [Status],
       0 AS [StatusId],
       CAST('' AS varchar(250)) AS [Tags],
       0 AS [Type],
       B.[TypeId] AS [TypeId],
       B.[UniversalId] AS [UniversalId],
       B.[UserId] AS [UserId],
       0 AS [UserUId],
       CAST(B.[Value] AS int) AS [Value],
       J5.[Username] AS [User]
FROM dbo.Infractions AS B
LEFT OUTER JOIN dbo.Users AS J5 ON J5.UserId = B.UserId;
GO

-- vw_IntegratedOutlets: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_IntegratedOutlets]
AS
SELECT CAST('' AS varchar(250)) AS [Id],
       CAST('' AS varchar(250)) AS [Description]
WHERE 1 = 0;
GO

-- vw_InvoiceItemPicks: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from InvoiceItemPicks and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_InvoiceItemPicks]
AS
SELECT B.[InvoiceItemPickId] AS [Id],
       0 AS [InvoiceId],
       0 AS [SalesItemId],
       0 AS [SalesItemTypeId],
       B.[StaffId] AS [StaffId],
       CAST('' AS varchar(250)) AS [Staff],
       CAST(B.[Quantity] AS float) AS [Quantity]
FROM dbo.InvoiceItemPicks AS B;
GO

-- vw_InvoiceItemUnits: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ProductFormulas and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_InvoiceItemUnits]
AS
SELECT B.[Id] AS [Id],
       0 AS [InvoiceId],
       B.[ProductId] AS [ProductId],
       J1.[Description] AS [Description],
       J1.[Unit] AS [Unit],
       B.[Quantity] AS [Quantity]
FROM dbo.ProductFormulas AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId;
GO

-- vw_InvoiceItems: Invoice lines with their product, price (the deal price when set) and total.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_InvoiceItems]
AS
SELECT I.ItemId AS Id, I.ItemId, I.InvoiceId, V.InvoiceNo, I.ProductId AS SalesItemId, 0 AS SalesItemTypeId, I.ProductId,
       P.Code, P.Description, I.BatchNo, I.Quantity, P.Price, I.DealPrice,
       CAST(I.Quantity * CASE WHEN I.DealPrice > 0 THEN I.DealPrice ELSE P.Price END AS money) AS Total,
       ISNULL(T.StoreId, 0) AS StoreId, ISNULL(X.Quantity, 0) AS Stock,
       CAST(0 AS float) AS Picked, I.IsWholeSale, I.WholeSaleId,
       CAST('Product' AS varchar(20)) AS SalesItemType -- every line is a product (SalesItemTypeId 0)
FROM dbo.InvoiceItems AS I
INNER JOIN dbo.Invoices AS V ON I.InvoiceId = V.InvoiceId
INNER JOIN dbo.Products AS P ON I.ProductId = P.ProductId
OUTER APPLY (SELECT dbo.GetFirstShop() AS StoreId) AS T
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = I.ProductId AND X.StoreId = T.StoreId;
GO

-- vw_Invoices: Invoices with their item count and total (the sum of their items).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Invoices]
AS
SELECT V.InvoiceId AS Id, V.InvoiceNo, V.TypeId, V.StatusId, V.StatusDescription AS Status, V.CustomerId, V.Customer,
       V.Description, V.EnteredBy, V.EnteredOn, V.IsWholeSale, V.Packed, V.PrintCount,
       ISNULL(X.ItemCount, 0) AS ItemCount, ISNULL(X.Total, 0) AS Total, 0 AS CustomerRank
FROM dbo.Invoices AS V
LEFT OUTER JOIN (SELECT InvoiceId, COUNT(*) AS ItemCount, SUM(Total) AS Total FROM dbo.vw_InvoiceItems GROUP BY InvoiceId) AS X ON X.InvoiceId = V.InvoiceId;
GO

-- vw_JournalPayments: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from TaxedTransactions and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_JournalPayments]
AS
SELECT B.[TaxedTransactionId] AS [Id],
       B.[JournalId] AS [JournalId],
       B.[CashPayment] AS [CashPayment],
       B.[CardPayment] AS [CardPayment],
       B.[ChequePayment] AS [ChequePayment],
       B.[BankPayment] AS [BankPayment],
       B.[CreditPayment] AS [CreditPayment],
       B.[WebPayment] AS [WebPayment]
FROM dbo.TaxedTransactions AS B;
GO

-- vw_OJournalServices: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Presales and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Data.Local.Entities.OJournalService
CREATE VIEW dbo.[vw_OJournalServices]
AS
SELECT B.[JournalId] AS [JournalId],
       J1.[UniversalId] AS [JournalUId],
       CAST('' AS varchar(250)) AS [ServiceId],
       CAST(0 AS money) AS [Cost],
       B.[Price] AS [Price],
       B.[Quantity] AS [Quantity],
       B.[Discount] AS [Discount],
       B.[Gross] AS [Gross],
       B.[Net] AS [Net],
       B.[Profit] AS [Profit],
       B.[TotalCost] AS [TotalCost]
FROM dbo.Presales AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId;
GO

-- vw_OStocks: The stock lines of each journal as the cloud upload (SqlGenerator) writes them: product, staff and
-- journal by universal id; Gross the quantity moved at the line's price, Discount its percent discount, Net the
-- rest, TotalCost the quantity at the line's margin cost (else the product's cost), Profit Net less TotalCost and
-- Tax the line's StockTaxes.
-- rows read as ValbeVan.Sync.Data.Local.Entities.OStock
CREATE VIEW dbo.[vw_OStocks]
AS
SELECT B.[JournalId] AS [JournalId],
       J10.[UniversalId] AS [JournalUId],
       B.[TypeId] AS [TypeId],
       CAST(J1.[UniversalId] AS varchar(250)) AS [ProductId],
       B.[StockIn] AS [StockIn],
       B.[StockOut] AS [StockOut],
       CAST(ABS(B.[StockIn] - B.[StockOut]) * B.[Price] AS money) AS [Gross],
       CAST(ABS(B.[StockIn] - B.[StockOut]) * ISNULL(B.[MarginCost], J1.[Cost]) AS money) AS [TotalCost],
       CAST(J2.[UniversalId] AS varchar(250)) AS [StaffId],
       CAST(ABS(B.[StockIn] - B.[StockOut]) * B.[Price] * B.[PercentDiscount] / 100 AS money) AS [Discount],
       CAST(ABS(B.[StockIn] - B.[StockOut]) * B.[Price] * (1 - B.[PercentDiscount] / 100) AS money) AS [Net],
       B.[Price] AS [Price],
       CAST(ABS(B.[StockIn] - B.[StockOut]) * (B.[Price] * (1 - B.[PercentDiscount] / 100) - ISNULL(B.[MarginCost], J1.[Cost])) AS money) AS [Profit],
       ISNULL((SELECT SUM(T.[Tax]) FROM dbo.StockTaxes AS T WHERE T.StockId = B.StockId), CAST(0 AS money)) AS [Tax]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.Journals AS J10 ON J10.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = B.StaffId;
GO

-- vw_PreThisOutletStoreStocks: Every product in every store of this database with its universal id, its stock there
-- (vw_xStoreStocks; 0 when none) and its cost.
-- rows read as ValbeVan.Sync.Data.Local.Entities.ProductStoreStock
CREATE VIEW dbo.[vw_PreThisOutletStoreStocks]
AS
SELECT P.[ProductId] AS [ProductId],
       P.[UniversalId] AS [UniversalId],
       T.[StoreId] AS [StoreId],
       CAST(ISNULL(X.[Quantity], 0) AS money) AS [Quantity],
       P.[Cost] AS [CostPrice]
FROM dbo.Products AS P
CROSS JOIN dbo.Stores AS T
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = P.ProductId AND X.StoreId = T.StoreId;
GO

-- vw_StoresWithTransit: Plainest definition: the code shows no logic for a transit store; the view returns the stores.
-- rows read as ValbeVan.Sync.Data.Local.Entities.StoresWithTransit and Store (Stocks.GetStoresWithTransit)
CREATE VIEW dbo.[vw_StoresWithTransit]
AS
SELECT B.[StoreId] AS [StoreId],
       B.[Name] AS [Name],
       ISNULL(B.[Active], CAST(0 AS bit)) AS [Active],
       ISNULL(B.[AllowSales], CAST(0 AS bit)) AS [AllowSales],
       ISNULL(B.[IsControlled], CAST(0 AS bit)) AS [IsControlled],
       ISNULL(B.[OutletId], 0) AS [OutletId],
       B.[UpdatedBy] AS [UpdatedBy],
       ISNULL(B.[UpdatedOn], CAST(0 AS datetime)) AS [UpdatedOn]
FROM dbo.Stores AS B;
GO

-- vw_OnlineAttributeValues: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from UserGroups and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.AttributeValue
CREATE VIEW dbo.[vw_OnlineAttributeValues]
AS
SELECT B.[Id] AS [Id],
       0 AS [AttributeId],
       B.[Description] AS [Description],
       B.[UniversalId] AS [UniversalId]
FROM dbo.UserGroups AS B;
GO

-- vw_OnlineAttributes: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from UserGroups and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.Attribute
CREATE VIEW dbo.[vw_OnlineAttributes]
AS
SELECT B.[Id] AS [Id],
       B.[Description] AS [Description],
       0 AS [ControlType],
       B.[UniversalId] AS [UniversalId]
FROM dbo.UserGroups AS B;
GO

-- vw_OnlineBrands: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Brands and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.Brand
CREATE VIEW dbo.[vw_OnlineBrands]
AS
SELECT B.[Id] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[CategoryId] AS [CategoryId],
       J1.[UniversalId] AS [CategoryUId],
       J1.[Description] AS [Category],
       B.[ManufacturerId] AS [ManufacturerId],
       J3.[UniversalId] AS [ManufacturerUId],
       J3.[Name] AS [Manufacturer]
FROM dbo.Brands AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId;
GO

-- vw_OnlineCategories: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Categories and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.Category
CREATE VIEW dbo.[vw_OnlineCategories]
AS
SELECT B.[CategoryId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Description] AS [Description]
FROM dbo.Categories AS B;
GO

-- vw_OnlineManufacturers: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Manufacturers and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.Manufacturer
CREATE VIEW dbo.[vw_OnlineManufacturers]
AS
SELECT B.[ManufacturerId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Name] AS [Name]
FROM dbo.Manufacturers AS B;
GO

-- vw_OnlinePrices: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PriceProfileItems and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.PriceItem
CREATE VIEW dbo.[vw_OnlinePrices]
AS
SELECT B.[ProfileId] AS [ProfileId],
       B.[Description] AS [Description],
       B.[ProductId] AS [ProductId],
       J1.[UniversalId] AS [ProductUId],
       B.[Price] AS [Price]
FROM dbo.PriceProfileItems AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId;
GO

-- vw_OnlineProductAttributes: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as ValbeVan.Sync.Web.Models.ProductAttribute
CREATE VIEW dbo.[vw_OnlineProductAttributes]
AS
SELECT 0 AS [ProductId],
       0 AS [AttributeId]
WHERE 1 = 0;
GO

-- vw_OnlineProducts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Products and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Sync.Web.Models.Product
CREATE VIEW dbo.[vw_OnlineProducts]
AS
SELECT B.[ProductId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[GenericName] AS [GenericName],
       B.[BrandId] AS [BrandId],
       J4.[UniversalId] AS [BrandUId],
       CAST('' AS varchar(250)) AS [BrandCode],
       J4.[Description] AS [Brand],
       B.[CategoryId] AS [CategoryId],
       J2.[UniversalId] AS [CategoryUId],
       J2.[Description] AS [Category],
       B.[ManufacturerId] AS [ManufacturerId],
       J1.[UniversalId] AS [ManufacturerUId],
       J1.[Name] AS [Manufacturer],
       B.[Cost] AS [Cost],
       B.[Price] AS [Price],
       0 AS [Quantity],
       B.[Active] AS [Active],
       B.[Taxable] AS [Taxable],
       B.[Watched] AS [Watched],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.Manufacturers AS J1 ON J1.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = B.BrandId;
GO

-- vw_OnlineWholesaleItems: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WholesaleItems and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.OnlineWholesaleItem
CREATE VIEW dbo.[vw_OnlineWholesaleItems]
AS
SELECT B.[WholesaleItemId] AS [Id],
       CAST('' AS varchar(250)) AS [UniversalId],
       B.[ProductId] AS [ProductId],
       J4.[UniversalId] AS [ProductUId],
       CAST('' AS varchar(250)) AS [ProductCode],
       B.[Code] AS [Code],
       B.[Name] AS [Name],
       B.[Description] AS [Description],
       CAST(B.[Threshold] AS money) AS [Threshold],
       B.[CostPrice] AS [CostPrice],
       B.[Price] AS [Price],
       ISNULL(J10.[RetailPrice], CAST(0 AS money)) AS [RetailPrice],
       B.[Product] AS [Product],
       J4.[GenericName] AS [GenericName],
       J4.[Unit] AS [Unit],
       J4.[BrandId] AS [BrandId],
       J5.[UniversalId] AS [BrandUId],
       CAST('' AS varchar(250)) AS [BrandCode],
       J5.[Description] AS [Brand],
       B.[ManufacturerId] AS [ManufacturerId],
       J3.[UniversalId] AS [ManufacturerUId],
       J3.[Name] AS [Manufacturer],
       B.[CategoryId] AS [CategoryId],
       J1.[UniversalId] AS [CategoryUId],
       J1.[Description] AS [Category],
       B.[DepartmentId] AS [DepartmentId],
       J2.[UniversalId] AS [DepartmentUId],
       J2.[Description] AS [Department],
       ISNULL(J4.[RawMaterial], CAST(0 AS bit)) AS [RawMaterial],
       B.[Taxable] AS [Taxable],
       B.[Watched] AS [Watched],
       B.[AllowFractions] AS [AllowFractions],
       ISNULL(J4.[Online], CAST(0 AS bit)) AS [Online],
       CAST(0 AS bit) AS [ProductOnline],
       B.[Tags] AS [Tags]
FROM dbo.WholesaleItems AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Products AS J4 ON J4.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Brands AS J5 ON J5.Id = J4.BrandId
LEFT OUTER JOIN dbo.WholeSales AS J10 ON J10.WholeSaleId = B.WholeSaleId;
GO

-- vw_OrderItems_: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from OrderItems and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_OrderItems_]
AS
SELECT J1.[OrderNo] AS [OrderNo],
       CAST('' AS varchar(250)) AS [TransferNo],
       B.[ProductId] AS [ProductId],
       B.[Quantity] AS [Quantity]
FROM dbo.OrderItems AS B
LEFT OUTER JOIN dbo.Orders AS J1 ON J1.OrderId = B.OrderId;
GO

-- vw_OutletStocks_: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from OutletStocks and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_OutletStocks_]
AS
SELECT 0 AS [OutletId],
       CAST('' AS varchar(250)) AS [Outlet],
       0 AS [ProductId],
       CAST('' AS varchar(250)) AS [Code],
       CAST('' AS varchar(250)) AS [Description],
       CAST(0 AS money) AS [CostPrice],
       CAST(0 AS float) AS [Quantity],
       CAST(0 AS float) AS [DailyRate]
FROM dbo.OutletStocks AS B;
GO

-- vw_Patients: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Patients and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.PatientView
CREATE VIEW dbo.[vw_Patients]
AS
SELECT B.[Age] AS [Age],
       B.[BirthDate] AS [BirthDate],
       B.[GenderId] AS [GenderId],
       J6.[Description] AS [Gender],
       B.[MaritalId] AS [MaritalId],
       J8.[Description] AS [Marital],
       B.[BloodGroupId] AS [BloodGroupId],
       J1.[Description] AS [BloodGroup],
       B.[GenotypeId] AS [GenotypeId],
       J7.[Description] AS [Genotype],
       B.[NOKName] AS [NOKName],
       B.[NOKPhone] AS [NOKPhone],
       B.[NOKRelationship] AS [NOKRelationship],
       B.[PatientId] AS [Id],
       CAST('' AS varchar(250)) AS [UniversalId],
       B.[Code] AS [Code],
       J5.[FirstName] AS [FirstName],
       J5.[LastName] AS [LastName],
       B.[FullName] AS [FullName],
       J5.[Address] AS [Address],
       J5.[MobileNo] AS [MobileNo],
       J5.[EmailAddress] AS [EmailAddress],
       J2.[Birthday] AS [Birthday],
       CAST('' AS varchar(250)) AS [BirthdayCode],
       CAST('' AS varchar(250)) AS [BirthDayMonth],
       CAST(NULL AS int) AS [BirthdayWeek],
       CAST(NULL AS datetime) AS [BirthdayThisYear],
       ISNULL(J2.[CreditLimit], CAST(0 AS money)) AS [CreditLimit],
       ISNULL(J2.[DaysLimit], 0) AS [DaysLimit],
       ISNULL(J2.[ExemptTax], CAST(0 AS bit)) AS [ExemptTax],
       B.[CreatedOn] AS [CreatedOn],
       CAST(0 AS bit) AS [IsCredit],
       CAST('' AS varchar(250)) AS [CreatedOutletId],
       CAST('' AS varchar(250)) AS [CreatedAt],
       J2.[PriceProfileId] AS [PriceProfileId],
       J4.[Description] AS [PriceProfile],
       CAST(0 AS bit) AS [IsLoyal],
       CAST('' AS varchar(250)) AS [Tags],
       B.[PatientId] AS [PatientId]
FROM dbo.Patients AS B
LEFT OUTER JOIN dbo.BloodGroups AS J1 ON J1.BloodGroupId = B.BloodGroupId
LEFT OUTER JOIN dbo.Customers AS J2 ON J2.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.PriceProfiles AS J4 ON J4.ProfileId = J2.PriceProfileId
LEFT OUTER JOIN dbo.Transactors AS J5 ON J5.TransactorId = J2.TransactorId
LEFT OUTER JOIN dbo.Genders AS J6 ON J6.GenderId = B.GenderId
LEFT OUTER JOIN dbo.Genotypes AS J7 ON J7.GenotypeId = B.GenotypeId
LEFT OUTER JOIN dbo.Maritals AS J8 ON J8.MaritalId = B.MaritalId;
GO

-- vw_PayrollAdjustments: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PayrollAdjustments and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.PayrollAdjustmentView
CREATE VIEW dbo.[vw_PayrollAdjustments]
AS
SELECT B.[AdjustmentId] AS [Id],
       J2.[Description] AS [Description],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       B.[Date] AS [Date],
       B.[StaffId] AS [StaffId],
       CAST('' AS varchar(250)) AS [StaffUId],
       CAST('' AS varchar(250)) AS [FirstName],
       CAST('' AS varchar(250)) AS [LastName],
       CAST('' AS varchar(250)) AS [FullName],
       ISNULL(J1.[DesignationId], 0) AS [DesignationId],
       J3.[Description] AS [Designation],
       ISNULL(J1.[OutletId], 0) AS [OutletId],
       J4.[Description] AS [Outlet],
       CAST(0 AS bit) AS [Active],
       ISNULL(J1.[Disengaged], CAST(0 AS bit)) AS [Disengaged],
       J1.[DisengagementRemarks] AS [DisengagementRemarks],
       B.[EnteredBy] AS [EnteredBy],
       B.[EnteredOn] AS [EnteredOn],
       CAST('' AS varchar(250)) AS [Tags]
FROM dbo.PayrollAdjustments AS B
LEFT OUTER JOIN dbo.Staffs AS J1 ON J1.StaffId = B.StaffId
LEFT OUTER JOIN dbo.Qualifications AS J2 ON J2.QualificationId = J1.QualificationId
LEFT OUTER JOIN dbo.Designations AS J3 ON J3.DesignationId = J1.DesignationId
LEFT OUTER JOIN dbo.Outlets AS J4 ON J4.OutletId = J1.OutletId;
GO

-- vw_PreProductLocations: The location of each product (ProductLocations) with its store (Locations).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_PreProductLocations]
AS
SELECT B.[ProductId] AS [ProductId],
       J1.[StoreId] AS [StoreId],
       B.[LocationId] AS [LocationId],
       J1.[Description] AS [Location]
FROM dbo.ProductLocations AS B
INNER JOIN dbo.Locations AS J1 ON J1.LocationId = B.LocationId;
GO

-- vw_PreStaffScores: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from JournalAssists and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_PreStaffScores]
AS
SELECT B.[StaffId] AS [StaffId],
       0 AS [TypeId],
       B.[Date] AS [Date],
       B.[Count] AS [Count],
       B.[Amount] AS [Amount]
FROM dbo.JournalAssists AS B;
GO

-- vw_PreThisOutletStocks: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_PreThisOutletStocks]
AS
SELECT 0 AS [ProductId],
       0 AS [StoreId],
       0 AS [OutletId],
       CAST(0 AS float) AS [DailyRate]
WHERE 1 = 0;
GO

-- vw_PriceProfileProducts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from PriceProfileProducts and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Entities.PriceProfileItem
CREATE VIEW dbo.[vw_PriceProfileProducts]
AS
SELECT 0 AS [PriceProfileItemId],
       J1.[Description] AS [Description],
       B.[Price] AS [Price],
       B.[ProductId] AS [ProductId],
       CAST('' AS varchar(250)) AS [Profile],
       B.[ProfileId] AS [ProfileId],
       CAST('' AS varchar(250)) AS [Tags],
       B.[PreferredPrice] AS [PreferredPrice],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn]
FROM dbo.PriceProfileProducts AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId;
GO

-- vw_ProductLastDates: The last stock movement of each product.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductLastDates]
AS
SELECT ProductId, MAX(EnteredOn) AS LastDate FROM dbo.Stocks GROUP BY ProductId;
GO

-- vw_ProductLogs: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as ValbeVan.Data.ProductLogView
CREATE VIEW dbo.[vw_ProductLogs]
AS
SELECT CAST(0 AS datetime) AS [Date],
       CAST('' AS varchar(250)) AS [Description],
       CAST('' AS varchar(250)) AS [Details],
       CAST('' AS varchar(250)) AS [Staff],
       0 AS [ProductId],
       CAST(NULL AS int) AS [StaffId]
WHERE 1 = 0;
GO

-- vw_ProductStatCumulativeValues: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductStatCumulativeValues]
AS
SELECT 0 AS [ProductId],
       CAST('' AS varchar(250)) AS [ProductUId],
       0 AS [OutletId],
       CAST(0 AS float) AS [TotalProfit],
       CAST(0 AS float) AS [OverallProfit],
       CAST(0 AS float) AS [PercentageProfit],
       CAST(0 AS float) AS [AccumulatedPercentageProfit]
WHERE 1 = 0;
GO

-- vw_ProductStatDailyRates: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductStatDailyRates]
AS
SELECT 0 AS [ProductId],
       CAST('' AS varchar(250)) AS [UniversalId],
       CAST(0 AS float) AS [DailyRate],
       0 AS [Days],
       0 AS [DemandDays],
       CAST(0 AS float) AS [TotalDemand],
       CAST(0 AS float) AS [MaxDemand],
       CAST(0 AS float) AS [MeanDemand],
       CAST(0 AS float) AS [FlatAverage],
       CAST(0 AS float) AS [FlatMax],
       CAST(0 AS float) AS [FlatMode],
       0 AS [FlatModeDays]
WHERE 1 = 0;
GO

-- vw_ProductTagPairs: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductTagPairs]
AS
SELECT 0 AS [ProductId],
       0 AS [BrandId],
       CAST('' AS varchar(250)) AS [TagPairs]
WHERE 1 = 0;
GO

-- vw_Products: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from Products and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.ProductView
CREATE VIEW dbo.[vw_Products]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       CAST(0 AS money) AS [CostPrice],
       B.[Markup] AS [Markup],
       B.[Price] AS [Price],
       ISNULL(J2.[Margin], CAST(0 AS money)) AS [Margin],
       CAST(0 AS money) AS [Profit],
       B.[Unit] AS [Unit],
       B.[ManufacturerId] AS [ManufacturerId],
       J1.[UniversalId] AS [ManufacturerUId],
       J1.[Name] AS [Manufacturer],
       B.[CategoryId] AS [CategoryId],
       J2.[UniversalId] AS [CategoryUId],
       J2.[Description] AS [Category],
       ISNULL(J2.[DepartmentId], 0) AS [DepartmentId],
       J3.[UniversalId] AS [DepartmentUId],
       J3.[Description] AS [Department],
       B.[BrandId] AS [BrandId],
       J4.[UniversalId] AS [BrandUId],
       CAST('' AS varchar(250)) AS [BrandCode],
       J4.[Description] AS [Brand],
       B.[AllowFractions] AS [AllowFractions],
       B.[GenericName] AS [GenericName],
       B.[ReorderLevel] AS [ReorderLevel],
       B.[OrderQuantity] AS [OrderQuantity],
       B.[RawMaterial] AS [RawMaterial],
       B.[Taxable] AS [Taxable],
       B.[Watched] AS [Watched],
       B.[Online] AS [Online],
       B.[Produce] AS [Produce],
       B.[RecurringQty] AS [RecurringQty],
       CAST(NULL AS datetime) AS [LastDate],
       0 AS [Validity],
       0 AS [LastSupplierId],
       CAST('' AS varchar(250)) AS [LastSupplierUId],
       CAST('' AS varchar(250)) AS [LastSupplier],
       B.[ValbeVanId] AS [ValbeVanId],
       B.[ValbeVanNum] AS [ValbeVanNum],
       B.[ValbeVanDen] AS [ValbeVanDen],
       CAST('' AS varchar(250)) AS [GlobalDescription],
       B.[Active] AS [Active],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn],
       CAST('' AS varchar(250)) AS [Tags],
       B.[ProductId] AS [Id],
       B.[Cost] AS [Cost],
       CAST('' AS varchar(250)) AS [Formular]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.Manufacturers AS J1 ON J1.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J3 ON J3.DepartmentId = J2.DepartmentId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = B.BrandId;
GO

-- vw_RefundSalesStocks: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_RefundSalesStocks]
AS
SELECT 0 AS [RefundStockId],
       0 AS [SalesStockId]
WHERE 1 = 0;
GO

-- vw_SalesAnalysisItems_: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from SalesAnalysisItems and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_SalesAnalysisItems_]
AS
SELECT B.[SalesAnalysisItemId] AS [Id],
       CAST(0 AS datetime) AS [EnteredOn],
       0 AS [ProductId],
       B.[Description] AS [Description],
       0 AS [CategoryId],
       B.[Category] AS [Category],
       0 AS [DepartmentId],
       B.[Department] AS [Department],
       0 AS [ManufacturerId],
       B.[Manufacturer] AS [Manufacturer],
       CAST(0 AS float) AS [Quantity],
       CAST(0 AS money) AS [Amount],
       CAST(0 AS money) AS [Cost]
FROM dbo.SalesAnalysisItems AS B;
GO

-- vw_StaleProfileIds: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StaleProfileIds]
AS
SELECT 0 AS [ProfileId]
WHERE 1 = 0;
GO

-- vw_StockCountItems: Each product of a stock count session with the session (store, description, dates, state), the
-- product (prices, category margin, brand, manufacturer, category, department), its last movement in the store
-- (LastDate), its stock there now (CurrentStock, vw_xStoreStocks), the sum of its counts (CountedStock) and the stock
-- recorded with its latest count (LastCurrentStock, StockItemCounts), its location in the store (the session's, else
-- the first of ProductLocations there) and Validity, the days since it last moved there (as vw_StoreStocks).
-- rows read as ValbeVan.Data.StockCountItemView
CREATE VIEW dbo.[vw_StockCountItems]
AS
SELECT B.[Id] AS [Id],
       ISNULL(B.[SessionId], 0) AS [SessionId],
       ISNULL(J6.[StoreId], 0) AS [StoreId],
       J7.[Name] AS [Store],
       J6.[Description] AS [Session],
       ISNULL(J6.[StartDate], CAST(0 AS datetime)) AS [StartDate],
       ISNULL(J6.[Completed], CAST(0 AS bit)) AS [Completed],
       J6.[EndDate] AS [EndDate],
       ISNULL(B.[ProductId], 0) AS [ProductId],
       J1.[UniversalId] AS [UniversalId],
       J1.[Code] AS [Code],
       J1.[Description] AS [Description],
       ISNULL(J1.[Cost], CAST(0 AS money)) AS [CostPrice],
       ISNULL(J1.[Markup], CAST(0 AS money)) AS [Markup],
       ISNULL(J1.[Price], CAST(0 AS money)) AS [Price],
       ISNULL(J3.[Margin], CAST(0 AS money)) AS [Margin],
       ISNULL(J1.[Price] - J1.[Cost], CAST(0 AS money)) AS [Profit],
       J1.[BrandId] AS [BrandId],
       J4.[UniversalId] AS [BrandUId],
       J4.[Code] AS [BrandCode],
       J4.[Description] AS [Brand],
       ISNULL(J1.[ManufacturerId], 0) AS [ManufacturerId],
       J2.[UniversalId] AS [ManufacturerUId],
       J2.[Name] AS [Manufacturer],
       ISNULL(J1.[CategoryId], 0) AS [CategoryId],
       J3.[UniversalId] AS [CategoryUId],
       J3.[Description] AS [Category],
       ISNULL(J3.[DepartmentId], 0) AS [DepartmentId],
       J5.[UniversalId] AS [DepartmentUId],
       J5.[Description] AS [Department],
       LD.[LastDate] AS [LastDate],
       ISNULL(DATEDIFF(DAY, LD.[LastDate], GETDATE()), 0) AS [Validity],
       ISNULL(J1.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       CAST(J1.[ValbeVanId] AS varchar(250)) AS [ValbeVanId],
       ISNULL(J1.[Active], CAST(0 AS bit)) AS [Active],
       CAST(ISNULL(B.[InitialStock], 0) AS float) AS [InitialStock],
       CAST(LC.[CurrentStock] AS float) AS [LastCurrentStock],
       CAST(SC.[CountedStock] AS float) AS [CountedStock],
       J1.[Unit] AS [Unit],
       LOC.[LocationId] AS [LocationId],
       LOC.[Description] AS [Location],
       CONCAT(J1.[Code], ' ', J1.[Description], ' ', LOC.[Description], ' ', J3.[Description], ' ', J5.[Description], ' ', J2.[Name]) AS [Tags],
       X.[Quantity] AS [CurrentStock]
FROM dbo.StockCountItems AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Manufacturers AS J2 ON J2.ManufacturerId = J1.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J3 ON J3.CategoryId = J1.CategoryId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = J1.BrandId
LEFT OUTER JOIN dbo.Departments AS J5 ON J5.DepartmentId = J3.DepartmentId
LEFT OUTER JOIN dbo.StockCountSessions AS J6 ON J6.Id = B.SessionId
LEFT OUTER JOIN dbo.Stores AS J7 ON J7.StoreId = J6.StoreId
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = B.ProductId AND X.StoreId = J6.StoreId
OUTER APPLY (SELECT MAX(S.EnteredOn) AS LastDate FROM dbo.Stocks AS S WHERE S.ProductId = B.ProductId AND S.StoreId = J6.StoreId) AS LD
OUTER APPLY (SELECT SUM(C.CountedStock) AS CountedStock FROM dbo.StockItemCounts AS C WHERE C.ItemId = B.Id) AS SC
OUTER APPLY (SELECT TOP(1) C2.CurrentStock FROM dbo.StockItemCounts AS C2 WHERE C2.ItemId = B.Id ORDER BY C2.StockItemCountId DESC) AS LC
OUTER APPLY (SELECT TOP(1) L.LocationId, L.Description FROM dbo.ProductLocations AS PL
             INNER JOIN dbo.Locations AS L ON L.LocationId = PL.LocationId
             WHERE PL.ProductId = B.ProductId AND L.StoreId = J6.StoreId
             ORDER BY CASE WHEN L.LocationId = J6.LocationId THEN 0 ELSE 1 END, PL.ProductLocationId) AS LOC;
GO

-- vw_StockCountSessions: Each stock count session with its store and location (Locations); Tags are its description,
-- store and location.
-- rows read as ValbeVan.Data.StockCountSessionView
CREATE VIEW dbo.[vw_StockCountSessions]
AS
SELECT B.[Id] AS [Id],
       ISNULL(B.[StoreId], 0) AS [StoreId],
       J1.[Name] AS [Store],
       B.[Description] AS [Description],
       ISNULL(B.[StartDate], CAST(0 AS datetime)) AS [StartDate],
       ISNULL(B.[Completed], CAST(0 AS bit)) AS [Completed],
       B.[LocationId] AS [LocationId],
       J2.[Description] AS [Location],
       ISNULL(B.[SelectionMode], 0) AS [SelectionMode],
       B.[Selections] AS [Selections],
       B.[EndDate] AS [EndDate],
       CONCAT(B.[Description], ' ', J1.[Name], ' ', J2.[Description]) AS [Tags]
FROM dbo.StockCountSessions AS B
LEFT OUTER JOIN dbo.Stores AS J1 ON J1.StoreId = B.StoreId
LEFT OUTER JOIN dbo.Locations AS J2 ON J2.LocationId = B.LocationId;
GO

-- vw_StockInItems: The open stock-in lines (stock-in types, as vw_StockInTypes lists them below; Complete = 0: Shared
-- closes older ones) that the FIFO cost scripts (SqlFactory) draw on, dated by their journal or else their entry.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StockInItems]
AS
SELECT B.[StockId] AS [StockId],
       B.[ProductId] AS [ProductId],
       B.[StoreId] AS [StoreId],
       B.[TypeId] AS [TypeId],
       CAST(J1.[Description] AS varchar(50)) AS [Type],
       B.[StockIn] AS [StockIn],
       B.[Price] AS [Price],
       ISNULL(J10.[Date], B.[EnteredOn]) AS [Date]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.StockTypes AS J1 ON J1.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Journals AS J10 ON J10.JournalId = B.JournalId
WHERE B.TypeId IN (0, 3, 5, 6, 8, 12, 14, 15, 17, 20, 21, 23, 24, 25, 28) AND B.StockIn > 0 AND B.Complete = 0;
GO

-- vw_StockInItemsAll: Every stock-in line (stock-in types, as vw_StockInTypes lists them below), closed ones too,
-- dated by its journal or else its entry.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StockInItemsAll]
AS
SELECT B.[StockId] AS [StockId],
       B.[ProductId] AS [ProductId],
       B.[StoreId] AS [StoreId],
       B.[TypeId] AS [TypeId],
       CAST(J1.[Description] AS varchar(50)) AS [Type],
       B.[StockIn] AS [StockIn],
       B.[Price] AS [Price],
       ISNULL(J10.[Date], B.[EnteredOn]) AS [Date]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.StockTypes AS J1 ON J1.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Journals AS J10 ON J10.JournalId = B.JournalId
WHERE B.TypeId IN (0, 3, 5, 6, 8, 12, 14, 15, 17, 20, 21, 23, 24, 25, 28) AND B.StockIn > 0;
GO

-- vw_StockInTypes: Stock types that bring stock in (004 StockTypes: Supply 0, StockIn 3, SalesRefund 5, AdjustIn 6, TransferIn 8, IncentiveIn 12, ProductionIn 14, PackingIn 15, UnpackingIn 17, GiftIn 20, ServiceIn 21, ComboIn 23, ForwardingBalance 24, SamplesIn 25, ExpenseConsumableIn 28).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StockInTypes]
AS
SELECT TypeId, Description FROM dbo.StockTypes
WHERE TypeId IN (0, 3, 5, 6, 8, 12, 14, 15, 17, 20, 21, 23, 24, 25, 28);
GO

-- vw_StockItemCounts: Each count of a stock count item (StockItemCounts) with the item's session, product and
-- initial stock. A StockItemCounts row is a saved count, so Saved is 1 and SavedOn its date; TypeId is 0: no
-- table keeps a count's type.
-- rows read as ValbeVan.Data.StockItemCountView
CREATE VIEW dbo.[vw_StockItemCounts]
AS
SELECT B.[StockItemCountId] AS [Id],
       ISNULL(B.[ItemId], 0) AS [ItemId],
       ISNULL(J1.[SessionId], 0) AS [SessionId],
       ISNULL(J1.[ProductId], 0) AS [ProductId],
       CAST(ISNULL(J1.[InitialStock], 0) AS float) AS [InitialStock],
       J2.[Code] AS [Code],
       J2.[Description] AS [Description],
       J2.[Unit] AS [Unit],
       CAST(ISNULL(B.[CurrentStock], 0) AS float) AS [CurrentStock],
       CAST(ISNULL(B.[CountedStock], 0) AS float) AS [CountedStock],
       B.[ExpiryDate] AS [ExpiryDate],
       ISNULL(B.[Date], CAST(0 AS datetime)) AS [Date],
       CAST(1 AS bit) AS [Saved],
       B.[Date] AS [SavedOn],
       0 AS [TypeId] -- no table keeps a count's type
FROM dbo.StockItemCounts AS B
LEFT OUTER JOIN dbo.StockCountItems AS J1 ON J1.Id = B.ItemId
LEFT OUTER JOIN dbo.Products AS J2 ON J2.ProductId = J1.ProductId;
GO

-- vw_StockItems: Every product with its stock over all stores (stock in less stock out), reorder levels, prices
-- (Profit the price less the cost), category, department, manufacturer, first location (ProductLocations; 0 when
-- none) and last stock movement (LastDate); StockItemId is the product's id.
-- rows read as ValbeVan.Entities.StockItem
CREATE VIEW dbo.[vw_StockItems]
AS
SELECT P.[ProductId] AS [StockItemId],
       C.[Description] AS [Category],
       P.[Code] AS [Code],
       D.[Description] AS [Department],
       P.[Description] AS [Description],
       M.[Name] AS [Manufacturer],
       P.[OrderQuantity] AS [OrderQuantity],
       P.[Price] AS [Price],
       ISNULL(SS.[Quantity], CAST(0 AS float)) AS [Quantity],
       P.[ReorderLevel] AS [ReorderLevel],
       P.[ProductId] AS [ProductId],
       ISNULL((SELECT TOP(1) PL.LocationId FROM dbo.ProductLocations AS PL WHERE PL.ProductId = P.ProductId ORDER BY PL.ProductLocationId), 0) AS [LocationId],
       SS.[LastDate] AS [LastDate],
       P.[Cost] AS [CostPrice],
       P.[Price] - P.[Cost] AS [Profit]
FROM dbo.Products AS P
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON D.DepartmentId = C.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS M ON M.ManufacturerId = P.ManufacturerId
OUTER APPLY (SELECT SUM(S.StockIn - S.StockOut) AS Quantity, MAX(S.EnteredOn) AS LastDate FROM dbo.Stocks AS S WHERE S.ProductId = P.ProductId) AS SS;
GO

-- vw_StockOutItems: The stock-out lines (types that are not stock-in types) with their FIFO cost (MarginCost; NULL
-- until the margin is worked out).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StockOutItems]
AS
SELECT B.[StockId] AS [StockId],
       B.[ProductId] AS [ProductId],
       B.[StockOut] AS [StockOut],
       B.[MarginCost] AS [Cost]
FROM dbo.Stocks AS B
WHERE B.StockOut > 0 AND B.TypeId NOT IN (SELECT TypeId FROM dbo.vw_StockInTypes);
GO

-- vw_StockOutTypes: Stock types that take stock out: those that are not stock-in types.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StockOutTypes]
AS
SELECT TypeId, Description FROM dbo.StockTypes WHERE TypeId NOT IN (SELECT TypeId FROM dbo.vw_StockInTypes);
GO

-- vw_StoreClosingStocks: Stock of each product in each store at the closing date (stock lines entered up to the end of the day that
-- dbo.UpdateClosingDate keeps in AppConfig), at its cost then (the price of its last supply line up to that day, else
-- the product's cost; StockValue) and its price (ProjectedValue).
-- rows read as ClosingStock
CREATE VIEW dbo.[vw_StoreClosingStocks]
AS
SELECT P.ProductId AS ProductId,
       X.StoreId AS StoreId,
       T.Name AS Store,
       P.Code AS Code,
       P.Description AS Description,
       P.Unit AS Unit,
       P.CategoryId AS CategoryId,
       C.Description AS Category,
       ISNULL(C.DepartmentId, 0) AS DepartmentId,
       D.Description AS Department,
       P.ManufacturerId AS ManufacturerId,
       M.Name AS Manufacturer,
       X.Quantity AS Quantity,
       ISNULL(LC.Cost, P.Cost) AS Cost,
       P.Price AS CurrentPrice,
       CAST(X.Quantity * ISNULL(LC.Cost, P.Cost) AS money) AS StockValue,
       CAST(X.Quantity * P.Price AS money) AS ProjectedValue,
       CAST(X.Quantity * (P.Price - ISNULL(LC.Cost, P.Cost)) AS money) AS EstimatedProfit
FROM (SELECT TOP(1) DATEADD(DAY, 1, CAST(DailyTaskLastDate AS date)) AS Cutoff FROM dbo.AppConfig) AS A
CROSS APPLY (SELECT S.ProductId, S.StoreId, SUM(S.StockIn - S.StockOut) AS Quantity
             FROM dbo.Stocks AS S WHERE S.EnteredOn < A.Cutoff
             GROUP BY S.ProductId, S.StoreId) AS X
INNER JOIN dbo.Products AS P ON P.ProductId = X.ProductId
LEFT OUTER JOIN dbo.Stores AS T ON T.StoreId = X.StoreId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON D.DepartmentId = C.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS M ON M.ManufacturerId = P.ManufacturerId
OUTER APPLY (SELECT TOP(1) SP.Price AS Cost FROM dbo.Stocks AS SP
             WHERE SP.ProductId = P.ProductId AND SP.TypeId = 0 AND SP.EnteredOn < A.Cutoff ORDER BY SP.EnteredOn DESC) AS LC;
GO

-- vw_StoreRequests: Each request of a store (FromStoreId) for a product from another store (ToStoreId): Request is the
-- quantity asked, Available the product's stock in the store asked (vw_xStoreStocks).
-- rows read as ValbeVan.Data.StoreRequestView
CREATE VIEW dbo.[vw_StoreRequests]
AS
SELECT B.[Id] AS [Id],
       ISNULL(X.[Quantity], CAST(0 AS float)) AS [Available],
       ISNULL(B.[FromStoreId], 0) AS [FromStoreId],
       ISNULL(B.[ProductId], 0) AS [ProductId],
       ISNULL(B.[Quantity], CAST(0 AS float)) AS [Request],
       ISNULL(B.[ToStoreId], 0) AS [ToStoreId]
FROM dbo.StoreRequests AS B
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = B.ProductId AND X.StoreId = B.ToStoreId;
GO

-- vw_StoreStocks_: Every product in every active store with its stock there (0 when none), its last movement there
-- (LastDate), its daily sales rate at this outlet (CachedProductStats.DailyRate, kept by the cloud sync for the
-- outlet of AppConfig) and its tags (code, description and ProductTags' CustomTagItems).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StoreStocks_]
AS
SELECT P.ProductId, T.StoreId, T.OutletId, P.UniversalId, P.Code, P.Description, P.Unit, P.CategoryId,
       C.DepartmentId, D.Description AS Department, P.ManufacturerId, P.Cost AS CostPrice, P.Price,
       ISNULL(X.Quantity, 0) AS Quantity, P.AllowFractions, P.Active,
       P.Code + ' ' + P.Description + ISNULL((SELECT ' ' + TI.Description FROM dbo.ProductTags AS PT
              INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId WHERE PT.ProductId = P.ProductId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), '') AS Tags,
       LD.LastDate, -- the last stock movement of the product in the store
       ISNULL(CS.DailyRate, CAST(0 AS float)) AS Rate
FROM dbo.Products AS P
CROSS JOIN dbo.Stores AS T
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = P.ProductId AND X.StoreId = T.StoreId
OUTER APPLY (SELECT MAX(SL.EnteredOn) AS LastDate FROM dbo.Stocks AS SL WHERE SL.ProductId = P.ProductId AND SL.StoreId = T.StoreId) AS LD
LEFT OUTER JOIN dbo.Categories AS C ON P.CategoryId = C.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON C.DepartmentId = D.DepartmentId
LEFT OUTER JOIN dbo.CachedProductStats AS CS ON CS.ProductUId = P.UniversalId AND CS.OutletId = (SELECT TOP(1) A.OutletId FROM dbo.AppConfig AS A)
WHERE T.Active = 1;
GO

-- vw_SupplyRefundProducts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from WholeSales and the tables its ...Id columns name; the rest are constants.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_SupplyRefundProducts]
AS
SELECT 0 AS [SupplierId],
       B.[ProductId] AS [ProductId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[Quantity] AS [Quantity],
       B.[Price] AS [Price]
FROM dbo.WholeSales AS B;
GO

-- vw_ThisOutletId: The outlet of this database (AppConfig).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ThisOutletId]
AS
SELECT TOP(1) OutletId FROM dbo.AppConfig;
GO

-- vw_TodaysProductIds: Products with stock moved today.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_TodaysProductIds]
AS
SELECT DISTINCT ProductId FROM dbo.Stocks WHERE CAST(EnteredOn AS date) = CAST(GETDATE() AS date);
GO

-- vw_UniversalBalances: Loyalty balance of each customer: credit less debit of its loyal sales.
-- rows read as ValbeVan.Entities.UniversalLoyalBalance
CREATE VIEW dbo.[vw_UniversalBalances]
AS
SELECT C.CustomerId AS UniversalLoyalBalanceId, C.CustomerId, C.FullName, C.Code AS Tags,
       ISNULL((SELECT SUM(S.Credit - S.Debit) FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
               WHERE J.TransactorId = C.TransactorId), 0) AS Balance
FROM dbo.Customers AS C;
GO

-- vw_ValbeVanGlobalProducts: Plainest definition: the code shows no logic for these rows. Columns of the rows the code reads, taken from ValbeVanGlobalProducts and the tables its ...Id columns name; the rest are constants.
-- rows read as ValbeVan.Data.ValbeVanGlobalProductView
CREATE VIEW dbo.[vw_ValbeVanGlobalProducts]
AS
SELECT B.[Id] AS [Id],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[Unit] AS [Unit],
       B.[GenericName] AS [GenericName],
       B.[ManufacturerId] AS [ManufacturerId],
       B.[Manufacturer] AS [Manufacturer],
       B.[Date] AS [Date]
FROM dbo.ValbeVanGlobalProducts AS B;
GO

-- vw_ValidTransactorIds: Plainest definition: the code shows no logic and no table for these rows; the view returns its columns and no row.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ValidTransactorIds]
AS
SELECT 0 AS [ValidId]
WHERE 1 = 0;
GO

-- vw_WholesaleItems: Each wholesale unit (WholeSales: its product, pack size as Threshold, pack price and description as
-- Name) in each store, with its product (code, description, cost, category, department, manufacturer, flags), the
-- product's stock in the store (Quantity, Stock) and in every store (TotalStocks); key is the cart's
-- Type-ProductId-WholeSaleId; Tags the product's code, description, the unit's description and the product's tags
-- (ProductTags' CustomTagItems). HideSalesQuantity is 0: no table holds that setting.
-- rows read as ValbeVan.Entities.WholesaleItem
CREATE VIEW dbo.[vw_WholesaleItems]
AS
SELECT W.[WholeSaleId] AS [WholesaleItemId],
       P.[AllowFractions] AS [AllowFractions],
       0 AS [CartItemType], -- CartItemType.Products
       P.[CategoryId] AS [CategoryId],
       P.[Code] AS [Code],
       P.[Cost] AS [CostPrice],
       ISNULL(C.[DepartmentId], 0) AS [DepartmentId],
       P.[Description] AS [Description],
       CAST(0 AS bit) AS [IsSelected], -- the screen's selection, held by no table
       P.[ManufacturerId] AS [ManufacturerId],
       W.[Description] AS [Name],
       ISNULL(W.[Price], CAST(0 AS money)) AS [Price],
       P.[ProductId] AS [ProductId],
       CAST(ISNULL(X.[Quantity], 0) AS int) AS [Quantity],
       0 AS [StockId], -- a unit offered for sale has no stock line yet
       T.[StoreId] AS [StoreId],
       P.[Code] + ' ' + P.[Description] + ' ' + ISNULL(W.[Description], '') + ISNULL((SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT
              INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId WHERE PT.ProductId = P.ProductId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), '') AS [Tags],
       P.[Taxable] AS [Taxable],
       ISNULL(W.[Quantity], CAST(0 AS float)) AS [Threshold],
       CAST(ISNULL(TS.[TotalStocks], 0) AS int) AS [TotalStocks],
       P.[Watched] AS [Watched],
       W.[WholeSaleId] AS [WholeSaleId],
       CONCAT('0-', P.[ProductId], '-', W.[WholeSaleId]) AS [key],
       P.[Description] AS [Product],
       ISNULL(X.[Quantity], CAST(0 AS float)) AS [Stock],
       W.[UniversalId] AS [Id],
       ISNULL(W.[Active], CAST(0 AS bit)) AS [Active],
       W.[UpdatedBy] AS [UpdatedBy],
       ISNULL(W.[UpdatedOn], CAST(0 AS datetime)) AS [UpdatedOn],
       CAST(0 AS bit) AS [HideSalesQuantity] -- no table holds it
FROM dbo.WholeSales AS W
INNER JOIN dbo.Products AS P ON P.ProductId = W.ProductId
CROSS JOIN dbo.Stores AS T
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = P.ProductId AND X.StoreId = T.StoreId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
OUTER APPLY (SELECT SUM(Y.StockIn - Y.StockOut) AS TotalStocks FROM dbo.Stocks AS Y WHERE Y.ProductId = P.ProductId) AS TS
WHERE W.Active = 1;
GO

IF OBJECT_ID(N'dbo.UpdateClosingDate', N'P') IS NOT NULL DROP PROCEDURE dbo.UpdateClosingDate;
GO
CREATE PROCEDURE dbo.UpdateClosingDate @closingdate datetime
AS
BEGIN
    SET NOCOUNT ON;
    -- Plainest definition: the code shows no store for the closing date; AppConfig keeps the
    -- daily task date, which is moved to it.
    UPDATE dbo.AppConfig SET DailyTaskLastDate = @closingdate;
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.ResolveProductMargin', N'P') IS NOT NULL DROP PROCEDURE dbo.ResolveProductMargin;
GO
CREATE PROCEDURE dbo.ResolveProductMargin @productid int, @limit int
AS
BEGIN
    SET NOCOUNT ON;
    -- Plainest definition: the code shows no margin logic; nothing is resolved.
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.ResolveAnyMargin', N'P') IS NOT NULL DROP PROCEDURE dbo.ResolveAnyMargin;
GO
CREATE PROCEDURE dbo.ResolveAnyMargin @limit int
AS
BEGIN
    SET NOCOUNT ON;
    -- Plainest definition: the code shows no margin logic; nothing is resolved.
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.ResetHostRoles', N'P') IS NOT NULL DROP PROCEDURE dbo.ResetHostRoles;
GO
CREATE PROCEDURE dbo.ResetHostRoles
AS
BEGIN
    SET NOCOUNT ON;
    -- Plainest definition: the code shows no logic for it.
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.ClearStalePresales', N'P') IS NOT NULL DROP PROCEDURE dbo.ClearStalePresales;
GO
CREATE PROCEDURE dbo.ClearStalePresales
AS
BEGIN
    SET NOCOUNT ON;
    -- Plainest definition: the code shows no validity here (SqlFactory.GetClearStalePresalesScript does the work).
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.CheckWebPOS', N'P') IS NOT NULL DROP PROCEDURE dbo.CheckWebPOS;
GO
CREATE PROCEDURE dbo.CheckWebPOS
AS
BEGIN
    SET NOCOUNT ON;
    -- The program reads point of sale 0 right after this: make sure it exists.
    IF NOT EXISTS (SELECT * FROM dbo.PointOfSales WHERE PointOfSaleId = 0)
        INSERT INTO dbo.PointOfSales (PointOfSaleId, Description, SerialNo, UpdatedOn) VALUES (0, 'WEB', '', GETDATE());
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.LogQuery', N'P') IS NOT NULL DROP PROCEDURE dbo.LogQuery;
GO
CREATE PROCEDURE dbo.LogQuery @ref varchar(20), @remarks varchar(750), @query varchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    -- Keeps the query for sync in BatchQueries.
    INSERT INTO dbo.BatchQueries (Date, FunctionId, ObjectId, OutletId, Query, Ref, TypeId)
    VALUES (GETDATE(), 0, 0, ISNULL((SELECT TOP(1) OutletId FROM dbo.AppConfig), 0), @query, @ref, 0);
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.UpdateSystemId', N'P') IS NOT NULL DROP PROCEDURE dbo.UpdateSystemId;
GO
CREATE PROCEDURE dbo.UpdateSystemId
AS
BEGIN
    SET NOCOUNT ON;
    -- Plainest definition: the code shows no logic for it.
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.UpdateUniversalIds', N'P') IS NOT NULL DROP PROCEDURE dbo.UpdateUniversalIds;
GO
CREATE PROCEDURE dbo.UpdateUniversalIds
AS
BEGIN
    SET NOCOUNT ON;
    -- Gives journals without one a universal id.
    UPDATE dbo.Journals SET UniversalId = dbo.GenerateUniversalId(JournalId, (SELECT TOP(1) OutletId FROM dbo.AppConfig))
    WHERE UniversalId IS NULL OR UniversalId = '';
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.SetUniversalIds', N'P') IS NOT NULL DROP PROCEDURE dbo.SetUniversalIds;
GO
CREATE PROCEDURE dbo.SetUniversalIds
AS
BEGIN
    SET NOCOUNT ON;
    -- Gives products, transactors and accounts without one a universal id.
    DECLARE @outletid int = (SELECT TOP(1) OutletId FROM dbo.AppConfig);
    UPDATE dbo.Products SET UniversalId = dbo.GenerateUniversalId(ProductId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Transactors SET UniversalId = dbo.GenerateUniversalId(TransactorId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Accounts SET UniversalId = dbo.GenerateUniversalId(AccountId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    RETURN 0;
END;
GO

IF OBJECT_ID(N'dbo.Capitalize', N'P') IS NOT NULL DROP PROCEDURE dbo.Capitalize;
GO
CREATE PROCEDURE dbo.Capitalize
AS
BEGIN
    SET NOCOUNT ON;
    -- Upper-cases the descriptions of products (AppConfig.AutoCapitalize).
    UPDATE dbo.Products SET Description = UPPER(Description) WHERE Description <> UPPER(Description) COLLATE Latin1_General_CS_AS;
    RETURN 0;
END;
GO
