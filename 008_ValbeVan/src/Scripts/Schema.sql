-- ValbeVan database schema: one CREATE TABLE for each table that StoreDataContext maps (views,
-- functions and procedures are in ResetViews.sql), plus the tables the program's own SQL text names,
-- and the rows the program reads before anything can enter them.
-- Run by Shared.GenerateDBObjectsAsync (through sqlcmd) on a new, empty database.
SET ANSI_NULLS ON
GO
SET QUOTED_IDENTIFIER ON
GO

CREATE TABLE [dbo].[Activities] (
    [ActivityId] INT IDENTITY(1,1) NOT NULL,
    [Description] VARCHAR(250) NOT NULL CONSTRAINT [DF_Activities_Description] DEFAULT (''),
    CONSTRAINT [PK_Activities] PRIMARY KEY ([ActivityId])
)
GO

CREATE TABLE [dbo].[AttendanceGroups] (
    [GroupId] INT IDENTITY(1,1) NOT NULL,
    [Description] VARCHAR(50) NOT NULL CONSTRAINT [DF_AttendanceGroups_Description] DEFAULT (''),
    [UpdatedOn] DATETIME NOT NULL CONSTRAINT [DF_AttendanceGroups_UpdatedOn] DEFAULT (GETDATE()),
    [UpdatedBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_AttendanceGroups_UpdatedBy] DEFAULT (''),
    [MinutesOfGrace] INT NOT NULL CONSTRAINT [DF_AttendanceGroups_MinutesOfGrace] DEFAULT (0),
    [NoOfSundays] INT NOT NULL CONSTRAINT [DF_AttendanceGroups_NoOfSundays] DEFAULT (0),
    [NoOfSaturdays] INT NOT NULL CONSTRAINT [DF_AttendanceGroups_NoOfSaturdays] DEFAULT (0),
    CONSTRAINT [PK_AttendanceGroups] PRIMARY KEY ([GroupId])
)
GO

CREATE TABLE [dbo].[AttendanceSchedules] (
    [GroupId] INT NOT NULL,
    [ShiftId] INT NOT NULL,
    [WeedDayId] INT NOT NULL,
    [TimeIn] TIME NOT NULL CONSTRAINT [DF_AttendanceSchedules_TimeIn] DEFAULT ('00:00'),
    [TimeOut] TIME NOT NULL CONSTRAINT [DF_AttendanceSchedules_TimeOut] DEFAULT ('00:00'),
    CONSTRAINT [PK_AttendanceSchedules] PRIMARY KEY ([GroupId], [ShiftId], [WeedDayId])
)
GO

CREATE TABLE [dbo].[ChequeLogs] (
    [LogId] INT IDENTITY(1,1) NOT NULL,
    [ChequeId] INT NOT NULL CONSTRAINT [DF_ChequeLogs_ChequeId] DEFAULT (0),
    [StatusId] INT NOT NULL CONSTRAINT [DF_ChequeLogs_StatusId] DEFAULT (0),
    [Remarks] VARCHAR(670) NOT NULL CONSTRAINT [DF_ChequeLogs_Remarks] DEFAULT (''),
    [EnteredBy] VARCHAR(70) NOT NULL CONSTRAINT [DF_ChequeLogs_EnteredBy] DEFAULT (''),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_ChequeLogs_EnteredOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_ChequeLogs] PRIMARY KEY ([LogId])
)
GO

CREATE TABLE [dbo].[Discounts] (
    [DiscountId] INT IDENTITY(1,1) NOT NULL,
    [Discounter] NVARCHAR(MAX) NULL,
    [JournalId] INT NULL CONSTRAINT [DF_Discounts_JournalId] DEFAULT (0),
    CONSTRAINT [PK_Discounts] PRIMARY KEY ([DiscountId])
)
GO

CREATE TABLE [dbo].[FreeDays] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [StaffId] INT NOT NULL CONSTRAINT [DF_FreeDays_StaffId] DEFAULT (0),
    [Description] VARCHAR(150) NOT NULL CONSTRAINT [DF_FreeDays_Description] DEFAULT (''),
    [Credit] INT NOT NULL CONSTRAINT [DF_FreeDays_Credit] DEFAULT (0),
    [Debit] INT NOT NULL CONSTRAINT [DF_FreeDays_Debit] DEFAULT (0),
    [IsSpecific] BIT NOT NULL CONSTRAINT [DF_FreeDays_IsSpecific] DEFAULT (0),
    [ExpiryDate] DATETIME NOT NULL CONSTRAINT [DF_FreeDays_ExpiryDate] DEFAULT (GETDATE()),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_FreeDays_EnteredOn] DEFAULT (GETDATE()),
    [EnteredBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_FreeDays_EnteredBy] DEFAULT (''),
    CONSTRAINT [PK_FreeDays] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Guarantors] (
    [GuarantorId] INT IDENTITY(1,1) NOT NULL,
    [StaffId] INT NOT NULL CONSTRAINT [DF_Guarantors_StaffId] DEFAULT (0),
    [FirstName] VARCHAR(50) NOT NULL CONSTRAINT [DF_Guarantors_FirstName] DEFAULT (''),
    [LastName] VARCHAR(50) NOT NULL CONSTRAINT [DF_Guarantors_LastName] DEFAULT (''),
    [MobileNo] VARCHAR(20) NOT NULL CONSTRAINT [DF_Guarantors_MobileNo] DEFAULT (''),
    [EmailAddress] VARCHAR(50) NULL,
    [Relationship] VARCHAR(50) NOT NULL CONSTRAINT [DF_Guarantors_Relationship] DEFAULT (''),
    [UpdatedBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_Guarantors_UpdatedBy] DEFAULT (''),
    [UpdatedOn] DATETIME NOT NULL CONSTRAINT [DF_Guarantors_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Guarantors] PRIMARY KEY ([GuarantorId])
)
GO

CREATE TABLE [dbo].[JournalTypes] (
    [TypeId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_JournalTypes] PRIMARY KEY ([TypeId])
)
GO

CREATE TABLE [dbo].[LoanPayments] (
    [LoanId] INT NOT NULL CONSTRAINT [DF_LoanPayments_LoanId] DEFAULT (0),
    [ItemId] INT NOT NULL,
    CONSTRAINT [PK_LoanPayments] PRIMARY KEY ([ItemId])
)
GO

CREATE TABLE [dbo].[Loans] (
    [LoanId] INT IDENTITY(1,1) NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Loans_Active] DEFAULT (0),
    [Amount] MONEY NULL CONSTRAINT [DF_Loans_Amount] DEFAULT (0),
    [AmountPaid] MONEY NULL CONSTRAINT [DF_Loans_AmountPaid] DEFAULT (0),
    [ApprovedBy] NVARCHAR(MAX) NULL,
    [ApprovedOn] DATETIME NULL CONSTRAINT [DF_Loans_ApprovedOn] DEFAULT (GETDATE()),
    [DeletedBy] NVARCHAR(MAX) NULL,
    [DeletedOn] DATETIME NULL CONSTRAINT [DF_Loans_DeletedOn] DEFAULT (GETDATE()),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Loans_EnteredOn] DEFAULT (GETDATE()),
    [Installments] MONEY NULL CONSTRAINT [DF_Loans_Installments] DEFAULT (0),
    [IsDeleted] BIT NULL CONSTRAINT [DF_Loans_IsDeleted] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_Loans_JournalId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_Loans_StaffId] DEFAULT (0),
    [StartOffDate] DATETIME NULL CONSTRAINT [DF_Loans_StartOffDate] DEFAULT (GETDATE()),
    [StatusId] INT NULL CONSTRAINT [DF_Loans_StatusId] DEFAULT (0),
    [TransactionId] INT NULL CONSTRAINT [DF_Loans_TransactionId] DEFAULT (0),
    [ValueDate] DATETIME NULL CONSTRAINT [DF_Loans_ValueDate] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Loans] PRIMARY KEY ([LoanId])
)
GO

CREATE TABLE [dbo].[MovementItems] (
    [MovementItemId] INT IDENTITY(1,1) NOT NULL,
    [MovementId] INT NULL CONSTRAINT [DF_MovementItems_MovementId] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_MovementItems_StockId] DEFAULT (0),
    CONSTRAINT [PK_MovementItems] PRIMARY KEY ([MovementItemId])
)
GO

CREATE TABLE [dbo].[Movements] (
    [Downloaded] BIT NULL CONSTRAINT [DF_Movements_Downloaded] DEFAULT (0),
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Movements_EnteredOn] DEFAULT (GETDATE()),
    [FromStoreId] INT NULL CONSTRAINT [DF_Movements_FromStoreId] DEFAULT (0),
    [MoveId] INT IDENTITY(1,1) NOT NULL,
    [MovementNo] NVARCHAR(MAX) NULL,
    [ReceivedBy] NVARCHAR(MAX) NULL,
    [ReceivedOn] DATETIME NULL CONSTRAINT [DF_Movements_ReceivedOn] DEFAULT (GETDATE()),
    [StatusId] INT NULL CONSTRAINT [DF_Movements_StatusId] DEFAULT (0),
    [ToStoreId] INT NULL CONSTRAINT [DF_Movements_ToStoreId] DEFAULT (0),
    CONSTRAINT [PK_Movements] PRIMARY KEY ([MoveId])
)
GO

CREATE TABLE [dbo].[NominalLedgers] (
    [NominalLedgerId] INT IDENTITY(1,1) NOT NULL,
    [AccountHeadId] INT NULL CONSTRAINT [DF_NominalLedgers_AccountHeadId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [NominalId] INT NULL CONSTRAINT [DF_NominalLedgers_NominalId] DEFAULT (0),
    CONSTRAINT [PK_NominalLedgers] PRIMARY KEY ([NominalLedgerId])
)
GO
-- Nominal ledgers, NominalId (and the key) as ValbeVan.Common.Enums.NominalLedgers, the value Accounts.NominalId is
-- written with; AccountHeadId as AccountHeads: the cash accounts are current assets (CashAccountGenerator), asset
-- accounts prepaid (GetAssetAccounts), fixed assets non-current, and 9 to 11 expense accounts (GetExpenseAccounts);
-- 13 Capital (head Capital) holds Main alone: no NominalLedgers member is a capital ledger, and each other ledger is
-- read as expense, revenue, asset, cash or liability lines (income statement, balance sheet, account lists)
SET IDENTITY_INSERT [dbo].[NominalLedgers] ON
INSERT INTO [dbo].[NominalLedgers] ([NominalLedgerId], [NominalId], [Description], [AccountHeadId]) VALUES (0, 0, 'FinanceExpenses', 5),
    (1, 1, 'DistributionExpenses', 5),
    (2, 2, 'CurrentAssets', 2),
    (3, 3, 'CurrentLiabilities', 6),
    (4, 4, 'PrepaidAccounts', 0),
    (5, 5, 'CostOfSales', 3),
    (7, 7, 'NoneCurrentAssets', 0),
    (8, 8, 'NoneCurrentLiabilities', 6),
    (9, 9, 'OperatingExpenses', 5),
    (10, 10, 'NonOperatingExpenses', 5),
    (11, 11, 'AdministrativeExpenses', 5),
    (12, 12, 'Revenue', 7),
    (13, 13, 'Capital', 1)
SET IDENTITY_INSERT [dbo].[NominalLedgers] OFF
GO

CREATE TABLE [dbo].[PaymentDates] (
    [JournalId] INT NOT NULL,
    [Date] DATETIME NOT NULL CONSTRAINT [DF_PaymentDates_Date] DEFAULT (GETDATE()),
    CONSTRAINT [PK_PaymentDates] PRIMARY KEY ([JournalId])
)
GO

CREATE TABLE [dbo].[PayrollAdjustments] (
    [AdjustmentId] INT IDENTITY(1,1) NOT NULL,
    [Credit] MONEY NULL CONSTRAINT [DF_PayrollAdjustments_Credit] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_PayrollAdjustments_Date] DEFAULT (GETDATE()),
    [Debit] MONEY NULL CONSTRAINT [DF_PayrollAdjustments_Debit] DEFAULT (0),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_PayrollAdjustments_EnteredOn] DEFAULT (GETDATE()),
    [Remarks] NVARCHAR(MAX) NULL,
    [StaffId] INT NULL CONSTRAINT [DF_PayrollAdjustments_StaffId] DEFAULT (0),
    CONSTRAINT [PK_PayrollAdjustments] PRIMARY KEY ([AdjustmentId])
)
GO

CREATE TABLE [dbo].[PayrollBanks] (
    [BankId] INT IDENTITY(1,1) NOT NULL,
    [Code] NVARCHAR(MAX) NULL,
    [Name] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_PayrollBanks_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_PayrollBanks] PRIMARY KEY ([BankId])
)
GO

CREATE TABLE [dbo].[Payrolls] (
    [PayrollId] INT NOT NULL,
    [ApprovedBy] NVARCHAR(MAX) NULL,
    -- set when the payroll is approved (Payrolls.Save and ApprovePayroll); NULL until then
    [ApprovedOn] DATETIME NULL,
    -- the month it pays, as Payroll.Description words it
    [Description] AS (CONCAT('Payroll for ', DATENAME(MONTH, [ValueDate]), ' ', DATENAME(YEAR, [ValueDate]))),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Payrolls_EnteredOn] DEFAULT (GETDATE()),
    [HideMiscAllowances] BIT NULL CONSTRAINT [DF_Payrolls_HideMiscAllowances] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_Payrolls_JournalId] DEFAULT (0),
    [StatusId] INT NULL CONSTRAINT [DF_Payrolls_StatusId] DEFAULT (0),
    [ValueDate] DATETIME NULL CONSTRAINT [DF_Payrolls_ValueDate] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Payrolls] PRIMARY KEY ([PayrollId])
)
GO

CREATE TABLE [dbo].[PayrollStaffs] (
    [StaffId] INT NOT NULL,
    [BankId] INT NOT NULL CONSTRAINT [DF_PayrollStaffs_BankId] DEFAULT (0),
    [AccountNo] VARCHAR(20) NOT NULL CONSTRAINT [DF_PayrollStaffs_AccountNo] DEFAULT (''),
    [GroupId] INT NOT NULL CONSTRAINT [DF_PayrollStaffs_GroupId] DEFAULT (0),
    [PensionManagerId] INT NULL,
    CONSTRAINT [PK_PayrollStaffs] PRIMARY KEY ([StaffId])
)
GO

CREATE TABLE [dbo].[Premiums] (
    [PremiumId] INT NOT NULL,
    [Description] VARCHAR(30) NOT NULL CONSTRAINT [DF_Premiums_Description] DEFAULT (''),
    [TypeId] INT NOT NULL CONSTRAINT [DF_Premiums_TypeId] DEFAULT (0),
    [IsTaxable] BIT NOT NULL CONSTRAINT [DF_Premiums_IsTaxable] DEFAULT (0),
    [IsPensionable] BIT NOT NULL CONSTRAINT [DF_Premiums_IsPensionable] DEFAULT (0),
    CONSTRAINT [PK_Premiums] PRIMARY KEY ([PremiumId])
)
GO

-- Premiums the code names: ids as ValbeVan.Common.Enums.Premiums, TypeId as PremiumTypes (Basic,
-- Allowance, Deduction); taxable: every pay premium, as Shared.CalculateTax counts them (the tax
-- engine leaves out 5 itself); pensionable: 1 and 2, the base of Shared.CalculatePension
INSERT INTO [dbo].[Premiums] ([PremiumId], [Description], [TypeId], [IsTaxable], [IsPensionable]) VALUES (0, 'Basic Allowance', 0, 1, 0),
    (1, 'Transport Allowance', 1, 1, 1),
    (2, 'Housing Allowance', 1, 1, 1),
    (3, 'Tax Deduction', 2, 0, 0),
    (4, 'Pension Deduction', 2, 0, 0),
    (5, 'Misc Allowances', 1, 1, 0),
    (6, 'Extra', 1, 1, 0),
    (7, 'Security Deposit', 2, 0, 0),
    (8, 'Contributions', 2, 0, 0)
GO

CREATE TABLE [dbo].[PriceProfileProducts] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [PreferredPrice] MONEY NULL CONSTRAINT [DF_PriceProfileProducts_PreferredPrice] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_PriceProfileProducts_ProductId] DEFAULT (0),
    [ProfileId] INT NULL CONSTRAINT [DF_PriceProfileProducts_ProfileId] DEFAULT (0),
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_PriceProfileProducts_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_PriceProfileProducts] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Qualifications] (
    [QualificationId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Qualifications] PRIMARY KEY ([QualificationId])
)
GO

CREATE TABLE [dbo].[Refunds] (
    [RefundId] INT IDENTITY(1,1) NOT NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Refunds_EnteredOn] DEFAULT (GETDATE()),
    [JournalId] INT NULL CONSTRAINT [DF_Refunds_JournalId] DEFAULT (0),
    [Net] MONEY NULL CONSTRAINT [DF_Refunds_Net] DEFAULT (0),
    [NetWithTax] MONEY NULL CONSTRAINT [DF_Refunds_NetWithTax] DEFAULT (0),
    [StatusId] INT NULL CONSTRAINT [DF_Refunds_StatusId] DEFAULT (0),
    [Tax] MONEY NULL CONSTRAINT [DF_Refunds_Tax] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_Refunds_TypeId] DEFAULT (0),
    CONSTRAINT [PK_Refunds] PRIMARY KEY ([RefundId])
)
GO

CREATE TABLE [dbo].[SalesDeliveries] (
    [JournalId] INT NOT NULL,
    [Delivered] BIT NOT NULL CONSTRAINT [DF_SalesDeliveries_Delivered] DEFAULT (0),
    [DeliveredOn] DATETIME NULL,
    [DeliveredBy] VARCHAR(50) NULL,
    CONSTRAINT [PK_SalesDeliveries] PRIMARY KEY ([JournalId])
)
GO

CREATE TABLE [dbo].[StaffLogs] (
    [LogId] INT IDENTITY(1,1) NOT NULL,
    [StaffId] INT NOT NULL CONSTRAINT [DF_StaffLogs_StaffId] DEFAULT (0),
    [CategoryId] INT NOT NULL CONSTRAINT [DF_StaffLogs_CategoryId] DEFAULT (0),
    [Description] VARCHAR(1050) NOT NULL CONSTRAINT [DF_StaffLogs_Description] DEFAULT (''),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_StaffLogs_EnteredOn] DEFAULT (GETDATE()),
    [EnteredBy] VARCHAR(70) NOT NULL CONSTRAINT [DF_StaffLogs_EnteredBy] DEFAULT (''),
    [Date] DATETIME NOT NULL CONSTRAINT [DF_StaffLogs_Date] DEFAULT (GETDATE()),
    CONSTRAINT [PK_StaffLogs] PRIMARY KEY ([LogId])
)
GO

CREATE TABLE [dbo].[StaffPremiums] (
    [StaffId] INT NOT NULL,
    [PremiumId] INT NOT NULL,
    [Credit] MONEY NOT NULL CONSTRAINT [DF_StaffPremiums_Credit] DEFAULT (0),
    [id] INT IDENTITY(1,1) NOT NULL,
    [Debit] MONEY NOT NULL CONSTRAINT [DF_StaffPremiums_Debit] DEFAULT (0),
    CONSTRAINT [PK_StaffPremiums] PRIMARY KEY ([StaffId], [PremiumId])
)
GO

CREATE TABLE [dbo].[StockAdjustments] (
    [StockAdjustmentId] INT IDENTITY(1,1) NOT NULL,
    [Remarks] NVARCHAR(MAX) NULL,
    [StockId] INT NULL CONSTRAINT [DF_StockAdjustments_StockId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_StockAdjustments_TypeId] DEFAULT (0),
    -- The cloud command sync (002 CommandSyncService) writes and checks each adjustment's UniqueKey.
    [UniqueKey] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_StockAdjustments] PRIMARY KEY ([StockAdjustmentId])
)
GO

CREATE TABLE [dbo].[StockAdjustmentTypes] (
    [TypeId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_StockAdjustmentTypes] PRIMARY KEY ([TypeId])
)
GO

CREATE TABLE [dbo].[StockTypes] (
    [TypeId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_StockTypes] PRIMARY KEY ([TypeId])
)
GO
-- Stock types, ids as ValbeVan.Common.Enums.StockTypes (the TypeId the code writes on Stocks; the
-- Stock Types lists, vw_StockInTypes/vw_StockOutTypes and the stock views name them from here); the
-- Stock Summary pivots by these names, its columns read into InventorySummary's members of the same name
SET IDENTITY_INSERT [dbo].[StockTypes] ON
INSERT INTO [dbo].[StockTypes] ([TypeId], [Description]) VALUES (0, 'Supply'),
    (1, 'Supply_Refund'),
    (2, 'Stock_Out'),
    (3, 'Stock_In'),
    (4, 'Sales'),
    (5, 'Sales_Refund'),
    (6, 'Adjust_In'),
    (7, 'Adjust_Out'),
    (8, 'Transfer_In'),
    (9, 'Transfer_Out'),
    (10, 'Production_Out'),
    (11, 'Service_Out'),
    (12, 'Incentive_In'),
    (13, 'Incentive_Out'),
    (14, 'Production_In'),
    (15, 'Packing_In'),
    (16, 'Packing_Out'),
    (17, 'Unpacking_In'),
    (18, 'Unpacking_Out'),
    (19, 'Gift_Out'),
    (20, 'Gift_In'),
    (21, 'Service_In'),
    (22, 'Combo_Out'),
    (23, 'Combo_In'),
    (24, 'ForwardingBalance'),
    (25, 'Samples_In'),
    (26, 'Samples_Out'),
    (27, 'ExpenseConsumableOut'),
    (28, 'ExpenseConsumableIn'),
    (30, 'Stock'),
    (31, 'Adjustment'),
    (32, 'Adjusted')
SET IDENTITY_INSERT [dbo].[StockTypes] OFF
GO

CREATE TABLE [dbo].[SupplierProducts] (
    [SupplierProductId] INT IDENTITY(1,1) NOT NULL,
    [ProductId] INT NULL CONSTRAINT [DF_SupplierProducts_ProductId] DEFAULT (0),
    [SupplierId] INT NULL CONSTRAINT [DF_SupplierProducts_SupplierId] DEFAULT (0),
    CONSTRAINT [PK_SupplierProducts] PRIMARY KEY ([SupplierProductId])
)
GO

CREATE TABLE [dbo].[Suppliers] (
    [SupplierId] INT NOT NULL,
    [Rep] NVARCHAR(MAX) NULL,
    -- A supplier row shares its transactor's id (the sync SQL and SupplierDialog key it so).
    [TransactorId] AS ([SupplierId]),
    CONSTRAINT [PK_Suppliers] PRIMARY KEY ([SupplierId])
)
GO

CREATE TABLE [dbo].[SupplyRefunds] (
    [SupplyRefundId] INT IDENTITY(1,1) NOT NULL,
    [Remarks] NVARCHAR(MAX) NULL,
    [StockId] INT NULL CONSTRAINT [DF_SupplyRefunds_StockId] DEFAULT (0),
    [ReturnedOn] DATETIME NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_SupplyRefunds] PRIMARY KEY ([SupplyRefundId])
)
GO

CREATE TABLE [dbo].[UserActivities] (
    [UserActivityId] INT IDENTITY(1,1) NOT NULL,
    [ActivityId] INT NULL CONSTRAINT [DF_UserActivities_ActivityId] DEFAULT (0),
    CONSTRAINT [PK_UserActivities] PRIMARY KEY ([UserActivityId])
)
GO

CREATE TABLE [dbo].[UserPriceProfiles] (
    [UserPriceProfileId] INT IDENTITY(1,1) NOT NULL,
    [ProfileId] INT NULL,
    CONSTRAINT [PK_UserPriceProfiles] PRIMARY KEY ([UserPriceProfileId])
)
GO

CREATE TABLE [dbo].[WageAdjustments] (
    [WageAdjustmentId] INT IDENTITY(1,1) NOT NULL,
    [AdjustmentId] INT NULL CONSTRAINT [DF_WageAdjustments_AdjustmentId] DEFAULT (0),
    [ItemId] INT NULL CONSTRAINT [DF_WageAdjustments_ItemId] DEFAULT (0),
    CONSTRAINT [PK_WageAdjustments] PRIMARY KEY ([WageAdjustmentId])
)
GO

CREATE TABLE [dbo].[WageItems] (
    [ItemId] INT IDENTITY(1,1) NOT NULL,
    [Credit] MONEY NOT NULL CONSTRAINT [DF_WageItems_Credit] DEFAULT (0),
    [Debit] MONEY NOT NULL CONSTRAINT [DF_WageItems_Debit] DEFAULT (0),
    [Remarks] VARCHAR(500) NOT NULL CONSTRAINT [DF_WageItems_Remarks] DEFAULT (''),
    [WageId] INT NOT NULL CONSTRAINT [DF_WageItems_WageId] DEFAULT (0),
    [ValueDate] DATETIME NOT NULL CONSTRAINT [DF_WageItems_ValueDate] DEFAULT (GETDATE()),
    [EnteredBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_WageItems_EnteredBy] DEFAULT (''),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_WageItems_EnteredOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_WageItems] PRIMARY KEY ([ItemId])
)
GO

CREATE TABLE [dbo].[WagePremiums] (
    [WagePremiumId] INT IDENTITY(1,1) NOT NULL,
    [ItemId] INT NULL CONSTRAINT [DF_WagePremiums_ItemId] DEFAULT (0),
    [PremiumId] INT NULL CONSTRAINT [DF_WagePremiums_PremiumId] DEFAULT (0),
    CONSTRAINT [PK_WagePremiums] PRIMARY KEY ([WagePremiumId])
)
GO

CREATE TABLE [dbo].[Wages] (
    [WageId] INT IDENTITY(1,1) NOT NULL,
    [PayrollId] INT NULL CONSTRAINT [DF_Wages_PayrollId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_Wages_StaffId] DEFAULT (0),
    CONSTRAINT [PK_Wages] PRIMARY KEY ([WageId])
)
GO

CREATE TABLE [dbo].[StaffLogCategories] (
    [CategoryId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_StaffLogCategories] PRIMARY KEY ([CategoryId])
)
GO

CREATE TABLE [dbo].[PointOfSales] (
    [PointOfSaleId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [SerialNo] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_PointOfSales_UpdatedOn] DEFAULT (GETDATE()),
    [UpdatedBy] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_PointOfSales] PRIMARY KEY ([PointOfSaleId])
)
GO

CREATE TABLE [dbo].[Transactors] (
    [TransactorId] INT IDENTITY(1,1) NOT NULL,
    [Address] NVARCHAR(MAX) NULL,
    [CustomerId] INT NULL CONSTRAINT [DF_Transactors_CustomerId] DEFAULT (0),
    [EmailAddress] NVARCHAR(MAX) NULL,
    [FirstName] NVARCHAR(MAX) NULL,
    -- the first and last names joined, as Staff.FullName joins them
    [FullName] AS (LTRIM(RTRIM(CONCAT([FirstName], ' ', [LastName])))),
    [LastActivityDate] DATETIME NULL CONSTRAINT [DF_Transactors_LastActivityDate] DEFAULT (GETDATE()),
    [LastName] NVARCHAR(MAX) NULL,
    [MobileNo] NVARCHAR(MAX) NULL,
    [StaffId] INT NULL CONSTRAINT [DF_Transactors_StaffId] DEFAULT (0),
    [TaxNumber] NVARCHAR(MAX) NULL,
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Transactors_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Transactors] PRIMARY KEY ([TransactorId])
)
GO

CREATE TABLE [dbo].[Categories] (
    [CategoryId] INT IDENTITY(1,1) NOT NULL,
    [DepartmentId] INT NULL CONSTRAINT [DF_Categories_DepartmentId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [Margin] MONEY NULL CONSTRAINT [DF_Categories_Margin] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    [CategoryUId] AS ([UniversalId]),
    CONSTRAINT [PK_Categories] PRIMARY KEY ([CategoryId])
)
GO

CREATE TABLE [dbo].[Manufacturers] (
    [ManufacturerId] INT IDENTITY(1,1) NOT NULL,
    [Name] NVARCHAR(MAX) NULL,
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Manufacturers_UpdatedOn] DEFAULT (GETDATE()),
    [ManufacturerUId] AS ([UniversalId]),
    CONSTRAINT [PK_Manufacturers] PRIMARY KEY ([ManufacturerId])
)
GO

CREATE TABLE [dbo].[Designations] (
    [DesignationId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [UniversalId] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Designations] PRIMARY KEY ([DesignationId])
)
GO

CREATE TABLE [dbo].[WageFreeDays] (
    [WageFreeDayId] INT IDENTITY(1,1) NOT NULL,
    [FreeDayId] INT NULL CONSTRAINT [DF_WageFreeDays_FreeDayId] DEFAULT (0),
    [ItemId] INT NULL CONSTRAINT [DF_WageFreeDays_ItemId] DEFAULT (0),
    [WageItemId] INT NULL CONSTRAINT [DF_WageFreeDays_WageItemId] DEFAULT (0),
    CONSTRAINT [PK_WageFreeDays] PRIMARY KEY ([WageFreeDayId])
)
GO

CREATE TABLE [dbo].[OnlineUsers] (
    [OnlineUserId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_OnlineUsers] PRIMARY KEY ([OnlineUserId])
)
GO

CREATE TABLE [dbo].[Locations] (
    [LocationId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [LocationGroupId] INT NULL,
    [StoreId] INT NULL CONSTRAINT [DF_Locations_StoreId] DEFAULT (0),
    CONSTRAINT [PK_Locations] PRIMARY KEY ([LocationId])
)
GO

CREATE TABLE [dbo].[LocationGroups] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] VARCHAR(50) NOT NULL,
    [StoreId] INT NOT NULL,
    CONSTRAINT [PK_LocationGroups] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ProductLocations] (
    [ProductLocationId] INT IDENTITY(1,1) NOT NULL,
    [LocationId] INT NULL CONSTRAINT [DF_ProductLocations_LocationId] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_ProductLocations_ProductId] DEFAULT (0),
    CONSTRAINT [PK_ProductLocations] PRIMARY KEY ([ProductLocationId])
)
GO

CREATE TABLE [dbo].[PaymentExtras] (
    [PaymentExtraId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_PaymentExtras] PRIMARY KEY ([PaymentExtraId])
)
GO

CREATE TABLE [dbo].[PayrollExemptions] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_PayrollExemptions_Date] DEFAULT (GETDATE()),
    [Description] NVARCHAR(MAX) NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_PayrollExemptions_EnteredOn] DEFAULT (GETDATE()),
    [StaffId] INT NULL CONSTRAINT [DF_PayrollExemptions_StaffId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_PayrollExemptions_TypeId] DEFAULT (0),
    CONSTRAINT [PK_PayrollExemptions] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[WageExemptions] (
    [WageExemptionId] INT IDENTITY(1,1) NOT NULL,
    [ExemptionId] INT NULL CONSTRAINT [DF_WageExemptions_ExemptionId] DEFAULT (0),
    [ItemId] INT NULL CONSTRAINT [DF_WageExemptions_ItemId] DEFAULT (0),
    [PayrollExemptionId] INT NULL CONSTRAINT [DF_WageExemptions_PayrollExemptionId] DEFAULT (0),
    [WageItemId] INT NULL CONSTRAINT [DF_WageExemptions_WageItemId] DEFAULT (0),
    CONSTRAINT [PK_WageExemptions] PRIMARY KEY ([WageExemptionId])
)
GO

CREATE TABLE [dbo].[Departments] (
    [DepartmentId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Margin] MONEY NULL CONSTRAINT [DF_Departments_Margin] DEFAULT (0),
    [Taxable] BIT NULL CONSTRAINT [DF_Departments_Taxable] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    [DepartmentUId] AS ([UniversalId]),
    CONSTRAINT [PK_Departments] PRIMARY KEY ([DepartmentId])
)
GO

CREATE TABLE [dbo].[Currencies] (
    [CurrencyId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_Currencies] PRIMARY KEY ([CurrencyId])
)
GO

CREATE TABLE [dbo].[Genders] (
    [GenderId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Genders] PRIMARY KEY ([GenderId])
)
GO
-- Genders, ids as ValbeVan.Common.Enums.Gender (Guests.GenderId, Patients.GenderId)
SET IDENTITY_INSERT [dbo].[Genders] ON
INSERT INTO [dbo].[Genders] ([GenderId], [Description]) VALUES (0, 'Male'),
    (1, 'Female'),
    (3, 'Unknown')
SET IDENTITY_INSERT [dbo].[Genders] OFF
GO

CREATE TABLE [dbo].[Genotypes] (
    [GenotypeId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Genotypes] PRIMARY KEY ([GenotypeId])
)
GO
-- Genotypes, ids as ValbeVan.Common.Enums.Genotype (Patients.GenotypeId)
SET IDENTITY_INSERT [dbo].[Genotypes] ON
INSERT INTO [dbo].[Genotypes] ([GenotypeId], [Description]) VALUES (0, 'Unknown'),
    (1, 'AA'),
    (2, 'AS'),
    (3, 'SS')
SET IDENTITY_INSERT [dbo].[Genotypes] OFF
GO

CREATE TABLE [dbo].[BloodGroups] (
    [BloodGroupId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_BloodGroups] PRIMARY KEY ([BloodGroupId])
)
GO
-- Blood groups, ids as ValbeVan.Common.Enums.BloodGroup (Patients.BloodGroupId)
SET IDENTITY_INSERT [dbo].[BloodGroups] ON
INSERT INTO [dbo].[BloodGroups] ([BloodGroupId], [Description]) VALUES (0, 'Unknown'),
    (1, 'APositive'),
    (2, 'ANegative'),
    (3, 'ABPositive'),
    (4, 'ABNegative'),
    (5, 'BPositive'),
    (6, 'BNegative'),
    (7, 'OPositive'),
    (8, 'ONegative')
SET IDENTITY_INSERT [dbo].[BloodGroups] OFF
GO

CREATE TABLE [dbo].[Maritals] (
    [MaritalId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Maritals] PRIMARY KEY ([MaritalId])
)
GO
-- Marital status, ids as ValbeVan.Common.Enums.Marital (Patients.MaritalId)
SET IDENTITY_INSERT [dbo].[Maritals] ON
INSERT INTO [dbo].[Maritals] ([MaritalId], [Description]) VALUES (0, 'Single'),
    (1, 'Married'),
    (2, 'Separated'),
    (3, 'Divorced'),
    (4, 'Widowed')
SET IDENTITY_INSERT [dbo].[Maritals] OFF
GO

CREATE TABLE [dbo].[Notifications] (
    [NotificationId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_Notifications] PRIMARY KEY ([NotificationId])
)
GO

CREATE TABLE [dbo].[DelistedReItems] (
    [DelistedReItemId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_DelistedReItems] PRIMARY KEY ([DelistedReItemId])
)
GO

CREATE TABLE [dbo].[Disbursements] (
    [DisbursementId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_Disbursements] PRIMARY KEY ([DisbursementId])
)
GO

CREATE TABLE [dbo].[LoyaltyCodes] (
    [LoyaltyCodeId] INT IDENTITY(1,1) NOT NULL,
    [Code] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_LoyaltyCodes] PRIMARY KEY ([LoyaltyCodeId])
)
GO

CREATE TABLE [dbo].[Prints] (
    [PrintId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_Prints] PRIMARY KEY ([PrintId])
)
GO

CREATE TABLE [dbo].[Consents] (
    [Id] INT NOT NULL,
    [Bin] VARBINARY(MAX) NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_Consents_Date] DEFAULT (GETDATE()),
    [Serial] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Consents] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[PendingStockMargins] (
    [PendingStockMarginId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_PendingStockMargins] PRIMARY KEY ([PendingStockMarginId])
)
GO

CREATE TABLE [dbo].[PriceGroups] (
    [PriceGroupId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_PriceGroups] PRIMARY KEY ([PriceGroupId])
)
GO

CREATE TABLE [dbo].[PriceGroupItems] (
    [PriceGroupItemId] INT IDENTITY(1,1) NOT NULL,
    [ProductId] INT NULL CONSTRAINT [DF_PriceGroupItems_ProductId] DEFAULT (0),
    CONSTRAINT [PK_PriceGroupItems] PRIMARY KEY ([PriceGroupItemId])
)
GO

CREATE TABLE [dbo].[PriceGroupProducts] (
    [PriceGroupProductId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_PriceGroupProducts] PRIMARY KEY ([PriceGroupProductId])
)
GO

CREATE TABLE [dbo].[CreditTransactions] (
    [CreditTransactionId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_CreditTransactions] PRIMARY KEY ([CreditTransactionId])
)
GO

CREATE TABLE [dbo].[RefundLogs] (
    [RefundLogId] INT IDENTITY(1,1) NOT NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_RefundLogs_EnteredOn] DEFAULT (GETDATE()),
    [RefundId] INT NULL CONSTRAINT [DF_RefundLogs_RefundId] DEFAULT (0),
    [StatusId] INT NULL CONSTRAINT [DF_RefundLogs_StatusId] DEFAULT (0),
    CONSTRAINT [PK_RefundLogs] PRIMARY KEY ([RefundLogId])
)
GO

CREATE TABLE [dbo].[ExpenseSummaries] (
    [ExpenseSummaryId] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_ExpenseSummaries_Amount] DEFAULT (0),
    [AverageCost] MONEY NULL CONSTRAINT [DF_ExpenseSummaries_AverageCost] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [Quantity] FLOAT NULL CONSTRAINT [DF_ExpenseSummaries_Quantity] DEFAULT (0),
    CONSTRAINT [PK_ExpenseSummaries] PRIMARY KEY ([ExpenseSummaryId])
)
GO

CREATE TABLE [dbo].[RefundItems] (
    [ItemId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Discount] MONEY NULL CONSTRAINT [DF_RefundItems_Discount] DEFAULT (0),
    [DisplayQuantity] FLOAT NULL CONSTRAINT [DF_RefundItems_DisplayQuantity] DEFAULT (0),
    [Gross] MONEY NULL CONSTRAINT [DF_RefundItems_Gross] DEFAULT (0),
    [Net] MONEY NULL CONSTRAINT [DF_RefundItems_Net] DEFAULT (0),
    [PercentageDiscount] MONEY NULL CONSTRAINT [DF_RefundItems_PercentageDiscount] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_RefundItems_Price] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_RefundItems_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_RefundItems_Quantity] DEFAULT (0),
    [RefundId] INT NULL CONSTRAINT [DF_RefundItems_RefundId] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_RefundItems_StockId] DEFAULT (0),
    [Tax] MONEY NULL CONSTRAINT [DF_RefundItems_Tax] DEFAULT (0),
    CONSTRAINT [PK_RefundItems] PRIMARY KEY ([ItemId])
)
GO

CREATE TABLE [dbo].[ServiceSales] (
    [ServiceSaleId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_ServiceSales] PRIMARY KEY ([ServiceSaleId])
)
GO

CREATE TABLE [dbo].[StockWholeSales] (
    [StockWholeSaleId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Price] MONEY NULL CONSTRAINT [DF_StockWholeSales_Price] DEFAULT (0),
    [Quantity] FLOAT NULL,
    [StockId] INT NULL CONSTRAINT [DF_StockWholeSales_StockId] DEFAULT (0),
    [WholeSaleId] INT NULL CONSTRAINT [DF_StockWholeSales_WholeSaleId] DEFAULT (0),
    CONSTRAINT [PK_StockWholeSales] PRIMARY KEY ([StockWholeSaleId])
)
GO

CREATE TABLE [dbo].[AccountHeads] (
    [AccountHeadId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_AccountHeads] PRIMARY KEY ([AccountHeadId])
)
GO
-- Account heads, ids as ValbeVan.Common.Enums.AccountHeads (NominalLedgers.AccountHeadId; the balance sheet and
-- income statement select the ledger lines by them)
SET IDENTITY_INSERT [dbo].[AccountHeads] ON
INSERT INTO [dbo].[AccountHeads] ([AccountHeadId], [Description]) VALUES (0, 'Assets'),
    (1, 'Capital'),
    (2, 'Cash'),
    (3, 'DirectCost'),
    (4, 'Equity'),
    (5, 'Expenses'),
    (6, 'Liabilities'),
    (7, 'Revenue')
SET IDENTITY_INSERT [dbo].[AccountHeads] OFF
GO

CREATE TABLE [dbo].[Accounts] (
    [AccountId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [NominalId] INT NULL CONSTRAINT [DF_Accounts_NominalId] DEFAULT (0),
    [NominalLedgerId] INT NULL CONSTRAINT [DF_Accounts_NominalLedgerId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_Accounts_TypeId] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Accounts] PRIMARY KEY ([AccountId])
)
GO

CREATE TABLE [dbo].[TranxSummaries] (
    [TranxSummaryId] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_TranxSummaries_Amount] DEFAULT (0),
    [BankPayment] MONEY NULL CONSTRAINT [DF_TranxSummaries_BankPayment] DEFAULT (0),
    [CardPayment] MONEY NULL CONSTRAINT [DF_TranxSummaries_CardPayment] DEFAULT (0),
    [Cash] MONEY NULL CONSTRAINT [DF_TranxSummaries_Cash] DEFAULT (0),
    [CashPayment] MONEY NULL CONSTRAINT [DF_TranxSummaries_CashPayment] DEFAULT (0),
    [ChequePayment] MONEY NULL CONSTRAINT [DF_TranxSummaries_ChequePayment] DEFAULT (0),
    [CreditPayment] MONEY NULL CONSTRAINT [DF_TranxSummaries_CreditPayment] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [WebPayment] MONEY NULL CONSTRAINT [DF_TranxSummaries_WebPayment] DEFAULT (0),
    CONSTRAINT [PK_TranxSummaries] PRIMARY KEY ([TranxSummaryId])
)
GO

CREATE TABLE [dbo].[PaymentSummaries] (
    [PaymentSummaryId] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_PaymentSummaries_Amount] DEFAULT (0),
    [Type] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_PaymentSummaries] PRIMARY KEY ([PaymentSummaryId])
)
GO

CREATE TABLE [dbo].[Margins] (
    [MarginId] INT IDENTITY(1,1) NOT NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_Margins_Cost] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_Margins_ProductId] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_Margins_StockId] DEFAULT (0),
    [StockIn] FLOAT NULL CONSTRAINT [DF_Margins_StockIn] DEFAULT (0),
    [StockInId] INT NULL CONSTRAINT [DF_Margins_StockInId] DEFAULT (0),
    [StockOut] FLOAT NULL CONSTRAINT [DF_Margins_StockOut] DEFAULT (0),
    CONSTRAINT [PK_Margins] PRIMARY KEY ([MarginId])
)
GO

CREATE TABLE [dbo].[CreditAuthorizers] (
    [CreditAuthorizerId] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NULL CONSTRAINT [DF_CreditAuthorizers_JournalId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_CreditAuthorizers_StaffId] DEFAULT (0),
    CONSTRAINT [PK_CreditAuthorizers] PRIMARY KEY ([CreditAuthorizerId])
)
GO

CREATE TABLE [dbo].[WatchlistAuthorizers] (
    [WatchlistAuthorizerId] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NULL CONSTRAINT [DF_WatchlistAuthorizers_JournalId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_WatchlistAuthorizers_StaffId] DEFAULT (0),
    CONSTRAINT [PK_WatchlistAuthorizers] PRIMARY KEY ([WatchlistAuthorizerId])
)
GO

CREATE TABLE [dbo].[Installments] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_Installments_Amount] DEFAULT (0),
    [DueDate] DATETIME NULL CONSTRAINT [DF_Installments_DueDate] DEFAULT (GETDATE()),
    [PaymentPlanId] INT NULL CONSTRAINT [DF_Installments_PaymentPlanId] DEFAULT (0),
    CONSTRAINT [PK_Installments] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[PaymentPlans] (
    [PaymentPlanId] INT IDENTITY(1,1) NOT NULL,
    [CustomerId] INT NULL CONSTRAINT [DF_PaymentPlans_CustomerId] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_PaymentPlans_Date] DEFAULT (GETDATE()),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [IntervalId] INT NULL CONSTRAINT [DF_PaymentPlans_IntervalId] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_PaymentPlans_JournalId] DEFAULT (0),
    [StartDate] DATETIME NULL CONSTRAINT [DF_PaymentPlans_StartDate] DEFAULT (GETDATE()),
    CONSTRAINT [PK_PaymentPlans] PRIMARY KEY ([PaymentPlanId])
)
GO

CREATE TABLE [dbo].[ProductRankings] (
    [ProductRankingId] INT IDENTITY(1,1) NOT NULL,
    [Category] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Discount] MONEY NULL CONSTRAINT [DF_ProductRankings_Discount] DEFAULT (0),
    [Gross] MONEY NULL CONSTRAINT [DF_ProductRankings_Gross] DEFAULT (0),
    [Manufacturer] NVARCHAR(MAX) NULL,
    [MarkUp] MONEY NULL CONSTRAINT [DF_ProductRankings_MarkUp] DEFAULT (0),
    [Net] MONEY NULL CONSTRAINT [DF_ProductRankings_Net] DEFAULT (0),
    [Profit] MONEY NULL CONSTRAINT [DF_ProductRankings_Profit] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ProductRankings_Quantity] DEFAULT (0),
    [TotalCost] MONEY NULL CONSTRAINT [DF_ProductRankings_TotalCost] DEFAULT (0),
    CONSTRAINT [PK_ProductRankings] PRIMARY KEY ([ProductRankingId])
)
GO

CREATE TABLE [dbo].[Presales] (
    [PresaleId] INT IDENTITY(1,1) NOT NULL,
    [Category] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Discount] MONEY NULL CONSTRAINT [DF_Presales_Discount] DEFAULT (0),
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Presales_EnteredOn] DEFAULT (GETDATE()),
    [Gross] MONEY NULL CONSTRAINT [DF_Presales_Gross] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_Presales_JournalId] DEFAULT (0),
    [Manufacturer] NVARCHAR(MAX) NULL,
    [MarkUp] MONEY NULL CONSTRAINT [DF_Presales_MarkUp] DEFAULT (0),
    [Net] MONEY NULL CONSTRAINT [DF_Presales_Net] DEFAULT (0),
    [Preseller] NVARCHAR(MAX) NULL,
    [Price] MONEY NULL CONSTRAINT [DF_Presales_Price] DEFAULT (0),
    [Profit] MONEY NULL CONSTRAINT [DF_Presales_Profit] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_Presales_Quantity] DEFAULT (0),
    [ReceiptNo] NVARCHAR(MAX) NULL,
    [Staff] NVARCHAR(MAX) NULL,
    [TotalCost] MONEY NULL CONSTRAINT [DF_Presales_TotalCost] DEFAULT (0),
    CONSTRAINT [PK_Presales] PRIMARY KEY ([PresaleId])
)
GO

CREATE TABLE [dbo].[StockAges] (
    [StockAgeId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_StockAges] PRIMARY KEY ([StockAgeId])
)
GO

CREATE TABLE [dbo].[OutletLoyalBalances] (
    [OutletLoyalBalanceId] INT IDENTITY(1,1) NOT NULL,
    [Balance] MONEY NULL,
    -- The customer's universal id (Transactors.UniversalId), as every writer stores it (sync, data migration).
    [CustomerId] NVARCHAR(50) NULL,
    [OutletId] INT NULL,
    CONSTRAINT [PK_OutletLoyalBalances] PRIMARY KEY ([OutletLoyalBalanceId])
)
GO

-- Other outlets' ledger and transactor balances, as the sync downloads them from the cloud's LedgerBalances and
-- TransactorBalances (002 BalanceSyncService), keyed as OutletLoyalBalances; Id is the account's or transactor's universal id.
CREATE TABLE [dbo].[OutletLedgerBalances] (
    [OutletLedgerBalanceId] INT IDENTITY(1,1) NOT NULL,
    [OutletId] INT NULL,
    [Id] NVARCHAR(50) NULL,
    [Credit] MONEY NULL,
    [Debit] MONEY NULL,
    [Balance] MONEY NULL,
    [ReverseBal] MONEY NULL,
    [Date] DATETIME NULL,
    CONSTRAINT [PK_OutletLedgerBalances] PRIMARY KEY ([OutletLedgerBalanceId])
)
GO

CREATE TABLE [dbo].[OutletTransactorBalances] (
    [OutletTransactorBalanceId] INT IDENTITY(1,1) NOT NULL,
    [OutletId] INT NULL,
    [Id] NVARCHAR(50) NULL,
    [Credit] MONEY NULL,
    [Debit] MONEY NULL,
    [Balance] MONEY NULL,
    [Receivable] MONEY NULL,
    [Payable] MONEY NULL,
    [Date] DATETIME NULL,
    [LastActivityDate] DATETIME NULL,
    CONSTRAINT [PK_OutletTransactorBalances] PRIMARY KEY ([OutletTransactorBalanceId])
)
GO

CREATE TABLE [dbo].[UniversalLoyalBalances] (
    [UniversalLoyalBalanceId] INT IDENTITY(1,1) NOT NULL,
    [FullName] NVARCHAR(MAX) NULL,
    [Tags] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_UniversalLoyalBalances] PRIMARY KEY ([UniversalLoyalBalanceId])
)
GO

CREATE TABLE [dbo].[PendingOutletTransfers] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Ref] NVARCHAR(MAX) NULL,
    [Script] NVARCHAR(MAX) NULL,
    -- the cloud query's date and SyncPayloadType, as 002 OutletTransferDownloadState stores them
    [Date] DATETIME NOT NULL CONSTRAINT [DF_PendingOutletTransfers_Date] DEFAULT (GETDATE()),
    [PayloadType] INT NOT NULL CONSTRAINT [DF_PendingOutletTransfers_PayloadType] DEFAULT (0),
    CONSTRAINT [PK_PendingOutletTransfers] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Beacons] (
    [Id] INT NOT NULL,
    CONSTRAINT [PK_Beacons] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Orders] (
    [OrderId] INT IDENTITY(1,1) NOT NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Orders_EnteredOn] DEFAULT (GETDATE()),
    [OrderNo] NVARCHAR(MAX) NULL,
    [Remarks] NVARCHAR(MAX) NULL,
    [StatusId] INT NULL CONSTRAINT [DF_Orders_StatusId] DEFAULT (0),
    [SuppliedBy] NVARCHAR(MAX) NULL,
    [SuppliedOn] DATETIME NULL,
    CONSTRAINT [PK_Orders] PRIMARY KEY ([OrderId])
)
GO

CREATE TABLE [dbo].[CustomerExpenses] (
    [ExpenseJournalId] INT NOT NULL,
    [CreditJournalId] INT NOT NULL,
    CONSTRAINT [PK_CustomerExpenses] PRIMARY KEY ([ExpenseJournalId], [CreditJournalId])
)
GO

CREATE TABLE [dbo].[OutletTransferItems] (
    [OutletTransferItemId] INT IDENTITY(1,1) NOT NULL,
    [StockId] INT NULL CONSTRAINT [DF_OutletTransferItems_StockId] DEFAULT (0),
    [TransferId] INT NULL CONSTRAINT [DF_OutletTransferItems_TransferId] DEFAULT (0),
    CONSTRAINT [PK_OutletTransferItems] PRIMARY KEY ([OutletTransferItemId])
)
GO

CREATE TABLE [dbo].[Services] (
    [ServiceId] INT IDENTITY(1,1) NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Services_Active] DEFAULT (0),
    [Code] NVARCHAR(MAX) NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_Services_Cost] DEFAULT (0),
    [DepartmentId] INT NULL CONSTRAINT [DF_Services_DepartmentId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [Price] MONEY NULL CONSTRAINT [DF_Services_Price] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Services_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Services] PRIMARY KEY ([ServiceId])
)
GO

CREATE TABLE [dbo].[ServiceProducts] (
    [ServiceProductId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [ProductId] INT NULL CONSTRAINT [DF_ServiceProducts_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ServiceProducts_Quantity] DEFAULT (0),
    [ServiceId] INT NULL CONSTRAINT [DF_ServiceProducts_ServiceId] DEFAULT (0),
    CONSTRAINT [PK_ServiceProducts] PRIMARY KEY ([ServiceProductId])
)
GO

CREATE TABLE [dbo].[StockUnits] (
    [StockUnitId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_StockUnits] PRIMARY KEY ([StockUnitId])
)
GO

CREATE TABLE [dbo].[StoreStockUnits] (
    [StoreStockUnitId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_StoreStockUnits] PRIMARY KEY ([StoreStockUnitId])
)
GO

CREATE TABLE [dbo].[OutletStockUnits] (
    [OutletStockUnitId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_OutletStockUnits] PRIMARY KEY ([OutletStockUnitId])
)
GO

CREATE TABLE [dbo].[StaffScores] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Approved] BIT NULL CONSTRAINT [DF_StaffScores_Approved] DEFAULT (0),
    [ApprovedBy] NVARCHAR(MAX) NULL,
    [ApprovedOn] DATETIME NULL,
    [CreditCount] INT NULL CONSTRAINT [DF_StaffScores_CreditCount] DEFAULT (0),
    [CreditValue] INT NULL CONSTRAINT [DF_StaffScores_CreditValue] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_StaffScores_Date] DEFAULT (GETDATE()),
    [DebitCount] INT NULL CONSTRAINT [DF_StaffScores_DebitCount] DEFAULT (0),
    [DebitValue] INT NULL CONSTRAINT [DF_StaffScores_DebitValue] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [Ref] NVARCHAR(MAX) NULL,
    [StaffId] INT NULL CONSTRAINT [DF_StaffScores_StaffId] DEFAULT (0),
    CONSTRAINT [PK_StaffScores] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[IncentiveStocks] (
    [IncentiveStockId] INT IDENTITY(1,1) NOT NULL,
    [IncentiveId] INT NULL CONSTRAINT [DF_IncentiveStocks_IncentiveId] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_IncentiveStocks_StockId] DEFAULT (0),
    CONSTRAINT [PK_IncentiveStocks] PRIMARY KEY ([IncentiveStockId])
)
GO

CREATE TABLE [dbo].[AssetCategories] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_AssetCategories] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[LabTests] (
    [Id] INT NOT NULL,
    CONSTRAINT [PK_LabTests] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[SupplierOrders] (
    [SupplierOrderId] INT IDENTITY(1,1) NOT NULL,
    [OrderId] INT NULL CONSTRAINT [DF_SupplierOrders_OrderId] DEFAULT (0),
    [SupplierId] INT NULL CONSTRAINT [DF_SupplierOrders_SupplierId] DEFAULT (0),
    [InvoiceId] INT NULL,
    CONSTRAINT [PK_SupplierOrders] PRIMARY KEY ([SupplierOrderId])
)
GO

CREATE TABLE [dbo].[OutletOrders] (
    [OutletOrderId] INT IDENTITY(1,1) NOT NULL,
    [OutletId] INT NULL CONSTRAINT [DF_OutletOrders_OutletId] DEFAULT (0),
    [OrderId] INT NULL,
    CONSTRAINT [PK_OutletOrders] PRIMARY KEY ([OutletOrderId])
)
GO

CREATE TABLE [dbo].[CashFlows] (
    [CashFlowId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_CashFlows] PRIMARY KEY ([CashFlowId])
)
GO

CREATE TABLE [dbo].[CashFlowSummaries] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Balance] MONEY NULL CONSTRAINT [DF_CashFlowSummaries_Balance] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [TotalCredit] MONEY NULL CONSTRAINT [DF_CashFlowSummaries_TotalCredit] DEFAULT (0),
    [TotalDebit] MONEY NULL CONSTRAINT [DF_CashFlowSummaries_TotalDebit] DEFAULT (0),
    CONSTRAINT [PK_CashFlowSummaries] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[TrialBalanceItems] (
    [TrialBalanceItemId] INT IDENTITY(1,1) NOT NULL,
    [Account] NVARCHAR(MAX) NULL,
    [Balance] MONEY NULL CONSTRAINT [DF_TrialBalanceItems_Balance] DEFAULT (0),
    [NominalLedger] NVARCHAR(MAX) NULL,
    [TotalCredit] MONEY NULL CONSTRAINT [DF_TrialBalanceItems_TotalCredit] DEFAULT (0),
    [TotalDebit] MONEY NULL CONSTRAINT [DF_TrialBalanceItems_TotalDebit] DEFAULT (0),
    CONSTRAINT [PK_TrialBalanceItems] PRIMARY KEY ([TrialBalanceItemId])
)
GO

CREATE TABLE [dbo].[ExpiryDates] (
    [ExpiryDateId] INT IDENTITY(1,1) NOT NULL,
    [Batch] NVARCHAR(MAX) NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_ExpiryDates_Date] DEFAULT (GETDATE()),
    [StockId] INT NULL CONSTRAINT [DF_ExpiryDates_StockId] DEFAULT (0),
    CONSTRAINT [PK_ExpiryDates] PRIMARY KEY ([ExpiryDateId])
)
GO

CREATE TABLE [dbo].[AccountItems] (
    [ItemId] INT IDENTITY(1,1) NOT NULL,
    [Description] VARCHAR(50) NOT NULL CONSTRAINT [DF_AccountItems_Description] DEFAULT (''),
    [TypeId] INT NOT NULL CONSTRAINT [DF_AccountItems_TypeId] DEFAULT (0),
    [UniversalId] VARCHAR(20) NOT NULL CONSTRAINT [DF_AccountItems_UniversalId] DEFAULT (''),
    CONSTRAINT [PK_AccountItems] PRIMARY KEY ([ItemId])
)
GO

CREATE TABLE [dbo].[OldStockInItems] (
    [OldStockInItemId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_OldStockInItems] PRIMARY KEY ([OldStockInItemId])
)
GO

CREATE TABLE [dbo].[OldAvailableStocks] (
    [OldAvailableStockId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_OldAvailableStocks] PRIMARY KEY ([OldAvailableStockId])
)
GO

CREATE TABLE [dbo].[OldAvailableSupplies] (
    [OldAvailableSupplyId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_OldAvailableSupplies] PRIMARY KEY ([OldAvailableSupplyId])
)
GO

CREATE TABLE [dbo].[ExpiringProducts] (
    [ExpiringProductId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_ExpiringProducts] PRIMARY KEY ([ExpiringProductId])
)
GO

CREATE TABLE [dbo].[StoreProducts] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [ProductId] INT NULL CONSTRAINT [DF_StoreProducts_ProductId] DEFAULT (0),
    [ReorderQuantity] INT NULL CONSTRAINT [DF_StoreProducts_ReorderQuantity] DEFAULT (0),
    [ShelfCapacity] INT NULL CONSTRAINT [DF_StoreProducts_ShelfCapacity] DEFAULT (0),
    [StoreId] INT NULL CONSTRAINT [DF_StoreProducts_StoreId] DEFAULT (0),
    [TransferFactor] INT NULL CONSTRAINT [DF_StoreProducts_TransferFactor] DEFAULT (0),
    CONSTRAINT [PK_StoreProducts] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StoreRequests] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [FromStoreId] INT NULL CONSTRAINT [DF_StoreRequests_FromStoreId] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_StoreRequests_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_StoreRequests_Quantity] DEFAULT (0),
    [ToStoreId] INT NULL CONSTRAINT [DF_StoreRequests_ToStoreId] DEFAULT (0),
    CONSTRAINT [PK_StoreRequests] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[OutletStocks] (
    [OutletStockId] INT IDENTITY(1,1) NOT NULL,
    [DailyRate] MONEY NULL,
    [OutletId] INT NULL,
    -- The product's universal id (Products.UniversalId), as every writer stores it (sync, SqlFactory).
    [ProductId] VARCHAR(20) NULL,
    [Quantity] MONEY NULL,
    CONSTRAINT [PK_OutletStocks] PRIMARY KEY ([OutletStockId])
)
GO

CREATE TABLE [dbo].[RoomTypes] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Code] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Price] MONEY NULL CONSTRAINT [DF_RoomTypes_Price] DEFAULT (0),
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_RoomTypes_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_RoomTypes] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ReservedRoomLogs] (
    [ReservedRoomLogId] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_ReservedRoomLogs_Date] DEFAULT (GETDATE()),
    [ReservedRoomId] INT NULL CONSTRAINT [DF_ReservedRoomLogs_ReservedRoomId] DEFAULT (0),
    [Status] INT NULL CONSTRAINT [DF_ReservedRoomLogs_Status] DEFAULT (0),
    [Username] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_ReservedRoomLogs] PRIMARY KEY ([ReservedRoomLogId])
)
GO

CREATE TABLE [dbo].[Reservations] (
    [Id] INT NOT NULL,
    [CheckIn] DATETIME NULL CONSTRAINT [DF_Reservations_CheckIn] DEFAULT (GETDATE()),
    [CheckOut] DATETIME NULL CONSTRAINT [DF_Reservations_CheckOut] DEFAULT (GETDATE()),
    -- A reservation shares its journal's id (Journal.Reservation keys it so).
    [JournalId] AS ([Id]),
    -- the nights between the dates (ReservationCart sets CheckOut NoOfNights days after CheckIn)
    [NoOfNights] AS (CAST(DATEDIFF(DAY, [CheckIn], [CheckOut]) AS FLOAT)),
    CONSTRAINT [PK_Reservations] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ReservedRoomJournals] (
    [ReservedRoomJournalId] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NULL CONSTRAINT [DF_ReservedRoomJournals_JournalId] DEFAULT (0),
    [ReservedRoomId] INT NULL CONSTRAINT [DF_ReservedRoomJournals_ReservedRoomId] DEFAULT (0),
    CONSTRAINT [PK_ReservedRoomJournals] PRIMARY KEY ([ReservedRoomJournalId])
)
GO

CREATE TABLE [dbo].[StockCountItems] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [ProductId] INT NULL CONSTRAINT [DF_StockCountItems_ProductId] DEFAULT (0),
    [InitialStock] MONEY NULL,
    [SessionId] INT NULL,
    CONSTRAINT [PK_StockCountItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ProductFormulaMaterials] (
    [MaterialId] INT NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [FormulaId] INT NOT NULL CONSTRAINT [DF_ProductFormulaMaterials_FormulaId] DEFAULT (0),
    [ProductFormulaId] INT NULL CONSTRAINT [DF_ProductFormulaMaterials_ProductFormulaId] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_ProductFormulaMaterials_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ProductFormulaMaterials_Quantity] DEFAULT (0),
    CONSTRAINT [PK_ProductFormulaMaterials] PRIMARY KEY ([FormulaId], [MaterialId])
)
GO

CREATE TABLE [dbo].[ProductFormulas] (
    [Id] INT NOT NULL,
    [ProductId] INT NULL CONSTRAINT [DF_ProductFormulas_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ProductFormulas_Quantity] DEFAULT (0),
    CONSTRAINT [PK_ProductFormulas] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockCountSessions] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Completed] BIT NULL CONSTRAINT [DF_StockCountSessions_Completed] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [EndDate] DATETIME NULL CONSTRAINT [DF_StockCountSessions_EndDate] DEFAULT (GETDATE()),
    [StoreId] INT NULL CONSTRAINT [DF_StockCountSessions_StoreId] DEFAULT (0),
    [LocationId] INT NULL,
    [SelectionMode] INT NULL,
    [Selections] NVARCHAR(MAX) NULL,
    [StartDate] DATETIME NULL,
    CONSTRAINT [PK_StockCountSessions] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockSessionAdjustments] (
    [StockSessionAdjustmentId] INT IDENTITY(1,1) NOT NULL,
    [AdjustmentId] INT NULL CONSTRAINT [DF_StockSessionAdjustments_AdjustmentId] DEFAULT (0),
    [SessionId] INT NULL CONSTRAINT [DF_StockSessionAdjustments_SessionId] DEFAULT (0),
    CONSTRAINT [PK_StockSessionAdjustments] PRIMARY KEY ([StockSessionAdjustmentId])
)
GO

CREATE TABLE [dbo].[StaffAccounts] (
    [StaffAccountId] INT IDENTITY(1,1) NOT NULL,
    [AccountId] INT NULL CONSTRAINT [DF_StaffAccounts_AccountId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_StaffAccounts_StaffId] DEFAULT (0),
    CONSTRAINT [PK_StaffAccounts] PRIMARY KEY ([StaffAccountId])
)
GO

CREATE TABLE [dbo].[Evacuations] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_Evacuations_Amount] DEFAULT (0),
    [CollectedBy] NVARCHAR(MAX) NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_Evacuations_Date] DEFAULT (GETDATE()),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Evacuations_EnteredOn] DEFAULT (GETDATE()),
    [JournalId] INT NULL CONSTRAINT [DF_Evacuations_JournalId] DEFAULT (0),
    [PurposeId] INT NULL CONSTRAINT [DF_Evacuations_PurposeId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_Evacuations_StaffId] DEFAULT (0),
    CONSTRAINT [PK_Evacuations] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[CashAudits] (
    [Id] INT NOT NULL,
    [Comment] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    -- A cash audit shares its journal's id (Journal.CashAudit keys it so).
    [JournalId] AS ([Id]),
    [Resolved] BIT NULL CONSTRAINT [DF_CashAudits_Resolved] DEFAULT (0),
    [ResolvedBy] NVARCHAR(MAX) NULL,
    [ResolvedOn] DATETIME NULL CONSTRAINT [DF_CashAudits_ResolvedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_CashAudits] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[RoomLogs] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [RoomId] INT NOT NULL CONSTRAINT [DF_RoomLogs_RoomId] DEFAULT (0),
    [Description] VARCHAR(50) NOT NULL CONSTRAINT [DF_RoomLogs_Description] DEFAULT (''),
    [Date] DATETIME NOT NULL CONSTRAINT [DF_RoomLogs_Date] DEFAULT (GETDATE()),
    CONSTRAINT [PK_RoomLogs] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Invoices] (
    [InvoiceId] INT IDENTITY(1,1) NOT NULL,
    [CheckerIds] NVARCHAR(MAX) NULL,
    [Customer] NVARCHAR(MAX) NULL,
    [CustomerId] INT NULL CONSTRAINT [DF_Invoices_CustomerId] DEFAULT (0),
    -- the invoice's number and customer (as InvoiceView.Description words them; the pack list shows it)
    [Description] AS (LTRIM(RTRIM(CONCAT([InvoiceNo], ' ', [Customer])))),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Invoices_EnteredOn] DEFAULT (GETDATE()),
    [InvoiceNo] NVARCHAR(MAX) NULL,
    [IsWholeSale] BIT NULL CONSTRAINT [DF_Invoices_IsWholeSale] DEFAULT (0),
    [Location] NVARCHAR(MAX) NULL,
    [Packed] BIT NULL CONSTRAINT [DF_Invoices_Packed] DEFAULT (0),
    [Pages] INT NULL CONSTRAINT [DF_Invoices_Pages] DEFAULT (0),
    [PickerId] INT NULL CONSTRAINT [DF_Invoices_PickerId] DEFAULT (0),
    [PrintCount] INT NULL CONSTRAINT [DF_Invoices_PrintCount] DEFAULT (0),
    [ProcessorId] INT NULL CONSTRAINT [DF_Invoices_ProcessorId] DEFAULT (0),
    [ProfileId] INT NULL CONSTRAINT [DF_Invoices_ProfileId] DEFAULT (0),
    -- the SalesStatus name of StatusId (the enum's first-declared names)
    [StatusDescription] AS (CASE [StatusId] WHEN 0 THEN 'Processed' WHEN 1 THEN 'Picked' WHEN 2 THEN 'Checked' WHEN 3 THEN 'Sold'
        WHEN 4 THEN 'Sent' WHEN 5 THEN 'Delivered' WHEN 10 THEN 'OnHold' ELSE CAST([StatusId] AS VARCHAR(12)) END),
    [StatusId] INT NULL CONSTRAINT [DF_Invoices_StatusId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_Invoices_TypeId] DEFAULT (0),
    [Counted] BIT NULL,
    CONSTRAINT [PK_Invoices] PRIMARY KEY ([InvoiceId])
)
GO

CREATE TABLE [dbo].[WholeSales] (
    [WholeSaleId] INT IDENTITY(1,1) NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_WholeSales_Active] DEFAULT (0),
    -- the pack's price: Price (WholesaleDialog and Stocks.UpdateProductPrices write BulkPrice into Price)
    [BulkPrice] AS (ISNULL([Price], 0)),
    [Code] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Online] BIT NULL CONSTRAINT [DF_WholeSales_Online] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_WholeSales_Price] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_WholeSales_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_WholeSales_Quantity] DEFAULT (0),
    -- the price of each unit (the pack's price over its quantity, as WholesaleDialog shows it)
    [RetailPrice] AS (CAST(ISNULL([Price] / NULLIF([Quantity], 0), 0) AS MONEY)),
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_WholeSales_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_WholeSales] PRIMARY KEY ([WholeSaleId])
)
GO

CREATE TABLE [dbo].[Patients] (
    [PatientId] INT NOT NULL,
    -- whole years from the birth date to today (0 without one), as Patient.Age counts them
    [Age] AS (ISNULL(CAST(DATEDIFF(DAY, [BirthDate], GETDATE()) / 365.25 AS INT), 0)),
    [BirthDate] DATETIME NULL,
    [BloodGroupId] INT NULL CONSTRAINT [DF_Patients_BloodGroupId] DEFAULT (0),
    [CreatedOn] DATETIME NULL CONSTRAINT [DF_Patients_CreatedOn] DEFAULT (GETDATE()),
    -- A patient row shares its customer's and transactor's id (the sync SQL and Medical.Save key it so).
    [CustomerId] AS ([PatientId]),
    [GenderId] INT NULL CONSTRAINT [DF_Patients_GenderId] DEFAULT (0),
    [GenotypeId] INT NULL CONSTRAINT [DF_Patients_GenotypeId] DEFAULT (0),
    [Insurrance] BIT NULL CONSTRAINT [DF_Patients_Insurrance] DEFAULT (0),
    [MaritalId] INT NULL CONSTRAINT [DF_Patients_MaritalId] DEFAULT (0),
    [NOKName] NVARCHAR(MAX) NULL,
    [NOKPhone] NVARCHAR(MAX) NULL,
    [NOKRelationship] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Patients_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Patients] PRIMARY KEY ([PatientId])
)
GO

CREATE TABLE [dbo].[ProductTags] (
    [ProductTagId] INT IDENTITY(1,1) NOT NULL,
    [ProductId] INT NULL CONSTRAINT [DF_ProductTags_ProductId] DEFAULT (0),
    [TagItemId] INT NULL CONSTRAINT [DF_ProductTags_TagItemId] DEFAULT (0),
    CONSTRAINT [PK_ProductTags] PRIMARY KEY ([ProductTagId])
)
GO

CREATE TABLE [dbo].[TransactorTags] (
    [TransactorTagId] INT IDENTITY(1,1) NOT NULL,
    [TagItemId] INT NULL CONSTRAINT [DF_TransactorTags_TagItemId] DEFAULT (0),
    [TransactorId] INT NULL CONSTRAINT [DF_TransactorTags_TransactorId] DEFAULT (0),
    -- The suppliers report (Report.GetSuppliersReport) names the tag item TagId.
    [TagId] AS ([TagItemId]),
    CONSTRAINT [PK_TransactorTags] PRIMARY KEY ([TransactorTagId])
)
GO

CREATE TABLE [dbo].[CustomTags] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Multi] BIT NULL CONSTRAINT [DF_CustomTags_Multi] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_CustomTags_TypeId] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_CustomTags] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[CustomTagItems] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [TagId] INT NULL CONSTRAINT [DF_CustomTagItems_TagId] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_CustomTagItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[LabResults] (
    [Id] INT NOT NULL,
    [LabNo] VARCHAR(20) NOT NULL CONSTRAINT [DF_LabResults_LabNo] DEFAULT (''),
    [Request] VARCHAR(150) NOT NULL CONSTRAINT [DF_LabResults_Request] DEFAULT (''),
    [Sample] VARCHAR(50) NOT NULL CONSTRAINT [DF_LabResults_Sample] DEFAULT (''),
    [Completed] BIT NOT NULL CONSTRAINT [DF_LabResults_Completed] DEFAULT (0),
    [Date] DATETIME NOT NULL CONSTRAINT [DF_LabResults_Date] DEFAULT (GETDATE()),
    [Details] VARCHAR(MAX) NULL,
    CONSTRAINT [PK_LabResults] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Rooms] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [RoomTypeId] INT NOT NULL CONSTRAINT [DF_Rooms_RoomTypeId] DEFAULT (0),
    [Code] VARCHAR(20) NOT NULL CONSTRAINT [DF_Rooms_Code] DEFAULT (''),
    [Description] VARCHAR(50) NOT NULL CONSTRAINT [DF_Rooms_Description] DEFAULT (''),
    [StatusId] INT NOT NULL CONSTRAINT [DF_Rooms_StatusId] DEFAULT (0),
    [UpdatedBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_Rooms_UpdatedBy] DEFAULT (''),
    [UpdatedOn] DATETIME NOT NULL CONSTRAINT [DF_Rooms_UpdatedOn] DEFAULT (GETDATE()),
    [No] INT NOT NULL CONSTRAINT [DF_Rooms_No] DEFAULT (0),
    [FloorId] INT NOT NULL CONSTRAINT [DF_Rooms_FloorId] DEFAULT (0),
    CONSTRAINT [PK_Rooms] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Floors] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [BuildingId] INT NULL CONSTRAINT [DF_Floors_BuildingId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [No] INT NULL CONSTRAINT [DF_Floors_No] DEFAULT (0),
    CONSTRAINT [PK_Floors] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Buildings] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [No] INT NULL CONSTRAINT [DF_Buildings_No] DEFAULT (0),
    CONSTRAINT [PK_Buildings] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[RoomCleans] (
    [RoomCleanId] INT IDENTITY(1,1) NOT NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_RoomCleans_EnteredOn] DEFAULT (GETDATE()),
    [Max] FLOAT NULL CONSTRAINT [DF_RoomCleans_Max] DEFAULT (0),
    [RoomId] INT NULL CONSTRAINT [DF_RoomCleans_RoomId] DEFAULT (0),
    [Score] FLOAT NULL CONSTRAINT [DF_RoomCleans_Score] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_RoomCleans_StaffId] DEFAULT (0),
    CONSTRAINT [PK_RoomCleans] PRIMARY KEY ([RoomCleanId])
)
GO

CREATE TABLE [dbo].[CardLogs] (
    [CardLogId] INT IDENTITY(1,1) NOT NULL,
    [CardNo] NVARCHAR(MAX) NULL,
    [Data] NVARCHAR(MAX) NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_CardLogs_Date] DEFAULT (GETDATE()),
    [DateData] NVARCHAR(MAX) NULL,
    [Type] INT NULL CONSTRAINT [DF_CardLogs_Type] DEFAULT (0),
    CONSTRAINT [PK_CardLogs] PRIMARY KEY ([CardLogId])
)
GO

CREATE TABLE [dbo].[RoomConsumables] (
    [RoomConsumableId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [ProductId] INT NULL CONSTRAINT [DF_RoomConsumables_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_RoomConsumables_Quantity] DEFAULT (0),
    [RoomTypeId] INT NULL CONSTRAINT [DF_RoomConsumables_RoomTypeId] DEFAULT (0),
    CONSTRAINT [PK_RoomConsumables] PRIMARY KEY ([RoomConsumableId])
)
GO

CREATE TABLE [dbo].[BatchMessages] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_BatchMessages_Date] DEFAULT (GETDATE()),
    [Message] NVARCHAR(MAX) NULL,
    [Model] NVARCHAR(MAX) NULL,
    [TypeId] INT NULL CONSTRAINT [DF_BatchMessages_TypeId] DEFAULT (0),
    CONSTRAINT [PK_BatchMessages] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockSummaries] (
    [StockSummaryId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_StockSummaries] PRIMARY KEY ([StockSummaryId])
)
GO

CREATE TABLE [dbo].[LayAways] (
    [LayAwayId] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_LayAways_Amount] DEFAULT (0),
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_LayAways_EnteredOn] DEFAULT (GETDATE()),
    [JsonData] NVARCHAR(MAX) NULL,
    [Label] NVARCHAR(MAX) NULL,
    [ProfileId] INT NULL CONSTRAINT [DF_LayAways_ProfileId] DEFAULT (0),
    [SourceId] INT NULL CONSTRAINT [DF_LayAways_SourceId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_LayAways_StaffId] DEFAULT (0),
    [Tag] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_LayAways] PRIMARY KEY ([LayAwayId])
)
GO

CREATE TABLE [dbo].[PriceProfiles] (
    [ProfileId] INT IDENTITY(1,1) NOT NULL,
    [CorrespondingId] INT NULL CONSTRAINT [DF_PriceProfiles_CorrespondingId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [IsManual] BIT NULL CONSTRAINT [DF_PriceProfiles_IsManual] DEFAULT (0),
    [ModeId] INT NULL CONSTRAINT [DF_PriceProfiles_ModeId] DEFAULT (0),
    [Pricing] INT NULL CONSTRAINT [DF_PriceProfiles_Pricing] DEFAULT (0),
    [Rate] FLOAT NULL CONSTRAINT [DF_PriceProfiles_Rate] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_PriceProfiles_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_PriceProfiles] PRIMARY KEY ([ProfileId])
)
GO

CREATE TABLE [dbo].[OldCosts] (
    [Id] INT NOT NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_OldCosts_Cost] DEFAULT (0),
    CONSTRAINT [PK_OldCosts] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockJournals] (
    [StockJournalId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_StockJournals] PRIMARY KEY ([StockJournalId])
)
GO

CREATE TABLE [dbo].[PurchaseItems] (
    [PurchaseItemId] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_PurchaseItems_Date] DEFAULT (GETDATE()),
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_PurchaseItems_EnteredOn] DEFAULT (GETDATE()),
    [JournalId] INT NULL CONSTRAINT [DF_PurchaseItems_JournalId] DEFAULT (0),
    CONSTRAINT [PK_PurchaseItems] PRIMARY KEY ([PurchaseItemId])
)
GO

CREATE TABLE [dbo].[StaffShifts] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NOT NULL CONSTRAINT [DF_StaffShifts_Date] DEFAULT (GETDATE()),
    [StaffId] INT NOT NULL CONSTRAINT [DF_StaffShifts_StaffId] DEFAULT (0),
    [ShiftId] INT NOT NULL CONSTRAINT [DF_StaffShifts_ShiftId] DEFAULT (0),
    CONSTRAINT [PK_StaffShifts] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[AttendanceLogs] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [StaffId] VARCHAR(10) NOT NULL CONSTRAINT [DF_AttendanceLogs_StaffId] DEFAULT (''),
    [Time] DATETIME NOT NULL CONSTRAINT [DF_AttendanceLogs_Time] DEFAULT (GETDATE()),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_AttendanceLogs_EnteredOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_AttendanceLogs] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Guests] (
    [Id] INT NOT NULL,
    -- A guest row shares its customer's and transactor's id (GuestGenerator, Hotel.Save and the merges key it so).
    [CustomerId] AS ([Id]),
    [ExpiryDate] DATETIME NULL,
    [GenderId] INT NULL CONSTRAINT [DF_Guests_GenderId] DEFAULT (0),
    [IdFileName] NVARCHAR(MAX) NULL,
    [IdNo] NVARCHAR(MAX) NULL,
    [IdTypeId] INT NULL CONSTRAINT [DF_Guests_IdTypeId] DEFAULT (0),
    [IssueDate] DATETIME NULL,
    [LicencePlate] NVARCHAR(MAX) NULL,
    [Nationality] NVARCHAR(MAX) NULL,
    [TransactorId] AS ([Id]),
    CONSTRAINT [PK_Guests] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[SalesExtras] (
    [SalesExtraId] INT IDENTITY(1,1) NOT NULL,
    [Code] NVARCHAR(MAX) NULL,
    [Comments] NVARCHAR(MAX) NULL,
    [CustomerAddress] NVARCHAR(MAX) NULL,
    [CustomerEmail] NVARCHAR(MAX) NULL,
    [CustomerName] NVARCHAR(MAX) NULL,
    [CustomerPhone] NVARCHAR(MAX) NULL,
    [DeliveryAddress] NVARCHAR(MAX) NULL,
    [JournalId] INT NULL CONSTRAINT [DF_SalesExtras_JournalId] DEFAULT (0),
    [Location] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_SalesExtras] PRIMARY KEY ([SalesExtraId])
)
GO

CREATE TABLE [dbo].[LastPriceDates] (
    -- The product's universal id (Products.UniversalId), as SyncSqlGenerator writes it.
    [Id] VARCHAR(20) NOT NULL,
    [Date] DATETIME NULL,
    CONSTRAINT [PK_LastPriceDates] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Staffs] (
    [StaffId] INT NOT NULL,
    [DateOfBirth] DATETIME NULL,
    [QualificationId] INT NOT NULL CONSTRAINT [DF_Staffs_QualificationId] DEFAULT (0),
    [DesignationId] INT NOT NULL CONSTRAINT [DF_Staffs_DesignationId] DEFAULT (0),
    [ResumedOn] DATETIME NOT NULL CONSTRAINT [DF_Staffs_ResumedOn] DEFAULT (GETDATE()),
    [Active] BIT NOT NULL CONSTRAINT [DF_Staffs_Active] DEFAULT (0),
    [Disengaged] BIT NOT NULL CONSTRAINT [DF_Staffs_Disengaged] DEFAULT (0),
    [DisengagementRemarks] VARCHAR(570) NULL,
    [NotifiedYears] INT NOT NULL CONSTRAINT [DF_Staffs_NotifiedYears] DEFAULT (0),
    [AttendanceId] VARCHAR(10) NULL,
    [Photo] VARCHAR(MAX) NULL,
    [FingerPrint] VARBINARY(MAX) NULL,
    [OutletId] INT NOT NULL CONSTRAINT [DF_Staffs_OutletId] DEFAULT (0),
    CONSTRAINT [PK_Staffs] PRIMARY KEY ([StaffId])
)
GO

CREATE TABLE [dbo].[LabReferences] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [MaxValue] NVARCHAR(MAX) NULL,
    [MinValue] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_LabReferences] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[LabResultItems] (
    [LabResultItemId] INT IDENTITY(1,1) NOT NULL,
    [ReferenceId] INT NULL CONSTRAINT [DF_LabResultItems_ReferenceId] DEFAULT (0),
    [ResultId] INT NULL CONSTRAINT [DF_LabResultItems_ResultId] DEFAULT (0),
    [Value] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_LabResultItems] PRIMARY KEY ([LabResultItemId])
)
GO

CREATE TABLE [dbo].[Outlets] (
    [OutletId] INT NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Outlets_Active] DEFAULT (0),
    [CustomerId] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [IsFranchise] BIT NULL CONSTRAINT [DF_Outlets_IsFranchise] DEFAULT (0),
    CONSTRAINT [PK_Outlets] PRIMARY KEY ([OutletId])
)
GO
-- Shared.ConnectionOk accepts a database only when it holds an offices table; no code reads its rows.
CREATE TABLE [dbo].[Offices] (
    [OfficeId] INT IDENTITY(1,1) NOT NULL,
    [Description] VARCHAR(50) NOT NULL CONSTRAINT [DF_Offices_Description] DEFAULT (''),
    CONSTRAINT [PK_Offices] PRIMARY KEY ([OfficeId])
)
GO

CREATE TABLE [dbo].[Users] (
    [UserId] INT NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Users_Active] DEFAULT (0),
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Users_EnteredOn] DEFAULT (GETDATE()),
    [GroupId] INT NULL,
    [OpenTill] BIT NULL CONSTRAINT [DF_Users_OpenTill] DEFAULT (0),
    [Password] NVARCHAR(MAX) NULL,
    [Preseller] NVARCHAR(MAX) NULL,
    [RoleString] NVARCHAR(MAX) NULL,
    [Username] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Users] PRIMARY KEY ([UserId])
)
GO

-- A user's roles as the sync's disengage statements clear them (SyncSqlGenerator) before the user itself.
CREATE TABLE [dbo].[UserRoles] (
    [UserId] INT NOT NULL,
    [RoleId] INT NOT NULL,
    CONSTRAINT [PK_UserRoles] PRIMARY KEY ([UserId], [RoleId])
)
GO

CREATE TABLE [dbo].[UserGroups] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [RoleString] NVARCHAR(MAX) NULL,
    [UniversalId] NVARCHAR(MAX) NULL,
    -- The cashier query (Account.GetCashiers) names the group key GroupId.
    [GroupId] AS ([Id]),
    CONSTRAINT [PK_UserGroups] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Coupons] (
    [CouponId] INT IDENTITY(1,1) NOT NULL,
    [AuthorizedBy] NVARCHAR(MAX) NULL,
    [Code] NVARCHAR(MAX) NULL,
    [CustomerId] INT NULL CONSTRAINT [DF_Coupons_CustomerId] DEFAULT (0),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Coupons_EnteredOn] DEFAULT (GETDATE()),
    [JournalId] INT NULL CONSTRAINT [DF_Coupons_JournalId] DEFAULT (0),
    [PromoId] INT NULL CONSTRAINT [DF_Coupons_PromoId] DEFAULT (0),
    [RawValue] MONEY NULL CONSTRAINT [DF_Coupons_RawValue] DEFAULT (0),
    [RedeemedOn] DATETIME NULL,
    [Value] MONEY NULL CONSTRAINT [DF_Coupons_Value] DEFAULT (0),
    CONSTRAINT [PK_Coupons] PRIMARY KEY ([CouponId])
)
GO

CREATE TABLE [dbo].[OutletTransfers] (
    [TransferId] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_OutletTransfers_Date] DEFAULT (GETDATE()),
    [DestinationId] INT NULL CONSTRAINT [DF_OutletTransfers_DestinationId] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_OutletTransfers_JournalId] DEFAULT (0),
    [OriginatingId] INT NULL CONSTRAINT [DF_OutletTransfers_OriginatingId] DEFAULT (0),
    [OutletId] INT NULL CONSTRAINT [DF_OutletTransfers_OutletId] DEFAULT (0),
    [StatusId] INT NULL CONSTRAINT [DF_OutletTransfers_StatusId] DEFAULT (0),
    [TransferNo] NVARCHAR(MAX) NULL,
    [Username] NVARCHAR(MAX) NULL,
    -- The transfer sync (002 TransferSyncService) writes who received a transfer and when.
    [ReceivedBy] NVARCHAR(MAX) NULL,
    [ReceivedOn] DATETIME NULL,
    CONSTRAINT [PK_OutletTransfers] PRIMARY KEY ([TransferId])
)
GO

CREATE TABLE [dbo].[JournalAssists] (
    [JournalAssistId] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NULL CONSTRAINT [DF_JournalAssists_Amount] DEFAULT (0),
    [Code] NVARCHAR(MAX) NULL,
    [Count] INT NULL CONSTRAINT [DF_JournalAssists_Count] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_JournalAssists_Date] DEFAULT (GETDATE()),
    [JournalId] INT NULL CONSTRAINT [DF_JournalAssists_JournalId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_JournalAssists_StaffId] DEFAULT (0),
    [Type] INT NULL CONSTRAINT [DF_JournalAssists_Type] DEFAULT (0),
    CONSTRAINT [PK_JournalAssists] PRIMARY KEY ([JournalAssistId])
)
GO

CREATE TABLE [dbo].[HealthRecords] (
    [RecordId] INT IDENTITY(1,1) NOT NULL,
    [ConsultationId] INT NULL CONSTRAINT [DF_HealthRecords_ConsultationId] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_HealthRecords_Date] DEFAULT (GETDATE()),
    [Description] NVARCHAR(MAX) NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_HealthRecords_EnteredOn] DEFAULT (GETDATE()),
    [JsonData] NVARCHAR(MAX) NULL,
    [PatientId] INT NULL CONSTRAINT [DF_HealthRecords_PatientId] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_HealthRecords_StaffId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_HealthRecords_TypeId] DEFAULT (0),
    CONSTRAINT [PK_HealthRecords] PRIMARY KEY ([RecordId])
)
GO

CREATE TABLE [dbo].[Productions] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [BatchNo] NVARCHAR(MAX) NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_Productions_Date] DEFAULT (GETDATE()),
    [Description] NVARCHAR(MAX) NULL,
    [EndDate] DATETIME NULL CONSTRAINT [DF_Productions_EndDate] DEFAULT (GETDATE()),
    [ProductionId] INT NULL CONSTRAINT [DF_Productions_ProductionId] DEFAULT (0),
    [StartDate] DATETIME NULL,
    [StatusId] INT NULL CONSTRAINT [DF_Productions_StatusId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_Productions_TypeId] DEFAULT (0),
    [Yeild] FLOAT NULL CONSTRAINT [DF_Productions_Yeild] DEFAULT (0),
    CONSTRAINT [PK_Productions] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ProductionStocks] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_ProductionStocks_Cost] DEFAULT (0),
    [IsOutput] BIT NULL CONSTRAINT [DF_ProductionStocks_IsOutput] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_ProductionStocks_ProductId] DEFAULT (0),
    [ProductionId] INT NULL CONSTRAINT [DF_ProductionStocks_ProductionId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ProductionStocks_Quantity] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_ProductionStocks_StockId] DEFAULT (0),
    CONSTRAINT [PK_ProductionStocks] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[RoomProductions] (
    [ProductionId] INT NOT NULL,
    [RoomId] INT NOT NULL CONSTRAINT [DF_RoomProductions_RoomId] DEFAULT (0),
    CONSTRAINT [PK_RoomProductions] PRIMARY KEY ([ProductionId])
)
GO

CREATE TABLE [dbo].[RPSummaries] (
    [RPSummaryId] INT IDENTITY(1,1) NOT NULL,
    [Balance] MONEY NULL CONSTRAINT [DF_RPSummaries_Balance] DEFAULT (0),
    [Credit] MONEY NULL CONSTRAINT [DF_RPSummaries_Credit] DEFAULT (0),
    [Debit] MONEY NULL CONSTRAINT [DF_RPSummaries_Debit] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [Payable] MONEY NULL CONSTRAINT [DF_RPSummaries_Payable] DEFAULT (0),
    [Receivable] MONEY NULL CONSTRAINT [DF_RPSummaries_Receivable] DEFAULT (0),
    CONSTRAINT [PK_RPSummaries] PRIMARY KEY ([RPSummaryId])
)
GO

CREATE TABLE [dbo].[ExternalLoans] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Amount] MONEY NOT NULL CONSTRAINT [DF_ExternalLoans_Amount] DEFAULT (0),
    [Schedule] INT NOT NULL CONSTRAINT [DF_ExternalLoans_Schedule] DEFAULT (0),
    [Interest] MONEY NOT NULL CONSTRAINT [DF_ExternalLoans_Interest] DEFAULT (0),
    [StartDate] DATETIME NOT NULL CONSTRAINT [DF_ExternalLoans_StartDate] DEFAULT (GETDATE()),
    [JournalId] INT NOT NULL CONSTRAINT [DF_ExternalLoans_JournalId] DEFAULT (0),
    CONSTRAINT [PK_ExternalLoans] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ExternalLoanPayments] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [LoanId] INT NOT NULL CONSTRAINT [DF_ExternalLoanPayments_LoanId] DEFAULT (0),
    [Amount] MONEY NOT NULL CONSTRAINT [DF_ExternalLoanPayments_Amount] DEFAULT (0),
    [Interest] MONEY NOT NULL CONSTRAINT [DF_ExternalLoanPayments_Interest] DEFAULT (0),
    [Date] DATETIME NOT NULL CONSTRAINT [DF_ExternalLoanPayments_Date] DEFAULT (GETDATE()),
    [RepayId] INT NULL,
    [InterestId] INT NULL,
    CONSTRAINT [PK_ExternalLoanPayments] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ConsultationItems] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [ItemId] INT NULL CONSTRAINT [DF_ConsultationItems_ItemId] DEFAULT (0),
    [ConsultationId] INT NULL CONSTRAINT [DF_ConsultationItems_ConsultationId] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_ConsultationItems_Price] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ConsultationItems_Quantity] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_ConsultationItems_TypeId] DEFAULT (0),
    CONSTRAINT [PK_ConsultationItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Consultations] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Age] INT NULL CONSTRAINT [DF_Consultations_Age] DEFAULT (0),
    [Code] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [DoctorId] INT NULL,
    [EndDate] DATETIME NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Consultations_EnteredOn] DEFAULT (GETDATE()),
    [IsAdmitted] BIT NULL CONSTRAINT [DF_Consultations_IsAdmitted] DEFAULT (0),
    [IsClosed] BIT NULL CONSTRAINT [DF_Consultations_IsClosed] DEFAULT (0),
    [PatientId] INT NULL CONSTRAINT [DF_Consultations_PatientId] DEFAULT (0),
    [StartDate] DATETIME NULL CONSTRAINT [DF_Consultations_StartDate] DEFAULT (GETDATE()),
    [TypeId] INT NULL CONSTRAINT [DF_Consultations_TypeId] DEFAULT (0),
    [Vitals] BIT NULL CONSTRAINT [DF_Consultations_Vitals] DEFAULT (0),
    CONSTRAINT [PK_Consultations] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[DriveJobs] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [ActualTime] TIME NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Destination] NVARCHAR(MAX) NULL,
    [Distance] REAL NULL CONSTRAINT [DF_DriveJobs_Distance] DEFAULT (0),
    [DriverId] INT NULL CONSTRAINT [DF_DriveJobs_DriverId] DEFAULT (0),
    [EndDate] DATETIME NULL,
    [EnteredBy] NVARCHAR(MAX) NULL,
    [Enteredon] DATETIME NULL CONSTRAINT [DF_DriveJobs_Enteredon] DEFAULT (GETDATE()),
    [EstimatedTime] TIME NULL CONSTRAINT [DF_DriveJobs_EstimatedTime] DEFAULT ('00:00'),
    [Link] NVARCHAR(MAX) NULL,
    [NoOfCartons] INT NULL CONSTRAINT [DF_DriveJobs_NoOfCartons] DEFAULT (0),
    [OdoAfter] INT NULL CONSTRAINT [DF_DriveJobs_OdoAfter] DEFAULT (0),
    [PickUp] NVARCHAR(MAX) NULL,
    [StaffId] INT NULL CONSTRAINT [DF_DriveJobs_StaffId] DEFAULT (0),
    [StartDate] DATETIME NULL CONSTRAINT [DF_DriveJobs_StartDate] DEFAULT (GETDATE()),
    [Stops] INT NULL CONSTRAINT [DF_DriveJobs_Stops] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_DriveJobs_TypeId] DEFAULT (0),
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL,
    CONSTRAINT [PK_DriveJobs] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ComboSales] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [JournalId] INT NULL CONSTRAINT [DF_ComboSales_JournalId] DEFAULT (0),
    [MealId] INT NULL CONSTRAINT [DF_ComboSales_MealId] DEFAULT (0),
    [PercentDiscount] MONEY NULL CONSTRAINT [DF_ComboSales_PercentDiscount] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_ComboSales_Price] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_ComboSales_Quantity] DEFAULT (0),
    [StoreId] INT NULL CONSTRAINT [DF_ComboSales_StoreId] DEFAULT (0),
    CONSTRAINT [PK_ComboSales] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Meals] (
    [Id] INT NOT NULL,
    [ChefId] INT NULL CONSTRAINT [DF_Meals_ChefId] DEFAULT (0),
    -- A meal shares its combo sale's id (ComboSale.Meal keys it so, as CancelTableTransaction deletes it).
    [ComboSaleId] AS ([Id]),
    [EndDate] DATETIME NULL,
    [PackerId] INT NULL CONSTRAINT [DF_Meals_PackerId] DEFAULT (0),
    [ServerId] INT NULL CONSTRAINT [DF_Meals_ServerId] DEFAULT (0),
    [StartDate] DATETIME NULL,
    [Status] INT NULL CONSTRAINT [DF_Meals_Status] DEFAULT (0),
    CONSTRAINT [PK_Meals] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[JournalServices] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_JournalServices_Cost] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_JournalServices_JournalId] DEFAULT (0),
    [LabResultId] INT NULL CONSTRAINT [DF_JournalServices_LabResultId] DEFAULT (0),
    [PercentDiscount] MONEY NULL CONSTRAINT [DF_JournalServices_PercentDiscount] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_JournalServices_Price] DEFAULT (0),
    [Quantity] INT NULL CONSTRAINT [DF_JournalServices_Quantity] DEFAULT (0),
    [ServiceId] INT NULL CONSTRAINT [DF_JournalServices_ServiceId] DEFAULT (0),
    [StoreId] INT NULL CONSTRAINT [DF_JournalServices_StoreId] DEFAULT (0),
    CONSTRAINT [PK_JournalServices] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ComboStocks] (
    [ComboStockId] INT IDENTITY(1,1) NOT NULL,
    [ComboId] INT NULL CONSTRAINT [DF_ComboStocks_ComboId] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_ComboStocks_StockId] DEFAULT (0),
    CONSTRAINT [PK_ComboStocks] PRIMARY KEY ([ComboStockId])
)
GO

CREATE TABLE [dbo].[StaffAnalysisItems] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [StaffId] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_StaffId] DEFAULT (0),
    [Date] DATETIME NOT NULL CONSTRAINT [DF_StaffAnalysisItems_Date] DEFAULT (GETDATE()),
    [SalesCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_SalesCount] DEFAULT (0),
    [SalesValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_SalesValue] DEFAULT (0),
    [DispenseCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_DispenseCount] DEFAULT (0),
    [DispenseValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_DispenseValue] DEFAULT (0),
    [PresaleCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_PresaleCount] DEFAULT (0),
    [PresaleValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_PresaleValue] DEFAULT (0),
    [PostingCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_PostingCount] DEFAULT (0),
    [PostingValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_PostingValue] DEFAULT (0),
    [UniqueKey] VARCHAR(20) NOT NULL CONSTRAINT [DF_StaffAnalysisItems_UniqueKey] DEFAULT (''),
    [CheckCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_CheckCount] DEFAULT (0),
    [CheckValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_CheckValue] DEFAULT (0),
    [PickCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_PickCount] DEFAULT (0),
    [PickValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_PickValue] DEFAULT (0),
    [MealCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_MealCount] DEFAULT (0),
    [MealValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_MealValue] DEFAULT (0),
    [MealServedCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_MealServedCount] DEFAULT (0),
    [MealServedValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_MealServedValue] DEFAULT (0),
    [MealPackedCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_MealPackedCount] DEFAULT (0),
    [MealPackedValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_MealPackedValue] DEFAULT (0),
    [CleanCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_CleanCount] DEFAULT (0),
    [CleanValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_CleanValue] DEFAULT (0),
    [AdjustCount] INT NOT NULL CONSTRAINT [DF_StaffAnalysisItems_AdjustCount] DEFAULT (0),
    [AdjustValue] MONEY NOT NULL CONSTRAINT [DF_StaffAnalysisItems_AdjustValue] DEFAULT (0),
    CONSTRAINT [PK_StaffAnalysisItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[WholesaleItems] (
    [WholesaleItemId] INT IDENTITY(1,1) NOT NULL,
    [AllowFractions] BIT NULL CONSTRAINT [DF_WholesaleItems_AllowFractions] DEFAULT (0),
    [CartItemType] INT NULL CONSTRAINT [DF_WholesaleItems_CartItemType] DEFAULT (0),
    [CategoryId] INT NULL CONSTRAINT [DF_WholesaleItems_CategoryId] DEFAULT (0),
    [Code] NVARCHAR(MAX) NULL,
    [CostPrice] MONEY NULL CONSTRAINT [DF_WholesaleItems_CostPrice] DEFAULT (0),
    [DepartmentId] INT NULL CONSTRAINT [DF_WholesaleItems_DepartmentId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [IsSelected] BIT NULL CONSTRAINT [DF_WholesaleItems_IsSelected] DEFAULT (0),
    [ManufacturerId] INT NULL CONSTRAINT [DF_WholesaleItems_ManufacturerId] DEFAULT (0),
    [Name] NVARCHAR(MAX) NULL,
    [Price] MONEY NULL CONSTRAINT [DF_WholesaleItems_Price] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_WholesaleItems_ProductId] DEFAULT (0),
    [Quantity] INT NULL CONSTRAINT [DF_WholesaleItems_Quantity] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_WholesaleItems_StockId] DEFAULT (0),
    [StoreId] INT NULL CONSTRAINT [DF_WholesaleItems_StoreId] DEFAULT (0),
    [Tags] NVARCHAR(MAX) NULL,
    [Taxable] BIT NULL CONSTRAINT [DF_WholesaleItems_Taxable] DEFAULT (0),
    [Threshold] FLOAT NULL CONSTRAINT [DF_WholesaleItems_Threshold] DEFAULT (0),
    [TotalStocks] INT NULL CONSTRAINT [DF_WholesaleItems_TotalStocks] DEFAULT (0),
    [Watched] BIT NULL CONSTRAINT [DF_WholesaleItems_Watched] DEFAULT (0),
    [WholeSaleId] INT NULL CONSTRAINT [DF_WholesaleItems_WholeSaleId] DEFAULT (0),
    [key] NVARCHAR(MAX) NULL,
    [Product] NVARCHAR(MAX) NULL,
    [Stock] FLOAT NULL CONSTRAINT [DF_WholesaleItems_Stock] DEFAULT (0),
    CONSTRAINT [PK_WholesaleItems] PRIMARY KEY ([WholesaleItemId])
)
GO

CREATE TABLE [dbo].[ChartItems] (
    [ChartItemId] INT IDENTITY(1,1) NOT NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_ChartItems_Cost] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_ChartItems_Date] DEFAULT (GETDATE()),
    [Description] NVARCHAR(MAX) NULL,
    [Net] MONEY NULL CONSTRAINT [DF_ChartItems_Net] DEFAULT (0),
    [No] INT NULL CONSTRAINT [DF_ChartItems_No] DEFAULT (0),
    [Profit] MONEY NULL CONSTRAINT [DF_ChartItems_Profit] DEFAULT (0),
    [Type] INT NULL CONSTRAINT [DF_ChartItems_Type] DEFAULT (0),
    CONSTRAINT [PK_ChartItems] PRIMARY KEY ([ChartItemId])
)
GO

CREATE TABLE [dbo].[Stores] (
    [StoreId] INT IDENTITY(1,1) NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Stores_Active] DEFAULT (0),
    [AllowSales] BIT NULL CONSTRAINT [DF_Stores_AllowSales] DEFAULT (0),
    [IsControlled] BIT NULL CONSTRAINT [DF_Stores_IsControlled] DEFAULT (0),
    [Name] NVARCHAR(MAX) NULL,
    [OutletId] INT NULL CONSTRAINT [DF_Stores_OutletId] DEFAULT (0),
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Stores_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Stores] PRIMARY KEY ([StoreId])
)
GO

CREATE TABLE [dbo].[RoomBookings] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [CheckIn] DATETIME NULL CONSTRAINT [DF_RoomBookings_CheckIn] DEFAULT (GETDATE()),
    [CheckOut] DATETIME NULL CONSTRAINT [DF_RoomBookings_CheckOut] DEFAULT (GETDATE()),
    [Customer] NVARCHAR(MAX) NULL,
    [CustomerId] INT NULL CONSTRAINT [DF_RoomBookings_CustomerId] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_RoomBookings_Date] DEFAULT (GETDATE()),
    [Email] NVARCHAR(MAX) NULL,
    [Phone] NVARCHAR(MAX) NULL,
    [RoomTypeId] INT NULL CONSTRAINT [DF_RoomBookings_RoomTypeId] DEFAULT (0),
    CONSTRAINT [PK_RoomBookings] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ReservedRoomExtensions] (
    [ReservedRoomExtensionId] INT IDENTITY(1,1) NOT NULL,
    [Extension] INT NULL CONSTRAINT [DF_ReservedRoomExtensions_Extension] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_ReservedRoomExtensions_JournalId] DEFAULT (0),
    [ReservedRoomId] INT NULL CONSTRAINT [DF_ReservedRoomExtensions_ReservedRoomId] DEFAULT (0),
    CONSTRAINT [PK_ReservedRoomExtensions] PRIMARY KEY ([ReservedRoomExtensionId])
)
GO

CREATE TABLE [dbo].[ReservedRooms] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [ExtendBy] INT NULL CONSTRAINT [DF_ReservedRooms_ExtendBy] DEFAULT (0),
    [GuestId] INT NULL CONSTRAINT [DF_ReservedRooms_GuestId] DEFAULT (0),
    [HasCard] BIT NULL CONSTRAINT [DF_ReservedRooms_HasCard] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_ReservedRooms_Price] DEFAULT (0),
    [ReservationId] INT NULL CONSTRAINT [DF_ReservedRooms_ReservationId] DEFAULT (0),
    [RoomId] INT NULL CONSTRAINT [DF_ReservedRooms_RoomId] DEFAULT (0),
    [StatusId] INT NULL CONSTRAINT [DF_ReservedRooms_StatusId] DEFAULT (0),
    [Tax] MONEY NULL CONSTRAINT [DF_ReservedRooms_Tax] DEFAULT (0),
    [TaxModeId] INT NULL CONSTRAINT [DF_ReservedRooms_TaxModeId] DEFAULT (0),
    CONSTRAINT [PK_ReservedRooms] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ReservedRoomChanges] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NULL CONSTRAINT [DF_ReservedRoomChanges_JournalId] DEFAULT (0),
    [NewRoomId] INT NULL CONSTRAINT [DF_ReservedRoomChanges_NewRoomId] DEFAULT (0),
    [OldRoomId] INT NULL CONSTRAINT [DF_ReservedRoomChanges_OldRoomId] DEFAULT (0),
    [ReservedRoomId] INT NULL CONSTRAINT [DF_ReservedRoomChanges_ReservedRoomId] DEFAULT (0),
    CONSTRAINT [PK_ReservedRoomChanges] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[TableTransactions] (
    [Id] INT NOT NULL,
    [Completed] BIT NULL CONSTRAINT [DF_TableTransactions_Completed] DEFAULT (0),
    -- A table transaction shares its journal's id (Journal.TableTransaction keys it so).
    [JournalId] AS ([Id]),
    CONSTRAINT [PK_TableTransactions] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockItemCounts] (
    [StockItemCountId] INT IDENTITY(1,1) NOT NULL,
    [ItemId] INT NULL CONSTRAINT [DF_StockItemCounts_ItemId] DEFAULT (0),
    [CountedStock] MONEY NULL,
    [CurrentStock] MONEY NULL,
    [Date] DATETIME NULL,
    [ExpiryDate] DATETIME NULL,
    CONSTRAINT [PK_StockItemCounts] PRIMARY KEY ([StockItemCountId])
)
GO

-- The lines of an imported scan file (Stocks.SaveAndGetTempItems: store, product code, counted quantity and expiry as
-- the file gives them), read through vw_TempItems and vw_GroupedTempItems.
CREATE TABLE [dbo].[TempItems] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [StoreId] INT NULL CONSTRAINT [DF_TempItems_StoreId] DEFAULT (0),
    [Code] NVARCHAR(MAX) NULL,
    [Quantity] NVARCHAR(50) NULL,
    [Expiry] NVARCHAR(50) NULL,
    [TimeStamp] DATETIME NULL CONSTRAINT [DF_TempItems_TimeStamp] DEFAULT (GETDATE()),
    CONSTRAINT [PK_TempItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[SalesSummaries] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Discount] MONEY NULL CONSTRAINT [DF_SalesSummaries_Discount] DEFAULT (0),
    [Gross] MONEY NULL CONSTRAINT [DF_SalesSummaries_Gross] DEFAULT (0),
    [MarkUp] MONEY NULL CONSTRAINT [DF_SalesSummaries_MarkUp] DEFAULT (0),
    [Net] MONEY NULL CONSTRAINT [DF_SalesSummaries_Net] DEFAULT (0),
    [Profit] MONEY NULL CONSTRAINT [DF_SalesSummaries_Profit] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_SalesSummaries_Quantity] DEFAULT (0),
    [TotalCost] MONEY NULL CONSTRAINT [DF_SalesSummaries_TotalCost] DEFAULT (0),
    CONSTRAINT [PK_SalesSummaries] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[SalesAnalysisItems] (
    [Id] VARCHAR(50) NOT NULL,
    [Category] NVARCHAR(MAX) NULL,
    [Department] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [DiscountA] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_DiscountA] DEFAULT (0),
    [DiscountB] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_DiscountB] DEFAULT (0),
    [GrossA] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_GrossA] DEFAULT (0),
    [GrossB] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_GrossB] DEFAULT (0),
    [Manufacturer] NVARCHAR(MAX) NULL,
    [MarkUpA] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_MarkUpA] DEFAULT (0),
    [MarkUpB] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_MarkUpB] DEFAULT (0),
    [NetA] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_NetA] DEFAULT (0),
    [NetB] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_NetB] DEFAULT (0),
    [ProfitA] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_ProfitA] DEFAULT (0),
    [ProfitB] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_ProfitB] DEFAULT (0),
    [QuantityA] FLOAT NULL CONSTRAINT [DF_SalesAnalysisItems_QuantityA] DEFAULT (0),
    [QuantityB] FLOAT NULL CONSTRAINT [DF_SalesAnalysisItems_QuantityB] DEFAULT (0),
    [TotalCostA] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_TotalCostA] DEFAULT (0),
    [TotalCostB] MONEY NULL CONSTRAINT [DF_SalesAnalysisItems_TotalCostB] DEFAULT (0),
    CONSTRAINT [PK_SalesAnalysisItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Incentives] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [No] NVARCHAR(MAX) NULL,
    [TransactorId] INT NULL CONSTRAINT [DF_Incentives_TransactorId] DEFAULT (0),
    [Type] INT NULL CONSTRAINT [DF_Incentives_Type] DEFAULT (0),
    CONSTRAINT [PK_Incentives] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockItems] (
    [StockItemId] INT IDENTITY(1,1) NOT NULL,
    [Category] NVARCHAR(MAX) NULL,
    [Code] NVARCHAR(MAX) NULL,
    [Department] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Manufacturer] NVARCHAR(MAX) NULL,
    [OrderQuantity] INT NULL CONSTRAINT [DF_StockItems_OrderQuantity] DEFAULT (0),
    [Price] MONEY NULL CONSTRAINT [DF_StockItems_Price] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_StockItems_Quantity] DEFAULT (0),
    [ReorderLevel] INT NULL CONSTRAINT [DF_StockItems_ReorderLevel] DEFAULT (0),
    CONSTRAINT [PK_StockItems] PRIMARY KEY ([StockItemId])
)
GO

CREATE TABLE [dbo].[DriveJobSummaryItems] (
    [DriverId] INT NOT NULL,
    [DriverUId] NVARCHAR(MAX) NULL,
    [FullName] NVARCHAR(MAX) NULL,
    [TotalActualMinutes] INT NULL,
    [TotalDistance] FLOAT NULL CONSTRAINT [DF_DriveJobSummaryItems_TotalDistance] DEFAULT (0),
    [TotalEstimatedMinutes] INT NULL CONSTRAINT [DF_DriveJobSummaryItems_TotalEstimatedMinutes] DEFAULT (0),
    [TotalOdometer] INT NULL CONSTRAINT [DF_DriveJobSummaryItems_TotalOdometer] DEFAULT (0),
    CONSTRAINT [PK_DriveJobSummaryItems] PRIMARY KEY ([DriverId])
)
GO

CREATE TABLE [dbo].[Promos] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Promos_Active] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [Discount] MONEY NULL CONSTRAINT [DF_Promos_Discount] DEFAULT (0),
    [DiscountMode] INT NULL CONSTRAINT [DF_Promos_DiscountMode] DEFAULT (0),
    [MinPrice] MONEY NULL CONSTRAINT [DF_Promos_MinPrice] DEFAULT (0),
    [ModeId] NVARCHAR(MAX) NULL,
    [PointValue] MONEY NULL CONSTRAINT [DF_Promos_PointValue] DEFAULT (0),
    [RestGiftIds] NVARCHAR(MAX) NULL,
    [RestThreshold] MONEY NULL CONSTRAINT [DF_Promos_RestThreshold] DEFAULT (0),
    [SelectGiftIds] NVARCHAR(MAX) NULL,
    [SelectIds] NVARCHAR(MAX) NULL,
    [SelectMode] INT NULL CONSTRAINT [DF_Promos_SelectMode] DEFAULT (0),
    [Threshold] MONEY NULL CONSTRAINT [DF_Promos_Threshold] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_Promos_TypeId] DEFAULT (0),
    [Validity] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_Promos] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[AmortizationSchedules] (
    [AmortizationScheduleId] INT IDENTITY(1,1) NOT NULL,
    [AmortizationId] INT NULL CONSTRAINT [DF_AmortizationSchedules_AmortizationId] DEFAULT (0),
    [Amount] MONEY NULL CONSTRAINT [DF_AmortizationSchedules_Amount] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_AmortizationSchedules_Date] DEFAULT (GETDATE()),
    -- the journal that posted the schedule (Shared.Amortize); NULL until then
    [JournalId] INT NULL,
    CONSTRAINT [PK_AmortizationSchedules] PRIMARY KEY ([AmortizationScheduleId])
)
GO

CREATE TABLE [dbo].[Expenses] (
    [ExpenseId] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NOT NULL CONSTRAINT [DF_Expenses_JournalId] DEFAULT (0),
    [ItemId] INT NOT NULL CONSTRAINT [DF_Expenses_ItemId] DEFAULT (0),
    [Cost] MONEY NOT NULL CONSTRAINT [DF_Expenses_Cost] DEFAULT (0),
    [Quantity] INT NOT NULL CONSTRAINT [DF_Expenses_Quantity] DEFAULT (0),
    CONSTRAINT [PK_Expenses] PRIMARY KEY ([ExpenseId])
)
GO

CREATE TABLE [dbo].[Amortizations] (
    -- the journal's id (Journal.Amortization, AssetRegisterGenerator and AuthorizeAmortizationSchedule key it so)
    [Id] INT NOT NULL,
    [Approved] BIT NULL CONSTRAINT [DF_Amortizations_Approved] DEFAULT (0),
    [ApprovedBy] NVARCHAR(MAX) NULL,
    [ApprovedOn] DATETIME NULL,
    [CreditId] INT NULL CONSTRAINT [DF_Amortizations_CreditId] DEFAULT (0),
    [DebitId] INT NULL CONSTRAINT [DF_Amortizations_DebitId] DEFAULT (0),
    [ItemId] INT NULL CONSTRAINT [DF_Amortizations_ItemId] DEFAULT (0),
    CONSTRAINT [PK_Amortizations] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockTaxes] (
    [StockTaxId] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NULL CONSTRAINT [DF_StockTaxes_JournalId] DEFAULT (0),
    [StockId] INT NULL CONSTRAINT [DF_StockTaxes_StockId] DEFAULT (0),
    [Tax] MONEY NULL CONSTRAINT [DF_StockTaxes_Tax] DEFAULT (0),
    [TaxMode] INT NULL CONSTRAINT [DF_StockTaxes_TaxMode] DEFAULT (0),
    CONSTRAINT [PK_StockTaxes] PRIMARY KEY ([StockTaxId])
)
GO

CREATE TABLE [dbo].[Assets] (
    [Id] INT NOT NULL,
    [CategoryId] INT NULL CONSTRAINT [DF_Assets_CategoryId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [Existing] BIT NULL CONSTRAINT [DF_Assets_Existing] DEFAULT (0),
    -- An asset shares its journal's id (Journal.Asset keys it so).
    [JournalId] AS ([Id]),
    [PurchaseDate] DATETIME NULL CONSTRAINT [DF_Assets_PurchaseDate] DEFAULT (GETDATE()),
    [ScrapValue] MONEY NULL CONSTRAINT [DF_Assets_ScrapValue] DEFAULT (0),
    [StartDate] DATETIME NULL CONSTRAINT [DF_Assets_StartDate] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Assets] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[TransactorAccountSummaries] (
    [TransactorAccountSummaryId] INT IDENTITY(1,1) NOT NULL,
    [Balance] MONEY NULL CONSTRAINT [DF_TransactorAccountSummaries_Balance] DEFAULT (0),
    [Count] INT NULL CONSTRAINT [DF_TransactorAccountSummaries_Count] DEFAULT (0),
    [EndDate] DATETIME NULL CONSTRAINT [DF_TransactorAccountSummaries_EndDate] DEFAULT (GETDATE()),
    [FullName] NVARCHAR(MAX) NULL,
    [StartDate] DATETIME NULL CONSTRAINT [DF_TransactorAccountSummaries_StartDate] DEFAULT (GETDATE()),
    [TotalCredit] MONEY NULL CONSTRAINT [DF_TransactorAccountSummaries_TotalCredit] DEFAULT (0),
    [TotalDebit] MONEY NULL CONSTRAINT [DF_TransactorAccountSummaries_TotalDebit] DEFAULT (0),
    [Transactor] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_TransactorAccountSummaries] PRIMARY KEY ([TransactorAccountSummaryId])
)
GO

CREATE TABLE [dbo].[AccountSummaries] (
    [AccountSummaryId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_AccountSummaries] PRIMARY KEY ([AccountSummaryId])
)
GO

CREATE TABLE [dbo].[StockTypeSummaries] (
    [StockTypeSummaryId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_StockTypeSummaries] PRIMARY KEY ([StockTypeSummaryId])
)
GO

CREATE TABLE [dbo].[SalesTaxes] (
    [SalesTaxId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_SalesTaxes] PRIMARY KEY ([SalesTaxId])
)
GO

CREATE TABLE [dbo].[InventorySummaries] (
    [InventorySummaryId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_InventorySummaries] PRIMARY KEY ([InventorySummaryId])
)
GO

CREATE TABLE [dbo].[IncomeStatementItems] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Balance] MONEY NULL CONSTRAINT [DF_IncomeStatementItems_Balance] DEFAULT (0),
    [BalanceString] NVARCHAR(MAX) NULL,
    [Cost] MONEY NULL CONSTRAINT [DF_IncomeStatementItems_Cost] DEFAULT (0),
    [CostString] NVARCHAR(MAX) NULL,
    [Credit] MONEY NULL CONSTRAINT [DF_IncomeStatementItems_Credit] DEFAULT (0),
    [CreditString] NVARCHAR(MAX) NULL,
    [Debit] MONEY NULL CONSTRAINT [DF_IncomeStatementItems_Debit] DEFAULT (0),
    [DebitString] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [NominalId] INT NULL CONSTRAINT [DF_IncomeStatementItems_NominalId] DEFAULT (0),
    [NominalLedger] NVARCHAR(MAX) NULL,
    [Sales] MONEY NULL CONSTRAINT [DF_IncomeStatementItems_Sales] DEFAULT (0),
    [SalesString] NVARCHAR(MAX) NULL,
    [Type] INT NULL CONSTRAINT [DF_IncomeStatementItems_Type] DEFAULT (0),
    CONSTRAINT [PK_IncomeStatementItems] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[OutletTransferSummaries] (
    [OutletTransferSummaryId] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Discount] MONEY NULL CONSTRAINT [DF_OutletTransferSummaries_Discount] DEFAULT (0),
    [Gross] MONEY NULL CONSTRAINT [DF_OutletTransferSummaries_Gross] DEFAULT (0),
    [Net] MONEY NULL CONSTRAINT [DF_OutletTransferSummaries_Net] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_OutletTransferSummaries_Quantity] DEFAULT (0),
    CONSTRAINT [PK_OutletTransferSummaries] PRIMARY KEY ([OutletTransferSummaryId])
)
GO

CREATE TABLE [dbo].[OldAvailableProductSupplies] (
    [OldAvailableProductSupplyId] INT IDENTITY(1,1) NOT NULL,
    CONSTRAINT [PK_OldAvailableProductSupplies] PRIMARY KEY ([OldAvailableProductSupplyId])
)
GO

CREATE TABLE [dbo].[BalanceSheetItems] (
    [BalanceSheetItemId] INT IDENTITY(1,1) NOT NULL,
    [Balance] MONEY NULL CONSTRAINT [DF_BalanceSheetItems_Balance] DEFAULT (0),
    [Credit] MONEY NULL CONSTRAINT [DF_BalanceSheetItems_Credit] DEFAULT (0),
    [Debit] MONEY NULL CONSTRAINT [DF_BalanceSheetItems_Debit] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [HeadingId] INT NULL CONSTRAINT [DF_BalanceSheetItems_HeadingId] DEFAULT (0),
    [NominalId] INT NULL CONSTRAINT [DF_BalanceSheetItems_NominalId] DEFAULT (0),
    [NominalLedger] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_BalanceSheetItems] PRIMARY KEY ([BalanceSheetItemId])
)
GO

CREATE TABLE [dbo].[OrderItems] (
    [OrderItemId] INT IDENTITY(1,1) NOT NULL,
    [AgreedPrice] MONEY NULL,
    [OrderId] INT NULL CONSTRAINT [DF_OrderItems_OrderId] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_OrderItems_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_OrderItems_Quantity] DEFAULT (0),
    CONSTRAINT [PK_OrderItems] PRIMARY KEY ([OrderItemId])
)
GO

CREATE TABLE [dbo].[RoomTypeProfilePrices] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Price] MONEY NULL CONSTRAINT [DF_RoomTypeProfilePrices_Price] DEFAULT (0),
    [ProfileId] INT NULL CONSTRAINT [DF_RoomTypeProfilePrices_ProfileId] DEFAULT (0),
    [RoomTypeId] INT NULL CONSTRAINT [DF_RoomTypeProfilePrices_RoomTypeId] DEFAULT (0),
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_RoomTypeProfilePrices_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_RoomTypeProfilePrices] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[SalesBoxes] (
    [BoxId] INT NOT NULL,
    [ItemsString] NVARCHAR(MAX) NULL,
    [JournalId] INT NULL CONSTRAINT [DF_SalesBoxes_JournalId] DEFAULT (0),
    CONSTRAINT [PK_SalesBoxes] PRIMARY KEY ([BoxId])
)
GO

CREATE TABLE [dbo].[InvoiceItemPicks] (
    [InvoiceItemPickId] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_InvoiceItemPicks_Date] DEFAULT (GETDATE()),
    [ItemId] INT NULL CONSTRAINT [DF_InvoiceItemPicks_ItemId] DEFAULT (0),
    [Quantity] INT NULL CONSTRAINT [DF_InvoiceItemPicks_Quantity] DEFAULT (0),
    [StaffId] INT NULL CONSTRAINT [DF_InvoiceItemPicks_StaffId] DEFAULT (0),
    [StoreId] INT NULL CONSTRAINT [DF_InvoiceItemPicks_StoreId] DEFAULT (0),
    CONSTRAINT [PK_InvoiceItemPicks] PRIMARY KEY ([InvoiceItemPickId])
)
GO

CREATE TABLE [dbo].[InvoiceItems] (
    [ItemId] INT IDENTITY(1,1) NOT NULL,
    [BatchNo] INT NULL CONSTRAINT [DF_InvoiceItems_BatchNo] DEFAULT (0),
    [BoxId] INT NULL,
    [CartItemType] INT NULL CONSTRAINT [DF_InvoiceItems_CartItemType] DEFAULT (0),
    [DealPrice] MONEY NULL CONSTRAINT [DF_InvoiceItems_DealPrice] DEFAULT (0),
    [InvoiceId] INT NULL CONSTRAINT [DF_InvoiceItems_InvoiceId] DEFAULT (0),
    [IsWholeSale] BIT NULL CONSTRAINT [DF_InvoiceItems_IsWholeSale] DEFAULT (0),
    [ProductId] INT NULL CONSTRAINT [DF_InvoiceItems_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_InvoiceItems_Quantity] DEFAULT (0),
    [StockValue] FLOAT NULL CONSTRAINT [DF_InvoiceItems_StockValue] DEFAULT (0),
    [WholeSaleId] INT NULL,
    -- the quantity the recount (Stocks.Save of InvoiceItemView) counted; NULL until counted
    [Counted] FLOAT NULL,
    CONSTRAINT [PK_InvoiceItems] PRIMARY KEY ([ItemId])
)
GO

CREATE TABLE [dbo].[Brands] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [CategoryId] INT NULL CONSTRAINT [DF_Brands_CategoryId] DEFAULT (0),
    [Code] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [ManufacturerId] INT NULL CONSTRAINT [DF_Brands_ManufacturerId] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Brands_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_Brands] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Prices] (
    [PriceId] INT IDENTITY(1,1) NOT NULL,
    -- the pack's price (the value of each unit times the quantity, as PriceDialog shows it)
    [BulkPrice] AS (CAST(ISNULL([Value], 0) * ISNULL([Quantity], 0) AS MONEY)),
    [Description] NVARCHAR(MAX) NULL,
    [ProductId] INT NULL CONSTRAINT [DF_Prices_ProductId] DEFAULT (0),
    [Quantity] FLOAT NULL CONSTRAINT [DF_Prices_Quantity] DEFAULT (0),
    -- the price of each unit (Stocks.UpdateProductPrices writes a price level's RetailPrice into Value)
    [RetailPrice] AS (ISNULL([Value], 0)),
    [UniversalId] NVARCHAR(MAX) NULL,
    [UpdatedBy] NVARCHAR(MAX) NULL,
    [UpdatedOn] DATETIME NULL CONSTRAINT [DF_Prices_UpdatedOn] DEFAULT (GETDATE()),
    [Value] MONEY NULL CONSTRAINT [DF_Prices_Value] DEFAULT (0),
    CONSTRAINT [PK_Prices] PRIMARY KEY ([PriceId])
)
GO

CREATE TABLE [dbo].[Stocks] (
    [StockId] INT IDENTITY(1,1) NOT NULL,
    [StoreId] INT NOT NULL CONSTRAINT [DF_Stocks_StoreId] DEFAULT (0),
    [TypeId] INT NOT NULL CONSTRAINT [DF_Stocks_TypeId] DEFAULT (0),
    [ProductId] INT NOT NULL CONSTRAINT [DF_Stocks_ProductId] DEFAULT (0),
    [StockIn] FLOAT NOT NULL CONSTRAINT [DF_Stocks_StockIn] DEFAULT (0),
    [StockOut] FLOAT NOT NULL CONSTRAINT [DF_Stocks_StockOut] DEFAULT (0),
    [Price] MONEY NOT NULL CONSTRAINT [DF_Stocks_Price] DEFAULT (0),
    [PercentDiscount] MONEY NOT NULL CONSTRAINT [DF_Stocks_PercentDiscount] DEFAULT (0),
    [StaffId] INT NOT NULL CONSTRAINT [DF_Stocks_StaffId] DEFAULT (0),
    [JournalId] INT NULL,
    [EnteredBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_Stocks_EnteredBy] DEFAULT (''),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_Stocks_EnteredOn] DEFAULT (GETDATE()),
    [MarginCost] MONEY NULL,
    [Complete] BIT NOT NULL CONSTRAINT [DF_Stocks_Complete] DEFAULT (0),
    [Synced] BIT NULL,
    [SalesStockId] INT NULL,
    CONSTRAINT [PK_Stocks] PRIMARY KEY ([StockId])
)
GO

CREATE TABLE [dbo].[Customers] (
    [CustomerId] INT NOT NULL,
    [Active] BIT NULL CONSTRAINT [DF_Customers_Active] DEFAULT (0),
    [Birthday] DATETIME NULL,
    [Code] NVARCHAR(MAX) NULL,
    [CreatedOn] DATETIME NULL CONSTRAINT [DF_Customers_CreatedOn] DEFAULT (GETDATE()),
    [CreditLimit] MONEY NULL CONSTRAINT [DF_Customers_CreditLimit] DEFAULT (0),
    [DaysLimit] INT NULL CONSTRAINT [DF_Customers_DaysLimit] DEFAULT (0),
    [ExemptTax] BIT NULL CONSTRAINT [DF_Customers_ExemptTax] DEFAULT (0),
    [GuestId] INT NULL CONSTRAINT [DF_Customers_GuestId] DEFAULT (0),
    -- a customer with a credit limit buys on credit, as Customer.IsCreditCustomer takes it
    [IsCreditCustomer] AS (CAST(CASE WHEN [CreditLimit] > 0 THEN 1 ELSE 0 END AS BIT)),
    [PatientId] INT NULL CONSTRAINT [DF_Customers_PatientId] DEFAULT (0),
    [PriceProfileId] INT NULL,
    [ProfileId] INT NULL CONSTRAINT [DF_Customers_ProfileId] DEFAULT (0),
    -- A customer row shares its transactor's id (the sync SQL, Account.cs and the customer dialogs key it so).
    [TransactorId] AS ([CustomerId]),
    CONSTRAINT [PK_Customers] PRIMARY KEY ([CustomerId])
)
GO

CREATE TABLE [dbo].[Logs] (
    [LogId] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_Logs_Date] DEFAULT (GETDATE()),
    [Description] NVARCHAR(MAX) NULL,
    [ItemUId] NVARCHAR(MAX) NULL,
    [MealViewId] INT NULL CONSTRAINT [DF_Logs_MealViewId] DEFAULT (0),
    [OutletId] INT NULL CONSTRAINT [DF_Logs_OutletId] DEFAULT (0),
    [ReservedRoomId] INT NULL CONSTRAINT [DF_Logs_ReservedRoomId] DEFAULT (0),
    [StaffUId] NVARCHAR(MAX) NULL,
    [TypeId] INT NULL CONSTRAINT [DF_Logs_TypeId] DEFAULT (0),
    CONSTRAINT [PK_Logs] PRIMARY KEY ([LogId])
)
GO

CREATE TABLE [dbo].[Ledgers] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [AccountId] INT NULL CONSTRAINT [DF_Ledgers_AccountId] DEFAULT (0),
    [Credit] MONEY NULL CONSTRAINT [DF_Ledgers_Credit] DEFAULT (0),
    [Debit] MONEY NULL CONSTRAINT [DF_Ledgers_Debit] DEFAULT (0),
    [JournalId] INT NULL CONSTRAINT [DF_Ledgers_JournalId] DEFAULT (0),
    [PaymentId] INT NULL CONSTRAINT [DF_Ledgers_PaymentId] DEFAULT (0),
    CONSTRAINT [PK_Ledgers] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[LoyalSales] (
    [LoyalSaleId] INT IDENTITY(1,1) NOT NULL,
    [JournalId] INT NULL CONSTRAINT [DF_LoyalSales_JournalId] DEFAULT (0),
    [PromoId] INT NULL CONSTRAINT [DF_LoyalSales_PromoId] DEFAULT (0),
    [Credit] MONEY NULL CONSTRAINT [DF_LoyalSales_Credit] DEFAULT (0),
    [Debit] MONEY NULL CONSTRAINT [DF_LoyalSales_Debit] DEFAULT (0),
    CONSTRAINT [PK_LoyalSales] PRIMARY KEY ([LoyalSaleId])
)
GO

CREATE TABLE [dbo].[Payments] (
    [PaymentId] INT IDENTITY(1,1) NOT NULL,
    [AccountId] INT NULL CONSTRAINT [DF_Payments_AccountId] DEFAULT (0),
    [Amount] MONEY NULL CONSTRAINT [DF_Payments_Amount] DEFAULT (0),
    [Cash] MONEY NULL CONSTRAINT [DF_Payments_Cash] DEFAULT (0),
    [ChequeStatus] INT NULL CONSTRAINT [DF_Payments_ChequeStatus] DEFAULT (0),
    [CustomerId] INT NULL CONSTRAINT [DF_Payments_CustomerId] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_Payments_Date] DEFAULT (GETDATE()),
    [DepositId] INT NULL CONSTRAINT [DF_Payments_DepositId] DEFAULT (0),
    [Description] NVARCHAR(MAX) NULL,
    [GatewayRef] NVARCHAR(MAX) NULL,
    [JournalId] INT NULL CONSTRAINT [DF_Payments_JournalId] DEFAULT (0),
    [PaymentExtraId] INT NULL CONSTRAINT [DF_Payments_PaymentExtraId] DEFAULT (0),
    [Ref] NVARCHAR(MAX) NULL,
    [TypeId] INT NULL CONSTRAINT [DF_Payments_TypeId] DEFAULT (0),
    CONSTRAINT [PK_Payments] PRIMARY KEY ([PaymentId])
)
GO

CREATE TABLE [dbo].[Infractions] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_Infractions_Date] DEFAULT (GETDATE()),
    [Description] NVARCHAR(MAX) NULL,
    [EnteredOn] DATETIME NULL CONSTRAINT [DF_Infractions_EnteredOn] DEFAULT (GETDATE()),
    [Notified] BIT NULL CONSTRAINT [DF_Infractions_Notified] DEFAULT (0),
    [Remarks] NVARCHAR(MAX) NULL,
    [ResolveId] INT NULL,
    [ResolvedBy] NVARCHAR(MAX) NULL,
    [ResolvedOn] DATETIME NULL CONSTRAINT [DF_Infractions_ResolvedOn] DEFAULT (GETDATE()),
    [ReviewedBy] NVARCHAR(MAX) NULL,
    [ReviewedId] INT NULL,
    [ReviewedOn] DATETIME NULL CONSTRAINT [DF_Infractions_ReviewedOn] DEFAULT (GETDATE()),
    [StaffId] INT NULL CONSTRAINT [DF_Infractions_StaffId] DEFAULT (0),
    [StatusId] INT NULL CONSTRAINT [DF_Infractions_StatusId] DEFAULT (0),
    [TypeId] INT NULL CONSTRAINT [DF_Infractions_TypeId] DEFAULT (0),
    [UniversalId] NVARCHAR(MAX) NULL,
    [UserId] INT NULL CONSTRAINT [DF_Infractions_UserId] DEFAULT (0),
    [Value] MONEY NULL CONSTRAINT [DF_Infractions_Value] DEFAULT (0),
    CONSTRAINT [PK_Infractions] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[BatchQueries] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_BatchQueries_Date] DEFAULT (GETDATE()),
    [FunctionId] INT NULL CONSTRAINT [DF_BatchQueries_FunctionId] DEFAULT (0),
    [ObjectId] INT NULL CONSTRAINT [DF_BatchQueries_ObjectId] DEFAULT (0),
    [OutletId] INT NULL CONSTRAINT [DF_BatchQueries_OutletId] DEFAULT (0),
    [Query] NVARCHAR(MAX) NULL,
    [Ref] NVARCHAR(MAX) NULL,
    [TypeId] INT NULL CONSTRAINT [DF_BatchQueries_TypeId] DEFAULT (0),
    -- read and written by the sync (002 BatchQuery, BatchQueryService, UploadChangesAsync); a row queued without a
    -- target (008, WebStoreSync) takes SyncTarget.Database (0, Cloud), whose SQL UploadChangesAsync runs on the cloud
    [Target] INT NOT NULL CONSTRAINT [DF_BatchQueries_Target] DEFAULT (0),
    [PayloadType] INT NOT NULL CONSTRAINT [DF_BatchQueries_PayloadType] DEFAULT (0),
    [RetryCount] INT NOT NULL CONSTRAINT [DF_BatchQueries_RetryCount] DEFAULT (0),
    [LastError] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_BatchQueries] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Products] (
    [ProductId] INT IDENTITY(1,1) NOT NULL,
    [ManufacturerId] INT NOT NULL CONSTRAINT [DF_Products_ManufacturerId] DEFAULT (0),
    [Code] VARCHAR(20) NOT NULL CONSTRAINT [DF_Products_Code] DEFAULT (''),
    [Description] VARCHAR(150) NOT NULL CONSTRAINT [DF_Products_Description] DEFAULT (''),
    [Price] MONEY NOT NULL CONSTRAINT [DF_Products_Price] DEFAULT (0),
    [Unit] VARCHAR(20) NOT NULL CONSTRAINT [DF_Products_Unit] DEFAULT (''),
    [CategoryId] INT NOT NULL CONSTRAINT [DF_Products_CategoryId] DEFAULT (0),
    [ReorderLevel] INT NOT NULL CONSTRAINT [DF_Products_ReorderLevel] DEFAULT (0),
    [OrderQuantity] INT NOT NULL CONSTRAINT [DF_Products_OrderQuantity] DEFAULT (0),
    [Active] BIT NOT NULL CONSTRAINT [DF_Products_Active] DEFAULT (0),
    [UpdatedBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_Products_UpdatedBy] DEFAULT (''),
    [UpdatedOn] DATETIME NOT NULL CONSTRAINT [DF_Products_UpdatedOn] DEFAULT (GETDATE()),
    [GenericName] VARCHAR(50) NOT NULL CONSTRAINT [DF_Products_GenericName] DEFAULT (''),
    [Cost] MONEY NOT NULL CONSTRAINT [DF_Products_Cost] DEFAULT (0),
    [UniversalId] VARCHAR(20) NOT NULL CONSTRAINT [DF_Products_UniversalId] DEFAULT (''),
    [AllowFractions] BIT NOT NULL CONSTRAINT [DF_Products_AllowFractions] DEFAULT (0),
    [Markup] MONEY NOT NULL CONSTRAINT [DF_Products_Markup] DEFAULT (0),
    [Taxable] BIT NOT NULL CONSTRAINT [DF_Products_Taxable] DEFAULT (0),
    [Watched] BIT NOT NULL CONSTRAINT [DF_Products_Watched] DEFAULT (0),
    [Online] BIT NOT NULL CONSTRAINT [DF_Products_Online] DEFAULT (0),
    [RawMaterial] BIT NOT NULL CONSTRAINT [DF_Products_RawMaterial] DEFAULT (0),
    [RecurringQty] INT NOT NULL CONSTRAINT [DF_Products_RecurringQty] DEFAULT (0),
    [ValbeVanId] INT NOT NULL CONSTRAINT [DF_Products_ValbeVanId] DEFAULT (0),
    [Produce] BIT NOT NULL CONSTRAINT [DF_Products_Produce] DEFAULT (0),
    [BrandId] INT NULL,
    [ValbeVanNum] INT NOT NULL CONSTRAINT [DF_Products_ValbeVanNum] DEFAULT (0),
    [ValbeVanDen] INT NOT NULL CONSTRAINT [DF_Products_ValbeVanDen] DEFAULT (0),
    CONSTRAINT [PK_Products] PRIMARY KEY ([ProductId])
)
GO

CREATE TABLE [dbo].[ValbeVanGlobalProducts] (
    [Id] INT NOT NULL,
    [Code] NVARCHAR(MAX) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Unit] NVARCHAR(MAX) NULL,
    [GenericName] NVARCHAR(MAX) NULL,
    [ManufacturerId] INT NULL CONSTRAINT [DF_ValbeVanGlobalProducts_ManufacturerId] DEFAULT (0),
    [Manufacturer] NVARCHAR(MAX) NULL,
    [Date] DATETIME NULL CONSTRAINT [DF_ValbeVanGlobalProducts_Date] DEFAULT (GETDATE()),
    CONSTRAINT [PK_ValbeVanGlobalProducts] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[BankDeposits] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [AccountId] INT NULL CONSTRAINT [DF_BankDeposits_AccountId] DEFAULT (0),
    [Amount] MONEY NULL CONSTRAINT [DF_BankDeposits_Amount] DEFAULT (0),
    [CustomerId] INT NULL CONSTRAINT [DF_BankDeposits_CustomerId] DEFAULT (0),
    [Date] DATETIME NULL CONSTRAINT [DF_BankDeposits_Date] DEFAULT (GETDATE()),
    [GatewayRef] NVARCHAR(MAX) NULL,
    [HashKey] NVARCHAR(MAX) NULL,
    [JournalId] INT NULL CONSTRAINT [DF_BankDeposits_JournalId] DEFAULT (0),
    [PaidBy] NVARCHAR(MAX) NULL,
    [PaymentType] INT NULL CONSTRAINT [DF_BankDeposits_PaymentType] DEFAULT (0),
    [Reference] NVARCHAR(MAX) NULL,
    [StatusId] INT NULL CONSTRAINT [DF_BankDeposits_StatusId] DEFAULT (0),
    [EnteredBy] NVARCHAR(MAX) NULL,
    [Remarks] NVARCHAR(MAX) NULL,
    [IsAuto] BIT NULL,
    -- Shared.LockBankDeposit and ReleaseBankDeposits: who holds a deposit for a payment, and till when
    [LockedTill] DATETIME NULL,
    [LockedById] INT NULL,
    CONSTRAINT [PK_BankDeposits] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[Journals] (
    [JournalId] INT IDENTITY(1,1) NOT NULL,
    [TypeId] INT NOT NULL CONSTRAINT [DF_Journals_TypeId] DEFAULT (0),
    [ReceiptNo] VARCHAR(50) NOT NULL CONSTRAINT [DF_Journals_ReceiptNo] DEFAULT (''),
    [TransactorId] INT NOT NULL CONSTRAINT [DF_Journals_TransactorId] DEFAULT (0),
    [StaffId] INT NOT NULL CONSTRAINT [DF_Journals_StaffId] DEFAULT (0),
    [PointOfSaleId] INT NOT NULL CONSTRAINT [DF_Journals_PointOfSaleId] DEFAULT (0),
    [Remarks] VARCHAR(450) NOT NULL CONSTRAINT [DF_Journals_Remarks] DEFAULT (''),
    [EnteredOn] DATETIME NOT NULL CONSTRAINT [DF_Journals_EnteredOn] DEFAULT (GETDATE()),
    [EnteredBy] VARCHAR(50) NOT NULL CONSTRAINT [DF_Journals_EnteredBy] DEFAULT (''),
    [OutletId] INT NOT NULL CONSTRAINT [DF_Journals_OutletId] DEFAULT (0),
    [Date] DATETIME NOT NULL CONSTRAINT [DF_Journals_Date] DEFAULT (GETDATE()),
    [UniversalId] VARCHAR(20) NULL,
    [Synced] BIT NOT NULL CONSTRAINT [DF_Journals_Synced] DEFAULT (0),
    [UniqueReference] VARCHAR(255) NULL,
    CONSTRAINT [PK_Journals] PRIMARY KEY ([JournalId])
)
GO

CREATE TABLE [dbo].[AppConfig] (
    [SettingId] INT IDENTITY(1,1) NOT NULL,
    [AbsenceDeductionDays] INT NULL CONSTRAINT [DF_AppConfig_AbsenceDeductionDays] DEFAULT (0),
    [AddFreeItemsToSales] BIT NULL CONSTRAINT [DF_AppConfig_AddFreeItemsToSales] DEFAULT (0),
    [Address] NVARCHAR(MAX) NULL,
    [AllowCostPriceChange] BIT NULL CONSTRAINT [DF_AppConfig_AllowCostPriceChange] DEFAULT (0),
    [AllowNegative] BIT NULL CONSTRAINT [DF_AppConfig_AllowNegative] DEFAULT (0),
    [AllowOvertime] BIT NULL CONSTRAINT [DF_AppConfig_AllowOvertime] DEFAULT (0),
    [AllowTillControl] BIT NULL CONSTRAINT [DF_AppConfig_AllowTillControl] DEFAULT (0),
    [ApplyAutoDiscount] BIT NULL CONSTRAINT [DF_AppConfig_ApplyAutoDiscount] DEFAULT (0),
    [ApplyStreak] BIT NULL CONSTRAINT [DF_AppConfig_ApplyStreak] DEFAULT (0),
    [AuthorizePOSProviderChange] BIT NULL CONSTRAINT [DF_AppConfig_AuthorizePOSProviderChange] DEFAULT (0),
    [AuthorizeProfileChange] BIT NULL CONSTRAINT [DF_AppConfig_AuthorizeProfileChange] DEFAULT (0),
    [AutoCapitalize] BIT NULL CONSTRAINT [DF_AppConfig_AutoCapitalize] DEFAULT (0),
    [AutoMarginResolveLimit] INT NULL CONSTRAINT [DF_AppConfig_AutoMarginResolveLimit] DEFAULT (0),
    [AutoMove] BIT NULL CONSTRAINT [DF_AppConfig_AutoMove] DEFAULT (0),
    [AutoReceive] BIT NULL CONSTRAINT [DF_AppConfig_AutoReceive] DEFAULT (0),
    [AutoRequestProductOnSales] BIT NULL CONSTRAINT [DF_AppConfig_AutoRequestProductOnSales] DEFAULT (0),
    [AutoSalesFromMove] BIT NULL CONSTRAINT [DF_AppConfig_AutoSalesFromMove] DEFAULT (0),
    [AutoTransferToOutlets] BIT NULL CONSTRAINT [DF_AppConfig_AutoTransferToOutlets] DEFAULT (0),
    [AutomateBankTransactions] BIT NULL CONSTRAINT [DF_AppConfig_AutomateBankTransactions] DEFAULT (0),
    [BackupHealth] INT NULL CONSTRAINT [DF_AppConfig_BackupHealth] DEFAULT (0),
    [BankDepositAutoAccountId] INT NULL CONSTRAINT [DF_AppConfig_BankDepositAutoAccountId] DEFAULT (0),
    [BusinessId] NVARCHAR(MAX) NULL,
    [CR60WKey] NVARCHAR(MAX) NULL,
    [ChargeCreditInterest] BIT NULL CONSTRAINT [DF_AppConfig_ChargeCreditInterest] DEFAULT (0),
    [CheckCreditOnProforma] BIT NULL CONSTRAINT [DF_AppConfig_CheckCreditOnProforma] DEFAULT (0),
    [CheckInWithCard] BIT NULL CONSTRAINT [DF_AppConfig_CheckInWithCard] DEFAULT (0),
    [CompanyName] NVARCHAR(MAX) NULL,
    [CouponDelay] INT NULL CONSTRAINT [DF_AppConfig_CouponDelay] DEFAULT (0),
    [CurrencyId] INT NULL CONSTRAINT [DF_AppConfig_CurrencyId] DEFAULT (0),
    [CustomerAtPresale] BIT NULL CONSTRAINT [DF_AppConfig_CustomerAtPresale] DEFAULT (0),
    [DailyTaskLastDate] DATETIME NULL CONSTRAINT [DF_AppConfig_DailyTaskLastDate] DEFAULT (GETDATE()),
    [DefaultDepartments] NVARCHAR(MAX) NULL,
    [DefaultProfile] INT NULL CONSTRAINT [DF_AppConfig_DefaultProfile] DEFAULT (0),
    [DefaultReceipt] INT NULL CONSTRAINT [DF_AppConfig_DefaultReceipt] DEFAULT (0),
    [DisableAdvancedInventoryMetrics] BIT NULL CONSTRAINT [DF_AppConfig_DisableAdvancedInventoryMetrics] DEFAULT (0),
    [DisableNoReceipt] BIT NULL CONSTRAINT [DF_AppConfig_DisableNoReceipt] DEFAULT (0),
    [DisablePOSExtraDetails] BIT NULL CONSTRAINT [DF_AppConfig_DisablePOSExtraDetails] DEFAULT (0),
    [DisplayBarcodeOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_DisplayBarcodeOnReceipt] DEFAULT (0),
    [DisplayCreditBalanceOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_DisplayCreditBalanceOnReceipt] DEFAULT (0),
    [DisplayUnitOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_DisplayUnitOnReceipt] DEFAULT (0),
    [DriversDesignationId] INT NULL CONSTRAINT [DF_AppConfig_DriversDesignationId] DEFAULT (0),
    [EmailAddress] NVARCHAR(MAX) NULL,
    [EnableAccountPosting] BIT NULL CONSTRAINT [DF_AppConfig_EnableAccountPosting] DEFAULT (0),
    [EnableAutoPayments] BIT NULL CONSTRAINT [DF_AppConfig_EnableAutoPayments] DEFAULT (0),
    [EnableBankPaymentControl] BIT NULL CONSTRAINT [DF_AppConfig_EnableBankPaymentControl] DEFAULT (0),
    [EnableCardPaymentAuth] BIT NULL CONSTRAINT [DF_AppConfig_EnableCardPaymentAuth] DEFAULT (0),
    [EnableEmail] BIT NULL CONSTRAINT [DF_AppConfig_EnableEmail] DEFAULT (0),
    [EnableLoyalty] BIT NULL CONSTRAINT [DF_AppConfig_EnableLoyalty] DEFAULT (0),
    [EnableLoyaltyForCreditors] BIT NULL CONSTRAINT [DF_AppConfig_EnableLoyaltyForCreditors] DEFAULT (0),
    [EnableNoneCashAuth] BIT NULL CONSTRAINT [DF_AppConfig_EnableNoneCashAuth] DEFAULT (0),
    [EnableOnlineSales] BIT NULL CONSTRAINT [DF_AppConfig_EnableOnlineSales] DEFAULT (0),
    [EnableProductLocation] BIT NULL CONSTRAINT [DF_AppConfig_EnableProductLocation] DEFAULT (0),
    [EnableReceiptSign] BIT NULL CONSTRAINT [DF_AppConfig_EnableReceiptSign] DEFAULT (0),
    [EnableRefundReAuth] BIT NULL CONSTRAINT [DF_AppConfig_EnableRefundReAuth] DEFAULT (0),
    [EnableRoomDowngrade] BIT NULL CONSTRAINT [DF_AppConfig_EnableRoomDowngrade] DEFAULT (0),
    [EnableRoomTypeChange] BIT NULL CONSTRAINT [DF_AppConfig_EnableRoomTypeChange] DEFAULT (0),
    [EnableSalesAgent] BIT NULL CONSTRAINT [DF_AppConfig_EnableSalesAgent] DEFAULT (0),
    [EnableSalesPriceAdjustment] BIT NULL CONSTRAINT [DF_AppConfig_EnableSalesPriceAdjustment] DEFAULT (0),
    [EnableServiceProduct] BIT NULL CONSTRAINT [DF_AppConfig_EnableServiceProduct] DEFAULT (0),
    [EnableStaffAccount] BIT NULL CONSTRAINT [DF_AppConfig_EnableStaffAccount] DEFAULT (0),
    [EnableStockInTransit] BIT NULL CONSTRAINT [DF_AppConfig_EnableStockInTransit] DEFAULT (0),
    [EnableStockUnits] BIT NULL CONSTRAINT [DF_AppConfig_EnableStockUnits] DEFAULT (0),
    [EnableStrictProforma] BIT NULL CONSTRAINT [DF_AppConfig_EnableStrictProforma] DEFAULT (0),
    [EnableTableWaiting] BIT NULL CONSTRAINT [DF_AppConfig_EnableTableWaiting] DEFAULT (0),
    [EnableWSCompany] BIT NULL CONSTRAINT [DF_AppConfig_EnableWSCompany] DEFAULT (0),
    [EnableWaybill] BIT NULL CONSTRAINT [DF_AppConfig_EnableWaybill] DEFAULT (0),
    [EnableWebRefundAuthorization] BIT NULL CONSTRAINT [DF_AppConfig_EnableWebRefundAuthorization] DEFAULT (0),
    [EnableWholeSale] BIT NULL CONSTRAINT [DF_AppConfig_EnableWholeSale] DEFAULT (0),
    [EnforceBackup] BIT NULL CONSTRAINT [DF_AppConfig_EnforceBackup] DEFAULT (0),
    [EnforceComboSellingPrice] BIT NULL CONSTRAINT [DF_AppConfig_EnforceComboSellingPrice] DEFAULT (0),
    [EnforceCustomer] BIT NULL CONSTRAINT [DF_AppConfig_EnforceCustomer] DEFAULT (0),
    [EnforceExpiry] BIT NULL CONSTRAINT [DF_AppConfig_EnforceExpiry] DEFAULT (0),
    [EnforceSalesAgent] BIT NULL CONSTRAINT [DF_AppConfig_EnforceSalesAgent] DEFAULT (0),
    [ExpenseAtSales] BIT NULL CONSTRAINT [DF_AppConfig_ExpenseAtSales] DEFAULT (0),
    [FontSize] FLOAT NULL CONSTRAINT [DF_AppConfig_FontSize] DEFAULT (0),
    [GuestIdUploadPath] NVARCHAR(MAX) NULL,
    [HideLocationOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_HideLocationOnReceipt] DEFAULT (0),
    [HideTaxOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_HideTaxOnReceipt] DEFAULT (0),
    [IncludeWHLocationOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_IncludeWHLocationOnReceipt] DEFAULT (0),
    [InterestRate] MONEY NULL CONSTRAINT [DF_AppConfig_InterestRate] DEFAULT (0),
    [KitchenMode] BIT NULL CONSTRAINT [DF_AppConfig_KitchenMode] DEFAULT (0),
    [LastBackup] DATETIME NULL,
    [LastCloudBackup] DATETIME NULL,
    [LastExternalBackup] DATETIME NULL,
    [LoanAccountId] INT NULL CONSTRAINT [DF_AppConfig_LoanAccountId] DEFAULT (0),
    [LoanExpenseId] INT NULL CONSTRAINT [DF_AppConfig_LoanExpenseId] DEFAULT (0),
    [Logo] VARBINARY(MAX) NULL,
    [LoyaltyCouponValue] MONEY NULL CONSTRAINT [DF_AppConfig_LoyaltyCouponValue] DEFAULT (0),
    [LoyaltyMode] NVARCHAR(MAX) NULL,
    [LoyaltyPointValue] MONEY NULL CONSTRAINT [DF_AppConfig_LoyaltyPointValue] DEFAULT (0),
    [LoyaltyProgram] INT NULL CONSTRAINT [DF_AppConfig_LoyaltyProgram] DEFAULT (0),
    [LoyaltyThreshold] MONEY NULL CONSTRAINT [DF_AppConfig_LoyaltyThreshold] DEFAULT (0),
    [LoyaltyValidity] NVARCHAR(MAX) NULL,
    [MergeLoyaltyCoupon] BIT NULL CONSTRAINT [DF_AppConfig_MergeLoyaltyCoupon] DEFAULT (0),
    [MergePresaleItems] BIT NULL CONSTRAINT [DF_AppConfig_MergePresaleItems] DEFAULT (0),
    [MonitorPackedInvoices] BIT NULL CONSTRAINT [DF_AppConfig_MonitorPackedInvoices] DEFAULT (0),
    [MonitorStaffYearsSpent] BIT NULL CONSTRAINT [DF_AppConfig_MonitorStaffYearsSpent] DEFAULT (0),
    [MonthlyTaskLastDate] DATETIME NULL,
    [NegativeStockType] INT NULL CONSTRAINT [DF_AppConfig_NegativeStockType] DEFAULT (0),
    [NotifyMonthsToExpiry] INT NULL CONSTRAINT [DF_AppConfig_NotifyMonthsToExpiry] DEFAULT (0),
    [OrderPeriod] INT NULL CONSTRAINT [DF_AppConfig_OrderPeriod] DEFAULT (0),
    [OutletId] INT NULL CONSTRAINT [DF_AppConfig_OutletId] DEFAULT (0),
    [PasswordDaysToExpire] INT NULL CONSTRAINT [DF_AppConfig_PasswordDaysToExpire] DEFAULT (0),
    [PaymentRefRestrictLimit] INT NULL CONSTRAINT [DF_AppConfig_PaymentRefRestrictLimit] DEFAULT (0),
    [PhoneNo] NVARCHAR(MAX) NULL,
    [PreSaleValidity] INT NULL CONSTRAINT [DF_AppConfig_PreSaleValidity] DEFAULT (0),
    [PriceLevelOverProfile] BIT NULL CONSTRAINT [DF_AppConfig_PriceLevelOverProfile] DEFAULT (0),
    [PriceModel] MONEY NULL CONSTRAINT [DF_AppConfig_PriceModel] DEFAULT (0),
    [PrintEvacuation] BIT NULL CONSTRAINT [DF_AppConfig_PrintEvacuation] DEFAULT (0),
    [PrintPresaleCode] BIT NULL CONSTRAINT [DF_AppConfig_PrintPresaleCode] DEFAULT (0),
    [ProfilePriceRounding] INT NULL CONSTRAINT [DF_AppConfig_ProfilePriceRounding] DEFAULT (0),
    [RefundPaymentTypes] NVARCHAR(MAX) NULL,
    [Remarks] NVARCHAR(MAX) NULL,
    [RemovePointer] BIT NULL CONSTRAINT [DF_AppConfig_RemovePointer] DEFAULT (0),
    [ReorderActivityDate] DATETIME NULL CONSTRAINT [DF_AppConfig_ReorderActivityDate] DEFAULT (GETDATE()),
    [ReorderEndDate] DATETIME NULL CONSTRAINT [DF_AppConfig_ReorderEndDate] DEFAULT (GETDATE()),
    [ReorderSaferPeriod] INT NULL CONSTRAINT [DF_AppConfig_ReorderSaferPeriod] DEFAULT (0),
    [ReorderThreshold] INT NULL CONSTRAINT [DF_AppConfig_ReorderThreshold] DEFAULT (0),
    [ReportLimit] INT NULL CONSTRAINT [DF_AppConfig_ReportLimit] DEFAULT (0),
    [SetPriceAtSales] BIT NULL CONSTRAINT [DF_AppConfig_SetPriceAtSales] DEFAULT (0),
    [ShowCostOnPrint] BIT NULL CONSTRAINT [DF_AppConfig_ShowCostOnPrint] DEFAULT (0),
    [ShowLocationOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_ShowLocationOnReceipt] DEFAULT (0),
    [ShowProfitOnSales] BIT NULL CONSTRAINT [DF_AppConfig_ShowProfitOnSales] DEFAULT (0),
    [ShowStoreOnReceipt] BIT NULL CONSTRAINT [DF_AppConfig_ShowStoreOnReceipt] DEFAULT (0),
    [StaffNotifyYears] INT NULL CONSTRAINT [DF_AppConfig_StaffNotifyYears] DEFAULT (0),
    [Streak] INT NULL CONSTRAINT [DF_AppConfig_Streak] DEFAULT (0),
    [SyncMode] INT NULL CONSTRAINT [DF_AppConfig_SyncMode] DEFAULT (0),
    [SyncTranxCount] INT NULL CONSTRAINT [DF_AppConfig_SyncTranxCount] DEFAULT (0),
    [TaxCalculationMode] INT NULL CONSTRAINT [DF_AppConfig_TaxCalculationMode] DEFAULT (0),
    [TaxConfigurationJson] NVARCHAR(MAX) NULL,
    [TaxRate] MONEY NULL CONSTRAINT [DF_AppConfig_TaxRate] DEFAULT (0),
    [ThankYouMessage] NVARCHAR(MAX) NULL,
    [TrackDelivery] BIT NULL CONSTRAINT [DF_AppConfig_TrackDelivery] DEFAULT (0),
    [TransactorValidityDays] INT NULL CONSTRAINT [DF_AppConfig_TransactorValidityDays] DEFAULT (0),
    [TransferMarkup] INT NULL CONSTRAINT [DF_AppConfig_TransferMarkup] DEFAULT (0),
    [WSCompanyName] NVARCHAR(MAX) NULL,
    [WebSafeQuantity] INT NULL CONSTRAINT [DF_AppConfig_WebSafeQuantity] DEFAULT (0),
    [Website] NVARCHAR(MAX) NULL,
    [LastSyncDate] DATETIME NULL,
    [QuarterlyTaskLastDate] DATETIME NULL,
    [WeeklyTaskLastDate] DATETIME NULL,
    [YearlyTaskLastDate] DATETIME NULL,
    [EnableSync] BIT NULL CONSTRAINT [DF_AppConfig_EnableSync] DEFAULT (0),
    [LastSyncedStockId] INT NULL CONSTRAINT [DF_AppConfig_LastSyncedStockId] DEFAULT (0),
    [LastSyncedReservationId] INT NULL CONSTRAINT [DF_AppConfig_LastSyncedReservationId] DEFAULT (0),
    [LastAIDataUploadDate] DATETIME NULL,
    [IgnoreUniversalPrice] BIT NULL CONSTRAINT [DF_AppConfig_IgnoreUniversalPrice] DEFAULT (0),
    -- rows per batch of the cloud sync (002 SyncContext.BatchSize); nothing sets it: 1000, the batch the sync's own
    -- command download takes (CloudSync.Run: DownloadCommandsAsync(10000, 1000, ...))
    [SyncBatchSize] INT NULL CONSTRAINT [DF_AppConfig_SyncBatchSize] DEFAULT (1000),
    [Version] NVARCHAR(MAX) NULL,
    CONSTRAINT [PK_AppConfig] PRIMARY KEY ([SettingId])
)
GO

-- Tables that only the program's SQL text names (no mapped entity)

CREATE TABLE [dbo].[JournalPayments] (
    [Id] INT NOT NULL,
    [Cash] MONEY NULL,
    [Cheque] MONEY NULL,
    [Card] MONEY NULL,
    [Credit] MONEY NULL,
    [Bank] MONEY NULL,
    [Web] MONEY NULL,
    CONSTRAINT [PK_JournalPayments] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[StockBalances] (
    [Id] INT NOT NULL,
    [StoreId] INT NULL,
    [ProductId] INT NULL,
    [Balance] FLOAT NULL,
    [Date] DATETIME NULL,
    CONSTRAINT [PK_StockBalances] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ProductLastDates] (
    [Id] INT NOT NULL,
    [Date] DATETIME NULL,
    CONSTRAINT [PK_ProductLastDates] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[ProductLastSuppliers] (
    [ProductId] INT NOT NULL,
    [SupplierId] INT NULL,
    CONSTRAINT [PK_ProductLastSuppliers] PRIMARY KEY ([ProductId])
)
GO

CREATE TABLE [dbo].[AllPriceProfileProducts] (
    [ProfileId] INT NOT NULL,
    [ProductId] INT NOT NULL,
    [Price] MONEY NULL,
    CONSTRAINT [PK_AllPriceProfileProducts] PRIMARY KEY ([ProfileId], [ProductId])
)
GO

CREATE TABLE [dbo].[DailyStockStats] (
    [Date] DATE NOT NULL,
    [ProductId] INT NOT NULL,
    [OpeningBalance] FLOAT NULL,
    [TotalStockIn] FLOAT NULL,
    [TotalStockOut] FLOAT NULL,
    [TotalSold] FLOAT NULL,
    [TotalRefunded] FLOAT NULL,
    [TotalConsumed] FLOAT NULL,
    [TotalReturned] FLOAT NULL,
    CONSTRAINT [PK_DailyStockStats] PRIMARY KEY ([Date], [ProductId])
)
GO

CREATE TABLE [dbo].[CachedProductStats] (
    [ProductUId] NVARCHAR(50) NOT NULL,
    [OutletId] INT NOT NULL,
    [Date] DATETIME NULL,
    [Days] INT NULL,
    [DemandDays] INT NULL,
    [DailyRate] FLOAT NULL,
    [TotalDemand] FLOAT NULL,
    [MeanDemand] FLOAT NULL,
    [MaxDemand] FLOAT NULL,
    [FlatAverage] FLOAT NULL,
    [FlatMax] FLOAT NULL,
    [FlatMode] FLOAT NULL,
    [FlatModeDays] INT NULL,
    [TotalProfit] MONEY NULL,
    [OverallProfit] MONEY NULL,
    [PercentageProfit] FLOAT NULL,
    [AccumulatedPercentageProfit] FLOAT NULL,
    CONSTRAINT [PK_CachedProductStats] PRIMARY KEY ([ProductUId], [OutletId])
)
GO

CREATE TABLE [dbo].[OutletItems] (
    [Id] INT NOT NULL,
    [TypeId] INT NOT NULL,
    CONSTRAINT [PK_OutletItems] PRIMARY KEY ([Id], [TypeId])
)
GO

CREATE TABLE [dbo].[Streaks] (
    [Reed] INT NOT NULL,
    [Mode] INT NOT NULL,
    CONSTRAINT [PK_Streaks] PRIMARY KEY ([Reed], [Mode])
)
GO

-- Staffs.cs deletes a staff log category from StaffCategories; the table is StaffLogCategories.
CREATE SYNONYM [dbo].[StaffCategories] FOR [dbo].[StaffLogCategories]
GO

CREATE TABLE [dbo].[PensionManagers] (
    [Id] INT IDENTITY(1,1) NOT NULL,
    [Code] VARCHAR(10) NOT NULL CONSTRAINT [DF_PensionManagers_Code] DEFAULT (''),
    [Name] VARCHAR(70) NOT NULL CONSTRAINT [DF_PensionManagers_Name] DEFAULT (''),
    [UpdatedBy] VARCHAR(70) NOT NULL CONSTRAINT [DF_PensionManagers_UpdatedBy] DEFAULT (''),
    [UpdatedOn] DATETIME NOT NULL CONSTRAINT [DF_PensionManagers_UpdatedOn] DEFAULT (GETDATE()),
    CONSTRAINT [PK_PensionManagers] PRIMARY KEY ([Id])
)
GO

-- Staffs.cs deletes a staff's payroll row from PayrollStaff; the table is PayrollStaffs.
CREATE SYNONYM [dbo].[PayrollStaff] FOR [dbo].[PayrollStaffs]
GO

-- Rows the program reads before anything can enter them
-- The one AppConfig row (settings start at their defaults; the outlet and business are set later). Version is the
-- local database version the sync checks (002 StoreSync): its last part is the second part of ValbeVan.Sync's
-- version (ValbeVan.Sync.csproj, 1.8.19.1) in two digits
INSERT INTO [dbo].[AppConfig] ([Version]) VALUES ('1.08')
GO
-- Journal types, ids as ValbeVan.Common.Enums.JournalTypes
SET IDENTITY_INSERT [dbo].[JournalTypes] ON
INSERT INTO [dbo].[JournalTypes] ([TypeId], [Description]) VALUES (0, 'ProductPurchase'),
    (1, 'Sales'),
    (2, 'Interest'),
    (3, 'Deposit'),
    (4, 'RefundPayment'),
    (5, 'Incomes'),
    (6, 'Expenses'),
    (7, 'StaffLoan'),
    (8, 'Payroll'),
    (9, 'SupplyRefund'),
    (10, 'PayOut'),
    (11, 'AccountPostings'),
    (12, 'SalesTax'),
    (13, 'Reversal'),
    (14, 'InternalTransfer'),
    (15, 'Expenditure'),
    (16, 'Commission'),
    (17, 'ExternalLoan'),
    (18, 'Reservation'),
    (19, 'CancelledReservation'),
    (20, 'RoomExtension'),
    (21, 'RoomUpgrade'),
    (22, 'RoomDowngrade'),
    (23, 'PrepaidExpenses'),
    (24, 'AssetPurchase'),
    (25, 'Depreciation'),
    (26, 'ConsumableExpense'),
    (27, 'Receive'),
    (28, 'Adjustment'),
    (29, 'POSDeleteRefund'),
    (31, 'ReceiveReturn'),
    (32, 'POSDelete'),
    (33, 'Requisition'),
    (34, 'Settlement'),
    (35, 'POSClearCard'),
    (36, 'POSLost'),
    (38, 'Issue'),
    (39, 'IssueReturn'),
    (40, 'Dispatch'),
    (41, 'Withdrawal'),
    (42, 'WithdrawalReturn'),
    (43, 'Recharge'),
    (44, 'POSLostForever'),
    (45, 'POSNew'),
    (46, 'POSNewRefund'),
    (47, 'SettlementSplit'),
    (48, 'CreditPayment'),
    (49, 'Final'),
    (50, 'UpdateLedger'),
    (51, 'Expensing'),
    (53, 'Payment'),
    (54, 'TaxPayment'),
    (55, 'InvoicePayment'),
    (56, 'GeneralPaymentJournal'),
    (57, 'StockReturn')
SET IDENTITY_INSERT [dbo].[JournalTypes] OFF
GO
-- Fixed accounts, ids as Defaults.Accounts (custom accounts follow from 21), NominalId as Enums.NominalLedgers:
-- CurrentAssets 2, CurrentLiabilities 3, CostOfSales 5, OperatingExpenses 9, AdministrativeExpenses 11, Revenue 12;
-- Main, the balancing account of existing assets, the migration's opening balances and debit transfers, the Capital
-- ledger 13 (seeded above): the balance sheet's equity, neither income nor expense; TypeId as AccountType: Cash is
-- the till's cash account (Cash), the others Operational
SET IDENTITY_INSERT [dbo].[Accounts] ON
INSERT INTO [dbo].[Accounts] ([AccountId], [Description], [NominalId], [TypeId]) VALUES (0, 'Main', 13, 0),
    (1, 'Cash', 2, 1),
    (2, 'Receivables', 2, 0),
    (3, 'Payables', 3, 0),
    (4, 'Purchases', 5, 0),
    (5, 'Sales', 12, 0),
    (6, 'Salary', 11, 0),
    (7, 'General Cost Of Sales', 5, 0),
    (8, 'Sales Tax', 3, 0),
    (9, 'Income', 12, 0),
    (10, 'Expenditure', 9, 0),
    (20, 'Operational Expenses', 9, 0)
SET IDENTITY_INSERT [dbo].[Accounts] OFF
GO
-- System transactors, ids as Defaults.Transactors (ids up to 17 are reserved)
SET IDENTITY_INSERT [dbo].[Transactors] ON
INSERT INTO [dbo].[Transactors] ([TransactorId], [FirstName], [LastName]) VALUES (0, 'Cash Customer', ''),
    (1, 'Expenses', ''),
    (2, 'General Accounts', ''),
    (3, 'Host', ''),
    (7, 'Admin', ''),
    (8, 'Outlets', ''),
    (9, 'Tax Agencies', ''),
    (10, 'Archive Customer', ''),
    (11, 'integration', ''),
    (17, 'Open Market', '')
SET IDENTITY_INSERT [dbo].[Transactors] OFF
GO
INSERT INTO [dbo].[Customers] ([CustomerId], [Active]) VALUES (0, 1)
GO
-- Open Market is a supplier: Shared.GetOrderRecipients offers it first (supplier 17), and an order's recipient is its supplier
INSERT INTO [dbo].[Suppliers] ([SupplierId]) VALUES (17)
GO
-- The first login (LoginDialog, Shared.UserIsValid): user admin, the staff and transactor Admin (7, a user's
-- UserId is its StaffId), active at any outlet (OutletId 0); password 'admin' in PasswordModel's plain form
-- (Shared.EncodeSHA256 of it), to be changed under Change Password
INSERT INTO [dbo].[Staffs] ([StaffId], [Active], [Disengaged], [OutletId]) VALUES (7, 1, 0, 0)
GO
INSERT INTO [dbo].[Users] ([UserId], [Username], [Password], [Active], [OpenTill], [RoleString]) VALUES (7, 'admin', 'dSPGKr23Yoxana2Pl9jYxcBA7eNlNeUxqKN0i2yufgA=', 1, 0, '')
GO
-- Point of sale 1 and store 1, 'Default' by admin, as the data migration's scripts (StoreGenerator,
-- CashAccountGenerator) expect; the store sells, so MainWindow's CheckStore takes it as the one sales store
SET IDENTITY_INSERT [dbo].[PointOfSales] ON
INSERT INTO [dbo].[PointOfSales] ([PointOfSaleId], [Description], [UpdatedBy]) VALUES (1, 'Default', 'admin')
SET IDENTITY_INSERT [dbo].[PointOfSales] OFF
GO
SET IDENTITY_INSERT [dbo].[Stores] ON
INSERT INTO [dbo].[Stores] ([StoreId], [Name], [Active], [AllowSales], [IsControlled], [OutletId], [UpdatedBy]) VALUES (1, 'Default', 1, 1, 0, 0, 'admin')
SET IDENTITY_INSERT [dbo].[Stores] OFF
GO
-- Attendance group 0 (Defaults.AttendanceGroups.None)
SET IDENTITY_INSERT [dbo].[AttendanceGroups] ON
INSERT INTO [dbo].[AttendanceGroups] ([GroupId], [Description]) VALUES (0, 'None')
SET IDENTITY_INSERT [dbo].[AttendanceGroups] OFF
GO
