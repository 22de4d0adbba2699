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
    -- Loyalty balance: credit less debit of the customer's loyal sales, less the RawValue of its coupons (each coupon
    -- takes its RawValue from the balance when issued, Account.cs; Coupons.CustomerId holds the transactor's id).
    RETURN ISNULL((SELECT SUM(S.Credit - S.Debit) FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid), 0)
         - ISNULL((SELECT SUM(K.RawValue) FROM dbo.Coupons AS K WHERE K.CustomerId = @customerid), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetLoyaltyOpeningBalance') IS NOT NULL DROP FUNCTION dbo.GetLoyaltyOpeningBalance;
GO
CREATE FUNCTION dbo.GetLoyaltyOpeningBalance(@customerid int, @date datetime)
RETURNS money
AS
BEGIN
    -- The balance before @date of the rows vw_LoyalTransactions lists: loyal sales by journal date, coupons by entry.
    RETURN ISNULL((SELECT SUM(S.Credit - S.Debit) FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
                   WHERE J.TransactorId = @customerid AND J.Date < @date), 0)
         - ISNULL((SELECT SUM(K.RawValue) FROM dbo.Coupons AS K WHERE K.CustomerId = @customerid AND K.EnteredOn < @date), 0);
END;
GO

IF OBJECT_ID(N'dbo.GetAmountPaidOnLoan') IS NOT NULL DROP FUNCTION dbo.GetAmountPaidOnLoan;
GO
CREATE FUNCTION dbo.GetAmountPaidOnLoan(@loanid int)
RETURNS money
AS
BEGIN
    -- Loan payments are wage items (LoanPayments.ItemId, as payroll writes them): the debits deducted against the loan.
    RETURN ISNULL((SELECT SUM(W.Debit) FROM dbo.LoanPayments AS P INNER JOIN dbo.WageItems AS W ON W.ItemId = P.ItemId WHERE P.LoanId = @loanid), 0);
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
    -- Cash balance of an account before the date: credit less debit, the sign Report.GetCashLedger's rows run in.
    RETURN ISNULL((SELECT SUM(L.Credit - L.Debit) FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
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

IF OBJECT_ID(N'dbo.[PriceProfileItems]', N'V') IS NOT NULL DROP VIEW dbo.[PriceProfileItems];
-- a database made by an earlier Schema.sql holds PriceProfileItems as a table nothing wrote
IF OBJECT_ID(N'dbo.[PriceProfileItems]', N'U') IS NOT NULL DROP TABLE dbo.[PriceProfileItems];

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

IF OBJECT_ID(N'dbo.[TaxedTransactions]', N'V') IS NOT NULL DROP VIEW dbo.[TaxedTransactions];
-- a database made by an earlier Schema.sql holds TaxedTransactions as a table nothing wrote
IF OBJECT_ID(N'dbo.[TaxedTransactions]', N'U') IS NOT NULL DROP TABLE dbo.[TaxedTransactions];

IF OBJECT_ID(N'dbo.[RPTTransactions]', N'V') IS NOT NULL DROP VIEW dbo.[RPTTransactions];
-- a database made by an earlier Schema.sql holds RPTTransactions as a table nothing wrote
IF OBJECT_ID(N'dbo.[RPTTransactions]', N'U') IS NOT NULL DROP TABLE dbo.[RPTTransactions];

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

IF OBJECT_ID(N'dbo.[CustomerTags]', N'V') IS NOT NULL DROP VIEW dbo.[CustomerTags];
-- a database made by an earlier Schema.sql holds CustomerTags as a table nothing wrote
IF OBJECT_ID(N'dbo.[CustomerTags]', N'U') IS NOT NULL DROP TABLE dbo.[CustomerTags];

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

IF OBJECT_ID(N'dbo.[SalesItems]', N'V') IS NOT NULL DROP VIEW dbo.[SalesItems];
-- a database made by an earlier Schema.sql holds SalesItems as a table nothing wrote
IF OBJECT_ID(N'dbo.[SalesItems]', N'U') IS NOT NULL DROP TABLE dbo.[SalesItems];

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

IF OBJECT_ID(N'dbo.[RPTSupplyRefunds]', N'V') IS NOT NULL DROP VIEW dbo.[RPTSupplyRefunds];
-- a database made by an earlier Schema.sql holds RPTSupplyRefunds as a table nothing wrote
IF OBJECT_ID(N'dbo.[RPTSupplyRefunds]', N'U') IS NOT NULL DROP TABLE dbo.[RPTSupplyRefunds];

IF OBJECT_ID(N'dbo.[vw_ReservedRooms]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ReservedRooms];

IF OBJECT_ID(N'dbo.[CurrentReservations]', N'V') IS NOT NULL DROP VIEW dbo.[CurrentReservations];
-- a database made by an earlier Schema.sql holds CurrentReservations as a table nothing wrote
IF OBJECT_ID(N'dbo.[CurrentReservations]', N'U') IS NOT NULL DROP TABLE dbo.[CurrentReservations];

IF OBJECT_ID(N'dbo.[vw_UserGroups]', N'V') IS NOT NULL DROP VIEW dbo.[vw_UserGroups];

IF OBJECT_ID(N'dbo.[vw_ClosingStocks]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ClosingStocks];

IF OBJECT_ID(N'dbo.[vw_MonthlySalesTaxes]', N'V') IS NOT NULL DROP VIEW dbo.[vw_MonthlySalesTaxes];

IF OBJECT_ID(N'dbo.[vw_Logs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Logs];

IF OBJECT_ID(N'dbo.[vw_Assets]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Assets];

IF OBJECT_ID(N'dbo.[vw_NominalLedgers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_NominalLedgers];

IF OBJECT_ID(N'dbo.[vw_PriceLogs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PriceLogs];

IF OBJECT_ID(N'dbo.[DiscountTransactions]', N'V') IS NOT NULL DROP VIEW dbo.[DiscountTransactions];
-- a database made by an earlier Schema.sql holds DiscountTransactions as a table nothing wrote
IF OBJECT_ID(N'dbo.[DiscountTransactions]', N'U') IS NOT NULL DROP TABLE dbo.[DiscountTransactions];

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

IF OBJECT_ID(N'dbo.[Receivables]', N'V') IS NOT NULL DROP VIEW dbo.[Receivables];
IF OBJECT_ID(N'dbo.[Payables]', N'V') IS NOT NULL DROP VIEW dbo.[Payables];
-- a database made by an earlier Schema.sql holds Receivables and Payables as tables nothing wrote
IF OBJECT_ID(N'dbo.[Receivables]', N'U') IS NOT NULL DROP TABLE dbo.[Receivables];
IF OBJECT_ID(N'dbo.[Payables]', N'U') IS NOT NULL DROP TABLE dbo.[Payables];

IF OBJECT_ID(N'dbo.[vw_ExpenseTransactions]', N'V') IS NOT NULL DROP VIEW dbo.[vw_ExpenseTransactions];

IF OBJECT_ID(N'dbo.[vw_Expenses]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Expenses];

IF OBJECT_ID(N'dbo.[vw_Supplies]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Supplies];

IF OBJECT_ID(N'dbo.[vw_CreditorSummaries]', N'V') IS NOT NULL DROP VIEW dbo.[vw_CreditorSummaries];

IF OBJECT_ID(N'dbo.[vw_Suppliers]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Suppliers];

IF OBJECT_ID(N'dbo.[vw_PayrollStaffs]', N'V') IS NOT NULL DROP VIEW dbo.[vw_PayrollStaffs];

IF OBJECT_ID(N'dbo.[vw_Transactors]', N'V') IS NOT NULL DROP VIEW dbo.[vw_Transactors];

IF OBJECT_ID(N'dbo.[vw_FreeDaysSummary]', N'V') IS NOT NULL DROP VIEW dbo.[vw_FreeDaysSummary];

IF OBJECT_ID(N'dbo.[AvailableFreeDays]', N'V') IS NOT NULL DROP VIEW dbo.[AvailableFreeDays];
-- a database made by an earlier Schema.sql holds AvailableFreeDays as a table nothing wrote
IF OBJECT_ID(N'dbo.[AvailableFreeDays]', N'U') IS NOT NULL DROP TABLE dbo.[AvailableFreeDays];

IF OBJECT_ID(N'dbo.[vw_LoyalBalances]', N'V') IS NOT NULL DROP VIEW dbo.[vw_LoyalBalances];

GO

-- vw_LoyalBalances: one row per customer with loyal sales: its transactor's UniversalId and its loyalty balance, credit
-- less debit of the loyal sales of its journals less its coupons' RawValue (as dbo.GetLoyaltyBalance). No OutletId:
-- LoyaltyBalanceGenerator takes it from vw_ThisOutletId in the same select.
-- rows read as LoyalBalance
CREATE VIEW dbo.[vw_LoyalBalances]
AS
SELECT B.[CustomerId] AS [CustomerId],
       J2.[UniversalId] AS [UniversalId],
       CAST(X.[Balance] - ISNULL((SELECT SUM(K.[RawValue]) FROM dbo.Coupons AS K WHERE K.[CustomerId] = B.[TransactorId]), 0) AS money) AS [Balance]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = B.TransactorId
INNER JOIN (SELECT J.TransactorId, SUM(S.Credit - S.Debit) AS Balance
            FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
            GROUP BY J.TransactorId) AS X ON X.TransactorId = B.TransactorId;
GO

-- vw_FreeDaysSummary: each staff's free days (FreeDays): days credited, days taken and the balance left,
-- with the staff's name from its transactor (the same id).
-- rows read as FreeDaysSummary
CREATE VIEW dbo.[vw_FreeDaysSummary]
AS
SELECT B.[StaffId] AS [StaffId],
       J1.[FullName] AS [FullName],
       B.[TotalCredit] AS [TotalCredit],
       B.[TotalDebit] AS [TotalDebit],
       B.[TotalCredit] - B.[TotalDebit] AS [Balance]
FROM (SELECT F.[StaffId], SUM(F.[Credit]) AS [TotalCredit], SUM(F.[Debit]) AS [TotalDebit]
      FROM dbo.FreeDays AS F
      GROUP BY F.[StaffId]) AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.StaffId;
GO

-- AvailableFreeDays: the free days payroll may still give a staff's absences (Payrolls.GetAttendanceDeductions): each
-- FreeDays row with days left, Id the free day WageFreeDays links a taken absence to, Balance its days credited less
-- debited less the absences already linked to it, Date its expiry date (the day itself when IsSpecific).
-- rows read as AvailableFreeDay
CREATE VIEW dbo.[AvailableFreeDays]
AS
SELECT B.[Id] AS [Id],
       CAST(B.[Credit] - B.[Debit] - ISNULL(W.[Taken], 0) AS money) AS [Balance],
       B.[ExpiryDate] AS [Date],
       B.[IsSpecific] AS [IsSpecific],
       B.[StaffId] AS [StaffId]
FROM dbo.FreeDays AS B
OUTER APPLY (SELECT COUNT(*) AS [Taken] FROM dbo.WageFreeDays AS X WHERE X.[FreeDayId] = B.[Id]) AS W
WHERE B.[Credit] - B.[Debit] - ISNULL(W.[Taken], 0) > 0;
GO

-- vw_Transactors: every transactor; Tags its names, phone, e-mail and tax number, the text searched.
-- rows read as TransactorView
CREATE VIEW dbo.[vw_Transactors]
AS
SELECT B.[Address] AS [Address],
       B.[EmailAddress] AS [EmailAddress],
       B.[FirstName] AS [FirstName],
       B.[FullName] AS [FullName],
       B.[LastName] AS [LastName],
       B.[MobileNo] AS [MobileNo],
       CONCAT(B.[FullName], ' ', B.[MobileNo], ' ', B.[EmailAddress], ' ', B.[TaxNumber]) AS [Tags],
       B.[TransactorId] AS [TransactorId],
       B.[UniversalId] AS [UniversalId],
       B.[TaxNumber] AS [TaxNumber],
       B.[UpdatedBy] AS [UpdatedBy]
FROM dbo.Transactors AS B;
GO

-- vw_PayrollStaffs: each payroll staff with its bank (PayrollBanks), attendance group (AttendanceGroups), and the
-- staff's details (Staffs, and the transactor of the same id) as vw_Staffs gives them.
-- rows read as PayrollStaffView
CREATE VIEW dbo.[vw_PayrollStaffs]
AS
SELECT B.[StaffId] AS [StaffId],
       B.[BankId] AS [BankId],
       J1.[Code] AS [BankCode],
       J1.[Name] AS [Bank],
       B.[AccountNo] AS [AccountNo],
       B.[GroupId] AS [GroupId],
       J2.[Description] AS [AttendanceGroup],
       ISNULL(J2.[MinutesOfGrace], 0) AS [MinutesOfGrace],
       ISNULL(J2.[NoOfSundays], 0) AS [NoOfSundays],
       ISNULL(J2.[NoOfSaturdays], 0) AS [NoOfSaturdays],
       T.[FirstName] AS [FirstName],
       T.[LastName] AS [LastName],
       T.[FullName] AS [FullName],
       T.[Address] AS [Address],
       T.[MobileNo] AS [MobileNo],
       T.[EmailAddress] AS [EmailAddress],
       S.[DateOfBirth] AS [DateOfBirth],
       ISNULL(S.[QualificationId], 0) AS [QualificationId],
       J3.[Description] AS [Qualification],
       ISNULL(S.[DesignationId], 0) AS [DesignationId],
       J4.[Description] AS [Designation],
       ISNULL(S.[ResumedOn], CAST(0 AS datetime)) AS [ResumedOn],
       ISNULL(S.[Active], CAST(0 AS bit)) AS [Active],
       ISNULL(S.[Disengaged], CAST(0 AS bit)) AS [Disengaged],
       S.[DisengagementRemarks] AS [DisengagementRemarks],
       CONCAT(T.[FullName], ' ', T.[MobileNo], ' ', T.[EmailAddress], ' ', J4.[Description], ' ', J1.[Name], ' ', B.[AccountNo]) AS [Tags],
       T.[UniversalId] AS [UniversalId]
FROM dbo.PayrollStaffs AS B
LEFT OUTER JOIN dbo.PayrollBanks AS J1 ON J1.BankId = B.BankId
LEFT OUTER JOIN dbo.AttendanceGroups AS J2 ON J2.GroupId = B.GroupId
LEFT OUTER JOIN dbo.Staffs AS S ON S.StaffId = B.StaffId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.Qualifications AS J3 ON J3.QualificationId = S.QualificationId
LEFT OUTER JOIN dbo.Designations AS J4 ON J4.DesignationId = S.DesignationId;
GO

-- vw_Suppliers: each supplier with the names and universal id of its transactor (Suppliers.TransactorId);
-- Tags its name, rep, phone and e-mail, the text searched.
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
       CONCAT(J1.[FullName], ' ', B.[Rep], ' ', J1.[MobileNo], ' ', J1.[EmailAddress]) AS [Tags],
       J1.[UniversalId] AS [UniversalId]
FROM dbo.Suppliers AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.TransactorId;
GO

-- vw_CreditorSummaries: each customer, named through its transactor (Customers.TransactorId), with the credits and
-- debits of its journals on Receivables (account 2), as dbo.GetCustomerBalance sums them.
-- rows read as CreditorSummary
CREATE VIEW dbo.[vw_CreditorSummaries]
AS
SELECT B.[CreatedOn] AS [CreatedOn],
       B.[CreditLimit] AS [CreditLimit],
       B.[DaysLimit] AS [DaysLimit],
       J3.[EmailAddress] AS [EmailAddress],
       J3.[FullName] AS [FullName],
       J3.[MobileNo] AS [MobileNo],
       CAST(ISNULL(X.[TotalCredit], 0) AS money) AS [TotalCredit],
       CAST(ISNULL(X.[TotalDebit], 0) AS money) AS [TotalDebit]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = B.TransactorId
OUTER APPLY (SELECT SUM(L.[Credit]) AS [TotalCredit], SUM(L.[Debit]) AS [TotalDebit]
             FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
             WHERE J.TransactorId = B.TransactorId AND L.AccountId = 2) AS X;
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

-- vw_Expenses: the expense lines with their item (AccountItems), journal, transactor and staff (Journals.StaffId is the
-- user's id, its transactor's id); Amount is the line's cost times its quantity.
-- rows read as ExpenseView
CREATE VIEW dbo.[vw_Expenses]
AS
SELECT CAST(B.[Cost] * B.[Quantity] AS money) AS [Amount],
       B.[Cost] AS [Cost],
       ISNULL(J1.[Date], CAST(0 AS datetime)) AS [Date],
       J4.[Description] AS [Description],
       ISNULL(J1.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       CAST(B.[Quantity] AS float) AS [Quantity],
       J1.[ReceiptNo] AS [ReceiptNo],
       J1.[Remarks] AS [Remarks],
       J3.[FullName] AS [Staff],
       J2.[FullName] AS [Transactor],
       J1.[StaffId] AS [StaffId],
       B.[ItemId] AS [ItemId]
FROM dbo.Expenses AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.AccountItems AS J4 ON J4.ItemId = B.ItemId;
GO

-- vw_ExpenseTransactions: Each expense journal (Account.Save(ExpenseModel) and Evacuate write TypeId Expenses, 6) with the
-- total of its Expenses lines (cost times quantity, as that Save recomputes it).
-- rows read as ExpenseTransaction
CREATE VIEW dbo.[vw_ExpenseTransactions]
AS
SELECT J.[JournalId] AS [ExpenseTransactionId],
       J.[Date] AS [Date],
       J.[EnteredOn] AS [EnteredOn],
       J.[ReceiptNo] AS [ReceiptNo],
       J.[Remarks] AS [Remarks],
       J.[EnteredBy] AS [EnteredBy],
       ISNULL((SELECT SUM(E.[Cost] * E.[Quantity]) FROM dbo.Expenses AS E WHERE E.JournalId = J.JournalId), 0) AS [Amount]
FROM dbo.Journals AS J
WHERE J.[TypeId] = 6; -- JournalTypes.Expenses
GO

-- vw_TransactorAccounts: Each transactor with its totals on Receivables (2) and Payables (3); balance credit less debit;
-- Tags its name, phone and e-mail, the text searched; Type Customer, Supplier or Staff by the table that holds the transactor.
-- rows read as TransactorAccount
CREATE VIEW dbo.[vw_TransactorAccounts]
AS
SELECT T.TransactorId, T.FullName, T.MobileNo, T.EmailAddress, CONCAT(T.FullName, ' ', T.MobileNo, ' ', T.EmailAddress) AS Tags,
       CASE WHEN EXISTS (SELECT 1 FROM dbo.Customers AS C WHERE C.CustomerId = T.TransactorId) THEN 'Customer'
            WHEN EXISTS (SELECT 1 FROM dbo.Suppliers AS S WHERE S.SupplierId = T.TransactorId) THEN 'Supplier'
            WHEN EXISTS (SELECT 1 FROM dbo.Staffs AS SF WHERE SF.StaffId = T.TransactorId) THEN 'Staff' END AS Type,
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

-- Receivables: each transactor whose journals have lines on Receivables (account 2), for the Receivables screen and
-- the debit transfer: credits and debits, Balance credit less debit (as dbo.GetCustomerBalance), Amount the debit
-- still standing (debit less credit, vw_TransactorAccounts.Receivable). ReceivableId is the transactor's id.
-- rows read as Receivable
CREATE VIEW dbo.[Receivables]
AS
SELECT X.[TransactorId] AS [ReceivableId],
       CAST(X.[TotalDebit] - X.[TotalCredit] AS money) AS [Amount],
       CAST(X.[TotalCredit] - X.[TotalDebit] AS money) AS [Balance],
       T.[FullName] AS [FullName],
       CONCAT(T.[FullName], ' ', T.[MobileNo], ' ', T.[EmailAddress]) AS [SearchText],
       CAST(X.[TotalCredit] AS money) AS [TotalCredit],
       CAST(X.[TotalDebit] AS money) AS [TotalDebit],
       X.[TransactorId] AS [TransactorId]
FROM (SELECT J.[TransactorId], SUM(ISNULL(L.[Credit], 0)) AS [TotalCredit], SUM(ISNULL(L.[Debit], 0)) AS [TotalDebit]
      FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
      WHERE L.AccountId = 2
      GROUP BY J.[TransactorId]) AS X
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = X.TransactorId;
GO

-- Payables: each transactor whose journals have lines on Payables (account 3), for the Payables screen: credits and
-- debits, Balance credit less debit (vw_TransactorAccounts.Payable), Phone the transactor's mobile number. PayableId is
-- the transactor's id.
-- rows read as Payable
CREATE VIEW dbo.[Payables]
AS
SELECT X.[TransactorId] AS [PayableId],
       CAST(X.[TotalCredit] - X.[TotalDebit] AS money) AS [Balance],
       T.[FullName] AS [FullName],
       T.[MobileNo] AS [Phone],
       CONCAT(T.[FullName], ' ', T.[MobileNo], ' ', T.[EmailAddress]) AS [SearchText],
       CAST(X.[TotalCredit] AS money) AS [TotalCredit],
       CAST(X.[TotalDebit] AS money) AS [TotalDebit],
       X.[TransactorId] AS [TransactorId]
FROM (SELECT J.[TransactorId], SUM(ISNULL(L.[Credit], 0)) AS [TotalCredit], SUM(ISNULL(L.[Debit], 0)) AS [TotalDebit]
      FROM dbo.Ledgers AS L INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
      WHERE L.AccountId = 3
      GROUP BY J.[TransactorId]) AS X
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = X.TransactorId;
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
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.CustomerId;
GO

-- vw_ProductSales: the sales lines (stock rows of type Sales, 4) of each product with its description:
-- Quantity the stock out, Gross at the price, Discount at the line's percent, Net (also Amount) the rest, TotalCost
-- at the margin cost (else the product's cost) and Profit Net less TotalCost.
-- rows read as ProductSale
CREATE VIEW dbo.[vw_ProductSales]
AS
SELECT B.[ProductId] AS [ProductId],
       J2.[Description] AS [Description],
       B.[EnteredOn] AS [EnteredOn],
       B.[StockOut] AS [Quantity],
       CAST(B.[StockOut] * B.[Price] * (1 - ISNULL(B.[PercentDiscount], 0) / 100) AS money) AS [Amount],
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
       B.[Complete] AS [Complete],
       CAST(B.[StockOut] * B.[Price] AS money) AS [Gross],
       CAST(B.[StockOut] * B.[Price] * ISNULL(B.[PercentDiscount], 0) / 100 AS money) AS [Discount],
       CAST(B.[StockOut] * B.[Price] * (1 - ISNULL(B.[PercentDiscount], 0) / 100) AS money) AS [Net],
       CAST(B.[StockOut] * ISNULL(B.[MarginCost], J2.[Cost]) AS money) AS [TotalCost],
       CAST(B.[StockOut] * (B.[Price] * (1 - ISNULL(B.[PercentDiscount], 0) / 100) - ISNULL(B.[MarginCost], J2.[Cost])) AS money) AS [Profit]
FROM dbo.Stocks AS B
INNER JOIN dbo.Products AS J2 ON J2.ProductId = B.ProductId
WHERE B.[TypeId] = 4;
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
-- (StockTypes), and the product's current location in the store (ProductLocations) with its group (LocationGroups).
-- No table keeps the location at the time of the adjustment, so the Snap columns are NULL.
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
       CAST(LG.[Description] AS varchar(250)) AS [CurrentLocationGroup],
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
             WHERE PL.ProductId = J1.ProductId AND L.StoreId = J1.StoreId ORDER BY PL.ProductLocationId) AS LOC
LEFT OUTER JOIN dbo.LocationGroups AS LG ON LG.Id = LOC.LocationGroupId;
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
       J6.[FullName] AS [Staff],
       J1.[TransactorId] AS [TransactorId],
       J7.[FullName] AS [Transactor],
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
LEFT OUTER JOIN dbo.Manufacturers AS J5 ON J5.ManufacturerId = J3.ManufacturerId
LEFT OUTER JOIN dbo.Transactors AS J6 ON J6.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.Transactors AS J7 ON J7.TransactorId = J1.TransactorId;
GO

-- vw_Movements: Each movement between stores with its stores' names, who received it, the staff who moved it (the
-- staff of its stock-out lines, by the staff's transactor) and its value (the stock-out lines' quantity at their
-- price).
-- rows read as MovementView
CREATE VIEW dbo.[vw_Movements]
AS
SELECT ISNULL(B.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       J1.[Name] AS [FromStore],
       B.[MoveId] AS [MoveId],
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
             WHERE I.MovementId = B.MoveId AND S.StockOut > 0) AS X
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = X.StaffId;
GO

-- vw_Refunds: the refund requests: the sale they refund (the journal of their items' stock rows: receipt, transactor,
-- staff, till), Description the refunded products, Gross/Discount/Net from their items' price, quantity and percent
-- discount; the rejection, authorization and payment from their RefundLogs (status 1, 2 and 3: who and when); the
-- payment from the refund journal (Refunds.JournalId, its payments stored negative: paid is their negation).
-- rows read as RefundView
CREATE VIEW dbo.[vw_Refunds]
AS
SELECT B.[RefundId] AS [RefundId],
       ISNULL(J1.[ReceiptNo], '') AS [ReceiptNo],
       CAST(ISNULL(STUFF((SELECT ', ' + P.[Description] FROM dbo.RefundItems AS RI2 INNER JOIN dbo.Products AS P ON P.ProductId = RI2.ProductId
                          WHERE RI2.RefundId = B.RefundId ORDER BY RI2.ItemId FOR XML PATH('')), 1, 2, ''), '') AS varchar(60)) AS [Description],
       B.[StatusId] AS [StatusId],
       B.[TypeId] AS [TypeId],
       CAST(ISNULL(X.[Gross], 0) AS float) AS [Gross],
       CAST(ISNULL(X.[Discount], 0) AS float) AS [Discount],
       CAST(ISNULL(X.[Gross], 0) - ISNULL(X.[Discount], 0) AS float) AS [Net],
       B.[EnteredBy] AS [EnteredBy],
       B.[EnteredOn] AS [EnteredOn],
       CASE WHEN LR.[EnteredBy] IS NULL THEN NULL ELSE CONCAT('by ', LR.[EnteredBy], ' on ', CONVERT(varchar(20), LR.[EnteredOn], 106)) END AS [Rejection],
       LR.[EnteredBy] AS [RejectedBy],
       LR.[EnteredOn] AS [RejectedOn],
       CASE WHEN LA.[EnteredBy] IS NULL THEN NULL ELSE CONCAT('by ', LA.[EnteredBy], ' on ', CONVERT(varchar(20), LA.[EnteredOn], 106)) END AS [Authorization],
       LA.[EnteredBy] AS [AuthorizedBy],
       LA.[EnteredOn] AS [AuthorizedOn],
       CASE WHEN LP.[EnteredBy] IS NULL THEN NULL ELSE CONCAT('by ', LP.[EnteredBy], ' on ', CONVERT(varchar(20), LP.[EnteredOn], 106)) END AS [Payment],
       LP.[EnteredBy] AS [PaidBy],
       LP.[EnteredOn] AS [PaidOn],
       B.[JournalId] AS [JournalId],
       J5.[ReceiptNo] AS [PaymentReceiptNo],
       CAST(-PY.[Amount] AS money) AS [AmountPaid],
       CAST(-PY.[Cash] AS money) AS [CashPaid],
       J1.[TransactorId] AS [TransactorId],
       J2.[FullName] AS [Transactor],
       J1.[StaffId] AS [StaffId],
       J3.[FullName] AS [Staff],
       J1.[PointOfSaleId] AS [PointOfSaleId],
       J4.[Description] AS [PointOfSale],
       J5.[Remarks] AS [PaymentRemarks]
FROM dbo.Refunds AS B
OUTER APPLY (SELECT SUM(RI.Price * RI.Quantity) AS Gross, SUM(RI.Price * RI.Quantity * ISNULL(RI.PercentageDiscount, 0) / 100) AS Discount,
                    MIN(RI.StockId) AS StockId
             FROM dbo.RefundItems AS RI WHERE RI.RefundId = B.RefundId) AS X
LEFT OUTER JOIN dbo.Stocks AS S ON S.StockId = X.StockId
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = S.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.PointOfSales AS J4 ON J4.PointOfSaleId = J1.PointOfSaleId
LEFT OUTER JOIN dbo.Journals AS J5 ON J5.JournalId = B.JournalId
OUTER APPLY (SELECT TOP(1) L.EnteredBy, L.EnteredOn FROM dbo.RefundLogs AS L WHERE L.RefundId = B.RefundId AND L.StatusId = 1 ORDER BY L.RefundLogId DESC) AS LR
OUTER APPLY (SELECT TOP(1) L.EnteredBy, L.EnteredOn FROM dbo.RefundLogs AS L WHERE L.RefundId = B.RefundId AND L.StatusId = 2 ORDER BY L.RefundLogId DESC) AS LA
OUTER APPLY (SELECT TOP(1) L.EnteredBy, L.EnteredOn FROM dbo.RefundLogs AS L WHERE L.RefundId = B.RefundId AND L.StatusId = 3 ORDER BY L.RefundLogId DESC) AS LP
OUTER APPLY (SELECT SUM(PM.Amount) AS Amount, SUM(PM.Cash) AS Cash FROM dbo.Payments AS PM WHERE PM.JournalId = B.JournalId) AS PY;
GO

-- vw_LocationProducts: The stock of each product in each store (its Stocks rows: stock in less stock out) at each of
-- its locations in that store (ProductLocations, Locations), LocationId NULL where it has none there; the product's
-- cost and price; Tags the words a search finds (code, description, location, groups and custom tag items).
-- rows read as LocationProduct
CREATE VIEW dbo.[vw_LocationProducts]
AS
SELECT P.[ProductId] AS [ProductId],
       P.[Code] AS [Code],
       P.[Description] AS [Description],
       P.[Unit] AS [Unit],
       P.[ManufacturerId] AS [ManufacturerId],
       ISNULL(J3.[Name], '') AS [Manufacturer],
       P.[CategoryId] AS [CategoryId],
       ISNULL(J1.[Description], '') AS [Category],
       ISNULL(J1.[DepartmentId], 0) AS [DepartmentId],
       ISNULL(J2.[Description], '') AS [Department],
       CAST(B.[Quantity] AS money) AS [Quantity],
       P.[Cost] AS [CostPrice],
       P.[Price] AS [Price],
       B.[StoreId] AS [StoreId],
       ISNULL(J7.[Name], '') AS [Store],
       CONCAT(P.[Code], ' ', P.[Description], ' ', L.[Description], ' ', J1.[Description], ' ', J2.[Description], ' ', J3.[Name],
              (SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId
               WHERE PT.ProductId = P.ProductId FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)')) AS [Tags],
       L.[Description] AS [Location],
       L.[LocationId] AS [LocationId]
FROM (SELECT S.[ProductId], S.[StoreId], SUM(S.[StockIn] - S.[StockOut]) AS [Quantity]
      FROM dbo.Stocks AS S
      GROUP BY S.[ProductId], S.[StoreId]) AS B
INNER JOIN dbo.Products AS P ON P.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = P.ManufacturerId
LEFT OUTER JOIN dbo.Stores AS J7 ON J7.StoreId = B.StoreId
LEFT OUTER JOIN (SELECT PL.[ProductId], LO.[LocationId], LO.[StoreId], LO.[Description]
                 FROM dbo.ProductLocations AS PL INNER JOIN dbo.Locations AS LO ON LO.LocationId = PL.LocationId) AS L
    ON L.ProductId = B.ProductId AND L.StoreId = B.StoreId;
GO

-- vw_PresaleTransactions: the journals made from presales, as JournalFactory saves them: the preseller's JournalAssists
-- row (Type 1, StaffScoreType.Sales; PresellerId its StaffId, Preseller that staff's name) or the presale code in the
-- SalesExtras row; the journal's type, transactor, staff and till; Amount and Cash what its payments add up to,
-- CustomerName as Journal.CustomerName gives it (the SalesExtras row's name when there is one, else the transactor's).
-- rows read as PresaleTransaction
CREATE VIEW dbo.[vw_PresaleTransactions]
AS
SELECT B.[JournalId] AS [JournalId],
       B.[TypeId] AS [TypeId],
       ISNULL(JT.[Description], '') AS [Type],
       ISNULL(B.[ReceiptNo], '') AS [ReceiptNo],
       CAST(ISNULL(PY.[Amount], 0) AS money) AS [Amount],
       CAST(ISNULL(PY.[Cash], 0) AS money) AS [Cash],
       B.[TransactorId] AS [TransactorId],
       T.[FullName] AS [Transactor],
       CASE WHEN SE.[JournalId] IS NOT NULL THEN SE.[CustomerName] ELSE T.[FullName] END AS [CustomerName],
       ISNULL(JA.[StaffId], 0) AS [PresellerId],
       PT.[FullName] AS [Preseller],
       B.[StaffId] AS [StaffId],
       SF.[FullName] AS [Staff],
       B.[PointOfSaleId] AS [PointOfSaleId],
       ISNULL(PS.[Description], '') AS [PointOfSale],
       ISNULL(B.[Remarks], '') AS [Remarks],
       B.[Date] AS [Date],
       B.[EnteredOn] AS [EnteredOn],
       B.[EnteredBy] AS [EnteredBy]
FROM dbo.Journals AS B
OUTER APPLY (SELECT TOP(1) A.[StaffId] FROM dbo.JournalAssists AS A WHERE A.[JournalId] = B.[JournalId] AND A.[Type] = 1 ORDER BY A.[JournalAssistId]) AS JA
LEFT OUTER JOIN dbo.Transactors AS PT ON PT.TransactorId = JA.StaffId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON JT.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.PointOfSales AS PS ON PS.PointOfSaleId = B.PointOfSaleId
OUTER APPLY (SELECT TOP(1) X.[JournalId], X.[CustomerName], X.[Code] FROM dbo.SalesExtras AS X WHERE X.[JournalId] = B.[JournalId] ORDER BY X.[SalesExtraId]) AS SE
OUTER APPLY (SELECT SUM(M.[Amount]) AS [Amount], SUM(M.[Cash]) AS [Cash] FROM dbo.Payments AS M WHERE M.[JournalId] = B.[JournalId]) AS PY
WHERE JA.[StaffId] IS NOT NULL OR ISNULL(SE.[Code], '') <> '';
GO

-- vw_LoyalTransactions: a customer's loyalty movements: its loyal sales (TypeId 0, credit and debit as written, on its
-- journals through Customers.TransactorId, Type the journal's type) and its coupons (TypeId 1), each a debit of the
-- RawValue the coupon took from the loyalty balance when it was issued (Account.cs; Coupons.CustomerId holds the
-- journal's TransactorId), its code the receipt. A loyal sale was sold by its journal's staff on its date and has no
-- Status (NULL: only coupons carry one); a coupon is Redeemed or Pending as CouponStats.Status reads it, sold on its
-- RedeemedOn by the staff of the journal that redeemed it (Coupons.JournalId, as vw_Coupons' Staff).
-- rows read as LoyalTransaction
CREATE VIEW dbo.[vw_LoyalTransactions]
AS
SELECT C.[CustomerId] AS [CustomerId],
       C.[Code] AS [Code],
       T.[FullName] AS [FullName],
       S.[Credit] AS [Credit],
       S.[Debit] AS [Debit],
       ISNULL(JT.[Description], '') AS [Description],
       J.[Date] AS [Date],
       J.[ReceiptNo] AS [ReceiptNo],
       S.[JournalId] AS [JournalId],
       0 AS [TypeId],
       T.[UniversalId] AS [CustomerUId],
       S.[LoyalSaleId] AS [Id],
       ISNULL(JT.[Description], '') AS [Type],
       J.[ReceiptNo] AS [Ref],
       J.[EnteredOn] AS [EnteredOn],
       J.[EnteredBy] AS [EnteredBy],
       CAST(NULL AS nvarchar(max)) AS [AuthorizedBy],
       CAST(NULL AS varchar(50)) AS [Status],
       SF.[FullName] AS [SoldBy],
       J.[Date] AS [SoldOn]
FROM dbo.LoyalSales AS S
INNER JOIN dbo.Journals AS J ON J.JournalId = S.JournalId
INNER JOIN dbo.Customers AS C ON C.TransactorId = J.TransactorId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = C.TransactorId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON JT.TypeId = J.TypeId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = J.StaffId
UNION ALL
SELECT C.[CustomerId], C.[Code], T.[FullName], CAST(0 AS money), ISNULL(K.[RawValue], 0),
       'Coupon', K.[EnteredOn], K.[Code], K.[JournalId], 1, T.[UniversalId],
       K.[CouponId], 'Coupon', K.[Code], K.[EnteredOn], K.[EnteredBy], K.[AuthorizedBy],
       CASE WHEN K.[RedeemedOn] IS NULL THEN 'Pending' ELSE 'Redeemed' END, SF.[FullName], K.[RedeemedOn]
FROM dbo.Coupons AS K
INNER JOIN dbo.Customers AS C ON C.TransactorId = K.CustomerId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = C.TransactorId
LEFT OUTER JOIN dbo.Journals AS KJ ON KJ.JournalId = K.JournalId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = KJ.StaffId;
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
-- Stocks.Refunds.cs joins it) with the product's columns; Margin is the category's, Profit the price less the cost; the
-- last supplier and Validity (days since the last stock date) as vw_Products; QtyInOrder what pending supplier orders
-- (Orders of status Pending with SupplierOrders) ask of the product; Tags the words a search finds.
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
       ISNULL(DATEDIFF(DAY, J6.[Date], GETDATE()), 0) AS [Validity],
       CAST(ISNULL(QO.[Quantity], 0) AS float) AS [QtyInOrder],
       ISNULL(J7.[SupplierId], 0) AS [LastSupplierId],
       J9.[FullName] AS [LastSupplier],
       CONCAT(P.[Code], ' ', P.[Description], ' ', P.[GenericName], ' ', J2.[Description], ' ', J3.[Description], ' ', J5.[Name], ' ', J4.[Description],
              (SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId
               WHERE PT.ProductId = P.ProductId FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)')) AS [Tags]
FROM dbo.OutletStocks AS B
LEFT OUTER JOIN dbo.Outlets AS J1 ON J1.OutletId = B.OutletId
INNER JOIN dbo.Products AS P ON P.UniversalId = B.ProductId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS J3 ON J3.DepartmentId = J2.DepartmentId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = P.BrandId
LEFT OUTER JOIN dbo.Manufacturers AS J5 ON J5.ManufacturerId = P.ManufacturerId
LEFT OUTER JOIN dbo.ProductLastDates AS J6 ON J6.Id = P.ProductId
LEFT OUTER JOIN dbo.ProductLastSuppliers AS J7 ON J7.ProductId = P.ProductId
LEFT OUTER JOIN dbo.Suppliers AS J8 ON J8.SupplierId = J7.SupplierId
LEFT OUTER JOIN dbo.Transactors AS J9 ON J9.TransactorId = J8.TransactorId
OUTER APPLY (SELECT SUM(OI.Quantity) AS [Quantity] FROM dbo.OrderItems AS OI INNER JOIN dbo.Orders AS O ON O.OrderId = OI.OrderId
             WHERE OI.ProductId = P.ProductId AND O.StatusId = 0 AND OI.OrderId IN (SELECT SO.OrderId FROM dbo.SupplierOrders AS SO)) AS QO;
GO

-- vw_CashAudits: the cash audits with their journal; Amount is the journal's payments as the JournalPayments table
-- holds them (GetCashAuditViews refreshes it first), or, for a journal without payments (a cash-to-bank transfer,
-- PostCashTransfer), its own amount, the debit of its ledger lines; Tags the text the screen searches; Date and
-- Username the journal's date and the user who entered it.
-- rows read as CashAuditView
CREATE VIEW dbo.[vw_CashAudits]
AS
SELECT B.[Id] AS [Id],
       CAST(ISNULL(P.[Cash] + P.[Cheque] + P.[Card] + P.[Credit] + P.[Bank] + P.[Web], ISNULL(L.[Debit], 0)) AS money) AS [Amount],
       J1.[Date] AS [Date],
       J1.[EnteredBy] AS [Username],
       J1.[ReceiptNo] AS [ReceiptNo],
       B.[Resolved] AS [Resolved],
       CAST(CONCAT(B.[Id], ' ', J1.[ReceiptNo], ' ', B.[Description], ' ', J1.[EnteredBy], ' ', B.[ResolvedBy]) AS varchar(250)) AS [Tags]
FROM dbo.CashAudits AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.JournalPayments AS P ON P.Id = B.JournalId
OUTER APPLY (SELECT SUM(LG.[Debit]) AS [Debit] FROM dbo.Ledgers AS LG WHERE LG.[JournalId] = B.[JournalId]) AS L;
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
LEFT OUTER JOIN dbo.Movements AS J1 ON J1.MoveId = B.MovementId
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

-- vw_Ledgers: Ledger lines with their account, its nominal ledger (NominalLedgers.NominalId = Accounts.NominalId, the
-- key the code writes accounts with) and account head, and the journal.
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
OUTER APPLY (SELECT TOP(1) NL.Description, NL.AccountHeadId FROM dbo.NominalLedgers AS NL WHERE NL.NominalId = A.NominalId ORDER BY NL.NominalLedgerId) AS N
LEFT OUTER JOIN dbo.AccountHeads AS H ON N.AccountHeadId = H.AccountHeadId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON J.TypeId = JT.TypeId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId;
GO

-- vw_DailyTransactorLedgers: the lines of vw_TransactorLedgers (Receivables and Payables, accounts 2 and 3) summed per
-- transactor and journal day (Date at midnight); Count the journals of the day, EnteredOn the last entry.
-- rows read as DailyTransactorLedger
CREATE VIEW dbo.[vw_DailyTransactorLedgers]
AS
SELECT CAST(CAST(J.[Date] AS date) AS datetime) AS [Date],
       J.[TransactorId] AS [TransactorId],
       MAX(T.[FullName]) AS [Transactor],
       SUM(L.[Credit]) AS [Credit],
       SUM(L.[Debit]) AS [Debit],
       COUNT(DISTINCT L.[JournalId]) AS [Count],
       MAX(J.[EnteredOn]) AS [EnteredOn]
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId
WHERE L.AccountId IN (2, 3)
GROUP BY CAST(J.[Date] AS date), J.[TransactorId];
GO

-- vw_DailyLedgers: the ledger lines (vw_Ledgers) summed per account and journal day (Date at midnight); Count the
-- journals of the day, EnteredOn the last entry.
-- rows read as DailyLedger
CREATE VIEW dbo.[vw_DailyLedgers]
AS
SELECT CAST(CAST(J.[Date] AS date) AS datetime) AS [Date],
       L.[AccountId] AS [AccountId],
       MAX(A.[Description]) AS [Account],
       SUM(L.[Credit]) AS [Credit],
       SUM(L.[Debit]) AS [Debit],
       COUNT(DISTINCT L.[JournalId]) AS [Count],
       MAX(J.[EnteredOn]) AS [EnteredOn]
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
LEFT OUTER JOIN dbo.Accounts AS A ON L.AccountId = A.AccountId
GROUP BY CAST(J.[Date] AS date), L.[AccountId];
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

-- vw_DailyCashLedgers: the lines of vw_CashLedgers (the cash account 1 and every cash and bank account) summed per
-- account and journal day (Date at midnight); Count the journals of the day, EnteredOn the last entry.
-- rows read as DailyCashLedger
CREATE VIEW dbo.[vw_DailyCashLedgers]
AS
SELECT CAST(CAST(J.[Date] AS date) AS datetime) AS [Date],
       L.[AccountId] AS [AccountId],
       MAX(A.[Description]) AS [Account],
       SUM(L.[Credit]) AS [Credit],
       SUM(L.[Debit]) AS [Debit],
       COUNT(DISTINCT L.[JournalId]) AS [Count],
       MAX(J.[EnteredOn]) AS [EnteredOn]
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON L.JournalId = J.JournalId
LEFT OUTER JOIN dbo.Accounts AS A ON L.AccountId = A.AccountId
WHERE L.AccountId = 1 OR A.TypeId IN (1, 2)
GROUP BY CAST(J.[Date] AS date), L.[AccountId];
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

-- vw_ProductFormulas: Each formula (ProductFormulas, whose Id is the product's) with its product's columns; CostPrice
-- is what its materials cost for one unit (ProductFormulaMaterials of the formula: quantity per unit, as
-- Stocks.GetPackPreview uses it, times each material's cost), Price the product's price.
-- rows read as ProductFormulaView
CREATE VIEW dbo.[vw_ProductFormulas]
AS
SELECT B.[Id] AS [Id],
       J1.[Code] AS [Code],
       J1.[Description] AS [Description],
       B.[Quantity] AS [Quantity],
       CAST(ISNULL(MC.[Cost], 0) AS money) AS [CostPrice],
       ISNULL(J1.[Markup], CAST(0 AS money)) AS [Markup],
       ISNULL(J1.[Price], CAST(0 AS money)) AS [Price],
       J1.[Unit] AS [Unit],
       ISNULL(J1.[ManufacturerId], 0) AS [ManufacturerId],
       J2.[Name] AS [Manufacturer],
       ISNULL(J1.[CategoryId], 0) AS [CategoryId],
       J3.[Description] AS [Category],
       ISNULL(J3.[DepartmentId], 0) AS [DepartmentId],
       J4.[Description] AS [Department],
       ISNULL(J1.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       J1.[GenericName] AS [GenericName],
       ISNULL(J1.[ReorderLevel], 0) AS [ReorderLevel],
       ISNULL(J1.[OrderQuantity], 0) AS [OrderQuantity],
       ISNULL(J1.[Active], CAST(0 AS bit)) AS [Active],
       ISNULL(J1.[Taxable], CAST(0 AS bit)) AS [Taxable],
       ISNULL(J1.[Watched], CAST(0 AS bit)) AS [Watched],
       ISNULL(J1.[Online], CAST(0 AS bit)) AS [Online],
       J1.[UniversalId] AS [UniversalId],
       CONCAT(J1.[Code], ' ', J1.[Description], ' ', J1.[GenericName], ' ', J3.[Description], ' ', J4.[Description], ' ', J2.[Name]) AS [Tags]
FROM dbo.ProductFormulas AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Manufacturers AS J2 ON J2.ManufacturerId = J1.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J3 ON J3.CategoryId = J1.CategoryId
LEFT OUTER JOIN dbo.Departments AS J4 ON J4.DepartmentId = J3.DepartmentId
OUTER APPLY (SELECT SUM(M.Quantity * MP.Cost) AS [Cost]
             FROM dbo.ProductFormulaMaterials AS M INNER JOIN dbo.Products AS MP ON MP.ProductId = M.MaterialId
             WHERE M.FormulaId = B.Id) AS MC;
GO

-- vw_Accounts: each account with its nominal ledger (NominalLedgers.NominalId, the value Accounts.NominalId is written
-- with) and its balance: debit less credit of its ledger lines, the sign its payments carry (money in is positive).
-- rows read as AccountView
CREATE VIEW dbo.[vw_Accounts]
AS
SELECT B.[AccountId] AS [AccountId],
       B.[Description] AS [Description],
       CAST(ISNULL((SELECT SUM(L.[Debit] - L.[Credit]) FROM dbo.Ledgers AS L WHERE L.[AccountId] = B.[AccountId]), 0) AS money) AS [Balance],
       ISNULL((SELECT TOP(1) N.[Description] FROM dbo.NominalLedgers AS N WHERE N.[NominalId] = B.[NominalId] ORDER BY N.[NominalLedgerId]), '') AS [Nominal],
       B.[NominalId] AS [NominalId],
       B.[TypeId] AS [TypeId],
       B.[UniversalId] AS [UniversalId]
FROM dbo.Accounts AS B;
GO

-- vw_Wages: each wage totalled from its WageItems by premium (WagePremiums), as Report.GetWages totals them:
-- basic (premium 0) and miscellaneous (5) allowances, tax (Payee, 3) and pension (4) deductions, the rest as
-- other allowances and deductions; the ids are those of ValbeVan.Common.Enums.Premiums.
-- rows read as WageView
CREATE VIEW dbo.[vw_Wages]
AS
SELECT PS.[AccountNo] AS [AccountNo],
       J3.[Code] AS [BankCode],
       ISNULL(PS.[BankId], 0) AS [BankId],
       SUM(CASE WHEN WP.[PremiumId] = 0 THEN I.[Credit] ELSE 0 END) AS [BasicAllowance],
       T.[FullName] AS [FullName],
       SUM(CASE WHEN WP.[PremiumId] = 5 THEN I.[Credit] ELSE 0 END) AS [MiscAllowance],
       SUM(CASE WHEN WP.[PremiumId] IS NULL OR WP.[PremiumId] NOT IN (0, 5) THEN I.[Credit] ELSE 0 END) AS [OtherAllowance],
       SUM(CASE WHEN WP.[PremiumId] IS NULL OR WP.[PremiumId] NOT IN (3, 4) THEN I.[Debit] ELSE 0 END) AS [OtherDeductions],
       SUM(CASE WHEN WP.[PremiumId] = 3 THEN I.[Debit] ELSE 0 END) AS [Payee],
       SUM(CASE WHEN WP.[PremiumId] = 4 THEN I.[Debit] ELSE 0 END) AS [Pension],
       SUM(I.[Credit] - I.[Debit]) AS [Total],
       SUM(I.[Credit]) AS [TotalAllowance],
       SUM(I.[Debit]) AS [TotalDeduction],
       ISNULL(J1.[ValueDate], CAST(0 AS datetime)) AS [ValueDate],
       B.[WageId] AS [WageId]
FROM dbo.Wages AS B
LEFT OUTER JOIN dbo.Payrolls AS J1 ON J1.PayrollId = B.PayrollId
LEFT OUTER JOIN dbo.PayrollStaffs AS PS ON PS.StaffId = B.StaffId
LEFT OUTER JOIN dbo.PayrollBanks AS J3 ON J3.BankId = PS.BankId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId
INNER JOIN dbo.WageItems AS I ON I.WageId = B.WageId
LEFT OUTER JOIN dbo.WagePremiums AS WP ON WP.ItemId = I.ItemId
GROUP BY B.[WageId], T.[FullName], PS.[AccountNo], PS.[BankId], J3.[Code], J1.[ValueDate];
GO

-- vw_WageItems: the lines of each wage (WageItems) with the staff's name and bank account, as Report.GetWageItems
-- reads them.
-- rows read as WageItemView
CREATE VIEW dbo.[vw_WageItems]
AS
SELECT PS.[AccountNo] AS [AccountNo],
       ISNULL(PS.[BankId], 0) AS [BankId],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       T.[FullName] AS [FullName],
       B.[Remarks] AS [Remarks],
       B.[ValueDate] AS [ValueDate]
FROM dbo.WageItems AS B
LEFT OUTER JOIN dbo.Wages AS W ON W.WageId = B.WageId
LEFT OUTER JOIN dbo.PayrollStaffs AS PS ON PS.StaffId = W.StaffId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = W.StaffId;
GO

-- vw_Stocks: Every stock line (Stocks) with its store, product (code, description, unit, manufacturer, category,
-- department, prices, category margin), stock type name (StockTypes), staff name (the staff's transactor) and
-- product tags (ProductTags' CustomTagItems); Quantity is stock in less stock out, Cost the line's margin cost
-- or else the product's cost, StockTotal Quantity at Cost; TransactorId its journal's, which the reports' transactor
-- filter (Report.GetSalesFilterListQuery) names.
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
       B.[Complete] AS [Complete],
       J9.[TransactorId] AS [TransactorId]
FROM dbo.Stocks AS B
LEFT OUTER JOIN dbo.Stores AS J1 ON J1.StoreId = B.StoreId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Manufacturers AS J4 ON J4.ManufacturerId = J3.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J5 ON J5.CategoryId = J3.CategoryId
LEFT OUTER JOIN dbo.Departments AS J6 ON J6.DepartmentId = J5.DepartmentId
LEFT OUTER JOIN dbo.StockTypes AS J7 ON J7.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Transactors AS J8 ON J8.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.Journals AS J9 ON J9.JournalId = B.JournalId;
GO

-- vw_LastPriceDates: The products whose price changed at another outlet and is not yet seen: LastPriceDates rows,
-- whose Id holds the product's universal id (SyncSqlGenerator writes it), with the product's code, description and price.
-- rows read as LastPriceDateView
CREATE VIEW dbo.[vw_LastPriceDates]
AS
SELECT B.[Id] AS [Id],
       J1.[Code] AS [Code],
       J1.[Description] AS [Description],
       J1.[Price] AS [Price],
       J1.[ProductId] AS [ProductId]
FROM dbo.LastPriceDates AS B
INNER JOIN dbo.Products AS J1 ON J1.UniversalId = B.[Id];
GO

-- vw_Attendance: each staff's day at work: the first uploaded clock time of the day (TimeIn) and the last
-- (TimeOut), from AttendanceLogs matched as vw_AttendanceLogs matches them; names from the staff's transactor.
-- rows read as AttendanceView
CREATE VIEW dbo.[vw_Attendance]
AS
SELECT B.[StaffId] AS [StaffId],
       B.[AttendanceId] AS [AttendanceId],
       T.[FirstName] AS [FirstName],
       T.[LastName] AS [LastName],
       T.[FullName] AS [FullName],
       MIN(L.[Time]) AS [TimeIn],
       MAX(L.[Time]) AS [TimeOut],
       B.[Active] AS [Active],
       B.[Disengaged] AS [Disengaged]
FROM dbo.Staffs AS B
INNER JOIN dbo.AttendanceLogs AS L ON L.StaffId = ISNULL(NULLIF(B.AttendanceId, ''), CAST(B.StaffId AS varchar(10)))
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId
GROUP BY B.[StaffId], B.[AttendanceId], T.[FirstName], T.[LastName], T.[FullName], B.[Active], B.[Disengaged], CAST(L.[Time] AS date);
GO

-- vw_AttendanceLogs: the uploaded clock times (AttendanceLogs) with the staff they belong to: the device writes
-- its enrolment number, which is the staff's AttendanceId (a staff without one is enrolled under its id).
-- rows read as AttendanceLogView
CREATE VIEW dbo.[vw_AttendanceLogs]
AS
SELECT S.[StaffId] AS [StaffId],
       B.[Time] AS [Time]
FROM dbo.AttendanceLogs AS B
INNER JOIN dbo.Staffs AS S ON B.StaffId = ISNULL(NULLIF(S.AttendanceId, ''), CAST(S.StaffId AS varchar(10)));
GO

-- vw_Users: Users with their staff (Staffs, by UserId) and the staff's transactor (the same id) for FullName and
-- UniversalId; GroupUId the universal id of the user's group (the sync writes it as the cloud group's key); Tags
-- the username and name, the text searched.
-- rows read as UserView
CREATE VIEW dbo.[vw_Users]
AS
SELECT B.[Active] AS [Active],
       ISNULL(J1.[Disengaged], CAST(0 AS bit)) AS [Disengaged],
       B.[EnteredOn] AS [EnteredOn],
       T.[FullName] AS [FullName],
       B.[GroupId] AS [GroupId],
       G.[UniversalId] AS [GroupUId],
       B.[OpenTill] AS [OpenTill],
       ISNULL(J1.[OutletId], 0) AS [OutletId],
       B.[Password] AS [Password],
       B.[RoleString] AS [RoleString],
       CONCAT(B.[Username], ' ', T.[FullName], ' ', G.[Description]) AS [Tags],
       T.[UniversalId] AS [UniversalId],
       B.[UserId] AS [UserId],
       B.[Username] AS [Username]
FROM dbo.Users AS B
LEFT OUTER JOIN dbo.Staffs AS J1 ON J1.StaffId = B.UserId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.UserId
LEFT OUTER JOIN dbo.UserGroups AS G ON G.Id = B.GroupId;
GO

-- vw_LabResultItems: the lines of each lab result as stored (LabResultItems).
-- rows read as LabResultItemView
CREATE VIEW dbo.[vw_LabResultItems]
AS
SELECT B.[LabResultItemId] AS [LabResultItemId],
       B.[ReferenceId] AS [ReferenceId],
       B.[ResultId] AS [ResultId],
       B.[Value] AS [Value]
FROM dbo.LabResultItems AS B;
GO

-- vw_LabResults: the lab results as stored (LabResults): the id and date the test-results report reads.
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
            ELSE '' END AS varchar(20)) AS [Status],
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

-- vw_ExternalLoans: each external loan with its journal (type, receipt, transactor, staff, till, dates), the cash
-- its payment took (Payments.Cash), the staff's name from its transactor; Tags the lower-case text searched.
-- rows read as ExternalLoanView
CREATE VIEW dbo.[vw_ExternalLoans]
AS
SELECT B.[Id] AS [Id],
       B.[Schedule] AS [Schedule],
       B.[Interest] AS [Interest],
       B.[StartDate] AS [StartDate],
       B.[JournalId] AS [JournalId],
       J1.[ReceiptNo] AS [ReceiptNo],
       ISNULL(J1.[TypeId], 0) AS [TypeId],
       J5.[Description] AS [Type],
       ISNULL(J1.[TransactorId], 0) AS [TransactorId],
       J2.[UniversalId] AS [TransactorUId],
       J2.[FullName] AS [Transactor],
       B.[Amount] AS [Amount],
       ISNULL((SELECT SUM(P.[Cash]) FROM dbo.Payments AS P WHERE P.JournalId = B.JournalId), CAST(0 AS money)) AS [Cash],
       ISNULL(J1.[StaffId], 0) AS [StaffId],
       J3.[UniversalId] AS [StaffUId],
       J3.[FullName] AS [Staff],
       ISNULL(J1.[PointOfSaleId], 0) AS [PointOfSaleId],
       J4.[Description] AS [PointOfSale],
       J1.[Remarks] AS [Remarks],
       ISNULL(J1.[Date], CAST(0 AS datetime)) AS [Date],
       ISNULL(J1.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       J1.[EnteredBy] AS [EnteredBy],
       J1.[UniversalId] AS [UniversalId],
       ISNULL(J1.[Synced], CAST(0 AS bit)) AS [Synced],
       LOWER(CONCAT(J1.[ReceiptNo], ' ', J2.[FullName], ' ', J1.[Remarks], ' ', J3.[FullName])) AS [Tags]
FROM dbo.ExternalLoans AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.PointOfSales AS J4 ON J4.PointOfSaleId = J1.PointOfSaleId
LEFT OUTER JOIN dbo.JournalTypes AS J5 ON J5.TypeId = J1.TypeId;
GO

-- vw_ConsultationItems: each item of a consultation (its own ConsultationItems key as Id, which Medical.Delete
-- and ClearConsultationOutstanding delete by) with the item's own description and flags: a product (TypeId 0,
-- SalesItemType.Product) from Products, any other from Services; Gross quantity times price. IsSelected is 0: it
-- is the screen's selection, which no table holds.
-- rows read as ConsultationItemView
CREATE VIEW dbo.[vw_ConsultationItems]
AS
SELECT B.[Id] AS [Id],
       ISNULL(P.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       ISNULL(B.[TypeId], 0) AS [CartItemType],
       B.[ConsultationId] AS [ConsultationId],
       ISNULL(P.[Cost], ISNULL(S.[Cost], CAST(0 AS money))) AS [CostPrice],
       ISNULL(P.[Description], S.[Description]) AS [Description],
       CAST(ISNULL(B.[Quantity], 0) * ISNULL(B.[Price], 0) AS money) AS [Gross],
       CAST(0 AS bit) AS [IsSelected],
       B.[ItemId] AS [ItemId],
       B.[Price] AS [Price],
       B.[Quantity] AS [Quantity],
       ISNULL(P.[Taxable], CAST(0 AS bit)) AS [Taxable],
       B.[TypeId] AS [TypeId],
       ISNULL(P.[Watched], CAST(0 AS bit)) AS [Watched]
FROM dbo.ConsultationItems AS B
LEFT OUTER JOIN dbo.Products AS P ON B.TypeId = 0 AND P.ProductId = B.ItemId
LEFT OUTER JOIN dbo.Services AS S ON B.TypeId <> 0 AND S.ServiceId = B.ItemId;
GO

-- vw_DriveJobs: each drive job with its driver's name and phone (the driver's transactor). A job not yet ended
-- shows its planned end (start plus estimated time, as the job ticket prints it) and a zero actual time;
-- Status is Completed once an end date is recorded, else Pending; Tags the text searched.
-- rows read as DriveJobView
CREATE VIEW dbo.[vw_DriveJobs]
AS
SELECT B.[Id] AS [Id],
       ISNULL(B.[ActualTime], CAST('00:00' AS time)) AS [ActualTime],
       B.[Description] AS [Description],
       B.[Destination] AS [Destination],
       CAST(B.[Distance] AS float) AS [Distance],
       ISNULL(B.[EndDate], DATEADD(MINUTE, DATEDIFF(MINUTE, CAST('00:00' AS time), B.[EstimatedTime]), B.[StartDate])) AS [EndDate],
       B.[Enteredon] AS [Enteredon],
       B.[EstimatedTime] AS [EstimatedTime],
       T.[FullName] AS [FullName],
       T.[MobileNo] AS [MobileNo],
       B.[NoOfCartons] AS [NoOfCartons],
       B.[PickUp] AS [PickUp],
       B.[StartDate] AS [StartDate],
       CAST(CASE WHEN B.[EndDate] IS NULL THEN 'Pending' ELSE 'Completed' END AS varchar(250)) AS [Status],
       CAST(B.[Stops] AS float) AS [Stops],
       CONCAT(T.[FullName], ' ', B.[Description], ' ', B.[PickUp], ' ', B.[Destination]) AS [Tags],
       B.[DriverId] AS [DriverId],
       T.[UniversalId] AS [DriverUId],
       B.[OdoAfter] AS [OdoAfter],
       0 AS [OdoBefore], -- DriveJobs hold only the reading after
       DATEDIFF(MINUTE, CAST('00:00' AS time), B.[EstimatedTime]) AS [EstimatedMinutes],
       DATEDIFF(MINUTE, CAST('00:00' AS time), B.[ActualTime]) AS [ActualMinutes]
FROM dbo.DriveJobs AS B
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.DriverId;
GO

-- vw_Payrolls: the payrolls as stored (Payrolls).
-- rows read as PayrollView
CREATE VIEW dbo.[vw_Payrolls]
AS
SELECT B.[Description] AS [Description],
       B.[PayrollId] AS [PayrollId],
       B.[ValueDate] AS [ValueDate]
FROM dbo.Payrolls AS B;
GO

-- vw_Transactions: one row per journal with its type, receipt, staff, transactor, till and dates; Amount is what the
-- journal's payments add up to (as vw_Payments' TransactionAmount), Tags the text the screens search.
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
       CAST(ISNULL((SELECT SUM(P.[Amount]) FROM dbo.Payments AS P WHERE P.[JournalId] = J.[JournalId]), 0) AS money) AS [Amount],
       CAST(CONCAT(J.[ReceiptNo], ' ', T.[FullName], ' ', J.[Remarks], ' ', J.[EnteredBy], ' ', JT.[Description]) AS varchar(250)) AS [Tags],
       J.[UniversalId] AS [UniversalId],
       SF.[UniversalId] AS [StaffUId],
       SF.[FullName] AS [Staff],
       T.[FullName] AS [Transactor],
       JT.[Description] AS [Type]
FROM dbo.Journals AS J
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = J.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = J.StaffId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON JT.TypeId = J.TypeId;
GO

-- vw_ComboSales: the ComboSales rows as written.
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

-- vw_Prices: The price levels of each product (Prices: a quantity and its value, bulk and retail price), as stored.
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

-- vw_Meals: each meal with its combo sale's description and quantity and the sale journal's transactor and entry
-- time; Status the MealStatus name of Meals.Status (the enum's first-declared names; no table names them).
-- rows read as MealView
CREATE VIEW dbo.[vw_Meals]
AS
SELECT B.[Id] AS [Id],
       J1.[Description] AS [Description],
       CAST(ISNULL(J1.[Quantity], 0) AS float) AS [Quantity],
       CAST(CASE B.[Status] WHEN 0 THEN 'Pending' WHEN 1 THEN 'Preparing' WHEN 2 THEN 'Done' WHEN 3 THEN 'Served' WHEN 4 THEN 'Packed'
            ELSE CAST(B.[Status] AS varchar(12)) END AS varchar(250)) AS [Status],
       J3.[FullName] AS [Transactor],
       J2.[EnteredOn] AS [EnteredOn]
FROM dbo.Meals AS B
LEFT OUTER JOIN dbo.ComboSales AS J1 ON J1.Id = B.ComboSaleId
LEFT OUTER JOIN dbo.Journals AS J2 ON J2.JournalId = J1.JournalId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J2.TransactorId;
GO

-- vw_StaffLogs: each staff log with the staff's name (its transactor) and the log's category; Tags the text searched.
-- rows read as StaffLogView
CREATE VIEW dbo.[vw_StaffLogs]
AS
SELECT B.[Date] AS [Date],
       B.[EnteredOn] AS [EnteredOn],
       CONCAT(T.[FullName], ' ', C.[Description], ' ', B.[Description], ' ', B.[EnteredBy]) AS [Tags],
       B.[StaffId] AS [StaffId],
       T.[FullName] AS [StaffName],
       C.[Description] AS [Category],
       B.[Description] AS [Description]
FROM dbo.StaffLogs AS B
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.StaffLogCategories AS C ON C.CategoryId = B.CategoryId;
GO

-- vw_StoreSalesItems: what each store sells: every active product (TypeId and CartItemType 0) with its stock in that
-- store (vw_xStoreStocks) and in all stores (TotalStocks), and every active service (TypeId and CartItemType 1);
-- Id the product's or service's id (AllPriceProfileProducts.ProductId and LabTests.Id name it), key as
-- CartItem.Key ("type-id-0": retail, no wholesale), MonitorPackedInvoices the AppConfig setting. HideQuantity,
-- IsSelected and PackedQuantity start at 0 (GetRetailItems and the sales screen set them); HideSalesQuantity is a
-- constant: no table holds it.
-- rows read as StoreSalesItem
CREATE VIEW dbo.[vw_StoreSalesItems]
AS
SELECT B.[ProductId] AS [Id],
       ISNULL(B.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       0 AS [CartItemType],
       J1.[Description] AS [Category],
       B.[CategoryId] AS [CategoryId],
       B.[Code] AS [Code],
       B.[Cost] AS [CostPrice],
       ISNULL(J1.[DepartmentId], 0) AS [DepartmentId],
       B.[Description] AS [Description],
       CAST(0 AS bit) AS [HideQuantity],
       CAST(0 AS bit) AS [IsSelected],
       J3.[Name] AS [Manufacturer],
       B.[ManufacturerId] AS [ManufacturerId],
       ISNULL((SELECT TOP(1) CF.[MonitorPackedInvoices] FROM dbo.AppConfig AS CF), CAST(0 AS bit)) AS [MonitorPackedInvoices],
       CAST(0 AS float) AS [PackedQuantity],
       B.[Price] AS [Price],
       CAST(ISNULL(X.[Quantity], 0) AS int) AS [Quantity],
       0 AS [SalesItemType],
       T.[StoreId] AS [StoreId],
       CAST(CONCAT(B.[Code], ' ', B.[Description], ' ', J1.[Description], ' ', J3.[Name]) AS varchar(250)) AS [Tags],
       ISNULL(B.[Taxable], CAST(0 AS bit)) AS [Taxable],
       CAST(ISNULL((SELECT SUM(A.[StockIn] - A.[StockOut]) FROM dbo.Stocks AS A WHERE A.[ProductId] = B.[ProductId]), 0) AS int) AS [TotalStocks],
       0 AS [TypeId],
       B.[Unit] AS [Unit],
       ISNULL(B.[Watched], CAST(0 AS bit)) AS [Watched],
       CONCAT('0-', B.[ProductId], '-0') AS [key],
       B.[Price] AS [SellingPrice],
       CAST(0 AS bit) AS [HideSalesQuantity]
FROM dbo.Products AS B
CROSS JOIN dbo.Stores AS T
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.vw_xStoreStocks AS X ON X.ProductId = B.ProductId AND X.StoreId = T.StoreId
WHERE B.[Active] = 1
UNION ALL
SELECT V.[ServiceId], CAST(0 AS bit), 1, CAST(NULL AS nvarchar(max)), 0, V.[Code], V.[Cost], ISNULL(V.[DepartmentId], 0), V.[Description],
       CAST(0 AS bit), CAST(0 AS bit), CAST(NULL AS nvarchar(max)), 0,
       ISNULL((SELECT TOP(1) CF.[MonitorPackedInvoices] FROM dbo.AppConfig AS CF), CAST(0 AS bit)), CAST(0 AS float), V.[Price], 0, 1, T.[StoreId],
       CAST(CONCAT(V.[Code], ' ', V.[Description]) AS varchar(250)), CAST(0 AS bit), 0, 1, CAST(NULL AS varchar(20)), CAST(0 AS bit),
       CONCAT('1-', V.[ServiceId], '-0'), V.[Price], CAST(0 AS bit)
FROM dbo.Services AS V
CROSS JOIN dbo.Stores AS T
WHERE V.[Active] = 1;
GO

-- vw_Refills: The supplies (stock rows of type Supply, 0) of products that recur (Products.RecurringQty above 0), with
-- the product, supplier (the journal's transactor) and user; NotifyDate is RecurringQty days after the supply, so a
-- refill is announced for that many days (no code names the period otherwise).
-- rows read as Refill
CREATE VIEW dbo.[vw_Refills]
AS
SELECT DATEADD(DAY, J1.[RecurringQty], B.[EnteredOn]) AS [NotifyDate],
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
       B.[Complete] AS [Complete],
       B.[EnteredOn] AS [Date],
       J1.[Description] AS [Product],
       B.[StockIn] - B.[StockOut] AS [Quantity],
       B.[Price] AS [CostPrice],
       J3.[FullName] AS [Supplier],
       B.[EnteredBy] AS [User]
FROM dbo.Stocks AS B
INNER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Journals AS J2 ON J2.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = J2.TransactorId
WHERE B.[TypeId] = 0 AND J1.[RecurringQty] > 0;
GO

-- vw_TempItems: The lines of an imported scan file (TempItems) with the product of their code, its stock in the line's
-- store when read and whether the product is active; the quantity and expiry as numbers and dates where the file
-- gives them.
-- rows read as TempItemView
CREATE VIEW dbo.[vw_TempItems]
AS
SELECT ISNULL(J1.[ProductId], 0) AS [ProductId],
       B.[Code] AS [Code],
       J1.[Description] AS [Description],
       CAST(ISNULL(ST.[Quantity], 0) AS float) AS [CurrentStock],
       ISNULL(TRY_CONVERT(float, B.[Quantity]), 0) AS [Quantity],
       TRY_CONVERT(datetime, NULLIF(B.[Expiry], '')) AS [Expiry],
       B.[TimeStamp] AS [TimeStamp],
       CAST(ISNULL(J1.[Active], 0) AS bit) AS [Active],
       B.[StoreId] AS [StoreId]
FROM dbo.TempItems AS B
LEFT OUTER JOIN dbo.Products AS J1 ON J1.Code = B.Code
OUTER APPLY (SELECT SUM(S.StockIn - S.StockOut) AS [Quantity] FROM dbo.Stocks AS S WHERE S.ProductId = J1.ProductId AND S.StoreId = B.StoreId) AS ST;
GO

-- vw_Rooms: each room with its type and the type's price (Room.Price falls back to it), its floor and building
-- numbers (Floors, Buildings), and its status; StatusDescription as Room.StatusDescription words it (RoomStatus
-- names; no table holds them).
-- rows read as RoomView
CREATE VIEW dbo.[vw_Rooms]
AS
SELECT B.[Id] AS [Id],
       ISNULL(J3.[No], 0) AS [BuildingNo],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       ISNULL(J2.[No], 0) AS [FloorNo],
       B.[No] AS [No],
       ISNULL(J1.[Price], CAST(0 AS money)) AS [Price],
       J1.[Description] AS [RoomType],
       B.[RoomTypeId] AS [RoomTypeId],
       B.[StatusId] AS [Status],
       CAST(CASE B.[StatusId] WHEN 0 THEN 'Clean' WHEN 1 THEN 'Dirty' WHEN 2 THEN 'Out of Service' WHEN 3 THEN 'on house use'
            WHEN 4 THEN 'Out of Order' WHEN 7 THEN 'Occupied' ELSE CAST(B.[StatusId] AS varchar(12)) END AS varchar(250)) AS [StatusDescription],
       B.[StatusId] AS [StatusId]
FROM dbo.Rooms AS B
LEFT OUTER JOIN dbo.RoomTypes AS J1 ON J1.Id = B.RoomTypeId
LEFT OUTER JOIN dbo.Floors AS J2 ON J2.Id = B.FloorId
LEFT OUTER JOIN dbo.Buildings AS J3 ON J3.Id = J2.BuildingId;
GO

-- vw_RoomBookings: the room bookings as stored (RoomBookings).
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

-- vw_Reservations: the reservations as stored (Reservations).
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

-- vw_AccountBalances: Each account with its balance: debit less credit of its ledger lines, the sign its payments
-- carry and the opening balance is posted with (a debit), so an account holding money has a positive balance.
-- rows read as AccountBalance
CREATE VIEW dbo.[vw_AccountBalances]
AS
SELECT A.AccountId, A.Description, A.TypeId, A.UniversalId,
       ISNULL((SELECT SUM(L.Debit - L.Credit) FROM dbo.Ledgers AS L WHERE L.AccountId = A.AccountId), 0) AS Balance,
       CAST(CASE WHEN EXISTS (SELECT * FROM dbo.StaffAccounts AS S WHERE S.AccountId = A.AccountId) THEN 1 ELSE 0 END AS bit) AS IsStaffAccount
FROM dbo.Accounts AS A;
GO

-- vw_Incentives: each incentive with its transactor and, from its stock lines (IncentiveStocks, as vw_IncentiveItems),
-- the first line's entry, journal remarks, staff and store; Value the lines' quantity at their price.
-- rows read as IncentiveView
CREATE VIEW dbo.[vw_Incentives]
AS
SELECT B.[Id] AS [Id],
       X.[EnteredBy] AS [EnteredBy],
       ISNULL(X.[EnteredOn], CAST(0 AS datetime)) AS [EnteredOn],
       B.[No] AS [No],
       X.[Remarks] AS [Remarks],
       X.[Staff] AS [Staff],
       X.[Store] AS [Store],
       J1.[FullName] AS [Transactor],
       CAST(ISNULL(V.[Value], 0) AS money) AS [Value]
FROM dbo.Incentives AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.TransactorId
OUTER APPLY (SELECT TOP(1) S.[EnteredBy], S.[EnteredOn], J.[Remarks], SF.[FullName] AS [Staff], St.[Name] AS [Store]
             FROM dbo.IncentiveStocks AS I
             INNER JOIN dbo.Stocks AS S ON S.StockId = I.StockId
             LEFT OUTER JOIN dbo.Journals AS J ON J.JournalId = S.JournalId
             LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = S.StaffId
             LEFT OUTER JOIN dbo.Stores AS St ON St.StoreId = S.StoreId
             WHERE I.IncentiveId = B.Id ORDER BY S.StockId) AS X
OUTER APPLY (SELECT SUM((S2.[StockIn] + S2.[StockOut]) * S2.[Price]) AS [Value]
             FROM dbo.IncentiveStocks AS I2 INNER JOIN dbo.Stocks AS S2 ON S2.StockId = I2.StockId
             WHERE I2.IncentiveId = B.Id) AS V;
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

-- vw_Margins: The cost lines of each stock out (Margins, as Shared.UpdateStockMarginCosts writes them: the stock-in
-- row, its cost and the quantity taken from it); ProductId is the stock row's, which the writer leaves out.
-- rows read as MarginView
CREATE VIEW dbo.[vw_Margins]
AS
SELECT B.[MarginId] AS [MarginId],
       B.[Cost] AS [Cost],
       ISNULL(J1.[ProductId], B.[ProductId]) AS [ProductId],
       B.[StockId] AS [StockId],
       B.[StockIn] AS [StockIn],
       B.[StockInId] AS [StockInId],
       B.[StockOut] AS [StockOut]
FROM dbo.Margins AS B
LEFT OUTER JOIN dbo.Stocks AS J1 ON J1.StockId = B.StockId;
GO

-- vw_Sales: Sales lines: stock rows of type Sales, SalesRefund and TransferOut (004 StockTypes 4, 5, 9: the sales
-- reports' SalesTranx filters on TypeId), quantity out less in (as vw_Wholesales) at the line's price less discount,
-- profit over cost, ItemId the product and ItemType/ItemTypeId 0 (SalesReportItemType.Product); and the service lines
-- of JournalServices, TypeId 4 (sold) and ItemType/ItemTypeId 1 (SalesReportItemType.Service), ItemId the service, Id
-- the line's id negated (stock rows keep their StockId), their department the service's.
-- rows read as Sale
CREATE VIEW dbo.[vw_Sales]
AS
SELECT S.StockId AS Id, S.ProductId AS ItemId, S.JournalId, S.TypeId, J.ReceiptNo, S.EnteredOn,
       P.Description, C.Description AS Category, D.Description AS Department, M.Name AS Manufacturer,
       S.StockOut - S.StockIn AS Quantity, S.Price,
       CAST((S.StockOut - S.StockIn) * S.Price AS money) AS Gross,
       CAST((S.StockOut - S.StockIn) * S.Price * ISNULL(S.PercentDiscount, 0) / 100 AS money) AS Discount,
       CAST((S.StockOut - S.StockIn) * S.Price * (1 - ISNULL(S.PercentDiscount, 0) / 100) AS money) AS Net,
       CAST((S.StockOut - S.StockIn) * ISNULL(S.MarginCost, P.Cost) AS money) AS TotalCost,
       CAST((S.StockOut - S.StockIn) * (S.Price * (1 - ISNULL(S.PercentDiscount, 0) / 100) - ISNULL(S.MarginCost, P.Cost)) AS money) AS Profit,
       CAST(CASE WHEN ISNULL(S.MarginCost, P.Cost) = 0 THEN 0 ELSE (S.Price - ISNULL(S.MarginCost, P.Cost)) * 100 / ISNULL(S.MarginCost, P.Cost) END AS money) AS MarkUp,
       P.Code, P.Unit, P.CategoryId, C.DepartmentId, P.ManufacturerId,
       0 AS ItemType, 0 AS ItemTypeId,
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
WHERE S.TypeId IN (4, 5, 9)
UNION ALL
SELECT -V.Id, V.ServiceId, V.JournalId, 4, J.ReceiptNo, J.EnteredOn,
       SV.Description, NULL, D.Description, NULL,
       CAST(V.Quantity AS float), V.Price,
       CAST(V.Quantity * V.Price AS money),
       CAST(V.Quantity * V.Price * ISNULL(V.PercentDiscount, 0) / 100 AS money),
       CAST(V.Quantity * V.Price * (1 - ISNULL(V.PercentDiscount, 0) / 100) AS money),
       CAST(V.Quantity * ISNULL(V.Cost, 0) AS money),
       CAST(V.Quantity * (V.Price * (1 - ISNULL(V.PercentDiscount, 0) / 100) - ISNULL(V.Cost, 0)) AS money),
       CAST(CASE WHEN ISNULL(V.Cost, 0) = 0 THEN 0 ELSE (V.Price - V.Cost) * 100 / V.Cost END AS money),
       SV.Code, NULL, 0, SV.DepartmentId, 0,
       1, 1,
       V.StoreId, St.Name, J.TransactorId, T.FullName,
       J.StaffId, SF.FullName, J.PointOfSaleId, PS.Description
FROM dbo.JournalServices AS V
INNER JOIN dbo.Journals AS J ON V.JournalId = J.JournalId
INNER JOIN dbo.Services AS SV ON V.ServiceId = SV.ServiceId
LEFT OUTER JOIN dbo.Departments AS D ON SV.DepartmentId = D.DepartmentId
LEFT OUTER JOIN dbo.Stores AS St ON V.StoreId = St.StoreId
LEFT OUTER JOIN dbo.Transactors AS T ON J.TransactorId = T.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON J.StaffId = SF.TransactorId
LEFT OUTER JOIN dbo.PointOfSales AS PS ON J.PointOfSaleId = PS.PointOfSaleId;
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

-- vw_DiscountSales: the discounted sales lines (stock rows of type Sales, 4, with a percent discount), figures as in
-- vw_Sales, with the journal's discounter (Discounts, written with the sale), staff, transactor, till and type.
-- rows read as DiscountSale
CREATE VIEW dbo.[vw_DiscountSales]
AS
SELECT C.[Description] AS [Category],
       P.[Description] AS [Description],
       CAST(S.[StockOut] * S.[Price] * S.[PercentDiscount] / 100 AS money) AS [Discount],
       ISNULL(DI.[Discounter], '') AS [Discounter],
       S.[EnteredOn] AS [EnteredOn],
       CAST(S.[StockOut] * S.[Price] AS money) AS [Gross],
       S.[JournalId] AS [JournalId],
       M.[Name] AS [Manufacturer],
       CAST(CASE WHEN ISNULL(S.[MarginCost], P.[Cost]) = 0 THEN 0 ELSE (S.[Price] - ISNULL(S.[MarginCost], P.[Cost])) * 100 / ISNULL(S.[MarginCost], P.[Cost]) END AS money) AS [MarkUp],
       CAST(S.[StockOut] * S.[Price] * (1 - S.[PercentDiscount] / 100) AS money) AS [Net],
       S.[Price] AS [Price],
       CAST(S.[StockOut] * (S.[Price] * (1 - S.[PercentDiscount] / 100) - ISNULL(S.[MarginCost], P.[Cost])) AS money) AS [Profit],
       S.[StockOut] AS [Quantity],
       J1.[ReceiptNo] AS [ReceiptNo],
       SF.[FullName] AS [Staff],
       CAST(S.[StockOut] * ISNULL(S.[MarginCost], P.[Cost]) AS money) AS [TotalCost],
       JT.[Description] AS [Type],
       J1.[TransactorId] AS [TransactorId],
       J1.[PointOfSaleId] AS [PointOfSaleId],
       S.[StoreId] AS [StoreId],
       S.[ProductId] AS [ItemId]
FROM dbo.Stocks AS S
INNER JOIN dbo.Journals AS J1 ON J1.JournalId = S.JournalId
INNER JOIN dbo.Products AS P ON P.ProductId = S.ProductId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS M ON M.ManufacturerId = P.ManufacturerId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = J1.StaffId
LEFT OUTER JOIN dbo.JournalTypes AS JT ON JT.TypeId = J1.TypeId
OUTER APPLY (SELECT TOP(1) D.[Discounter] FROM dbo.Discounts AS D WHERE D.[JournalId] = S.[JournalId] ORDER BY D.[DiscountId]) AS DI
WHERE S.[TypeId] = 4 AND S.[PercentDiscount] > 0;
GO

-- DiscountTransactions: the discounted sales of vw_DiscountSales added up per journal (the Discounts report, filtered
-- by discounter): its gross, discount, net, cost and profit, first entry time, receipt, discounter, staff, type and
-- the transactor's name. DiscountTransactionId is the journal's id.
-- rows read as DiscountTransaction
CREATE VIEW dbo.[DiscountTransactions]
AS
SELECT B.[JournalId] AS [DiscountTransactionId],
       CAST(SUM(B.[Discount]) AS money) AS [Discount],
       MAX(B.[Discounter]) AS [Discounter],
       MIN(B.[EnteredOn]) AS [EnteredOn],
       CAST(SUM(B.[Gross]) AS money) AS [Gross],
       B.[JournalId] AS [JournalId],
       CAST(SUM(B.[Net]) AS money) AS [Net],
       CAST(SUM(B.[Profit]) AS money) AS [Profit],
       MAX(B.[ReceiptNo]) AS [ReceiptNo],
       MAX(B.[Staff]) AS [Staff],
       CAST(SUM(B.[TotalCost]) AS money) AS [TotalCost],
       MAX(T.[FullName]) AS [Transactor],
       MAX(B.[Type]) AS [Type]
FROM dbo.vw_DiscountSales AS B
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.TransactorId
GROUP BY B.[JournalId];
GO

-- vw_PriceLogs: the price changes of products, as the code logs them (Logs whose ItemUId is a product's UniversalId
-- and whose text says a price "was changed from X to Y" or "was changed to Y": Products.cs, Stocks.Supplies.cs,
-- PriceChangeDialog); the prices are read from that text, TypeId is PriceTypes Cost (0) when it names the cost and
-- Retail (1) otherwise, Username the user whose transactor has the log's StaffUId.
-- rows read as PriceLogView
CREATE VIEW dbo.[vw_PriceLogs]
AS
SELECT P.[Code] AS [Code],
       B.[Date] AS [Date],
       B.[Description] AS [Description],
       CAST(ISNULL(TRY_CAST(SUBSTRING(X.[T], Y.[NewAt], CHARINDEX(' ', X.[T] + ' ', Y.[NewAt]) - Y.[NewAt]) AS money), 0) AS money) AS [NewPrice],
       CAST(ISNULL(CASE WHEN X.[FromAt] > 0 THEN TRY_CAST(SUBSTRING(X.[T], X.[FromAt] + 14, CHARINDEX(' ', X.[T] + ' ', X.[FromAt] + 14) - X.[FromAt] - 14) AS money) END, 0) AS money) AS [OldPrice],
       P.[ProductId] AS [ProductId],
       CAST(CASE WHEN X.[T] LIKE '%COST%' THEN 'Cost' ELSE 'Retail' END AS varchar(250)) AS [Type],
       U.[Username] AS [Username],
       CASE WHEN X.[T] LIKE '%COST%' THEN 0 ELSE 1 END AS [TypeId]
FROM dbo.Logs AS B
INNER JOIN dbo.Products AS P ON P.UniversalId = B.ItemUId
CROSS APPLY (SELECT UPPER(B.[Description]) AS [T], CHARINDEX(' CHANGED FROM ', UPPER(B.[Description])) AS [FromAt],
                    CHARINDEX(' CHANGED TO ', UPPER(B.[Description])) AS [ToAt]) AS X
CROSS APPLY (SELECT CASE WHEN X.[FromAt] > 0 THEN CHARINDEX(' TO ', X.[T], X.[FromAt] + 14) + 4 ELSE X.[ToAt] + 12 END AS [NewAt]) AS Y
OUTER APPLY (SELECT TOP(1) US.[Username] FROM dbo.Transactors AS T INNER JOIN dbo.Users AS US ON US.UserId = T.TransactorId
             WHERE T.[UniversalId] = B.[StaffUId] ORDER BY T.[TransactorId]) AS U
WHERE X.[T] LIKE '%PRICE%' AND (X.[FromAt] > 0 OR X.[ToAt] > 0);
GO

-- vw_NominalLedgers: the nominal ledgers, Id the NominalId that accounts name (Accounts.NominalId) and TypeId their account head.
-- rows read as NominalLedgerView
CREATE VIEW dbo.[vw_NominalLedgers]
AS
SELECT B.[NominalId] AS [Id],
       B.[Description] AS [Description],
       ISNULL(B.[AccountHeadId], 0) AS [TypeId]
FROM dbo.NominalLedgers AS B;
GO

-- vw_Assets: Assets with their journal (Journal.Asset: Assets.Id is the journal's id; its ReceiptNo is the tag number) and
-- amortization (Amortizations.Id, the same id): Amount is the scrap value plus every schedule, CurrentValue the scrap
-- value plus the schedules not yet posted (JournalId NULL, as Shared.Amortize leaves them) and Pending their count;
-- TotalCount the number of schedules (the useful life Account.cs spreads the value over; NULL when none).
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
       NULLIF(SC.[Count], 0) AS [TotalCount],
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
                    COUNT(CASE WHEN S.JournalId IS NULL THEN 1 END) AS Pending, COUNT(*) AS [Count]
             FROM dbo.AmortizationSchedules AS S WHERE S.AmortizationId = B.Id) AS SC;
GO

-- vw_Logs: the Logs rows as written (Products.cs, Stocks.Supplies.cs, SyncSqlGenerator, PriceChangeDialog).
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

-- vw_MonthlySalesTaxes: the sales lines (stock rows of type Sales, 4, figures as vw_Sales) summed per product and month
-- ("yyyy-MM", as MonthlySalesTax.GetMonth) for each TaxManageMode (ModeId): Transaction (0) takes the output tax the
-- sales recorded (StockTaxes), Generated (1) works it out from the net as Shared.CalculateSalesTax does with
-- AppConfig's TaxRate and TaxCalculationMode (Normal 1, Inclusive 2, as the sales settings store them); InputTax is
-- worked out so from the cost (no table records tax paid on supplies) and TaxPayable is output less input tax.
-- Quantity is the quantity sold, TaxRate AppConfig's rate on a taxable product (else 0); Department, Category and
-- Manufacturer name the product's.
-- rows read as MonthlySalesTax
CREATE VIEW dbo.[vw_MonthlySalesTaxes]
AS
SELECT L.[Category] AS [Category],
       L.[CategoryId] AS [CategoryId],
       L.[Department] AS [Department],
       L.[DepartmentId] AS [DepartmentId],
       L.[Description] AS [Description],
       CAST(SUM(L.[Discount]) AS money) AS [Discount],
       CAST(SUM(L.[Gross]) AS money) AS [Gross],
       CAST(SUM(L.[InputTax]) AS money) AS [InputTax],
       L.[Manufacturer] AS [Manufacturer],
       L.[ManufacturerId] AS [ManufacturerId],
       CAST(SUM(L.[Net]) AS money) AS [Net],
       CAST(SUM(CASE WHEN M.[ModeId] = 0 THEN L.[Tax] ELSE L.[OutputTax] END) AS money) AS [OutputTax],
       CAST(SUM(L.[Net] - L.[TotalCost]) AS money) AS [Profit],
       CAST(SUM(L.[StockOut]) AS float) AS [Quantity],
       CAST(SUM(CASE WHEN M.[ModeId] = 0 THEN L.[Tax] ELSE L.[OutputTax] END) - SUM(L.[InputTax]) AS money) AS [TaxPayable],
       L.[Taxable] AS [Taxable],
       CAST(L.[TaxRate] AS money) AS [TaxRate],
       CAST(SUM(L.[TotalCost]) AS money) AS [TotalCost],
       M.[ModeId] AS [ModeId],
       L.[Month] AS [Month]
FROM (SELECT S.[ProductId], ISNULL(P.[CategoryId], 0) AS [CategoryId], ISNULL(C.[DepartmentId], 0) AS [DepartmentId],
             ISNULL(P.[ManufacturerId], 0) AS [ManufacturerId], P.[Description], ISNULL(P.[Taxable], CAST(0 AS bit)) AS [Taxable],
             C.[Description] AS [Category], D.[Description] AS [Department], MF.[Name] AS [Manufacturer], S.[StockOut],
             CASE WHEN P.[Taxable] = 1 THEN ISNULL(CF.[TaxRate], 0) ELSE 0 END AS [TaxRate],
             CAST(CONVERT(char(7), S.[EnteredOn], 126) AS varchar(20)) AS [Month],
             S.[StockOut] * S.[Price] AS [Gross],
             S.[StockOut] * S.[Price] * ISNULL(S.[PercentDiscount], 0) / 100 AS [Discount],
             N.[Net],
             N.[TotalCost],
             ISNULL(ST.[Tax], 0) AS [Tax],
             CASE WHEN P.[Taxable] = 1 AND CF.[TaxRate] > 0 THEN
                  CASE CF.[TaxCalculationMode] WHEN 1 THEN N.[Net] - N.[Net] * 100 / (100 + CF.[TaxRate]) WHEN 2 THEN ROUND(N.[Net] * CF.[TaxRate] / 100, 2) ELSE 0 END
                  ELSE 0 END AS [OutputTax],
             CASE WHEN P.[Taxable] = 1 AND CF.[TaxRate] > 0 THEN
                  CASE CF.[TaxCalculationMode] WHEN 1 THEN N.[TotalCost] - N.[TotalCost] * 100 / (100 + CF.[TaxRate]) WHEN 2 THEN ROUND(N.[TotalCost] * CF.[TaxRate] / 100, 2) ELSE 0 END
                  ELSE 0 END AS [InputTax]
      FROM dbo.Stocks AS S
      INNER JOIN dbo.Products AS P ON P.ProductId = S.ProductId
      LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
      LEFT OUTER JOIN dbo.Departments AS D ON D.DepartmentId = C.DepartmentId
      LEFT OUTER JOIN dbo.Manufacturers AS MF ON MF.ManufacturerId = P.ManufacturerId
      OUTER APPLY (SELECT SUM(T.[Tax]) AS [Tax] FROM dbo.StockTaxes AS T WHERE T.[StockId] = S.[StockId]) AS ST
      OUTER APPLY (SELECT TOP(1) A.[TaxRate], A.[TaxCalculationMode] FROM dbo.AppConfig AS A) AS CF
      CROSS APPLY (SELECT S.[StockOut] * S.[Price] * (1 - ISNULL(S.[PercentDiscount], 0) / 100) AS [Net],
                          S.[StockOut] * ISNULL(S.[MarginCost], P.[Cost]) AS [TotalCost]) AS N
      WHERE S.[TypeId] = 4) AS L
CROSS JOIN (VALUES (0), (1)) AS M([ModeId])
GROUP BY L.[ProductId], L.[CategoryId], L.[DepartmentId], L.[ManufacturerId], L.[Description], L.[Taxable], L.[Month], M.[ModeId],
         L.[Category], L.[Department], L.[Manufacturer], L.[TaxRate];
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

-- vw_UserGroups: the user groups as stored (UserGroups); every column the code reads is a column of the table.
-- rows read as UserGroupView
CREATE VIEW dbo.[vw_UserGroups]
AS
SELECT B.[Id] AS [Id],
       B.[Description] AS [Description],
       B.[RoleString] AS [RoleString],
       B.[UniversalId] AS [UniversalId]
FROM dbo.UserGroups AS B;
GO

-- vw_ReservedRooms: each reserved room with its reservation's dates and journal (date, receipt, staff, till), room, room
-- type, guest and the guest's customer (GuestId is the customer's id; its price profile). TotalAmount is the
-- night price, with the tax added on top in AfterDiscount mode (2, the value JournalFactory stores) as
-- BaseCart.TotalWithTax adds it, times the reservation's nights; Status the ReservationStatus name of StatusId (the
-- enum's first-declared names; no table names them); Tags the text searched.
-- rows read as ReservedRoomView
CREATE VIEW dbo.[vw_ReservedRooms]
AS
SELECT B.[Id] AS [Id],
       J5.[CheckIn] AS [CheckIn],
       J5.[CheckOut] AS [CheckOut],
       ISNULL(J6.[Date], CAST(0 AS datetime)) AS [Date],
       J1.[FullName] AS [Guest],
       B.[GuestId] AS [GuestId],
       J9.[Description] AS [PointOfSale],
       B.[Price] AS [Price],
       J6.[ReceiptNo] AS [ReceiptNo],
       J7.[Description] AS [Room],
       J7.[Code] AS [RoomCode],
       J8.[Description] AS [RoomType],
       T.[FullName] AS [Staff],
       CAST(CASE B.[StatusId] WHEN 0 THEN 'Pending' WHEN 1 THEN 'CheckedIn' WHEN 2 THEN 'CheckedOut' WHEN 3 THEN 'Cancel' WHEN 4 THEN 'Booking'
            ELSE CAST(B.[StatusId] AS varchar(12)) END AS varchar(250)) AS [Status],
       CONCAT(J1.[FullName], ' ', J7.[Code], ' ', J7.[Description], ' ', J6.[ReceiptNo]) AS [Tags],
       B.[Tax] AS [Tax],
       CAST((ISNULL(B.[Price], 0) + CASE WHEN B.[TaxModeId] = 2 THEN ISNULL(B.[Tax], 0) ELSE 0 END)
            * ISNULL(DATEDIFF(DAY, J5.[CheckIn], J5.[CheckOut]), 0) AS money) AS [TotalAmount],
       J6.[StaffId] AS [StaffId],
       J6.[PointOfSaleId] AS [PointOfSaleId],
       B.[RoomId] AS [RoomId],
       B.[StatusId] AS [StatusId],
       C.[PriceProfileId] AS [PriceProfileId]
FROM dbo.ReservedRooms AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.GuestId
LEFT OUTER JOIN dbo.Customers AS C ON C.CustomerId = B.GuestId
LEFT OUTER JOIN dbo.Reservations AS J5 ON J5.Id = B.ReservationId
LEFT OUTER JOIN dbo.Journals AS J6 ON J6.JournalId = J5.JournalId
LEFT OUTER JOIN dbo.Rooms AS J7 ON J7.Id = B.RoomId
LEFT OUTER JOIN dbo.RoomTypes AS J8 ON J8.Id = J7.RoomTypeId
LEFT OUTER JOIN dbo.PointOfSales AS J9 ON J9.PointOfSaleId = J6.PointOfSaleId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = J6.StaffId;
GO

-- CurrentReservations: the front desk's open stays and bookings (Hotel.GetCurrrentReservations). ReservationType 1
-- (Reservation): each reserved room not checked out or cancelled, and those whose checkout date has not passed (the
-- desk counts and filters its checked-out and cancelled stays), Id the ReservedRooms id the desk's actions take, its
-- reservation's dates with CheckOut later by the ExtendBy nights (as ReservedRoom.CheckOut), the guest as
-- vw_ReservedRooms names it, the reservation journal's receipt, the room and its type (RoomType its description), the night price and StatusId.
-- ReservationType 0 (Booking): each RoomBooking whose stay has not ended, Id the RoomBookings id CancelBooking deletes,
-- the room type's price and StatusId 4 (ReservationStatus.Booking: RoomBookings hold no status), no room, no card.
-- CheckOutDue: the checkout date is today or past. Tags the text searched.
-- rows read as CurrentReservation
CREATE VIEW dbo.[CurrentReservations]
AS
SELECT B.[Id] AS [Id],
       J5.[CheckIn] AS [CheckIn],
       DATEADD(DAY, ISNULL(B.[ExtendBy], 0), J5.[CheckOut]) AS [CheckOut],
       CAST(CASE WHEN CAST(DATEADD(DAY, ISNULL(B.[ExtendBy], 0), J5.[CheckOut]) AS date) <= CAST(GETDATE() AS date) THEN 1 ELSE 0 END AS bit) AS [CheckOutDue],
       CAST(J1.[FullName] AS nvarchar(max)) AS [Guest],
       ISNULL(B.[HasCard], 0) AS [HasCard],
       ISNULL(B.[Price], 0) AS [Price],
       CAST(J6.[ReceiptNo] AS nvarchar(max)) AS [ReceiptNo],
       1 AS [ReservationType],
       ISNULL(B.[RoomId], 0) AS [RoomId],
       CAST(J8.[Description] AS nvarchar(max)) AS [RoomType],
       ISNULL(J7.[RoomTypeId], 0) AS [RoomTypeId],
       ISNULL(B.[StatusId], 0) AS [StatusId],
       CAST(CONCAT(J1.[FullName], ' ', J7.[Code], ' ', J7.[Description], ' ', J8.[Description], ' ', J6.[ReceiptNo]) AS nvarchar(max)) AS [Tags]
FROM dbo.ReservedRooms AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.GuestId
LEFT OUTER JOIN dbo.Reservations AS J5 ON J5.Id = B.ReservationId
LEFT OUTER JOIN dbo.Journals AS J6 ON J6.JournalId = J5.JournalId
LEFT OUTER JOIN dbo.Rooms AS J7 ON J7.Id = B.RoomId
LEFT OUTER JOIN dbo.RoomTypes AS J8 ON J8.Id = J7.RoomTypeId
WHERE ISNULL(B.[StatusId], 0) NOT IN (2, 3) OR CAST(DATEADD(DAY, ISNULL(B.[ExtendBy], 0), J5.[CheckOut]) AS date) >= CAST(GETDATE() AS date)
UNION ALL
SELECT K.[Id],
       K.[CheckIn],
       K.[CheckOut],
       CAST(CASE WHEN CAST(K.[CheckOut] AS date) <= CAST(GETDATE() AS date) THEN 1 ELSE 0 END AS bit),
       CAST(K.[Customer] AS nvarchar(max)),
       CAST(0 AS bit),
       ISNULL(K1.[Price], 0),
       CAST(NULL AS nvarchar(max)),
       0,
       0,
       CAST(K1.[Description] AS nvarchar(max)),
       ISNULL(K.[RoomTypeId], 0),
       4,
       CAST(CONCAT(K.[Customer], ' ', K1.[Description], ' ', K.[Phone], ' ', K.[Email]) AS nvarchar(max))
FROM dbo.RoomBookings AS K
LEFT OUTER JOIN dbo.RoomTypes AS K1 ON K1.Id = K.RoomTypeId
WHERE CAST(K.[CheckOut] AS date) >= CAST(GETDATE() AS date);
GO

-- vw_SupplyRefunds: the supply refunds with the stock row they return (product, store, quantity, price) and the date
-- they were returned on (SupplyRefunds.ReturnedOn, as Stocks.UpdateSupplierRefund writes it).
-- rows read as SupplyRefundView
CREATE VIEW dbo.[vw_SupplyRefunds]
AS
SELECT B.[ReturnedOn] AS [ReturnedOn],
       B.[StockId] AS [StockId],
       J2.[Description] AS [Description],
       J3.[Name] AS [Store],
       J1.[StockOut] AS [Quantity],
       J1.[Price] AS [Price],
       B.[Remarks] AS [Remarks]
FROM dbo.SupplyRefunds AS B
LEFT OUTER JOIN dbo.Stocks AS J1 ON J1.StockId = B.StockId
LEFT OUTER JOIN dbo.Products AS J2 ON J2.ProductId = J1.ProductId
LEFT OUTER JOIN dbo.Stores AS J3 ON J3.StoreId = J1.StoreId;
GO

-- RPTSupplyRefunds: each supply refund (SupplyRefunds, written with its Refund stock-out by SupplyRefundCart.GetStocks)
-- for the Return Outward report: the stock row's product (code, description, category, department), price, quantity,
-- amount, staff and entry; Returned 1 once Stocks.UpdateSupplierRefund set ReturnedOn, and who set it.
-- rows read as RPTSupplyRefund
CREATE VIEW dbo.[RPTSupplyRefunds]
AS
SELECT B.[StockId] AS [StockId],
       ISNULL(S.[ProductId], 0) AS [ProductId],
       ISNULL(P.[Code], '') AS [Code],
       ISNULL(P.[Description], '') AS [Product],
       ISNULL(P.[CategoryId], 0) AS [CategoryId],
       ISNULL(C.[Description], '') AS [Category],
       ISNULL(C.[DepartmentId], 0) AS [DepartmentId],
       ISNULL(D.[Description], '') AS [Department],
       ISNULL(S.[Price], 0) AS [Price],
       ISNULL(S.[StockOut], 0) AS [Quantity],
       CAST(ISNULL(S.[StockOut], 0) * ISNULL(S.[Price], 0) AS float) AS [Amount],
       ISNULL(B.[Remarks], '') AS [Remarks],
       ISNULL(S.[StaffId], 0) AS [StaffId],
       ISNULL(T.[FullName], '') AS [StaffName],
       ISNULL(S.[EnteredBy], '') AS [EnteredBy],
       S.[EnteredOn] AS [EnteredOn],
       CASE WHEN B.[ReturnedOn] IS NULL THEN 0 ELSE 1 END AS [Returned],
       B.[ReturnedOn] AS [ReturnedOn],
       B.[UpdatedBy] AS [UpdatedBy]
FROM dbo.SupplyRefunds AS B
INNER JOIN dbo.Stocks AS S ON S.StockId = B.StockId
LEFT OUTER JOIN dbo.Products AS P ON P.ProductId = S.ProductId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON D.DepartmentId = C.DepartmentId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = S.StaffId;
GO

-- vw_Staffs: each staff with its transactor and user (the same id), qualification, designation and outlet. Age and
-- YearsSpent are whole years since the birth date and resumption; YearsLeft the years spent since the last
-- notified milestone (Shared.ResolveStaffNotification sets NotifiedYears); Tags the names, contacts, designation
-- and username searched.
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
       CAST(DATEDIFF(DAY, B.[DateOfBirth], GETDATE()) / 365.25 AS int) AS [Age],
       B.[QualificationId] AS [QualificationId],
       J1.[Description] AS [Qualification],
       B.[DesignationId] AS [DesignationId],
       J2.[Description] AS [Designation],
       B.[ResumedOn] AS [ResumedOn],
       B.[Active] AS [Active],
       B.[Disengaged] AS [Disengaged],
       B.[DisengagementRemarks] AS [DisengagementRemarks],
       T.[UniversalId] AS [UniversalId],
       CAST(DATEDIFF(DAY, B.[ResumedOn], GETDATE()) / 365.25 AS int) AS [YearsSpent],
       B.[NotifiedYears] AS [NotifiedYears],
       CAST(DATEDIFF(DAY, B.[ResumedOn], GETDATE()) / 365.25 AS int) - B.[NotifiedYears] AS [YearsLeft],
       B.[AttendanceId] AS [AttendanceId],
       B.[Photo] AS [Photo],
       B.[FingerPrint] AS [FingerPrint],
       B.[OutletId] AS [OutletId],
       J3.[Description] AS [Outlet],
       U.[Username] AS [Username],
       CONCAT(T.[FullName], ' ', T.[MobileNo], ' ', T.[EmailAddress], ' ', J2.[Description], ' ', U.[Username], ' ', B.[AttendanceId]) AS [Tags],
       J2.[UniversalId] AS [DesignationUId]
FROM dbo.Staffs AS B
LEFT OUTER JOIN dbo.Qualifications AS J1 ON J1.QualificationId = B.QualificationId
LEFT OUTER JOIN dbo.Designations AS J2 ON J2.DesignationId = B.DesignationId
LEFT OUTER JOIN dbo.Outlets AS J3 ON J3.OutletId = B.OutletId
-- a staff member is the transactor and the user of the same id (Staff.Transactor, Staff.User)
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.Users AS U ON U.UserId = B.StaffId;
GO

-- vw_AllPriceProfileItems: The price of each product under each price profile, which SqlFactory copies into
-- AllPriceProfileProducts for sales. A profile covers the products of its mode (ModeId, ProductSelectMode: all, the
-- department, category, manufacturer or brand CorrespondingId names, or the products given in PriceProfileProducts);
-- a manual profile (IsManual) covers its PriceProfileProducts rows at their preferred price. Otherwise a preferred
-- price above 0 stands, else the price is the cost (Pricing 0) or selling price (Pricing 1, the dialog's combo index)
-- marked up by Rate percent, rounded up to AppConfig.ProfilePriceRounding (as GeneralMarkupModel prices).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_AllPriceProfileItems]
AS
SELECT B.[ProfileId] AS [ProfileId],
       P.[ProductId] AS [ProductId],
       CAST(CASE WHEN B.[IsManual] = 1 OR PP.[PreferredPrice] > 0 THEN ISNULL(PP.[PreferredPrice], 0)
                 WHEN ISNULL(R.[Rounding], 0) > 0
                      THEN CEILING(CASE WHEN B.[Pricing] = 0 THEN P.[Cost] ELSE P.[Price] END * (1 + ISNULL(B.[Rate], 0) / 100) / R.[Rounding]) * R.[Rounding]
                 ELSE CASE WHEN B.[Pricing] = 0 THEN P.[Cost] ELSE P.[Price] END * (1 + ISNULL(B.[Rate], 0) / 100) END AS money) AS [Price]
FROM dbo.PriceProfiles AS B
CROSS JOIN dbo.Products AS P
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
OUTER APPLY (SELECT TOP(1) X.[PreferredPrice], 1 AS [Found] FROM dbo.PriceProfileProducts AS X
             WHERE X.ProfileId = B.ProfileId AND X.ProductId = P.ProductId ORDER BY X.Id DESC) AS PP
OUTER APPLY (SELECT TOP(1) A.[ProfilePriceRounding] AS [Rounding] FROM dbo.AppConfig AS A) AS R
WHERE CASE WHEN B.[IsManual] = 1 OR B.[ModeId] = 4 THEN ISNULL(PP.[Found], 0)
           WHEN B.[ModeId] = 0 THEN 1
           WHEN B.[ModeId] = 1 AND C.[DepartmentId] = B.[CorrespondingId] THEN 1
           WHEN B.[ModeId] = 2 AND P.[CategoryId] = B.[CorrespondingId] THEN 1
           WHEN B.[ModeId] = 3 AND P.[ManufacturerId] = B.[CorrespondingId] THEN 1
           WHEN B.[ModeId] = 5 AND P.[BrandId] = B.[CorrespondingId] THEN 1
           ELSE 0 END = 1;
GO

-- vw_AutoReorders: Each product with its groups, stock and usage, and the reorder level and order quantity that usage
-- gives under the reorder settings (AppConfig, as Shared.UpdateReorderSettings keeps them): usage is what the sales
-- and consumption stock rows (the types SqlFactory.GetInsertDailyStockStatsScript counts) took in the ReorderThreshold
-- days up to ReorderEndDate; the rate is usage per day, the daily average usage per day with usage; the reorder
-- quantity covers ReorderSaferPeriod days at that rate and the order quantity OrderPeriod days. Other outlets' rates
-- and stocks are their CachedProductStats and OutletStocks; universal figures add the local and the other ones.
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
       ISNULL(CF.[ReorderThreshold], 0) AS [ReorderThreshold],
       ISNULL(CF.[ReorderSaferPeriod], 0) AS [ReorderSaferPeriod],
       ISNULL(CF.[OrderPeriod], 0) AS [OrderPeriod],
       CF.[StartDate] AS [ReorderStartDate],
       CF.[EndDate] AS [ReorderEndDate],
       B.[AllowFractions] AS [AllowFractions],
       CAST(B.[ReorderLevel] AS money) AS [CurrentReorderLevel],
       CAST(B.[OrderQuantity] AS money) AS [CurrentOrderQuantity],
       SS.[LastDate] AS [LastDate],
       ISNULL(DATEDIFF(DAY, SS.[LastDate], GETDATE()), 0) AS [Validity],
       ISNULL(CF.[Days], 1) AS [Days],
       ISNULL(U.[UsageDays], 0) AS [UsageDays],
       CAST(ISNULL(U.[Usage], 0) AS money) AS [TotalUsage],
       CAST(L.[Rate] AS money) AS [LocalRate],
       CAST(L.[DailyAvg] AS money) AS [LocalDailyAvg],
       CAST(CEILING(L.[Rate] * ISNULL(CF.[ReorderSaferPeriod], 0)) AS money) AS [LocalReorderQty],
       CAST(CEILING(L.[Rate] * ISNULL(CF.[OrderPeriod], 0)) AS money) AS [LocalOrderQty],
       CAST(ISNULL(SS.[Stock], 0) AS money) AS [LocalStock],
       CAST(O.[Rate] AS money) AS [OtherOutletsRate],
       CAST(O.[DailyAvg] AS money) AS [OtherDailyAvg],
       CAST(CEILING(O.[Rate] * ISNULL(CF.[ReorderSaferPeriod], 0)) AS money) AS [OtherReorderQty],
       CAST(CEILING(O.[Rate] * ISNULL(CF.[OrderPeriod], 0)) AS money) AS [OtherOrderQty],
       CAST(O.[Stock] AS money) AS [OtherStock],
       CAST(L.[Rate] + O.[Rate] AS money) AS [UniversalRate],
       CAST(L.[DailyAvg] + O.[DailyAvg] AS money) AS [UniversalDailyAvg],
       CAST(CEILING((L.[Rate] + O.[Rate]) * ISNULL(CF.[ReorderSaferPeriod], 0)) AS money) AS [UniversalReorderQty],
       CAST(CEILING((L.[Rate] + O.[Rate]) * ISNULL(CF.[OrderPeriod], 0)) AS money) AS [UniversalOrderQty],
       CAST(ISNULL(SS.[Stock], 0) + O.[Stock] AS money) AS [UniversalStock],
       ISNULL(J5.[SupplierId], 0) AS [LastSupplierId],
       J7.[FullName] AS [LastSupplier],
       CONCAT(B.[Code], ' ', B.[Description], ' ', B.[GenericName], ' ', J2.[Description], ' ', J3.[Description], ' ', J1.[Name], ' ', J4.[Description],
              (SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId
               WHERE PT.ProductId = B.ProductId FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)')) AS [Tags]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.Manufacturers AS J1 ON J1.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J3 ON J3.DepartmentId = J2.DepartmentId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = B.BrandId
LEFT OUTER JOIN dbo.ProductLastSuppliers AS J5 ON J5.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Suppliers AS J6 ON J6.SupplierId = J5.SupplierId
LEFT OUTER JOIN dbo.Transactors AS J7 ON J7.TransactorId = J6.TransactorId
OUTER APPLY (SELECT TOP(1) A.[OutletId], A.[ReorderThreshold], A.[ReorderSaferPeriod], A.[OrderPeriod],
                    DATEADD(DAY, -ISNULL(A.[ReorderThreshold], 0), CAST(ISNULL(A.[ReorderEndDate], GETDATE()) AS date)) AS [StartDate],
                    CAST(ISNULL(A.[ReorderEndDate], GETDATE()) AS date) AS [EndDate],
                    CASE WHEN ISNULL(A.[ReorderThreshold], 0) > 0 THEN A.[ReorderThreshold] ELSE 1 END AS [Days]
             FROM dbo.AppConfig AS A) AS CF
OUTER APPLY (SELECT SUM(S.StockIn - S.StockOut) AS [Stock], MAX(S.EnteredOn) AS [LastDate] FROM dbo.Stocks AS S WHERE S.ProductId = B.ProductId) AS SS
OUTER APPLY (SELECT SUM(S.StockOut - S.StockIn) AS [Usage], COUNT(DISTINCT CAST(S.EnteredOn AS date)) AS [UsageDays]
             FROM dbo.Stocks AS S
             WHERE S.ProductId = B.ProductId AND S.TypeId IN (4, 5, 11, 21, 22, 23, 10, 14, 16, 17)
               AND S.EnteredOn >= CF.[StartDate] AND S.EnteredOn < DATEADD(DAY, 1, CF.[EndDate])) AS U
OUTER APPLY (SELECT CAST(CASE WHEN ISNULL(U.[Usage], 0) > 0 THEN U.[Usage] / ISNULL(CF.[Days], 1) ELSE 0 END AS float) AS [Rate],
                    CAST(CASE WHEN ISNULL(U.[Usage], 0) > 0 AND U.[UsageDays] > 0 THEN U.[Usage] / U.[UsageDays] ELSE 0 END AS float) AS [DailyAvg]) AS L
OUTER APPLY (SELECT ISNULL((SELECT SUM(C.DailyRate) FROM dbo.CachedProductStats AS C WHERE C.ProductUId = B.UniversalId AND C.OutletId <> ISNULL(CF.[OutletId], 0)), 0) AS [Rate],
                    ISNULL((SELECT SUM(C.MeanDemand) FROM dbo.CachedProductStats AS C WHERE C.ProductUId = B.UniversalId AND C.OutletId <> ISNULL(CF.[OutletId], 0)), 0) AS [DailyAvg],
                    ISNULL((SELECT SUM(OS.Quantity) FROM dbo.OutletStocks AS OS WHERE OS.ProductId = B.UniversalId AND OS.OutletId <> ISNULL(CF.[OutletId], 0)), 0) AS [Stock]) AS O;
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

-- vw_BankDeposits: the bank deposits with their account, customer (Customers.TransactorId names it) and the journal
-- that took them up (BankDeposits.JournalId: its type, receipt, staff, till, outlet, dates and payments); EnteredOn is
-- that journal's, else the deposit's date; LockedTill and LockedById as Shared.LockBankDeposit writes them.
-- Flagged, InitiationSourceId and GatewayId are constants: no table holds them and no code writes them.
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
       ISNULL(J8.[EnteredOn], ISNULL(B.[Date], CAST(0 AS datetime))) AS [EnteredOn],
       B.[EnteredBy] AS [EnteredBy],
       B.[JournalId] AS [JournalId],
       ISNULL(J8.[TypeId], 0) AS [TypeId],
       ISNULL(J9.[Description], '') AS [Type],
       J8.[ReceiptNo] AS [ReceiptNo],
       CAST(ISNULL(PY.[Amount], 0) AS money) AS [TransactionAmount],
       CAST(ISNULL(PY.[Cash], 0) AS money) AS [Cash],
       ISNULL(J3.[TransactorId], 0) AS [TransactorId],
       J7.[UniversalId] AS [TransactorUId],
       J7.[FullName] AS [Transactor],
       J7.[FullName] AS [CustomerName],
       ISNULL(J8.[StaffId], 0) AS [StaffId],
       J11.[UniversalId] AS [StaffUId],
       J11.[FullName] AS [Staff],
       ISNULL(J8.[PointOfSaleId], 0) AS [PointOfSaleId],
       J10.[Description] AS [PointOfSale],
       ISNULL(J8.[OutletId], 0) AS [StoreId],
       J12.[Description] AS [Store],
       ISNULL(J8.[Date], CAST(0 AS datetime)) AS [TransactionDate],
       ISNULL(J8.[EnteredOn], CAST(0 AS datetime)) AS [TransactionOn],
       J8.[EnteredBy] AS [TransactionBy],
       J8.[UniversalId] AS [JournalUId],
       B.[GatewayRef] AS [GatewayRef],
       B.[PaymentType] AS [PaymentType],
       ISNULL(B.[IsAuto], CAST(0 AS bit)) AS [IsAuto],
       CAST(0 AS bit) AS [Flagged],
       B.[LockedTill] AS [LockedTill],
       B.[LockedById] AS [LockedById],
       CAST(NULL AS int) AS [InitiationSourceId],
       CAST(NULL AS int) AS [GatewayId],
       B.[HashKey] AS [HashKey],
       CAST(CONCAT(B.[Reference], ' ', B.[PaidBy], ' ', J1.[Description], ' ', J7.[FullName], ' ', J8.[ReceiptNo], ' ', B.[GatewayRef], ' ', B.[Remarks]) AS varchar(250)) AS [Tags],
       B.[StatusId] AS [Status]
FROM dbo.BankDeposits AS B
LEFT OUTER JOIN dbo.Accounts AS J1 ON J1.AccountId = B.AccountId
LEFT OUTER JOIN dbo.Customers AS J3 ON J3.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.Transactors AS J7 ON J7.TransactorId = J3.TransactorId
LEFT OUTER JOIN dbo.Journals AS J8 ON J8.JournalId = B.JournalId
LEFT OUTER JOIN dbo.JournalTypes AS J9 ON J9.TypeId = J8.TypeId
LEFT OUTER JOIN dbo.PointOfSales AS J10 ON J10.PointOfSaleId = J8.PointOfSaleId
LEFT OUTER JOIN dbo.Transactors AS J11 ON J11.TransactorId = J8.StaffId
LEFT OUTER JOIN dbo.Outlets AS J12 ON J12.OutletId = J8.OutletId
OUTER APPLY (SELECT SUM(P.[Amount]) AS [Amount], SUM(P.[Cash]) AS [Cash] FROM dbo.Payments AS P WHERE P.[JournalId] = B.[JournalId]) AS PY;
GO

-- vw_Brands: Each brand with its manufacturer, category and department; Tags the words a search finds (code, description and group names).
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
       CONCAT(B.[Code], ' ', B.[Description], ' ', J3.[Name], ' ', J1.[Description], ' ', J2.[Description]) AS [Tags]
FROM dbo.Brands AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId;
GO

-- vw_CachedProductStatsThisOutlet: The demand and profit statistics of each product at this outlet (CachedProductStats
-- of AppConfig's outlet, as SqlFactory.GetUpdateProductConsumptionScript caches them). Rate is the daily rate,
-- StartDate the first day of the Days counted. Impact (CumulativeCategory) ranks by the running profit share:
-- the products making the first 80% of profit are High, the next 15% Medium, the rest Low Performing, '-' without
-- profit; Demand (DemandDaysCategory) is Stable on two days in three with demand or more, Moderate on one in
-- three, else Unstable, '-' without demand: the code names these levels (Shared.GetProductImpactOptions,
-- GetProductDemandOptions) but no table gives their bounds, so these are the view's.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CachedProductStatsThisOutlet]
AS
SELECT ISNULL(P.[ProductId], 0) AS [ProductId],
       B.[ProductUId] AS [ProductUId],
       ISNULL(B.[DailyRate], 0) AS [Rate],
       DATEADD(DAY, -ISNULL(B.[Days], 0), B.[Date]) AS [StartDate],
       ISNULL(B.[Days], 0) AS [Days],
       ISNULL(B.[DailyRate], 0) AS [DailyRate],
       B.[Date] AS [Date],
       B.[OutletId] AS [OutletId],
       CAST(CASE WHEN ISNULL(B.[TotalProfit], 0) <= 0 THEN '-'
                 WHEN B.[AccumulatedPercentageProfit] <= 80 THEN 'High Performing'
                 WHEN B.[AccumulatedPercentageProfit] <= 95 THEN 'Medium Performing'
                 ELSE 'Low Performing' END AS varchar(20)) AS [CumulativeCategory],
       CAST(CASE WHEN ISNULL(B.[Days], 0) <= 0 OR ISNULL(B.[DemandDays], 0) <= 0 THEN '-'
                 WHEN B.[DemandDays] * 3 >= B.[Days] * 2 THEN 'Stable'
                 WHEN B.[DemandDays] * 3 >= B.[Days] THEN 'Moderate'
                 ELSE 'Unstable' END AS varchar(20)) AS [DemandDaysCategory],
       ISNULL(B.[DemandDays], 0) AS [DemandDays],
       ISNULL(B.[TotalDemand], 0) AS [TotalDemand],
       ISNULL(B.[MaxDemand], 0) AS [MaxDemand],
       ISNULL(B.[MeanDemand], 0) AS [MeanDemand],
       ISNULL(B.[PercentageProfit], 0) AS [PercentageProfit],
       CAST(CASE WHEN B.[Days] > 0 THEN 100.0 * ISNULL(B.[DemandDays], 0) / B.[Days] ELSE 0 END AS float) AS [DemandDaysPercent]
FROM dbo.CachedProductStats AS B
LEFT OUTER JOIN dbo.Products AS P ON P.UniversalId = B.ProductUId
WHERE B.[OutletId] IN (SELECT TOP(1) C.OutletId FROM dbo.AppConfig AS C);
GO

-- vw_CachedProductUniStats: The statistics of each product over every outlet (CachedProductStats of all outlets):
-- the outlets' daily rates, demand and profit added up, the longest period counted, PercentageProfit the product's
-- share of all profit; Impact and Demand ranked with the bounds of vw_CachedProductStatsThisOutlet.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CachedProductUniStats]
AS
SELECT U.[ProductUId] AS [ProductUId],
       U.[Rate] AS [Rate],
       U.[StartDate] AS [StartDate],
       CAST(CASE WHEN U.[TotalProfit] <= 0 THEN '-'
                 WHEN U.[AccumulatedPercentageProfit] <= 80 THEN 'High Performing'
                 WHEN U.[AccumulatedPercentageProfit] <= 95 THEN 'Medium Performing'
                 ELSE 'Low Performing' END AS varchar(20)) AS [CumulativeCategory],
       CAST(CASE WHEN U.[Days] <= 0 OR U.[DemandDays] <= 0 THEN '-'
                 WHEN U.[DemandDays] * 3 >= U.[Days] * 2 THEN 'Stable'
                 WHEN U.[DemandDays] * 3 >= U.[Days] THEN 'Moderate'
                 ELSE 'Unstable' END AS varchar(20)) AS [DemandDaysCategory],
       U.[Days] AS [Days],
       U.[DemandDays] AS [DemandDays],
       U.[TotalDemand] AS [TotalDemand],
       U.[MaxDemand] AS [MaxDemand],
       U.[MeanDemand] AS [MeanDemand],
       U.[PercentageProfit] AS [PercentageProfit],
       CAST(CASE WHEN U.[Days] > 0 THEN 100.0 * U.[DemandDays] / U.[Days] ELSE 0 END AS float) AS [DemandDaysPercent]
FROM (SELECT T.*,
             SUM(T.[PercentageProfit]) OVER (ORDER BY T.[PercentageProfit] DESC, T.[ProductUId] ROWS UNBOUNDED PRECEDING) AS [AccumulatedPercentageProfit]
      FROM (SELECT G.*,
                   CAST(CASE WHEN SUM(G.[TotalProfit]) OVER () > 0 THEN 100.0 * G.[TotalProfit] / NULLIF(SUM(G.[TotalProfit]) OVER (), 0) ELSE 0 END AS float) AS [PercentageProfit]
            FROM (SELECT B.[ProductUId],
                         CAST(SUM(ISNULL(B.[DailyRate], 0)) AS float) AS [Rate],
                         MIN(DATEADD(DAY, -ISNULL(B.[Days], 0), B.[Date])) AS [StartDate],
                         MAX(ISNULL(B.[Days], 0)) AS [Days],
                         MAX(ISNULL(B.[DemandDays], 0)) AS [DemandDays],
                         CAST(SUM(ISNULL(B.[TotalDemand], 0)) AS float) AS [TotalDemand],
                         CAST(MAX(ISNULL(B.[MaxDemand], 0)) AS float) AS [MaxDemand],
                         CAST(SUM(ISNULL(B.[MeanDemand], 0)) AS float) AS [MeanDemand],
                         SUM(CASE WHEN B.[TotalProfit] > 0 THEN B.[TotalProfit] ELSE 0 END) AS [TotalProfit]
                  FROM dbo.CachedProductStats AS B
                  GROUP BY B.[ProductUId]) AS G) AS T) AS U;
GO

-- vw_Categories: Each category with its department; Tags the words a search finds (its and its department's names).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Categories]
AS
SELECT B.[CategoryId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Description] AS [Description],
       B.[DepartmentId] AS [DepartmentId],
       J1.[Description] AS [Department],
       B.[Margin] AS [Margin],
       CONCAT(B.[Description], ' ', J1.[Description]) AS [Tags]
FROM dbo.Categories AS B
LEFT OUTER JOIN dbo.Departments AS J1 ON J1.DepartmentId = B.DepartmentId;
GO

-- vw_Departments: Each department; Tags the words a search finds (its name).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Departments]
AS
SELECT B.[DepartmentId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Description] AS [Description],
       B.[Margin] AS [Margin],
       B.[Taxable] AS [Taxable],
       CONCAT(B.[Description], '') AS [Tags]
FROM dbo.Departments AS B;
GO

-- vw_Manufacturers: Each manufacturer; its name is its description (Manufacturers hold no other) and Tags the words a search finds.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Manufacturers]
AS
SELECT B.[ManufacturerId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Name] AS [Name],
       B.[Name] AS [Description],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn],
       CONCAT(B.[Name], '') AS [Tags]
FROM dbo.Manufacturers AS B;
GO

-- vw_Services: Each service with its department; Tags the words a search finds (code, description and department).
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
       CONCAT(B.[Code], ' ', B.[Description], ' ', J1.[Description]) AS [Tags]
FROM dbo.Services AS B
LEFT OUTER JOIN dbo.Departments AS J1 ON J1.DepartmentId = B.DepartmentId;
GO

-- SalesItems: the items a consultation can be given (Medical.GetAllItems, the medical item list): the active products
-- (ItemType Product, 0) and services (Service, 1), as the sales list of products and services takes them, with their
-- own id, code, description and the text searched.
-- rows read as SalesItem
CREATE VIEW dbo.[SalesItems]
AS
SELECT B.[ProductId] AS [Id],
       CAST(B.[Code] AS nvarchar(max)) AS [Code],
       CAST(B.[Description] AS nvarchar(max)) AS [Description],
       0 AS [ItemType],
       CAST(CONCAT(B.[Code], ' ', B.[Description]) AS nvarchar(max)) AS [Tags]
FROM dbo.Products AS B
WHERE B.[Active] = 1
UNION ALL
SELECT V.[ServiceId], V.[Code], V.[Description], 1, CAST(CONCAT(V.[Code], ' ', V.[Description]) AS nvarchar(max))
FROM dbo.Services AS V
WHERE V.[Active] = 1;
GO

-- vw_ClosingStockDate: The closing date the stock valuation last set (dbo.UpdateClosingDate keeps it in AppConfig).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ClosingStockDate]
AS
SELECT TOP(1) B.[DailyTaskLastDate] AS [Date]
FROM dbo.AppConfig AS B;
GO

-- vw_CloudLedgerBalances: Each account's balance (credit less debit of its ledger lines) as the script that replaces this
-- outlet's row of the cloud LedgerBalances (OutletId, Id as the account's universal id, Credit, Debit, Balance, ReverseBal
-- debit less credit, Date the time of the upload), the columns the sync downloads; EnteredOn is the last journal entered
-- on the account.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudLedgerBalances]
AS
SELECT A.AccountId AS [LocalAccountId],
       MAX(J.EnteredOn) AS [EnteredOn],
       'DELETE FROM LedgerBalances WHERE OutletId = ' + CAST(O.OutletId AS varchar) + ' AND Id = ''' + REPLACE(A.UniversalId, '''', '''''') + '''; ' +
       'INSERT INTO LedgerBalances (OutletId, Id, Credit, Debit, Balance, ReverseBal, Date) VALUES (' + CAST(O.OutletId AS varchar) + ', ''' + REPLACE(A.UniversalId, '''', '''''') + ''', ' +
       CAST(SUM(ISNULL(L.Credit, 0)) AS varchar) + ', ' + CAST(SUM(ISNULL(L.Debit, 0)) AS varchar) + ', ' +
       CAST(SUM(ISNULL(L.Credit, 0) - ISNULL(L.Debit, 0)) AS varchar) + ', ' + CAST(SUM(ISNULL(L.Debit, 0) - ISNULL(L.Credit, 0)) AS varchar) + ', ''' +
       CONVERT(varchar(23), GETDATE(), 126) + ''');' AS [UploadScript]
FROM dbo.Accounts AS A
INNER JOIN dbo.Ledgers AS L ON L.AccountId = A.AccountId
INNER JOIN dbo.Journals AS J ON J.JournalId = L.JournalId
CROSS JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O
WHERE A.UniversalId <> ''
GROUP BY A.AccountId, A.UniversalId, O.OutletId;
GO

-- vw_CloudLoyalBalances: Each customer's loyalty balance (credit less debit of the LoyalSales of its journals, less its
-- coupons' RawValue, as dbo.GetLoyaltyBalance) as the script that replaces this outlet's row of the cloud
-- OutletLoyalBalances (OutletId, CustomerId as the customer's universal id, Balance), as the sync downloads them;
-- EnteredOn is the customer's last journal with loyalty.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudLoyalBalances]
AS
SELECT C.CustomerId AS [LocalCustomerId],
       MAX(J.EnteredOn) AS [EnteredOn],
       'DELETE FROM OutletLoyalBalances WHERE OutletId = ' + CAST(O.OutletId AS varchar) + ' AND CustomerId = ''' + REPLACE(T.UniversalId, '''', '''''') + '''; ' +
       'INSERT INTO OutletLoyalBalances (OutletId, CustomerId, Balance) VALUES (' + CAST(O.OutletId AS varchar) + ', ''' + REPLACE(T.UniversalId, '''', '''''') + ''', ' +
       CAST(SUM(ISNULL(S.Credit, 0) - ISNULL(S.Debit, 0))
            - ISNULL((SELECT SUM(K.RawValue) FROM dbo.Coupons AS K WHERE K.CustomerId = C.CustomerId), 0) AS varchar) + ');' AS [UploadScript]
FROM dbo.Customers AS C
INNER JOIN dbo.Transactors AS T ON T.TransactorId = C.CustomerId
INNER JOIN dbo.Journals AS J ON J.TransactorId = C.CustomerId
INNER JOIN dbo.LoyalSales AS S ON S.JournalId = J.JournalId
CROSS JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O
WHERE T.UniversalId <> ''
GROUP BY C.CustomerId, T.UniversalId, O.OutletId;
GO

-- vw_CloudOutletStocks: A row per product and store (stock in less stock out of its Stocks) whose script replaces this
-- outlet's row of the product in the cloud OutletStocks (OutletId, ProductId as the product's universal id, Quantity,
-- DailyRate, as the sync downloads them). The cloud row is keyed by outlet and product, so each store's row carries the
-- outlet's stock of the product (every store) and the product's daily rate of CachedProductStats; Validity is the days
-- since the product last moved in the store (the sync sends rows below 730 days, or 90 on a later run the same day).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudOutletStocks]
AS
SELECT P.UniversalId AS [ProductId],
       X.StoreId AS [StoreId],
       DATEDIFF(DAY, X.LastDate, GETDATE()) AS [Validity],
       'DELETE FROM OutletStocks WHERE OutletId = ' + CAST(O.OutletId AS varchar) + ' AND ProductId = ''' + REPLACE(P.UniversalId, '''', '''''') + '''; ' +
       'INSERT INTO OutletStocks (OutletId, ProductId, Quantity, DailyRate) VALUES (' + CAST(O.OutletId AS varchar) + ', ''' + REPLACE(P.UniversalId, '''', '''''') + ''', ' +
       CAST(SUM(X.Quantity) OVER (PARTITION BY X.ProductId) AS varchar) + ', ' + CAST(ISNULL(C.DailyRate, 0) AS varchar) + ');' AS [UploadScript]
FROM (SELECT S.ProductId, S.StoreId, SUM(S.StockIn - S.StockOut) AS Quantity, MAX(S.EnteredOn) AS LastDate
      FROM dbo.Stocks AS S GROUP BY S.ProductId, S.StoreId) AS X
INNER JOIN dbo.Products AS P ON P.ProductId = X.ProductId
CROSS JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O
LEFT OUTER JOIN dbo.CachedProductStats AS C ON C.ProductUId = P.UniversalId AND C.OutletId = O.OutletId
WHERE P.UniversalId <> '';
GO

-- vw_CloudProductStats: This outlet's product statistics (CachedProductStats, computed by SqlFactory
-- GetUpdateProductConsumptionScript) as the scripts that insert them into the cloud ProductStats, whose Id is the
-- product's universal id (as the sync downloads them).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudProductStats]
AS
SELECT P.ProductId AS [ProductId],
       C.[Date] AS [Date],
       'INSERT INTO ProductStats (Id, OutletId, Days, DemandDays, TotalDemand, MaxDemand, MeanDemand, FlatMode, FlatModeDays, FlatAverage, FlatMax, ' +
       'TotalProfit, OverallProfit, PercentageProfit, AccumulatedPercentageProfit, DailyRate, Date) VALUES (''' + REPLACE(C.ProductUId, '''', '''''') + ''', ' +
       CAST(C.OutletId AS varchar) + ', ' + CAST(ISNULL(C.Days, 0) AS varchar) + ', ' + CAST(ISNULL(C.DemandDays, 0) AS varchar) + ', ' +
       CAST(ISNULL(C.TotalDemand, 0) AS varchar) + ', ' + CAST(ISNULL(C.MaxDemand, 0) AS varchar) + ', ' + CAST(ISNULL(C.MeanDemand, 0) AS varchar) + ', ' +
       CAST(ISNULL(C.FlatMode, 0) AS varchar) + ', ' + CAST(ISNULL(C.FlatModeDays, 0) AS varchar) + ', ' + CAST(ISNULL(C.FlatAverage, 0) AS varchar) + ', ' +
       CAST(ISNULL(C.FlatMax, 0) AS varchar) + ', ' + CAST(ISNULL(C.TotalProfit, 0) AS varchar) + ', ' + CAST(ISNULL(C.OverallProfit, 0) AS varchar) + ', ' +
       CAST(ISNULL(C.PercentageProfit, 0) AS varchar) + ', ' + CAST(ISNULL(C.AccumulatedPercentageProfit, 0) AS varchar) + ', ' +
       CAST(ISNULL(C.DailyRate, 0) AS varchar) + ', ''' + CONVERT(varchar, C.[Date], 120) + ''');' AS [UploadScript]
FROM dbo.CachedProductStats AS C
INNER JOIN dbo.Products AS P ON P.UniversalId = C.ProductUId
INNER JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O ON O.OutletId = C.OutletId;
GO

-- vw_CloudReservations: The reservations entered since the last upload (Id above AppConfig.LastSyncedReservationId) as the
-- scripts that replace them in the cloud Reservations, keyed by Id and outlet (as the sync's opening stocks are), with the
-- journal's universal id.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudReservations]
AS
SELECT R.Id AS [Id],
       'DELETE FROM Reservations WHERE Id = ' + CAST(R.Id AS varchar) + ' AND OutletId = ' + CAST(O.OutletId AS varchar) + '; ' +
       'INSERT INTO Reservations (Id, OutletId, JournalId, CheckIn, CheckOut, NoOfNights) VALUES (' + CAST(R.Id AS varchar) + ', ' + CAST(O.OutletId AS varchar) + ', ' +
       ISNULL('''' + J.UniversalId + '''', 'NULL') + ', ' + ISNULL('''' + CONVERT(varchar, R.CheckIn, 120) + '''', 'NULL') + ', ' +
       ISNULL('''' + CONVERT(varchar, R.CheckOut, 120) + '''', 'NULL') + ', ' + CAST(ISNULL(R.NoOfNights, 0) AS varchar) + ');' AS [UploadScript]
FROM dbo.Reservations AS R
LEFT OUTER JOIN dbo.Journals AS J ON J.JournalId = R.JournalId
CROSS JOIN (SELECT TOP(1) OutletId, LastSyncedReservationId FROM dbo.AppConfig) AS O
WHERE R.Id > ISNULL(O.LastSyncedReservationId, 0);
GO

-- vw_CloudRooms: This outlet's rooms as the scripts that insert them into the cloud Rooms (the sync first deletes the
-- outlet's rows), keyed by Id and outlet as the cloud Stores are.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudRooms]
AS
SELECT R.Id AS [Id],
       'INSERT INTO Rooms (Id, OutletId, RoomTypeId, Code, Description, StatusId, No, FloorId, UpdatedBy, UpdatedOn) VALUES (' +
       CAST(R.Id AS varchar) + ', ' + CAST(O.OutletId AS varchar) + ', ' + CAST(R.RoomTypeId AS varchar) + ', ''' + REPLACE(R.Code, '''', '''''') + ''', ''' +
       REPLACE(R.Description, '''', '''''') + ''', ' + CAST(R.StatusId AS varchar) + ', ' + CAST(R.No AS varchar) + ', ' + CAST(R.FloorId AS varchar) + ', ''' +
       REPLACE(R.UpdatedBy, '''', '''''') + ''', ''' + CONVERT(varchar, R.UpdatedOn, 120) + ''');' AS [UploadScript]
FROM dbo.Rooms AS R
CROSS JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O;
GO

-- vw_CloudStocks: The stock movements entered since the last upload (StockId above AppConfig.LastSyncedStockId) as the
-- scripts that replace them in the cloud Stocks, in the form of the sync's opening stocks (Id and outlet as key, the
-- product's, staff's and journal's universal ids, quantity in less out, cost at the movement or else the product's).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudStocks]
AS
SELECT S.StockId AS [Id],
       'IF EXISTS (SELECT 1 FROM Stocks WHERE Id = ' + CAST(S.StockId AS varchar) + ' AND OutletId = ' + CAST(O.OutletId AS varchar) + ') ' +
       'BEGIN DELETE FROM Stocks WHERE Id = ' + CAST(S.StockId AS varchar) + ' AND OutletId = ' + CAST(O.OutletId AS varchar) + '; END; ' +
       'INSERT INTO Stocks (Id, OutletId, StoreId, TypeId, ProductId, Quantity, Cost, Price, StaffId, JournalId, Date) VALUES (' +
       CAST(S.StockId AS varchar) + ', ' + CAST(O.OutletId AS varchar) + ', ' + CAST(S.StoreId AS varchar) + ', ' + CAST(S.TypeId AS varchar) + ', ''' +
       REPLACE(P.UniversalId, '''', '''''') + ''', ' + CAST(S.StockIn - S.StockOut AS varchar) + ', ' + CAST(ISNULL(S.MarginCost, P.Cost) AS varchar) + ', ' +
       CAST(S.Price AS varchar) + ', ''' + REPLACE(ISNULL(T.UniversalId, ''), '''', '''''') + ''', ' + ISNULL('''' + J.UniversalId + '''', 'NULL') + ', ''' +
       FORMAT(S.EnteredOn, 'dd-MMM-yyyy HH:mm:ss.fff') + ''');' AS [UploadScript]
FROM dbo.Stocks AS S
INNER JOIN dbo.Products AS P ON P.ProductId = S.ProductId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = S.StaffId
LEFT OUTER JOIN dbo.Journals AS J ON J.JournalId = S.JournalId
CROSS JOIN (SELECT TOP(1) OutletId, LastSyncedStockId FROM dbo.AppConfig) AS O
WHERE S.StockId > ISNULL(O.LastSyncedStockId, 0);
GO

-- vw_CloudTransactorBalances: Each transactor's balance on Receivables and Payables (accounts 2 and 3, credit less debit, as
-- vw_TransactorAccounts, with its Receivable and Payable) as the script that replaces this outlet's row of the cloud
-- TransactorBalances (OutletId, Id as the transactor's universal id, Credit, Debit, Balance, Receivable, Payable, Date the
-- time of the upload, LastActivityDate), the columns the sync downloads; EnteredOn is its last journal on those accounts.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_CloudTransactorBalances]
AS
SELECT T.TransactorId AS [LocalTransactorId],
       MAX(J.EnteredOn) AS [EnteredOn],
       'DELETE FROM TransactorBalances WHERE OutletId = ' + CAST(O.OutletId AS varchar) + ' AND Id = ''' + REPLACE(T.UniversalId, '''', '''''') + '''; ' +
       'INSERT INTO TransactorBalances (OutletId, Id, Credit, Debit, Balance, Receivable, Payable, Date, LastActivityDate) VALUES (' + CAST(O.OutletId AS varchar) + ', ''' + REPLACE(T.UniversalId, '''', '''''') + ''', ' +
       CAST(SUM(ISNULL(L.Credit, 0)) AS varchar) + ', ' + CAST(SUM(ISNULL(L.Debit, 0)) AS varchar) + ', ' +
       CAST(SUM(ISNULL(L.Credit, 0) - ISNULL(L.Debit, 0)) AS varchar) + ', ' +
       CAST(SUM(CASE WHEN L.AccountId = 2 THEN ISNULL(L.Debit, 0) - ISNULL(L.Credit, 0) ELSE 0 END) AS varchar) + ', ' +
       CAST(SUM(CASE WHEN L.AccountId = 3 THEN ISNULL(L.Credit, 0) - ISNULL(L.Debit, 0) ELSE 0 END) AS varchar) + ', ''' +
       CONVERT(varchar(23), GETDATE(), 126) + ''', ''' + CONVERT(varchar(23), MAX(J.EnteredOn), 126) + ''');' AS [UploadScript]
FROM dbo.Ledgers AS L
INNER JOIN dbo.Journals AS J ON J.JournalId = L.JournalId
INNER JOIN dbo.Transactors AS T ON T.TransactorId = J.TransactorId
CROSS JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O
WHERE L.AccountId IN (2, 3) AND T.UniversalId <> ''
GROUP BY T.TransactorId, T.UniversalId, O.OutletId;
GO

-- vw_CloudTranxUploadBatch: The newest 100 journals not yet synced (Journals.Synced; the sync sets it for the ids the cloud
-- confirms): TypeId 0 is the script that replaces the journal in the cloud Journals with its payments (JournalPayments,
-- refreshed by the sync just before) and its transactor's and staff's universal ids, TypeId 1 a script per service line
-- (JournalServices); Id is the journal's universal id. Stock lines go up through vw_CloudStocks.
-- A service line's Tax is 0: JournalServices holds no tax (SqlGenerator's own journal upload sends 0 too).
-- rows read as ValbeVan.Objects.TransactionUploadBatchModel
CREATE VIEW dbo.[vw_CloudTranxUploadBatch]
AS
SELECT 0 AS [TypeId],
       J.UniversalId AS [Id],
       'DELETE FROM JournalServices WHERE JournalId = ''' + J.UniversalId + '''; DELETE FROM Journals WHERE Id = ''' + J.UniversalId + '''; ' +
       'INSERT INTO Journals (Id, TypeId, ReceiptNo, TransactorId, StaffId, Remarks, EnteredOn, EnteredBy, OutletId, Date, Amount, Cash, ' +
       'BankAmount, CardAmount, CashAmount, ChequeAmount, CreditAmount, WebAmount) VALUES (''' + J.UniversalId + ''', ' + CAST(J.TypeId AS varchar) + ', ''' +
       REPLACE(J.ReceiptNo, '''', '''''') + ''', ''' + REPLACE(ISNULL(T.UniversalId, ''), '''', '''''') + ''', ''' + REPLACE(ISNULL(F.UniversalId, ''), '''', '''''') + ''', ''' +
       REPLACE(J.Remarks, '''', '''''') + ''', ''' + CONVERT(varchar, J.EnteredOn, 120) + ''', ''' + REPLACE(J.EnteredBy, '''', '''''') + ''', ' +
       CAST(O.OutletId AS varchar) + ', ''' + CONVERT(varchar, J.[Date], 120) + ''', ' +
       CAST(ISNULL(P.Cash + P.Cheque + P.Card + P.Credit + P.Bank + P.Web, 0) AS varchar) + ', ' +
       CAST(ISNULL((SELECT SUM(Y.Cash) FROM dbo.Payments AS Y WHERE Y.JournalId = J.JournalId), 0) AS varchar) + ', ' +
       CAST(ISNULL(P.Bank, 0) AS varchar) + ', ' + CAST(ISNULL(P.Card, 0) AS varchar) + ', ' + CAST(ISNULL(P.Cash, 0) AS varchar) + ', ' +
       CAST(ISNULL(P.Cheque, 0) AS varchar) + ', ' + CAST(ISNULL(P.Credit, 0) AS varchar) + ', ' + CAST(ISNULL(P.Web, 0) AS varchar) + ');' AS [UploadScript]
FROM dbo.Journals AS J
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = J.TransactorId
LEFT OUTER JOIN dbo.Transactors AS F ON F.TransactorId = J.StaffId
LEFT OUTER JOIN dbo.JournalPayments AS P ON P.Id = J.JournalId
CROSS JOIN (SELECT TOP(1) OutletId FROM dbo.AppConfig) AS O
WHERE J.JournalId IN (SELECT TOP(100) X.JournalId FROM dbo.Journals AS X WHERE X.Synced = 0 AND X.UniversalId <> '' ORDER BY X.EnteredOn DESC)
UNION ALL
SELECT 1 AS [TypeId],
       J.UniversalId AS [Id],
       'INSERT INTO JournalServices (ServiceId, Cost, Price, JournalId, Tax, Quantity, Discount, Gross, Net, Profit, TotalCost) VALUES (''' +
       REPLACE(ISNULL(V.UniversalId, ''), '''', '''''') + ''', ' + CAST(ISNULL(S.Cost, 0) AS varchar) + ', ' + CAST(ISNULL(S.Price, 0) AS varchar) + ', ''' +
       J.UniversalId + ''', 0, ' + CAST(ISNULL(S.Quantity, 0) AS varchar) + ', ' +
       CAST(ISNULL(S.Price * S.Quantity * S.PercentDiscount / 100, 0) AS varchar) + ', ' + CAST(ISNULL(S.Price * S.Quantity, 0) AS varchar) + ', ' +
       CAST(ISNULL(S.Price * S.Quantity * (100 - ISNULL(S.PercentDiscount, 0)) / 100, 0) AS varchar) + ', ' +
       CAST(ISNULL(S.Price * S.Quantity * (100 - ISNULL(S.PercentDiscount, 0)) / 100 - S.Cost * S.Quantity, 0) AS varchar) + ', ' +
       CAST(ISNULL(S.Cost * S.Quantity, 0) AS varchar) + ');' AS [UploadScript]
FROM dbo.JournalServices AS S
INNER JOIN dbo.Journals AS J ON J.JournalId = S.JournalId
LEFT OUTER JOIN dbo.Services AS V ON V.ServiceId = S.ServiceId
WHERE J.JournalId IN (SELECT TOP(100) X.JournalId FROM dbo.Journals AS X WHERE X.Synced = 0 AND X.UniversalId <> '' ORDER BY X.EnteredOn DESC);
GO

-- vw_Consultations: each consultation with its patient (Patients and the lookups its ids name), the doctor's name
-- (DoctorId is a staff, whose transactor has the same id), Status as Report.GetAppointmentStatus words IsClosed,
-- HasVitals from the Vitals flag Medical.Save(VitalsModel) sets, CurrentAge the patient's age today, and Tags the
-- lower-case text searched.
-- rows read as ValbeVan.Data.ConsultationView
CREATE VIEW dbo.[vw_Consultations]
AS
SELECT B.[Id] AS [Id],
       B.[Age] AS [Age],
       J2.[Description] AS [BloodGroup],
       B.[Code] AS [Code],
       ISNULL(CAST(DATEDIFF(DAY, J1.[BirthDate], GETDATE()) / 365.25 AS int), ISNULL(J1.[Age], 0)) AS [CurrentAge],
       B.[Description] AS [Description],
       J3.[FullName] AS [Doctor],
       B.[EndDate] AS [EndDate],
       JT.[FullName] AS [FullName],
       J4.[Description] AS [Gender],
       J5.[Description] AS [Genotype],
       CAST(CASE WHEN B.[Vitals] = 1 THEN 'Yes' ELSE 'No' END AS varchar(250)) AS [HasVitals],
       J6.[Description] AS [Marital],
       B.[PatientId] AS [PatientId],
       B.[StartDate] AS [StartDate],
       CAST(CASE WHEN B.[IsClosed] = 1 THEN 'Closed' ELSE 'Open' END AS varchar(250)) AS [Status],
       LOWER(CONCAT(B.[Code], ' ', JT.[FullName], ' ', B.[Description], ' ', J3.[FullName])) AS [Tags],
       J1.[GenderId] AS [GenderId],
       J1.[BloodGroupId] AS [BloodGroupId],
       J1.[MaritalId] AS [MaritalId],
       J1.[GenotypeId] AS [GenotypeId],
       B.[IsClosed] AS [IsClosed],
       B.[TypeId] AS [TypeId]
FROM dbo.Consultations AS B
LEFT OUTER JOIN dbo.Patients AS J1 ON J1.PatientId = B.PatientId
LEFT OUTER JOIN dbo.Transactors AS JT ON JT.TransactorId = B.PatientId
LEFT OUTER JOIN dbo.BloodGroups AS J2 ON J2.BloodGroupId = J1.BloodGroupId
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = B.DoctorId
LEFT OUTER JOIN dbo.Genders AS J4 ON J4.GenderId = J1.GenderId
LEFT OUTER JOIN dbo.Genotypes AS J5 ON J5.GenotypeId = J1.GenotypeId
LEFT OUTER JOIN dbo.Maritals AS J6 ON J6.MaritalId = J1.MaritalId;
GO

-- vw_Coupons: the coupons with their customer (Coupons.CustomerId holds the journal's TransactorId, as Account.cs,
-- Hotel.cs and JournalFactory write and match it) and the journal that redeemed them (Coupons.JournalId); as a
-- loyalty movement each coupon is one debit of its RawValue.
-- rows read as ValbeVan.Data.CouponStats
CREATE VIEW dbo.[vw_Coupons]
AS
SELECT ISNULL(J1.[CustomerId], B.[CustomerId]) AS [CustomerId],
       J2.[UniversalId] AS [CustomerUId],
       B.[Code] AS [Code],
       J2.[FullName] AS [FullName],
       CAST(0 AS money) AS [Credit],
       ISNULL(B.[RawValue], CAST(0 AS money)) AS [Debit],
       1 AS [Count],
       0 AS [TransactionCount],
       1 AS [CouponCount],
       B.[EnteredOn] AS [StartDate],
       ISNULL(B.[RedeemedOn], B.[EnteredOn]) AS [EndDate],
       B.[CouponId] AS [Id],
       B.[EnteredOn] AS [EnteredOn],
       B.[RedeemedOn] AS [RedeemedOn],
       B.[CouponId] AS [CouponId],
       J1.[Code] AS [CustomerCode],
       J2.[MobileNo] AS [MobileNo],
       B.[Value] AS [Value],
       B.[RawValue] AS [RawValue],
       B.[PromoId] AS [PromoId],
       B.[EnteredBy] AS [EnteredBy],
       B.[AuthorizedBy] AS [AuthorizedBy],
       B.[JournalId] AS [JournalId],
       J3.[ReceiptNo] AS [ReceiptNo],
       J3.[OutletId] AS [StoreId],
       J3.[StaffId] AS [StaffId],
       J4.[UniversalId] AS [StaffUId],
       J4.[FullName] AS [Staff],
       J3.[PointOfSaleId] AS [PointOfSaleId],
       J5.[Description] AS [PointOfSale],
       J3.[TypeId] AS [JournalTypeId],
       J6.[Description] AS [JournalType],
       CAST(CONCAT(B.[Code], ' ', J2.[FullName], ' ', J1.[Code], ' ', J2.[MobileNo], ' ', J3.[ReceiptNo]) AS varchar(250)) AS [Tags]
FROM dbo.Coupons AS B
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = B.CustomerId
OUTER APPLY (SELECT TOP(1) C.[CustomerId], C.[Code] FROM dbo.Customers AS C WHERE C.[TransactorId] = B.[CustomerId] ORDER BY C.[CustomerId]) AS J1
LEFT OUTER JOIN dbo.Journals AS J3 ON J3.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Transactors AS J4 ON J4.TransactorId = J3.StaffId
LEFT OUTER JOIN dbo.PointOfSales AS J5 ON J5.PointOfSaleId = J3.PointOfSaleId
LEFT OUTER JOIN dbo.JournalTypes AS J6 ON J6.TypeId = J3.TypeId;
GO

-- vw_CustomerSalesSummary: each customer as vw_Customers shows it (names through Customers.TransactorId; IsLoyal the
-- Active flag ChangeLoyaltyStatus toggles; CreatedOutletId the outlet part of its transactor's UniversalId,
-- "outlet-id" as SyncSqlGenerator.GetUniversalId writes it) with its sales journals (type Sales, 1): the last date,
-- the days since (Validity), their count, the amount their payments add up to and its average.
-- The Base and Percent columns are constants: no code defines the base they compare against.
-- rows read as ValbeVan.Data.CustomerSalesSummary
CREATE VIEW dbo.[vw_CustomerSalesSummary]
AS
SELECT ISNULL(X.[LastDate], CAST(0 AS datetime)) AS [LastDate],
       ISNULL(DATEDIFF(day, X.[LastDate], GETDATE()), 0) AS [Validity],
       CAST(ISNULL(X.[TotalAmount], 0) AS money) AS [TotalAmount],
       CAST(0 AS money) AS [BaseAmount],
       CAST(0 AS real) AS [AmountPercent],
       ISNULL(X.[TotalCount], 0) AS [TotalCount],
       0 AS [BaseCount],
       CAST(0 AS real) AS [CountPercent],
       CAST(ISNULL(X.[TotalAmount] / NULLIF(X.[TotalCount], 0), 0) AS money) AS [TotalAverage],
       CAST(0 AS money) AS [BaseAverage],
       CAST(0 AS real) AS [AveragePercent],
       B.[CustomerId] AS [Id],
       J3.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       J3.[FirstName] AS [FirstName],
       J3.[LastName] AS [LastName],
       J3.[FullName] AS [FullName],
       J3.[Address] AS [Address],
       J3.[MobileNo] AS [MobileNo],
       J3.[EmailAddress] AS [EmailAddress],
       B.[Birthday] AS [Birthday],
       CAST(RIGHT('0' + CAST(MONTH(B.[Birthday]) AS varchar(2)), 2) + RIGHT('0' + CAST(DAY(B.[Birthday]) AS varchar(2)), 2) AS varchar(250)) AS [BirthdayCode],
       CAST(DATENAME(month, B.[Birthday]) AS varchar(250)) AS [BirthDayMonth],
       DATEPART(week, DATEADD(year, YEAR(GETDATE()) - YEAR(B.[Birthday]), B.[Birthday])) AS [BirthdayWeek],
       DATEADD(year, YEAR(GETDATE()) - YEAR(B.[Birthday]), B.[Birthday]) AS [BirthdayThisYear],
       B.[CreditLimit] AS [CreditLimit],
       B.[DaysLimit] AS [DaysLimit],
       B.[ExemptTax] AS [ExemptTax],
       B.[CreatedOn] AS [CreatedOn],
       ISNULL(B.[IsCreditCustomer], CAST(0 AS bit)) AS [IsCredit],
       CAST(CASE WHEN CHARINDEX('-', J3.[UniversalId]) > 1 THEN LEFT(J3.[UniversalId], CHARINDEX('-', J3.[UniversalId]) - 1) ELSE '' END AS varchar(250)) AS [CreatedOutletId],
       O.[Description] AS [CreatedAt],
       B.[PriceProfileId] AS [PriceProfileId],
       J8.[Description] AS [PriceProfile],
       ISNULL(B.[Active], CAST(0 AS bit)) AS [IsLoyal],
       CAST(CONCAT(B.[Code], ' ', J3.[FullName], ' ', J3.[MobileNo], ' ', J3.[EmailAddress]) AS varchar(250)) AS [Tags]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = B.TransactorId
LEFT OUTER JOIN dbo.PriceProfiles AS J8 ON J8.ProfileId = B.PriceProfileId
LEFT OUTER JOIN dbo.Outlets AS O ON CAST(O.[OutletId] AS varchar(12)) = CASE WHEN CHARINDEX('-', J3.[UniversalId]) > 1 THEN LEFT(J3.[UniversalId], CHARINDEX('-', J3.[UniversalId]) - 1) END
OUTER APPLY (SELECT MAX(J.[Date]) AS [LastDate], COUNT(DISTINCT J.[JournalId]) AS [TotalCount], SUM(P.[Amount]) AS [TotalAmount]
             FROM dbo.Journals AS J LEFT OUTER JOIN dbo.Payments AS P ON P.[JournalId] = J.[JournalId]
             WHERE J.[TransactorId] = B.[TransactorId] AND J.[TypeId] = 1) AS X;
GO

-- vw_Customers: each customer with the names of its own transactor (Customers.TransactorId). IsLoyal is
-- Customers.Active (Customers.ChangeLoyaltyStatus toggles it); IsCredit a credit customer or one with a credit
-- limit; Tags the code, names, phone and e-mail searched; an empty phone or code is NULL, so Customers.Save's check
-- matches only a number or code in use. CreatedOutletId is the outlet whose id leads the transactor's universal id
-- (dbo.GenerateUniversalId), CreatedAt its name. DaysLimit is decimal, as CustomerModel reads it (Shared.GetCustomerModel).
-- rows read as ValbeVan.Data.CustomerView
CREATE VIEW dbo.[vw_Customers]
AS
SELECT B.[CustomerId] AS [Id],
       J3.[UniversalId] AS [UniversalId],
       NULLIF(B.[Code], '') AS [Code],
       J3.[FirstName] AS [FirstName],
       J3.[LastName] AS [LastName],
       J3.[FullName] AS [FullName],
       J3.[Address] AS [Address],
       NULLIF(J3.[MobileNo], '') AS [MobileNo],
       J3.[EmailAddress] AS [EmailAddress],
       B.[Birthday] AS [Birthday],
       CONVERT(varchar(5), B.[Birthday], 110) AS [BirthdayCode],
       DATENAME(MONTH, B.[Birthday]) AS [BirthDayMonth],
       DATEPART(WEEK, DATEADD(YEAR, YEAR(GETDATE()) - YEAR(B.[Birthday]), B.[Birthday])) AS [BirthdayWeek],
       DATEADD(YEAR, YEAR(GETDATE()) - YEAR(B.[Birthday]), B.[Birthday]) AS [BirthdayThisYear],
       B.[CreditLimit] AS [CreditLimit],
       CAST(B.[DaysLimit] AS decimal(18, 0)) AS [DaysLimit],
       B.[ExemptTax] AS [ExemptTax],
       B.[CreatedOn] AS [CreatedOn],
       CAST(CASE WHEN B.[IsCreditCustomer] = 1 OR B.[CreditLimit] > 0 THEN 1 ELSE 0 END AS bit) AS [IsCredit],
       LEFT(J3.[UniversalId], NULLIF(CHARINDEX('-', J3.[UniversalId]), 0) - 1) AS [CreatedOutletId],
       CO.[Description] AS [CreatedAt],
       B.[PriceProfileId] AS [PriceProfileId],
       J8.[Description] AS [PriceProfile],
       ISNULL(B.[Active], CAST(0 AS bit)) AS [IsLoyal],
       CONCAT(B.[Code], ' ', J3.[FullName], ' ', J3.[MobileNo], ' ', J3.[EmailAddress]) AS [Tags],
       B.[CustomerId] AS [CustomerId],
       B.[TransactorId] AS [TransactorId],
       B.[Active] AS [Active],
       ISNULL(J3.[UpdatedOn], B.[CreatedOn]) AS [UpdatedOn]
FROM dbo.Customers AS B
LEFT OUTER JOIN dbo.Transactors AS J3 ON J3.TransactorId = B.TransactorId
LEFT OUTER JOIN dbo.PriceProfiles AS J8 ON J8.ProfileId = B.PriceProfileId
LEFT OUTER JOIN dbo.Outlets AS CO ON CAST(CO.OutletId AS varchar(12)) = LEFT(J3.[UniversalId], NULLIF(CHARINDEX('-', J3.[UniversalId]), 0) - 1);
GO

-- CustomerTags: the tags of each customer (the TransactorTags of its own transactor, Customers.TransactorId), Id the
-- customer's id as vw_Customers gives it and TagId the tag item, as the customers report filters by tag.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[CustomerTags]
AS
SELECT C.[CustomerId] AS [Id],
       T.[TagItemId] AS [TagId]
FROM dbo.TransactorTags AS T
INNER JOIN dbo.Customers AS C ON C.TransactorId = T.TransactorId;
GO

-- vw_EmptyCostStockProducts: The products in stock (stock in less stock out above 0 over their Stocks rows) that have
-- no cost (Products.Cost 0).
-- rows read as ValbeVan.Data.EmptyCostStockProduct
CREATE VIEW dbo.[vw_EmptyCostStockProducts]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[UniversalId] AS [UniversalId]
FROM dbo.Products AS B
WHERE B.[Cost] = 0
  AND (SELECT SUM(S.StockIn - S.StockOut) FROM dbo.Stocks AS S WHERE S.ProductId = B.ProductId) > 0;
GO

-- vw_GenerateOrderItems: The reorder rows of vw_AutoReorders with the quantity each calls for, as Stocks.GenerateOrder
-- for a store reckons it: a product at or below its reorder quantity and below its order quantity needs the order
-- quantity less its stock (local, other outlets' and universal figures). StoreId is 0 and Factor 1: the order is for
-- the whole outlet, and Stocks.GenerateOrder takes a store's TransferFactor (StoreProducts) itself when asked to.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_GenerateOrderItems]
AS
SELECT A.*,
       0 AS [StoreId],
       CAST(1 AS float) AS [Factor],
       CAST(CASE WHEN A.[LocalStock] <= A.[LocalReorderQty] AND A.[LocalStock] < A.[LocalOrderQty] THEN A.[LocalOrderQty] - A.[LocalStock] ELSE 0 END AS money) AS [LocalRequiredQty],
       CAST(CASE WHEN A.[OtherStock] <= A.[OtherReorderQty] AND A.[OtherStock] < A.[OtherOrderQty] THEN A.[OtherOrderQty] - A.[OtherStock] ELSE 0 END AS money) AS [OtherRequiredQty],
       CAST(CASE WHEN A.[UniversalStock] <= A.[UniversalReorderQty] AND A.[UniversalStock] < A.[UniversalOrderQty] THEN A.[UniversalOrderQty] - A.[UniversalStock] ELSE 0 END AS money) AS [UniversalRequiredQty]
FROM dbo.vw_AutoReorders AS A;
GO

-- vw_GroupedTempItems: The imported scan lines (vw_TempItems) merged per product and store: quantities added, the
-- earliest expiry and the latest read.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_GroupedTempItems]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[StoreId] AS [StoreId],
       MAX(B.[Code]) AS [Code],
       MAX(B.[Description]) AS [Description],
       CAST(SUM(B.[Quantity]) AS float) AS [Quantity],
       MAX(B.[CurrentStock]) AS [CurrentStock],
       MIN(B.[Expiry]) AS [Expiry],
       MAX(B.[TimeStamp]) AS [TimeStamp],
       CAST(MAX(CAST(B.[Active] AS int)) AS bit) AS [Active]
FROM dbo.vw_TempItems AS B
GROUP BY B.[ProductId], B.[StoreId];
GO

-- vw_Guests: each guest with its customer (Guests.CustomerId) and the names of the customer's transactor, as
-- Hotel.Save writes them; IsLoyal, IsCredit and Tags as in vw_Customers.
-- CreatedOutletId is the outlet whose id leads the transactor's universal id (dbo.GenerateUniversalId), CreatedAt its name.
-- rows read as ValbeVan.Data.GuestView
CREATE VIEW dbo.[vw_Guests]
AS
SELECT B.[IdTypeId] AS [IdTypeId],
       B.[IdNo] AS [IdNo],
       B.[IssueDate] AS [IssueDate],
       B.[ExpiryDate] AS [ExpiryDate],
       B.[LicencePlate] AS [LicensePlate],
       B.[Nationality] AS [Nationality],
       B.[GenderId] AS [GenderId],
       J5.[Description] AS [Gender],
       B.[IdFileName] AS [IdFileName],
       B.[Id] AS [Id],
       J4.[UniversalId] AS [UniversalId],
       J1.[Code] AS [Code],
       J4.[FirstName] AS [FirstName],
       J4.[LastName] AS [LastName],
       J4.[FullName] AS [FullName],
       J4.[Address] AS [Address],
       J4.[MobileNo] AS [MobileNo],
       J4.[EmailAddress] AS [EmailAddress],
       J1.[Birthday] AS [Birthday],
       CONVERT(varchar(5), J1.[Birthday], 110) AS [BirthdayCode],
       DATENAME(MONTH, J1.[Birthday]) AS [BirthDayMonth],
       DATEPART(WEEK, DATEADD(YEAR, YEAR(GETDATE()) - YEAR(J1.[Birthday]), J1.[Birthday])) AS [BirthdayWeek],
       DATEADD(YEAR, YEAR(GETDATE()) - YEAR(J1.[Birthday]), J1.[Birthday]) AS [BirthdayThisYear],
       ISNULL(J1.[CreditLimit], CAST(0 AS money)) AS [CreditLimit],
       ISNULL(J1.[DaysLimit], 0) AS [DaysLimit],
       ISNULL(J1.[ExemptTax], CAST(0 AS bit)) AS [ExemptTax],
       ISNULL(J1.[CreatedOn], CAST(0 AS datetime)) AS [CreatedOn],
       CAST(CASE WHEN J1.[IsCreditCustomer] = 1 OR J1.[CreditLimit] > 0 THEN 1 ELSE 0 END AS bit) AS [IsCredit],
       LEFT(J4.[UniversalId], NULLIF(CHARINDEX('-', J4.[UniversalId]), 0) - 1) AS [CreatedOutletId],
       CO.[Description] AS [CreatedAt],
       J1.[PriceProfileId] AS [PriceProfileId],
       J3.[Description] AS [PriceProfile],
       ISNULL(J1.[Active], CAST(0 AS bit)) AS [IsLoyal],
       CONCAT(J1.[Code], ' ', J4.[FullName], ' ', J4.[MobileNo], ' ', J4.[EmailAddress], ' ', B.[IdNo]) AS [Tags]
FROM dbo.Guests AS B
LEFT OUTER JOIN dbo.Customers AS J1 ON J1.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.PriceProfiles AS J3 ON J3.ProfileId = J1.PriceProfileId
LEFT OUTER JOIN dbo.Transactors AS J4 ON J4.TransactorId = J1.TransactorId
LEFT OUTER JOIN dbo.Genders AS J5 ON J5.GenderId = B.GenderId
LEFT OUTER JOIN dbo.Outlets AS CO ON CAST(CO.OutletId AS varchar(12)) = LEFT(J4.[UniversalId], NULLIF(CHARINDEX('-', J4.[UniversalId]), 0) - 1);
GO

-- vw_Infractions: each infraction with its staff (name and universal id from the staff's transactor, outlet from the
-- staff's OutletId) and the user who entered it; Status and Type as stored; Tags the text searched.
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
       J1.[FullName] AS [Staff],
       B.[StaffId] AS [StaffId],
       J1.[UniversalId] AS [StaffUId],
       ISNULL(B.[StatusId], 0) AS [Status],
       ISNULL(B.[StatusId], 0) AS [StatusId],
       CONCAT(J1.[FullName], ' ', B.[Description], ' ', B.[Remarks], ' ', J5.[Username]) AS [Tags],
       ISNULL(B.[TypeId], 0) AS [Type],
       B.[TypeId] AS [TypeId],
       B.[UniversalId] AS [UniversalId],
       B.[UserId] AS [UserId],
       J6.[UniversalId] AS [UserUId],
       CAST(B.[Value] AS int) AS [Value],
       J5.[Username] AS [User],
       J3.[Description] AS [Outlet]
FROM dbo.Infractions AS B
LEFT OUTER JOIN dbo.Transactors AS J1 ON J1.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.Staffs AS J2 ON J2.StaffId = B.StaffId
LEFT OUTER JOIN dbo.Outlets AS J3 ON J3.OutletId = J2.OutletId
LEFT OUTER JOIN dbo.Users AS J5 ON J5.UserId = B.UserId
LEFT OUTER JOIN dbo.Transactors AS J6 ON J6.TransactorId = B.UserId;
GO

-- vw_IntegratedOutlets: The outlets of the business (Outlets, which the cloud sync keeps), their id as text for the outlet
-- filter of the customers list.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_IntegratedOutlets]
AS
SELECT CAST(B.[OutletId] AS varchar(250)) AS [Id],
       B.[Description] AS [Description]
FROM dbo.Outlets AS B;
GO

-- vw_InvoiceItemPicks: Each pick of an invoice line (InvoiceItemPicks) with its line, invoice, product, store and the
-- picking staff (named by the staff's transactor, as the other staff views name them); Stock is the picked quantity
-- and InvoiceQuantity/InvoiceStock what the line asks for in packs and stock units.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_InvoiceItemPicks]
AS
SELECT B.[InvoiceItemPickId] AS [Id],
       B.[ItemId] AS [ItemId],
       ISNULL(J1.[InvoiceId], 0) AS [InvoiceId],
       J2.[InvoiceNo] AS [InvoiceNo],
       ISNULL(J2.[StatusId], 0) AS [StatusId],
       ISNULL(J1.[ProductId], 0) AS [SalesItemId],
       J3.[UniversalId] AS [SalesItemUId],
       J3.[Description] AS [Description],
       CASE WHEN ISNULL(J1.[CartItemType], 0) = 1 THEN 1 ELSE 0 END AS [SalesItemTypeId],
       CAST(CASE WHEN ISNULL(J1.[CartItemType], 0) = 1 THEN 'Service' ELSE 'Product' END AS varchar(20)) AS [SalesItemType],
       CAST(B.[Quantity] AS float) AS [Quantity],
       CAST(B.[Quantity] AS float) AS [Stock],
       CAST(ISNULL(J1.[Quantity], 0) AS float) AS [InvoiceQuantity],
       CAST(ISNULL(J1.[Quantity], 0) * ISNULL(J4.[Quantity], 1) AS float) AS [InvoiceStock],
       ISNULL(B.[StoreId], 0) AS [StoreId],
       J5.[Name] AS [Store],
       B.[StaffId] AS [StaffId],
       ST.[UniversalId] AS [StaffUId],
       ST.[FullName] AS [Staff],
       B.[Date] AS [Date],
       CONCAT(J3.[Code], ' ', J3.[Description], ' ', J2.[InvoiceNo], ' ', ST.[FullName]) AS [Tags]
FROM dbo.InvoiceItemPicks AS B
LEFT OUTER JOIN dbo.InvoiceItems AS J1 ON J1.ItemId = B.ItemId
LEFT OUTER JOIN dbo.Invoices AS J2 ON J2.InvoiceId = J1.InvoiceId
LEFT OUTER JOIN dbo.Products AS J3 ON J3.ProductId = J1.ProductId
LEFT OUTER JOIN dbo.WholeSales AS J4 ON J4.WholeSaleId = J1.WholeSaleId
LEFT OUTER JOIN dbo.Stores AS J5 ON J5.StoreId = B.StoreId
OUTER APPLY (SELECT TOP(1) X.[FullName], X.[UniversalId] FROM dbo.Transactors AS X WHERE X.StaffId = B.StaffId ORDER BY X.TransactorId) AS ST;
GO

-- vw_InvoiceItemUnits: The lines of each invoice (InvoiceItems) with the invoice, customer, product and wholesale pack
-- (WholeSales) they name, for printing: a wholesale line is priced by its pack and counts Quantity packs of the
-- pack's Quantity units; Stock says the quantity in stock units; tax is AppConfig's rate on taxable products.
-- rows read as ValbeVan.Data.InvoiceItemUnit
CREATE VIEW dbo.[vw_InvoiceItemUnits]
AS
SELECT B.[ItemId] AS [Id],
       CAST(CASE WHEN ISNULL(B.[CartItemType], 0) = 1 THEN 'Service' ELSE 'Product' END AS varchar(20)) AS [SalesItemType],
       CASE WHEN ISNULL(B.[CartItemType], 0) = 1 THEN 1 ELSE 0 END AS [SalesItemTypeId],
       B.[InvoiceId] AS [InvoiceId],
       V.[InvoiceNo] AS [InvoiceNo],
       ISNULL(V.[CustomerId], 0) AS [CustomerId],
       V.[Customer] AS [Customer],
       T.[FullName] AS [Transactor],
       ISNULL(V.[StatusId], 0) AS [StatusId],
       P.[Description] AS [ProductDescription],
       W.[Description] AS [WholesaleDescription],
       B.[ProductId] AS [SalesItemId],
       P.[Code] AS [Code],
       P.[Description] AS [Description],
       ISNULL(B.[WholeSaleId], 0) AS [WholesaleId],
       P.[Cost] AS [RetailCost],
       P.[Price] AS [RetailPrice],
       CAST(ISNULL(W.[Quantity], 1) AS int) AS [WSThreshold],
       ISNULL(B.[WholeSaleId], 0) AS [PriceId],
       W.[Description] AS [PackDescription],
       P.[Unit] AS [UnitDescription],
       CAST(ISNULL(W.[Quantity], 1) AS int) AS [Threshold],
       CAST(B.[Quantity] AS money) AS [Quantity],
       CAST(B.[Quantity] * ISNULL(W.[Quantity], 1) AS money) AS [UnitStock],
       CAST(CASE WHEN B.[IsWholeSale] = 1 THEN B.[Quantity] ELSE 0 END AS money) AS [PackQuantity],
       CAST(B.[Quantity] * ISNULL(W.[Quantity], 1) AS money) AS [UnitQuantity],
       CASE WHEN B.[IsWholeSale] = 1 THEN CONCAT(CAST(B.[Quantity] AS varchar(20)), ' ', W.[Description], ' (', CAST(B.[Quantity] * ISNULL(W.[Quantity], 1) AS varchar(20)), ' ', P.[Unit], ')')
            ELSE CONCAT(CAST(B.[Quantity] AS varchar(20)), ' ', P.[Unit]) END AS [Stock],
       X.[Price] AS [Price],
       ISNULL(B.[DealPrice], 0) AS [DealPrice],
       CAST(B.[Quantity] * X.[Price] AS money) AS [Amount],
       CAST(B.[Quantity] * ISNULL(B.[DealPrice], 0) AS money) AS [DealAmount],
       CAST(CASE WHEN P.[Taxable] = 1 THEN B.[Quantity] * X.[Price] * ISNULL(C.[TaxRate], 0) / 100 ELSE 0 END AS money) AS [TotalTax],
       CAST(CASE WHEN P.[Taxable] = 1 THEN B.[Quantity] * ISNULL(B.[DealPrice], 0) * ISNULL(C.[TaxRate], 0) / 100 ELSE 0 END AS money) AS [TotalDealTax],
       CAST(B.[Counted] AS money) AS [Counted],
       P.[Unit] AS [Unit],
       P.[Markup] AS [Markup],
       ISNULL(V.[ProfileId], 0) AS [ProfileId],
       ISNULL(V.[PrintCount], 0) AS [PrintCount],
       V.[EnteredBy] AS [EnteredBy],
       V.[EnteredOn] AS [EnteredOn],
       CAST(ISNULL(B.[IsWholeSale], 0) AS bit) AS [IsWholesale],
       ISNULL(B.[BoxId], 0) AS [BoxId],
       ISNULL(B.[BatchNo], 0) AS [BatchNo]
FROM dbo.InvoiceItems AS B
INNER JOIN dbo.Invoices AS V ON V.InvoiceId = B.InvoiceId
INNER JOIN dbo.Products AS P ON P.ProductId = B.ProductId
LEFT OUTER JOIN dbo.WholeSales AS W ON W.WholeSaleId = B.WholeSaleId
LEFT OUTER JOIN dbo.Customers AS CU ON CU.CustomerId = V.CustomerId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = CU.TransactorId
OUTER APPLY (SELECT CASE WHEN B.[IsWholeSale] = 1 AND W.[WholeSaleId] IS NOT NULL THEN ISNULL(W.[Price], 0) ELSE P.[Price] END AS [Price]) AS X
OUTER APPLY (SELECT TOP(1) A.[TaxRate] FROM dbo.AppConfig AS A) AS C;
GO

-- vw_InvoiceItems: Invoice lines (InvoiceItems) with their invoice, product and wholesale pack, price (the pack's for a
-- wholesale line), deal price and totals; Stock is the line's quantity in stock units (packs times the pack's
-- units), which Shared picks in full; Picked adds the line's InvoiceItemPicks (NULL before any pick) and PickComplete
-- says it covers Stock. StoreId is the first shop (dbo.GetFirstShop), where an invoice without a store is served.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_InvoiceItems]
AS
SELECT I.ItemId AS Id, I.ItemId, I.InvoiceId, V.InvoiceNo, ISNULL(V.CustomerId, 0) AS CustomerId, V.Customer, TR.FullName AS Transactor,
       ISNULL(V.StatusId, 0) AS StatusId, I.ProductId AS SalesItemId, P.UniversalId AS SalesItemUId,
       CASE WHEN ISNULL(I.CartItemType, 0) = 1 THEN 1 ELSE 0 END AS SalesItemTypeId, I.ProductId,
       P.Code, P.Description, P.Description AS ProductDescription, W.Description AS WholesaleDescription, P.Unit, P.AllowFractions, P.Taxable, P.Markup,
       P.Cost AS RetailCost, P.Price AS RetailPrice, CAST(ISNULL(W.Quantity, 1) AS money) AS Threshold,
       I.BatchNo, I.BoxId, I.Quantity, CAST(I.Counted AS money) AS Counted, X.Price, I.DealPrice,
       CAST(I.Quantity * CASE WHEN I.DealPrice > 0 THEN I.DealPrice ELSE X.Price END AS money) AS Total,
       CAST(I.Quantity * X.Price AS money) AS Amount, CAST(I.Quantity * ISNULL(I.DealPrice, 0) AS money) AS DealAmount,
       ISNULL(T.StoreId, 0) AS StoreId, CAST(I.Quantity * ISNULL(W.Quantity, 1) AS money) AS Stock,
       PK.Picked, PK.Picked AS PickedStock, CAST(CASE WHEN PK.Picked >= I.Quantity * ISNULL(W.Quantity, 1) THEN 1 ELSE 0 END AS bit) AS PickComplete,
       I.IsWholeSale, I.WholeSaleId,
       ISNULL(V.ProfileId, 0) AS ProfileId, ISNULL(V.PrintCount, 0) AS PrintCount, V.EnteredBy, V.EnteredOn,
       CAST(CASE WHEN ISNULL(I.CartItemType, 0) = 1 THEN 'Service' ELSE 'Product' END AS varchar(20)) AS SalesItemType
FROM dbo.InvoiceItems AS I
INNER JOIN dbo.Invoices AS V ON I.InvoiceId = V.InvoiceId
INNER JOIN dbo.Products AS P ON I.ProductId = P.ProductId
LEFT OUTER JOIN dbo.WholeSales AS W ON W.WholeSaleId = I.WholeSaleId
LEFT OUTER JOIN dbo.Customers AS CU ON CU.CustomerId = V.CustomerId
LEFT OUTER JOIN dbo.Transactors AS TR ON TR.TransactorId = CU.TransactorId
OUTER APPLY (SELECT CASE WHEN I.IsWholeSale = 1 AND W.WholeSaleId IS NOT NULL THEN ISNULL(W.Price, 0) ELSE P.Price END AS Price) AS X
OUTER APPLY (SELECT CAST(SUM(K.Quantity) AS money) AS Picked FROM dbo.InvoiceItemPicks AS K WHERE K.ItemId = I.ItemId) AS PK
OUTER APPLY (SELECT dbo.GetFirstShop() AS StoreId) AS T;
GO

-- vw_Invoices: Invoices with their lines (vw_InvoiceItems): the count of lines (ItemCount, ItemsCount) and of their
-- batches, Total and DealAmount the lines at the deal price when set, Amount at the product's price; Tax the lines' tax
-- at that price (AppConfig's rate on taxable products, as vw_InvoiceItemUnits computes it) and AmountWithTax Total with
-- it, as the proforma prints them; Processor the transactor of ProcessorId, Transactor the customer's (Customers.TransactorId).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_Invoices]
AS
SELECT V.InvoiceId AS Id, V.InvoiceNo, V.TypeId, V.StatusId, V.StatusDescription AS Status, V.CustomerId, V.Customer,
       V.Description, V.EnteredBy, V.EnteredOn, V.IsWholeSale, V.Packed, V.PrintCount,
       ISNULL(X.ItemCount, 0) AS ItemCount, ISNULL(X.Total, 0) AS Total,
       V.StatusDescription, V.ProfileId, V.ProcessorId, PR.FullName AS Processor, V.CheckerIds, V.Location, V.Pages,
       ISNULL(X.ItemCount, 0) AS ItemsCount, ISNULL(X.BatchCount, 0) AS BatchCount,
       CAST(ISNULL(X.Amount, 0) AS money) AS Amount, CAST(ISNULL(X.Total, 0) AS money) AS DealAmount, CT.FullName AS Transactor,
       CAST(ISNULL(X.Tax, 0) AS money) AS Tax, CAST(ISNULL(X.Total, 0) + ISNULL(X.Tax, 0) AS money) AS AmountWithTax
FROM dbo.Invoices AS V
LEFT OUTER JOIN (SELECT InvoiceId, COUNT(*) AS ItemCount, SUM(Total) AS Total, SUM(Quantity * Price) AS Amount, COUNT(DISTINCT BatchNo) AS BatchCount,
                        SUM(CAST(CASE WHEN Taxable = 1 THEN Total * ISNULL(C.TaxRate, 0) / 100 ELSE 0 END AS money)) AS Tax
                 FROM dbo.vw_InvoiceItems OUTER APPLY (SELECT TOP(1) A.TaxRate FROM dbo.AppConfig AS A) AS C GROUP BY InvoiceId) AS X ON X.InvoiceId = V.InvoiceId
LEFT OUTER JOIN dbo.Transactors AS PR ON PR.TransactorId = V.ProcessorId
LEFT OUTER JOIN dbo.Customers AS CU ON CU.CustomerId = V.CustomerId
LEFT OUTER JOIN dbo.Transactors AS CT ON CT.TransactorId = CU.TransactorId;
GO

-- vw_JournalPayments: each journal's payments summed by mode (Payments.TypeId as PaymentMode: Cash 0, Cheque 1, Card 2,
-- Credit 3, Bank 4, Web 5), the figures GetUpdateJournalPaymentsScripts copies into JournalPayments. No Id column:
-- that script joins this view to JournalPayments on "JournalId = Id".
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_JournalPayments]
AS
SELECT B.[JournalId] AS [JournalId],
       CAST(SUM(CASE WHEN B.[TypeId] = 0 THEN B.[Amount] ELSE 0 END) AS money) AS [CashPayment],
       CAST(SUM(CASE WHEN B.[TypeId] = 2 THEN B.[Amount] ELSE 0 END) AS money) AS [CardPayment],
       CAST(SUM(CASE WHEN B.[TypeId] = 1 THEN B.[Amount] ELSE 0 END) AS money) AS [ChequePayment],
       CAST(SUM(CASE WHEN B.[TypeId] = 4 THEN B.[Amount] ELSE 0 END) AS money) AS [BankPayment],
       CAST(SUM(CASE WHEN B.[TypeId] = 3 THEN B.[Amount] ELSE 0 END) AS money) AS [CreditPayment],
       CAST(SUM(CASE WHEN B.[TypeId] = 5 THEN B.[Amount] ELSE 0 END) AS money) AS [WebPayment]
FROM dbo.Payments AS B
GROUP BY B.[JournalId];
GO

-- RPTTransactions: one row per journal (as vw_Transactions) for the Transactions report, the staff summary
-- (SqlFactory.GetEvacuationSummaryScripts), the insight summary and the cloud upload: Amount and Cash what its payments
-- add up to, the payment-mode split as vw_JournalPayments sums it, CustomerName as vw_PresaleTransactions gives it, the
-- universal ids of the journal, its transactor and staff, and the journal's Synced flag. A view under the name they read.
-- rows read as RPTTransaction (and ValbeVan.Sync.Data.Local.Entities.RPTTransaction)
CREATE VIEW dbo.[RPTTransactions]
AS
SELECT B.[JournalId] AS [JournalId],
       B.[TypeId] AS [TypeId],
       ISNULL(JT.[Description], '') AS [Type],
       B.[ReceiptNo] AS [ReceiptNo],
       CAST(ISNULL(PY.[Amount], 0) AS money) AS [Amount],
       CAST(ISNULL(PY.[Cash], 0) AS money) AS [Cash],
       CAST(ISNULL(JP.[CashPayment], 0) AS money) AS [CashPayment],
       CAST(ISNULL(JP.[ChequePayment], 0) AS money) AS [ChequePayment],
       CAST(ISNULL(JP.[CardPayment], 0) AS money) AS [CardPayment],
       CAST(ISNULL(JP.[CreditPayment], 0) AS money) AS [CreditPayment],
       CAST(ISNULL(JP.[BankPayment], 0) AS money) AS [BankPayment],
       CAST(ISNULL(JP.[WebPayment], 0) AS money) AS [WebPayment],
       B.[TransactorId] AS [TransactorId],
       T.[FullName] AS [Transactor],
       CASE WHEN SE.[JournalId] IS NOT NULL THEN SE.[CustomerName] ELSE T.[FullName] END AS [CustomerName],
       B.[StaffId] AS [StaffId],
       SF.[FullName] AS [Staff],
       B.[PointOfSaleId] AS [PointOfSaleId],
       ISNULL(PS.[Description], '') AS [PointOfSale],
       B.[Remarks] AS [Remarks],
       B.[Date] AS [Date],
       B.[EnteredOn] AS [EnteredOn],
       B.[EnteredBy] AS [EnteredBy],
       B.[UniversalId] AS [UniversalId],
       T.[UniversalId] AS [TransactorUId],
       SF.[UniversalId] AS [StaffUId],
       B.[Synced] AS [Synced]
FROM dbo.Journals AS B
LEFT OUTER JOIN dbo.JournalTypes AS JT ON JT.TypeId = B.TypeId
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = B.TransactorId
LEFT OUTER JOIN dbo.Transactors AS SF ON SF.TransactorId = B.StaffId
LEFT OUTER JOIN dbo.PointOfSales AS PS ON PS.PointOfSaleId = B.PointOfSaleId
LEFT OUTER JOIN dbo.vw_JournalPayments AS JP ON JP.JournalId = B.JournalId
OUTER APPLY (SELECT TOP(1) X.[JournalId], X.[CustomerName] FROM dbo.SalesExtras AS X WHERE X.[JournalId] = B.[JournalId] ORDER BY X.[SalesExtraId]) AS SE
OUTER APPLY (SELECT SUM(M.[Amount]) AS [Amount], SUM(M.[Cash]) AS [Cash] FROM dbo.Payments AS M WHERE M.[JournalId] = B.[JournalId]) AS PY;
GO

-- TaxedTransactions: the journals whose sales lines carry output tax (StockTaxes, which a sale writes with each taxed
-- stock line), one row each as RPTTransactions gives it (payments and their split, type, names), TotalTax the tax of
-- its lines and TaxedTransactionId its journal's id. A view under the name the Sales Tax report reads.
-- rows read as TaxedTransaction
CREATE VIEW dbo.[TaxedTransactions]
AS
SELECT R.[JournalId] AS [TaxedTransactionId],
       R.[Amount] AS [Amount],
       R.[BankPayment] AS [BankPayment],
       R.[CardPayment] AS [CardPayment],
       R.[Cash] AS [Cash],
       R.[CashPayment] AS [CashPayment],
       R.[ChequePayment] AS [ChequePayment],
       R.[CreditPayment] AS [CreditPayment],
       R.[EnteredOn] AS [EnteredOn],
       R.[JournalId] AS [JournalId],
       R.[PointOfSale] AS [PointOfSale],
       R.[ReceiptNo] AS [ReceiptNo],
       R.[Staff] AS [Staff],
       CAST(TX.[TotalTax] AS money) AS [TotalTax],
       R.[Transactor] AS [Transactor],
       R.[Type] AS [Type],
       R.[TypeId] AS [TypeId],
       R.[WebPayment] AS [WebPayment]
FROM dbo.RPTTransactions AS R
INNER JOIN (SELECT S.[JournalId], SUM(T.[Tax]) AS [TotalTax]
            FROM dbo.StockTaxes AS T INNER JOIN dbo.Stocks AS S ON S.[StockId] = T.[StockId]
            GROUP BY S.[JournalId]) AS TX ON TX.[JournalId] = R.[JournalId];
GO

-- vw_OJournalServices: the services sold on each journal (JournalServices), as the cloud upload (SqlGenerator) sends
-- them: ServiceId the service's UniversalId, Cost its unit cost, Gross at the price, Discount at the line's percent,
-- Net the rest, TotalCost the cost of the quantity and Profit Net less TotalCost.
-- rows read as ValbeVan.Sync.Data.Local.Entities.OJournalService
CREATE VIEW dbo.[vw_OJournalServices]
AS
SELECT B.[JournalId] AS [JournalId],
       J1.[UniversalId] AS [JournalUId],
       J2.[UniversalId] AS [ServiceId],
       ISNULL(B.[Cost], CAST(0 AS money)) AS [Cost],
       B.[Price] AS [Price],
       CAST(B.[Quantity] AS float) AS [Quantity],
       CAST(B.[Quantity] * B.[Price] * ISNULL(B.[PercentDiscount], 0) / 100 AS money) AS [Discount],
       CAST(B.[Quantity] * B.[Price] AS money) AS [Gross],
       CAST(B.[Quantity] * B.[Price] * (1 - ISNULL(B.[PercentDiscount], 0) / 100) AS money) AS [Net],
       CAST(B.[Quantity] * (B.[Price] * (1 - ISNULL(B.[PercentDiscount], 0) / 100) - ISNULL(B.[Cost], 0)) AS money) AS [Profit],
       CAST(B.[Quantity] * ISNULL(B.[Cost], 0) AS money) AS [TotalCost]
FROM dbo.JournalServices AS B
LEFT OUTER JOIN dbo.Journals AS J1 ON J1.JournalId = B.JournalId
LEFT OUTER JOIN dbo.Services AS J2 ON J2.ServiceId = B.ServiceId;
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

-- vw_OnlineAttributeValues: The values of the product tags (CustomTagItems of the CustomTags of TypeId 0, CustomTagType
-- Products), uploaded as the web store's attribute values of their tag.
-- rows read as ValbeVan.Sync.Web.Models.AttributeValue
CREATE VIEW dbo.[vw_OnlineAttributeValues]
AS
SELECT B.[Id] AS [Id],
       B.[TagId] AS [AttributeId],
       ISNULL(B.[Description], '') AS [Description],
       B.[UniversalId] AS [UniversalId]
FROM dbo.CustomTagItems AS B
INNER JOIN dbo.CustomTags AS J1 ON J1.Id = B.TagId
WHERE J1.TypeId = 0;
GO

-- vw_OnlineAttributes: The product tags (CustomTags of TypeId 0, CustomTagType Products), uploaded as the web store's
-- attributes; ControlType is 1 where the tag takes many values (Multi), else 0.
-- rows read as ValbeVan.Sync.Web.Models.Attribute
CREATE VIEW dbo.[vw_OnlineAttributes]
AS
SELECT B.[Id] AS [Id],
       ISNULL(B.[Description], '') AS [Description],
       CAST(ISNULL(B.[Multi], 0) AS int) AS [ControlType],
       B.[UniversalId] AS [UniversalId]
FROM dbo.CustomTags AS B
WHERE B.TypeId = 0;
GO

-- vw_OnlineBrands: Brands with their category's and manufacturer's universal ids and names, for the web store.
-- rows read as ValbeVan.Sync.Web.Models.Brand
CREATE VIEW dbo.[vw_OnlineBrands]
AS
SELECT B.[Id] AS [Id],
       B.[UniversalId] AS [UniversalId],
       ISNULL(B.[Code], '') AS [Code],
       ISNULL(B.[Description], '') AS [Description],
       ISNULL(B.[CategoryId], 0) AS [CategoryId],
       J1.[UniversalId] AS [CategoryUId],
       J1.[Description] AS [Category],
       ISNULL(B.[ManufacturerId], 0) AS [ManufacturerId],
       J3.[UniversalId] AS [ManufacturerUId],
       J3.[Name] AS [Manufacturer]
FROM dbo.Brands AS B
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = B.ManufacturerId;
GO

-- vw_OnlineCategories: Categories with their universal ids, for the web store.
-- rows read as ValbeVan.Sync.Web.Models.Category
CREATE VIEW dbo.[vw_OnlineCategories]
AS
SELECT B.[CategoryId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Description] AS [Description]
FROM dbo.Categories AS B;
GO

-- vw_OnlineManufacturers: Manufacturers with their universal ids, for the web store.
-- rows read as ValbeVan.Sync.Web.Models.Manufacturer
CREATE VIEW dbo.[vw_OnlineManufacturers]
AS
SELECT B.[ManufacturerId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       B.[Name] AS [Name]
FROM dbo.Manufacturers AS B;
GO

-- vw_OnlinePrices: The price of every online product (Products.Online) in every price profile (AllPriceProfileProducts,
-- which SqlFactory fills from the profiles), with the profile's description, for the web store.
-- rows read as ValbeVan.Sync.Web.Models.PriceItem
CREATE VIEW dbo.[vw_OnlinePrices]
AS
SELECT B.[ProfileId] AS [ProfileId],
       ISNULL(J2.[Description], '') AS [Description],
       B.[ProductId] AS [ProductId],
       J1.[UniversalId] AS [ProductUId],
       ISNULL(B.[Price], CAST(0 AS money)) AS [Price]
FROM dbo.AllPriceProfileProducts AS B
INNER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
INNER JOIN dbo.PriceProfiles AS J2 ON J2.ProfileId = B.ProfileId
WHERE J1.Online = 1;
GO

-- vw_OnlineProductAttributes: The tag values of every online product (ProductTags of the product tags, as
-- vw_OnlineAttributeValues), uploaded as the web store's product-attribute links.
-- rows read as ValbeVan.Sync.Web.Models.ProductAttribute
CREATE VIEW dbo.[vw_OnlineProductAttributes]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[TagItemId] AS [AttributeId]
FROM dbo.ProductTags AS B
INNER JOIN dbo.Products AS J1 ON J1.ProductId = B.ProductId
INNER JOIN dbo.CustomTagItems AS J2 ON J2.Id = B.TagItemId
INNER JOIN dbo.CustomTags AS J3 ON J3.Id = J2.TagId
WHERE J1.Online = 1 AND J3.TypeId = 0;
GO

-- vw_OnlineProducts: The online products (Products.Online) with their brand, category and manufacturer, their stock
-- (stock in less stock out in every store) and their code, description and generic name as search tags, for the web store.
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
       J4.[Code] AS [BrandCode],
       J4.[Description] AS [Brand],
       B.[CategoryId] AS [CategoryId],
       J2.[UniversalId] AS [CategoryUId],
       J2.[Description] AS [Category],
       B.[ManufacturerId] AS [ManufacturerId],
       J1.[UniversalId] AS [ManufacturerUId],
       J1.[Name] AS [Manufacturer],
       B.[Cost] AS [Cost],
       B.[Price] AS [Price],
       CAST(ISNULL(TS.[Quantity], 0) AS int) AS [Quantity],
       B.[Active] AS [Active],
       B.[Taxable] AS [Taxable],
       B.[Watched] AS [Watched],
       B.[Code] + ' ' + B.[Description] + ' ' + B.[GenericName] AS [Tags]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.Manufacturers AS J1 ON J1.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = B.BrandId
OUTER APPLY (SELECT SUM(S.StockIn - S.StockOut) AS Quantity FROM dbo.Stocks AS S WHERE S.ProductId = B.ProductId) AS TS
WHERE B.Online = 1;
GO

-- vw_OnlineWholesaleItems: The active wholesale items put online (WholeSales.Active and Online, as Products.cs
-- GetNoneOnlineWS and SwitchOnlineWholeSaleItem read and set them) with their product's columns: Threshold is the
-- wholesale quantity, CostPrice the product's cost, RetailPrice the item's retail price; Name is the full description
-- (the product's description and the item's, as WholeSale.FullDescription).
-- rows read as ValbeVan.Data.OnlineWholesaleItem
CREATE VIEW dbo.[vw_OnlineWholesaleItems]
AS
SELECT B.[WholeSaleId] AS [Id],
       B.[UniversalId] AS [UniversalId],
       ISNULL(B.[ProductId], 0) AS [ProductId],
       J4.[UniversalId] AS [ProductUId],
       J4.[Code] AS [ProductCode],
       ISNULL(B.[Code], '') AS [Code],
       LTRIM(RTRIM(CONCAT(J4.[Description], ' ', B.[Description]))) AS [Name],
       ISNULL(B.[Description], '') AS [Description],
       CAST(ISNULL(B.[Quantity], 0) AS money) AS [Threshold],
       ISNULL(J4.[Cost], CAST(0 AS money)) AS [CostPrice],
       ISNULL(B.[Price], CAST(0 AS money)) AS [Price],
       ISNULL(B.[RetailPrice], CAST(0 AS money)) AS [RetailPrice],
       J4.[Description] AS [Product],
       J4.[GenericName] AS [GenericName],
       J4.[Unit] AS [Unit],
       J4.[BrandId] AS [BrandId],
       J5.[UniversalId] AS [BrandUId],
       J5.[Code] AS [BrandCode],
       J5.[Description] AS [Brand],
       ISNULL(J4.[ManufacturerId], 0) AS [ManufacturerId],
       J3.[UniversalId] AS [ManufacturerUId],
       J3.[Name] AS [Manufacturer],
       ISNULL(J4.[CategoryId], 0) AS [CategoryId],
       J1.[UniversalId] AS [CategoryUId],
       J1.[Description] AS [Category],
       ISNULL(J1.[DepartmentId], 0) AS [DepartmentId],
       J2.[UniversalId] AS [DepartmentUId],
       J2.[Description] AS [Department],
       ISNULL(J4.[RawMaterial], CAST(0 AS bit)) AS [RawMaterial],
       ISNULL(J4.[Taxable], CAST(0 AS bit)) AS [Taxable],
       ISNULL(J4.[Watched], CAST(0 AS bit)) AS [Watched],
       ISNULL(J4.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       ISNULL(B.[Online], CAST(0 AS bit)) AS [Online],
       ISNULL(J4.[Online], CAST(0 AS bit)) AS [ProductOnline],
       ISNULL(B.[Code], '') + ' ' + ISNULL(B.[Description], '') + ' ' + ISNULL(J4.[Description], '') AS [Tags]
FROM dbo.WholeSales AS B
LEFT OUTER JOIN dbo.Products AS J4 ON J4.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Categories AS J1 ON J1.CategoryId = J4.CategoryId
LEFT OUTER JOIN dbo.Departments AS J2 ON J2.DepartmentId = J1.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS J3 ON J3.ManufacturerId = J4.ManufacturerId
LEFT OUTER JOIN dbo.Brands AS J5 ON J5.Id = J4.BrandId
WHERE B.Active = 1 AND B.Online = 1;
GO

-- vw_OrderItems_: The products of each order (OrderItems) with the order's number. TransferNo is empty: no table ties
-- an order to a transfer.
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

-- vw_OutletStocks_: The stock and daily rate of each product at each outlet (OutletStocks, whose ProductId holds the
-- product's universal id) with the product's local id, code, description and cost and the outlet's name.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_OutletStocks_]
AS
SELECT B.[OutletId] AS [OutletId],
       J1.[Description] AS [Outlet],
       P.[ProductId] AS [ProductId],
       P.[Code] AS [Code],
       P.[Description] AS [Description],
       P.[Cost] AS [CostPrice],
       CAST(ISNULL(B.[Quantity], 0) AS float) AS [Quantity],
       CAST(ISNULL(B.[DailyRate], 0) AS float) AS [DailyRate]
FROM dbo.OutletStocks AS B
INNER JOIN dbo.Products AS P ON P.UniversalId = B.ProductId
LEFT OUTER JOIN dbo.Outlets AS J1 ON J1.OutletId = B.OutletId;
GO

-- vw_Patients: each patient with its customer (Patients.CustomerId) and the names of the customer's transactor,
-- as Medical.Save writes them; IsLoyal, IsCredit and Tags as in vw_Customers.
-- CreatedOutletId is the outlet whose id leads the transactor's universal id (dbo.GenerateUniversalId), CreatedAt its name.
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
       J5.[UniversalId] AS [UniversalId],
       J2.[Code] AS [Code],
       J5.[FirstName] AS [FirstName],
       J5.[LastName] AS [LastName],
       J5.[FullName] AS [FullName],
       J5.[Address] AS [Address],
       J5.[MobileNo] AS [MobileNo],
       J5.[EmailAddress] AS [EmailAddress],
       J2.[Birthday] AS [Birthday],
       CONVERT(varchar(5), J2.[Birthday], 110) AS [BirthdayCode],
       DATENAME(MONTH, J2.[Birthday]) AS [BirthDayMonth],
       DATEPART(WEEK, DATEADD(YEAR, YEAR(GETDATE()) - YEAR(J2.[Birthday]), J2.[Birthday])) AS [BirthdayWeek],
       DATEADD(YEAR, YEAR(GETDATE()) - YEAR(J2.[Birthday]), J2.[Birthday]) AS [BirthdayThisYear],
       ISNULL(J2.[CreditLimit], CAST(0 AS money)) AS [CreditLimit],
       ISNULL(J2.[DaysLimit], 0) AS [DaysLimit],
       ISNULL(J2.[ExemptTax], CAST(0 AS bit)) AS [ExemptTax],
       B.[CreatedOn] AS [CreatedOn],
       CAST(CASE WHEN J2.[IsCreditCustomer] = 1 OR J2.[CreditLimit] > 0 THEN 1 ELSE 0 END AS bit) AS [IsCredit],
       LEFT(J5.[UniversalId], NULLIF(CHARINDEX('-', J5.[UniversalId]), 0) - 1) AS [CreatedOutletId],
       CO.[Description] AS [CreatedAt],
       J2.[PriceProfileId] AS [PriceProfileId],
       J4.[Description] AS [PriceProfile],
       ISNULL(J2.[Active], CAST(0 AS bit)) AS [IsLoyal],
       CONCAT(J2.[Code], ' ', J5.[FullName], ' ', J5.[MobileNo], ' ', J5.[EmailAddress]) AS [Tags],
       B.[PatientId] AS [PatientId]
FROM dbo.Patients AS B
LEFT OUTER JOIN dbo.BloodGroups AS J1 ON J1.BloodGroupId = B.BloodGroupId
LEFT OUTER JOIN dbo.Customers AS J2 ON J2.CustomerId = B.CustomerId
LEFT OUTER JOIN dbo.PriceProfiles AS J4 ON J4.ProfileId = J2.PriceProfileId
LEFT OUTER JOIN dbo.Transactors AS J5 ON J5.TransactorId = J2.TransactorId
LEFT OUTER JOIN dbo.Genders AS J6 ON J6.GenderId = B.GenderId
LEFT OUTER JOIN dbo.Genotypes AS J7 ON J7.GenotypeId = B.GenotypeId
LEFT OUTER JOIN dbo.Maritals AS J8 ON J8.MaritalId = B.MaritalId
LEFT OUTER JOIN dbo.Outlets AS CO ON CAST(CO.OutletId AS varchar(12)) = LEFT(J5.[UniversalId], NULLIF(CHARINDEX('-', J5.[UniversalId]), 0) - 1);
GO

-- vw_PayrollAdjustments: each payroll adjustment (its remarks as the description) with its staff: names and
-- universal id from the staff's transactor, designation and outlet from Staffs; Tags the text searched.
-- rows read as ValbeVan.Data.PayrollAdjustmentView
CREATE VIEW dbo.[vw_PayrollAdjustments]
AS
SELECT B.[AdjustmentId] AS [Id],
       B.[Remarks] AS [Description],
       B.[Credit] AS [Credit],
       B.[Debit] AS [Debit],
       B.[Date] AS [Date],
       B.[StaffId] AS [StaffId],
       J2.[UniversalId] AS [StaffUId],
       J2.[FirstName] AS [FirstName],
       J2.[LastName] AS [LastName],
       J2.[FullName] AS [FullName],
       ISNULL(J1.[DesignationId], 0) AS [DesignationId],
       J3.[Description] AS [Designation],
       ISNULL(J1.[OutletId], 0) AS [OutletId],
       J4.[Description] AS [Outlet],
       ISNULL(J1.[Active], CAST(0 AS bit)) AS [Active],
       ISNULL(J1.[Disengaged], CAST(0 AS bit)) AS [Disengaged],
       J1.[DisengagementRemarks] AS [DisengagementRemarks],
       B.[EnteredBy] AS [EnteredBy],
       B.[EnteredOn] AS [EnteredOn],
       CONCAT(J2.[FullName], ' ', B.[Remarks], ' ', J3.[Description], ' ', J4.[Description]) AS [Tags]
FROM dbo.PayrollAdjustments AS B
LEFT OUTER JOIN dbo.Staffs AS J1 ON J1.StaffId = B.StaffId
LEFT OUTER JOIN dbo.Transactors AS J2 ON J2.TransactorId = B.StaffId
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

-- vw_PreStaffScores: the staff's assists on journals (JournalAssists) with their score type (StaffScoreType, as
-- the writers store it in Type), which the daily staff scores (Shared) total by type.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_PreStaffScores]
AS
SELECT B.[StaffId] AS [StaffId],
       ISNULL(B.[Type], 0) AS [TypeId],
       B.[Date] AS [Date],
       B.[Count] AS [Count],
       B.[Amount] AS [Amount]
FROM dbo.JournalAssists AS B;
GO

-- vw_PreThisOutletStocks: Each product with its daily rate at this outlet (vw_CachedProductStatsThisOutlet, 0 when not
-- yet cached), one row a product as Stocks.GenerateTransfer joins it; StoreId is the outlet's first shop
-- (dbo.GetFirstShop), the store that sells at the rate.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_PreThisOutletStocks]
AS
SELECT B.[ProductId] AS [ProductId],
       ISNULL(dbo.GetFirstShop(), 0) AS [StoreId],
       ISNULL((SELECT TOP(1) A.OutletId FROM dbo.AppConfig AS A), 0) AS [OutletId],
       CAST(ISNULL(C.[DailyRate], 0) AS float) AS [DailyRate]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.vw_CachedProductStatsThisOutlet AS C ON C.ProductUId = B.UniversalId;
GO

-- vw_PriceProfileProducts: Each product a price profile covers (vw_AllPriceProfileItems) with its profile price, the
-- profile's name and the stored row (PriceProfileProducts: its id, preferred price and who set it).
-- rows read as ValbeVan.Entities.PriceProfileItem
CREATE VIEW dbo.[vw_PriceProfileProducts]
AS
SELECT ISNULL(B.[Id], 0) AS [PriceProfileItemId],
       J1.[Description] AS [Description],
       A.[Price] AS [Price],
       A.[ProductId] AS [ProductId],
       J2.[Description] AS [Profile],
       A.[ProfileId] AS [ProfileId],
       CONCAT(J1.[Code], ' ', J1.[Description], ' ', J2.[Description]) AS [Tags],
       ISNULL(B.[PreferredPrice], CAST(0 AS money)) AS [PreferredPrice],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn]
FROM dbo.vw_AllPriceProfileItems AS A
INNER JOIN dbo.Products AS J1 ON J1.ProductId = A.ProductId
INNER JOIN dbo.PriceProfiles AS J2 ON J2.ProfileId = A.ProfileId
OUTER APPLY (SELECT TOP(1) X.[Id], X.[PreferredPrice], X.[UpdatedBy], X.[UpdatedOn] FROM dbo.PriceProfileProducts AS X
             WHERE X.ProfileId = A.ProfileId AND X.ProductId = A.ProductId ORDER BY X.Id DESC) AS B;
GO

-- PriceProfileItems: the rows of vw_PriceProfileProducts (each product a price profile covers at its profile price)
-- under the name the price profile screens and Shared.GetProfilePriceByProfile read them by.
-- rows read as PriceProfileItem
CREATE VIEW dbo.[PriceProfileItems]
AS
SELECT B.[PriceProfileItemId],
       B.[Description],
       B.[Price],
       B.[ProductId],
       B.[Profile],
       B.[ProfileId],
       B.[Tags]
FROM dbo.vw_PriceProfileProducts AS B;
GO

-- vw_ProductLastDates: The last stock movement of each product.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductLastDates]
AS
SELECT ProductId, MAX(EnteredOn) AS LastDate FROM dbo.Stocks GROUP BY ProductId;
GO

-- vw_ProductLogs: the logs of products (Logs whose ItemUId is a product's UniversalId, as Products.cs and Stocks.Supplies.cs
-- write them): Description the product, Details the log text, Staff the transactor whose UniversalId is the log's
-- StaffUId (its id the staff's id).
-- rows read as ValbeVan.Data.ProductLogView
CREATE VIEW dbo.[vw_ProductLogs]
AS
SELECT B.[Date] AS [Date],
       P.[Description] AS [Description],
       B.[Description] AS [Details],
       T.[FullName] AS [Staff],
       P.[ProductId] AS [ProductId],
       T.[TransactorId] AS [StaffId]
FROM dbo.Logs AS B
INNER JOIN dbo.Products AS P ON P.UniversalId = B.ItemUId
OUTER APPLY (SELECT TOP(1) X.[TransactorId], X.[FullName] FROM dbo.Transactors AS X WHERE X.[UniversalId] = B.[StaffUId] ORDER BY X.[TransactorId]) AS T;
GO

-- vw_ProductStatCumulativeValues: The profit of each product at this outlet (AppConfig's): TotalProfit is what its
-- sales stock rows (the sales types of SqlFactory.GetInsertDailyStockStatsScript) made over their cost (MarginCost,
-- else the product's cost), OverallProfit that of every product, PercentageProfit its share and
-- AccumulatedPercentageProfit the running share from the most profitable product down.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductStatCumulativeValues]
AS
SELECT T.[ProductId] AS [ProductId],
       T.[ProductUId] AS [ProductUId],
       T.[OutletId] AS [OutletId],
       T.[TotalProfit] AS [TotalProfit],
       T.[OverallProfit] AS [OverallProfit],
       T.[PercentageProfit] AS [PercentageProfit],
       CAST(SUM(T.[PercentageProfit]) OVER (ORDER BY T.[PercentageProfit] DESC, T.[ProductId] ROWS UNBOUNDED PRECEDING) AS float) AS [AccumulatedPercentageProfit]
FROM (SELECT G.*,
             SUM(G.[TotalProfit]) OVER () AS [OverallProfit],
             CAST(CASE WHEN G.[TotalProfit] > 0 AND SUM(CASE WHEN G.[TotalProfit] > 0 THEN G.[TotalProfit] ELSE 0 END) OVER () > 0
                       THEN 100.0 * G.[TotalProfit] / NULLIF(SUM(CASE WHEN G.[TotalProfit] > 0 THEN G.[TotalProfit] ELSE 0 END) OVER (), 0) ELSE 0 END AS float) AS [PercentageProfit]
      FROM (SELECT P.[ProductId], P.[UniversalId] AS [ProductUId], (SELECT TOP(1) C.OutletId FROM dbo.AppConfig AS C) AS [OutletId],
                   CAST(ISNULL(SUM((S.[StockOut] - S.[StockIn]) * (S.[Price] * (1 - ISNULL(S.[PercentDiscount], 0) / 100) - ISNULL(S.[MarginCost], P.[Cost]))), 0) AS money) AS [TotalProfit]
            FROM dbo.Products AS P
            LEFT OUTER JOIN dbo.Stocks AS S ON S.ProductId = P.ProductId AND S.TypeId IN (4, 5, 11, 21, 22, 23)
            GROUP BY P.[ProductId], P.[UniversalId]) AS G) AS T;
GO

-- vw_ProductStatDailyRates: The demand of each product from its daily stock statistics (DailyStockStats, as
-- SqlFactory.GetInsertDailyStockStatsScript fills them): a day's demand is what was sold less refunded plus what was
-- consumed less returned. Days run from the product's first statistics day to today, DemandDays are the days with
-- demand, DailyRate the demand per day, MeanDemand per demand day; FlatMode is the most frequent daily demand and
-- FlatModeDays its days, FlatAverage the demand spread over every day and FlatMax the largest demand of a day at or
-- below twice the mean (the spikes above it flattened out).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductStatDailyRates]
AS
SELECT D.[ProductId] AS [ProductId],
       P.[UniversalId] AS [UniversalId],
       CAST(D.[TotalDemand] / D.[Days] AS float) AS [DailyRate],
       D.[Days] AS [Days],
       D.[DemandDays] AS [DemandDays],
       CAST(D.[TotalDemand] AS float) AS [TotalDemand],
       CAST(D.[MaxDemand] AS float) AS [MaxDemand],
       CAST(CASE WHEN D.[DemandDays] > 0 THEN D.[TotalDemand] / D.[DemandDays] ELSE 0 END AS float) AS [MeanDemand],
       CAST(D.[TotalDemand] / D.[Days] AS float) AS [FlatAverage],
       CAST(ISNULL(FM.[FlatMax], 0) AS float) AS [FlatMax],
       CAST(ISNULL(MO.[Demand], 0) AS float) AS [FlatMode],
       ISNULL(MO.[ModeDays], 0) AS [FlatModeDays]
FROM (SELECT S.[ProductId],
             DATEDIFF(DAY, MIN(S.[Date]), GETDATE()) + 1 AS [Days],
             SUM(CASE WHEN S.[Demand] > 0 THEN 1 ELSE 0 END) AS [DemandDays],
             SUM(CASE WHEN S.[Demand] > 0 THEN S.[Demand] ELSE 0 END) AS [TotalDemand],
             MAX(S.[Demand]) AS [MaxDemand]
      FROM (SELECT X.[ProductId], X.[Date], ISNULL(X.[TotalSold], 0) - ISNULL(X.[TotalRefunded], 0) + ISNULL(X.[TotalConsumed], 0) - ISNULL(X.[TotalReturned], 0) AS [Demand]
            FROM dbo.DailyStockStats AS X) AS S
      GROUP BY S.[ProductId]) AS D
INNER JOIN dbo.Products AS P ON P.ProductId = D.ProductId
OUTER APPLY (SELECT TOP(1) Y.[Demand], COUNT(*) AS [ModeDays]
             FROM (SELECT ISNULL(Z.[TotalSold], 0) - ISNULL(Z.[TotalRefunded], 0) + ISNULL(Z.[TotalConsumed], 0) - ISNULL(Z.[TotalReturned], 0) AS [Demand]
                   FROM dbo.DailyStockStats AS Z WHERE Z.ProductId = D.ProductId) AS Y
             WHERE Y.[Demand] > 0
             GROUP BY Y.[Demand]
             ORDER BY COUNT(*) DESC, Y.[Demand] DESC) AS MO
OUTER APPLY (SELECT MAX(Y.[Demand]) AS [FlatMax]
             FROM (SELECT ISNULL(Z.[TotalSold], 0) - ISNULL(Z.[TotalRefunded], 0) + ISNULL(Z.[TotalConsumed], 0) - ISNULL(Z.[TotalReturned], 0) AS [Demand]
                   FROM dbo.DailyStockStats AS Z WHERE Z.ProductId = D.ProductId) AS Y
             WHERE Y.[Demand] > 0 AND D.[DemandDays] > 0 AND Y.[Demand] <= 2 * D.[TotalDemand] / NULLIF(D.[DemandDays], 0)) AS FM;
GO

-- vw_ProductTagPairs: The tag pairs of each product, "TagId=TagItemId" of its tag items (ProductTags, CustomTagItems)
-- joined by commas in TagId order, as SqlFactory.GetCheckTagPairsByBrandScript builds them to compare.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ProductTagPairs]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[BrandId] AS [BrandId],
       STUFF((SELECT ',' + CAST(TI.TagId AS nvarchar(10)) + '=' + CAST(TI.Id AS nvarchar(10))
              FROM dbo.ProductTags AS PT INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId
              WHERE PT.ProductId = B.ProductId ORDER BY TI.TagId
              FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), 1, 1, '') AS [TagPairs]
FROM dbo.Products AS B
WHERE EXISTS (SELECT 1 FROM dbo.ProductTags AS PT WHERE PT.ProductId = B.ProductId);
GO

-- vw_Products: Each product with its manufacturer, category, department, brand and global product; its cost
-- (Products.Cost), the category's margin, the profit (price less cost), the last stock date and supplier
-- (ProductLastDates, ProductLastSuppliers, as Stocks.Supplies.cs and SqlFactory keep them), Validity the days since that
-- date, and Tags: the words a search finds (code, names, groups and the product's custom tag items, ProductTags).
-- Formular is the cloud's serialized formula: the local database keeps formulas in ProductFormulas, not as text.
-- rows read as ValbeVan.Data.ProductView
CREATE VIEW dbo.[vw_Products]
AS
SELECT B.[ProductId] AS [ProductId],
       B.[UniversalId] AS [UniversalId],
       B.[Code] AS [Code],
       B.[Description] AS [Description],
       B.[Cost] AS [CostPrice],
       B.[Markup] AS [Markup],
       B.[Price] AS [Price],
       ISNULL(J2.[Margin], CAST(0 AS money)) AS [Margin],
       B.[Price] - B.[Cost] AS [Profit],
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
       J4.[Code] AS [BrandCode],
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
       J5.[Date] AS [LastDate],
       ISNULL(DATEDIFF(DAY, J5.[Date], GETDATE()), 0) AS [Validity],
       ISNULL(J6.[SupplierId], 0) AS [LastSupplierId],
       J8.[UniversalId] AS [LastSupplierUId],
       J8.[FullName] AS [LastSupplier],
       B.[ValbeVanId] AS [ValbeVanId],
       B.[ValbeVanNum] AS [ValbeVanNum],
       B.[ValbeVanDen] AS [ValbeVanDen],
       J9.[Description] AS [GlobalDescription],
       B.[Active] AS [Active],
       B.[UpdatedBy] AS [UpdatedBy],
       B.[UpdatedOn] AS [UpdatedOn],
       CONCAT(B.[Code], ' ', B.[Description], ' ', B.[GenericName], ' ', J2.[Description], ' ', J3.[Description], ' ', J1.[Name], ' ', J4.[Description],
              (SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId
               WHERE PT.ProductId = B.ProductId FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)')) AS [Tags],
       B.[ProductId] AS [Id],
       B.[Cost] AS [Cost],
       CAST('' AS varchar(250)) AS [Formular]
FROM dbo.Products AS B
LEFT OUTER JOIN dbo.Manufacturers AS J1 ON J1.ManufacturerId = B.ManufacturerId
LEFT OUTER JOIN dbo.Categories AS J2 ON J2.CategoryId = B.CategoryId
LEFT OUTER JOIN dbo.Departments AS J3 ON J3.DepartmentId = J2.DepartmentId
LEFT OUTER JOIN dbo.Brands AS J4 ON J4.Id = B.BrandId
LEFT OUTER JOIN dbo.ProductLastDates AS J5 ON J5.Id = B.ProductId
LEFT OUTER JOIN dbo.ProductLastSuppliers AS J6 ON J6.ProductId = B.ProductId
LEFT OUTER JOIN dbo.Suppliers AS J7 ON J7.SupplierId = J6.SupplierId
LEFT OUTER JOIN dbo.Transactors AS J8 ON J8.TransactorId = J7.TransactorId
LEFT OUTER JOIN dbo.ValbeVanGlobalProducts AS J9 ON J9.Id = B.ValbeVanId;
GO

-- vw_RefundSalesStocks: each refunded sales stock row (RefundItems.StockId) with the stock row the refund journal
-- (Refunds.JournalId) returned it in: same product (JournalFactory.GetRefundJournal writes one per refund item).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_RefundSalesStocks]
AS
SELECT S.[StockId] AS [RefundStockId],
       RI.[StockId] AS [SalesStockId]
FROM dbo.RefundItems AS RI
INNER JOIN dbo.Refunds AS R ON R.RefundId = RI.RefundId
INNER JOIN dbo.Stocks AS S ON S.JournalId = R.JournalId AND S.ProductId = RI.ProductId;
GO

-- vw_SalesAnalysisItems_: the sales lines (stock rows of type Sales, 4) that Report.GetSalesAnalysis
-- groups by product (Id) for two periods, with the product's category, department and manufacturer and the
-- line's store; figures as in vw_Sales (Amount the net, Cost the total cost).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_SalesAnalysisItems_]
AS
SELECT S.[ProductId] AS [Id],
       S.[EnteredOn] AS [EnteredOn],
       S.[ProductId] AS [ProductId],
       P.[Description] AS [Description],
       P.[CategoryId] AS [CategoryId],
       C.[Description] AS [Category],
       C.[DepartmentId] AS [DepartmentId],
       D.[Description] AS [Department],
       P.[ManufacturerId] AS [ManufacturerId],
       M.[Name] AS [Manufacturer],
       S.[StockOut] AS [Quantity],
       CAST(S.[StockOut] * S.[Price] * (1 - ISNULL(S.[PercentDiscount], 0) / 100) AS money) AS [Amount],
       CAST(S.[StockOut] * ISNULL(S.[MarginCost], P.[Cost]) AS money) AS [Cost],
       S.[StoreId] AS [StoreId],
       CAST(S.[StockOut] * S.[Price] AS money) AS [Gross],
       CAST(S.[StockOut] * S.[Price] * ISNULL(S.[PercentDiscount], 0) / 100 AS money) AS [Discount],
       CAST(S.[StockOut] * S.[Price] * (1 - ISNULL(S.[PercentDiscount], 0) / 100) AS money) AS [Net],
       CAST(S.[StockOut] * ISNULL(S.[MarginCost], P.[Cost]) AS money) AS [TotalCost],
       CAST(S.[StockOut] * (S.[Price] * (1 - ISNULL(S.[PercentDiscount], 0) / 100) - ISNULL(S.[MarginCost], P.[Cost])) AS money) AS [Profit]
FROM dbo.Stocks AS S
INNER JOIN dbo.Products AS P ON P.ProductId = S.ProductId
LEFT OUTER JOIN dbo.Categories AS C ON C.CategoryId = P.CategoryId
LEFT OUTER JOIN dbo.Departments AS D ON D.DepartmentId = C.DepartmentId
LEFT OUTER JOIN dbo.Manufacturers AS M ON M.ManufacturerId = P.ManufacturerId
WHERE S.[TypeId] = 4;
GO

-- vw_StaleProfileIds: The price profiles whose department, category, manufacturer or brand (ModeId, ProductSelectMode 1, 2,
-- 3 and 5, with its CorrespondingId) no longer exists, as the merges leave them for GetCleanUpProfilesScript.
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_StaleProfileIds]
AS
SELECT B.[ProfileId] AS [ProfileId]
FROM dbo.PriceProfiles AS B
WHERE (B.ModeId = 1 AND NOT EXISTS (SELECT * FROM dbo.Departments AS D WHERE D.DepartmentId = B.CorrespondingId))
   OR (B.ModeId = 2 AND NOT EXISTS (SELECT * FROM dbo.Categories AS C WHERE C.CategoryId = B.CorrespondingId))
   OR (B.ModeId = 3 AND NOT EXISTS (SELECT * FROM dbo.Manufacturers AS M WHERE M.ManufacturerId = B.CorrespondingId))
   OR (B.ModeId = 5 AND NOT EXISTS (SELECT * FROM dbo.Brands AS R WHERE R.Id = B.CorrespondingId));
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

-- vw_SupplyRefundProducts: the products a supplier supplied (stock rows of type Supply, 0, on journals whose
-- TransactorId is the supplier, as the code keys suppliers), in each store: the stock there (vw_xStoreStocks) and
-- in all stores, the last supply from that supplier and the supplier of the product's last supply; Tags the
-- product's code, description, generic name and tag items (StocksView searches them).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_SupplyRefundProducts]
AS
SELECT X.[SupplierId] AS [SupplierId],
       P.[ProductId] AS [ProductId],
       P.[Code] AS [Code],
       P.[Description] AS [Description],
       CAST(ISNULL(Q.[Quantity], 0) AS float) AS [Quantity],
       P.[Price] AS [Price],
       P.[UniversalId] AS [UniversalId],
       P.[GenericName] AS [GenericName],
       P.[Unit] AS [Unit],
       P.[Cost] AS [CostPrice],
       P.[Markup] AS [Markup],
       CAST(P.[Price] - P.[Cost] AS money) AS [Profit],
       ISNULL(P.[AllowFractions], CAST(0 AS bit)) AS [AllowFractions],
       T.[StoreId] AS [StoreId],
       T.[Name] AS [Store],
       CAST(ISNULL((SELECT SUM(A.[StockIn] - A.[StockOut]) FROM dbo.Stocks AS A WHERE A.[ProductId] = P.[ProductId]), 0) AS float) AS [TotalQuantity],
       X.[LastDate] AS [LastDate],
       DATEDIFF(day, X.[LastDate], GETDATE()) AS [Validity],
       (SELECT TOP(1) J2.[TransactorId] FROM dbo.Stocks AS S2 INNER JOIN dbo.Journals AS J2 ON J2.JournalId = S2.JournalId
        WHERE S2.[ProductId] = P.[ProductId] AND S2.[TypeId] = 0 ORDER BY J2.[Date] DESC, S2.[StockId] DESC) AS [LastSupplierId],
       CONCAT(P.[Code], ' ', P.[Description], ' ', P.[GenericName],
              (SELECT ' ' + TI.[Description] FROM dbo.ProductTags AS PT INNER JOIN dbo.CustomTagItems AS TI ON TI.Id = PT.TagItemId
               WHERE PT.ProductId = P.ProductId FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)')) AS [Tags]
FROM (SELECT J.[TransactorId] AS [SupplierId], S.[ProductId], MAX(J.[Date]) AS [LastDate]
      FROM dbo.Stocks AS S INNER JOIN dbo.Journals AS J ON J.JournalId = S.JournalId
      WHERE S.[TypeId] = 0
      GROUP BY J.[TransactorId], S.[ProductId]) AS X
INNER JOIN dbo.Products AS P ON P.ProductId = X.ProductId
CROSS JOIN dbo.Stores AS T
LEFT OUTER JOIN dbo.vw_xStoreStocks AS Q ON Q.ProductId = P.ProductId AND Q.StoreId = T.StoreId;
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

-- vw_UniversalBalances: The loyalty balance of each customer over every outlet: credit less debit of its loyal sales
-- here less its coupons' RawValue (as dbo.GetLoyaltyBalance), plus the balances other outlets hold for it
-- (OutletLoyalBalances, which the sync keys by the customer's universal id).
-- rows read as ValbeVan.Entities.UniversalLoyalBalance
CREATE VIEW dbo.[vw_UniversalBalances]
AS
SELECT C.CustomerId AS UniversalLoyalBalanceId, C.CustomerId, T.FullName, CONCAT(C.Code, ' ', T.FullName, ' ', T.MobileNo) AS Tags,
       ISNULL((SELECT SUM(S.Credit - S.Debit) FROM dbo.LoyalSales AS S INNER JOIN dbo.Journals AS J ON S.JournalId = J.JournalId
               WHERE J.TransactorId = C.TransactorId), 0)
       - ISNULL((SELECT SUM(K.RawValue) FROM dbo.Coupons AS K WHERE K.CustomerId = C.TransactorId), 0)
       + ISNULL((SELECT SUM(O.Balance) FROM dbo.OutletLoyalBalances AS O
                 WHERE O.CustomerId = T.UniversalId AND O.OutletId NOT IN (SELECT A.OutletId FROM dbo.AppConfig AS A)), 0) AS Balance
FROM dbo.Customers AS C
LEFT OUTER JOIN dbo.Transactors AS T ON T.TransactorId = C.TransactorId;
GO

-- vw_ValbeVanGlobalProducts: The global product list (ValbeVanGlobalProducts, which GlobalProductsSqlGenerator merges in).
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

-- vw_ValidTransactorIds: The transactors that carry a universal id, the key of their cloud rows (the sync uploads only these).
-- rows read as the SQL that reads it
CREATE VIEW dbo.[vw_ValidTransactorIds]
AS
SELECT B.[TransactorId] AS [ValidId]
FROM dbo.Transactors AS B
WHERE B.UniversalId <> '';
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
    -- PointOfSaleId is an identity column: id 0 is given with IDENTITY_INSERT on.
    IF NOT EXISTS (SELECT * FROM dbo.PointOfSales WHERE PointOfSaleId = 0)
    BEGIN
        SET IDENTITY_INSERT dbo.PointOfSales ON;
        INSERT INTO dbo.PointOfSales (PointOfSaleId, Description, SerialNo, UpdatedOn) VALUES (0, 'WEB', '', GETDATE());
        SET IDENTITY_INSERT dbo.PointOfSales OFF;
    END;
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
    -- Gives every row the sync carries by universal id (the tables of the GetLocal...Id functions, and the account items,
    -- brands, price levels, wholesale items and infractions SyncSqlGenerator sends) without one a universal id:
    -- the outlet id and the local id, as SyncSqlGenerator.GetUniversalId writes them.
    DECLARE @outletid int = (SELECT TOP(1) OutletId FROM dbo.AppConfig);
    UPDATE dbo.Products SET UniversalId = dbo.GenerateUniversalId(ProductId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Transactors SET UniversalId = dbo.GenerateUniversalId(TransactorId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Accounts SET UniversalId = dbo.GenerateUniversalId(AccountId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.AccountItems SET UniversalId = dbo.GenerateUniversalId(ItemId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Departments SET UniversalId = dbo.GenerateUniversalId(DepartmentId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Categories SET UniversalId = dbo.GenerateUniversalId(CategoryId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Manufacturers SET UniversalId = dbo.GenerateUniversalId(ManufacturerId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Brands SET UniversalId = dbo.GenerateUniversalId(Id, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Designations SET UniversalId = dbo.GenerateUniversalId(DesignationId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Services SET UniversalId = dbo.GenerateUniversalId(ServiceId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.PriceProfiles SET UniversalId = dbo.GenerateUniversalId(ProfileId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Prices SET UniversalId = dbo.GenerateUniversalId(PriceId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.WholeSales SET UniversalId = dbo.GenerateUniversalId(WholeSaleId, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.CustomTags SET UniversalId = dbo.GenerateUniversalId(Id, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.CustomTagItems SET UniversalId = dbo.GenerateUniversalId(Id, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.UserGroups SET UniversalId = dbo.GenerateUniversalId(Id, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
    UPDATE dbo.Infractions SET UniversalId = dbo.GenerateUniversalId(Id, @outletid) WHERE UniversalId IS NULL OR UniversalId = '';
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
