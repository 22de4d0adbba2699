/*
 * Assigns each role name an explicit integer, rising from 0 to 254 in the order shown, so a role's
 * number never depends on its position. The #region blocks only fold names in the editor; their
 * titles recur out of order, e.g. ValbeVan.Transactors appears eight times, so a name's region
 * says nothing about its value. Casting an integer above 254, such as (Roles)255, yields a value
 * that no member names and that Enum.IsDefined rejects.
 */
namespace ValbeVan.Common
{
    public enum Roles
    {
        #region "ValbeVan.Products"
        /// <summary>
        /// First Products block, 0 to 7; later Products blocks hold single values such as 124, 134
        /// and 203.
        /// </summary>
        Stores = 0,
        Departments = 1,
        Manufacturers = 2,
        Categories = 3,
        ChangePrice = 4,
        Products = 5,
        WholesaleDefinition = 6,
        WatchlistItems = 7,
        #endregion

        #region "ValbeVan.Stocks"
        /// <summary>
        /// Stocks block runs 8 to 23 with no gaps; Supppliers here is a different member from
        /// Suppliers at 220.
        /// </summary>
        Supppliers = 8,
        Supplies = 9,
        VoidSupplies = 10,
        AdjustStocks = 11,
        Stocks = 12,
        PurchaseStocks = 13,
        StockMovement = 14,
        AuthorizeRefunds = 15,
        GenerateProfomaInvoice = 16,
        GenerateOrder = 17,
        PendingOrders = 18,
        DeleteOrder = 19,
        IssueDiscounts = 20,
        Qualifications = 21,
        Designations = 22,
        Regions = 23,
        #endregion

        #region "ValbeVan.Transactors"    
        /// <summary>
        /// Values 24 to 26; seven more Transactors blocks follow, the last holding
        /// ItemSummaryByCustomer at 251.
        /// </summary>
        Customers = 24,
        CreditCustomers = 25,
        LoyalCustomers = 26,
        #endregion

        #region "ValbeVan.Staffs"
        /// <summary>
        /// Staffs block 27 to 31; StaffLog here and StaffLogs at 77 are separate roles with
        /// different values.
        /// </summary>
        Staffs = 27,
        UserManagement = 28,
        StaffLogItems = 29,
        StaffLog = 30,
        ReprintReceipt = 31,
        #endregion

        /// <summary>
        /// These three lie outside any region; region placement never changes a member's value.
        /// </summary>
        InvoiceDetails = 32,
        StoreSettings = 33,
        LoyaltySetup = 34,

        #region "ValbeVan.Expenses"
        /// <summary>
        /// Expenses block, 35 and 36; ExpensesReport (129) and EditExpenses (221) are defined much
        /// later.
        /// </summary>
        ExpenseItems = 35,
        Expenses = 36,
        #endregion

        #region "ValbeVan.Accounts"
        /// <summary>
        /// First of many Accounts blocks, 37 to 42; the same title returns for values up to 243.
        /// </summary>
        Accounts = 37,
        AccountPosting = 38,
        CustomersAccount = 39,
        SuppliersAccount = 40,
        Evacuation = 41,
        Banks = 42,
        #endregion

        #region "ValbeVan.Payroll"
        /// <summary>
        /// Payroll block 43 to 48; Payroll (47) and Payrolls (69) are distinct members.
        /// </summary>
        AttendanceGroups = 43,
        StaffLoan = 44,
        AuthorizeLoan = 45,
        PayrollStaffs = 46,
        Payroll = 47,
        AuthorizePayroll = 48,
        #endregion

        #region "ValbeVan.Sales"
        /// <summary>
        /// Sales block, 49 and 50, followed directly by TransactionsReport at 51.
        /// </summary>
        Sales = 49,
        TransactionSummary = 50,
        #endregion

        #region "ValbeVan.TransactionsReport"
        /// <summary>
        /// TransactionsReport block 51 to 54; the title recurs for 80, 115, 129, 147 and others.
        /// </summary>
        SalesReport = 51,
        RefundsReport = 52,
        DiscountReport = 53,
        SalesMarginReport = 54,
        #endregion

        #region "ValbeVan.Inventory"
        /// <summary>
        /// Inventory block 55 to 61; a separate InventoryReport title is used from 81 on.
        /// </summary>
        StockReport = 55,
        ProductSalesTracking = 56,
        SupplybyProduct = 57,
        Orders = 58,
        ProformaInvoices = 59,
        StockAdjustments = 60,
        ReorderList = 61,
        #endregion

        #region "ValbeVan.Accounts"
        /// <summary>
        /// Second Accounts block, 62 to 66, continuing the count from the Inventory block before
        /// it.
        /// </summary>
        AccountsSummary = 62,
        LedgerSummary = 63,
        AccountReceivable = 64,
        AccountPayable = 65,
        Incomes = 66,
        #endregion

        #region "ValbeVan.Payroll"
        /// <summary>
        /// Second Payroll block, 67 to 69; Attendance (140) and Schedules (142) come in later
        /// Payroll blocks.
        /// </summary>
        StaffLoanReport = 67,
        DeductionsAndBonuses = 68,
        Payrolls = 69,
        #endregion

        #region "ValbeVan.Transactors"
        /// <summary>
        /// A single-member block; the count stays unbroken with TransactorLedger at 70.
        /// </summary>
        TransactorLedger = 70,
        #endregion

        #region "ValbeVan.Accounts"
        /// <summary>
        /// BalanceSheet 71 and ChequeLogs 72 continue the count with no gap after 70.
        /// </summary>
        BalanceSheet = 71,
        ChequeLogs = 72,
        #endregion

        #region "ValbeVan.Transactors"
        /// <summary>
        /// List-named members 73 to 75 mirror Customers, CreditCustomers and LoyalCustomers at 24
        /// to 26 but carry their own values.
        /// </summary>
        CustomersList = 73,
        CreditCustomersList = 74,
        LoyalCustomersList = 75,
        #endregion

        #region "ValbeVan.Staffs"
        /// <summary>
        /// Staffs block 76 to 79; UserGroups (214) and Commands (254) appear in later Staffs
        /// blocks.
        /// </summary>
        StaffList = 76,
        StaffLogs = 77,
        UsersList = 78,
        UserActivities = 79,
        #endregion

        #region "ValbeVan.TransactionsReport"
        SalesSummary = 80,
        #endregion

        #region "ValbeVan.InventoryReport"
        /// <summary>
        /// InventoryReport block 81 to 85; Services here is a different member from OldServices at
        /// 137.
        /// </summary>
        Services = 81,
        ExpiringProducts = 82,
        MovementSummary = 83,
        StockMovements = 84,
        WarehouseTracker = 85,
        #endregion

        #region "ValbeVan.Transactors"
        LoyalCustomerLedger = 86,
        #endregion

        #region "ValbeVan.InventoryReport"
        /// <summary>
        /// InventoryReport again, 87 to 91, after LoyalCustomerLedger took 86.
        /// </summary>
        InventoryTracker = 87,
        SupplySummary = 88,
        StockValuation = 89,
        ReturnOutward = 90,
        SupplybyInvoice = 91,
        #endregion

        #region "ValbeVan.Promotions"
        /// <summary>
        /// Coupons, 92, is alone under Promotions; AuthorizeCoupon sits at 97 outside any region.
        /// </summary>
        Coupons = 92,
        #endregion

        /// <summary>
        /// Five ungrouped values, 93 to 97, between region blocks.
        /// </summary>
        CountStocks = 93,
        DeletedProducts = 94,
        ReturnToWarehouse = 95,
        ProductRanking = 96,
        AuthorizeCoupon = 97,

        #region "ValbeVan.Transactors"
        CreditCustomerLedger = 98,
        #endregion

        #region "ValbeVan.Customers"
        /// <summary>
        /// The Customers title differs from Transactors; LoyalSales is 99 and LoyaltyStats at 252
        /// uses the same title.
        /// </summary>
        LoyalSales = 99,
        #endregion

        #region "ValbeVan.Transactors"
        CustomerRanking = 100,
        #endregion

        #region "ValbeVan.Pricing"
        /// <summary>
        /// Pricing block, 101 and 102; the Pricing title later holds values such as 182, 186 and
        /// 202.
        /// </summary>
        PriceProfiles = 101,
        ChangeDesignatedPrice = 102,
        #endregion

        /// <summary>
        /// Ungrouped run 103 to 107; EvacuateCash (107) is separate from Evacuation (41).
        /// </summary>
        SetupStore = 103,
        DownloadStocks = 104,
        UploadSales = 105,
        SalesAnalysis = 106,
        EvacuateCash = 107,

        #region "ValbeVan.Shop"
        /// <summary>
        /// The Shop title first appears here at 108; later Shop blocks hold values up to 247.
        /// </summary>
        PreSales = 108,
        #endregion

        #region "ValbeVan.Reporting"
        /// <summary>
        /// Reporting title, 109; it returns at 125 for StaffAnalysis.
        /// </summary>
        ReturnOutwardReport = 109,
        #endregion

        #region "ValbeVan.Shop"
        PresalesReport = 110,
        PresalesSummary = 111,
        #endregion

        ReceiveStocks = 112,
        Locations = 113,
        CashOnly = 114,

        #region "ValbeVan.TransactionsReport"
        RefundSummary = 115,
        #endregion

        #region "ValbeVan.Shop"
        AuthorizeCreditSales = 116,
        CreateLoyalCustomersAtSales = 117,
        #endregion

        WorkFreeDays = 118,
        TaxableProducts = 119,
        AuthorizeWatchListSales = 120,

        #region "ValbeVan.Pricing"
        Wholesale = 121,
        PriceLevels = 122,
        #endregion

        #region "ValbeVan.PayRoll"
        /// <summary>
        /// Region titles are free text: ValbeVan.PayRoll here differs from ValbeVan.Payroll only by
        /// case.
        /// </summary>
        BonusDeduction = 123,
        #endregion

        #region "ValbeVan.Products"
        StockAdjustmentTypes = 124,
        #endregion

        #region "ValbeVan.Reporting"
        StaffAnalysis = 125,
        #endregion

        /// <summary>
        /// Ungrouped 126 to 128, between the Reporting and TransactionsReport blocks.
        /// </summary>
        OnlineProducts = 126,
        TransferToOutlets = 127,
        UniversalStocks = 128,

        #region "ValbeVan.TransactionsReport"
        ExpensesReport = 129,
        #endregion

        #region "ValbeVan.Setup"
        /// <summary>
        /// Setup title, 130; TableManagement at 233 is the only other Setup member.
        /// </summary>
        BankAccounts = 130,
        #endregion

        AuthorizePOSTerminalChange = 131,
        PayrollExemptions = 132,

        #region "ValbeVan.Transactors"
        /// <summary>
        /// Patients (133) is under Transactors, while MedicalServices (134) is under Products.
        /// </summary>
        Patients = 133,
        #endregion

        #region "ValbeVan.Products"
        MedicalServices = 134,
        #endregion

        #region "ValbeVan.Medical"
        /// <summary>
        /// First Medical block, 135 and 136; Medical blocks recur up to LabReferences at 181 and a
        /// nested one at 216.
        /// </summary>
        Appointments = 135,
        MedicalTests = 136,
        #endregion

        #region "ValbeVan.Products"
        OldServices = 137,
        #endregion

        #region "ValbeVan.Medical"
        Deductions = 138,
        PatientsReport = 139,
        #endregion

        #region "ValbeVan.Payroll"
        Attendance = 140,
        #endregion

        #region "ValbeVan.Medical"
        ScheduleReport = 141,
        #endregion

        #region "ValbeVan.Payroll"
        Schedules = 142,
        #endregion

        #region "ValbeVan.Accounts"
        Payee = 143,
        #endregion

        AuthorizePayments = 144,
        AuthorizeProfileChange = 145,

        #region "ValbeVan.Shop"
        TransactionDetails = 146,
        #endregion

        #region "ValbeVan.TransactionsReport"
        ProductSales = 147,
        ServiceSales = 148,
        #endregion

        #region "ValbeVan.InventoryReport"
        OnlineWholesaleItems = 149,
        OutletTransfers = 150,
        #endregion

        UpdateExpiry = 151,

        #region "ValbeVan.TransactionsReport"
        DiscountSales = 152,
        #endregion

        #region "ValbeVan.Hotel"
        /// <summary>
        /// Hotel block, 153 and 154; Guests and Reservations at 193 and 194 sit under
        /// ValbeVan.Transactions, not Transactors.
        /// </summary>
        InPatients = 153,
        AvailableBeds = 154,
        #endregion

        #region "ValbeVan.Payroll"
        StaffAttendance = 155,
        #endregion

        #region "ValbeVan.Accounts"
        EvacuationSummary = 156,
        #endregion

        #region "ValbeVan.TransactionsReport"
        WholesalesReport = 157,
        #endregion

        #region "ValbeVan.Shop"
        WholesaleSummary = 158,
        #endregion

        #region "ValbeVan.TransactionsReport"
        ExpenseDetails = 159,
        #endregion

        #region "ValbeVan.Accounts"
        PaymentSummary = 160,
        PaymentDetails = 161,
        #endregion

        #region "ValbeVan.Shop"
        ViewSalesMargin = 162,
        #endregion

        #region "ValbeVan.Products"
        ProductLogs = 163,
        #endregion

        #region "ValbeVan.Shop"
        ScanInvoice = 164,
        #endregion

        #region "ValbeVan.Sales"
        /// <summary>
        /// Sales block 165 to 167, the first Sales title since 49 and 50.
        /// </summary>
        AuthorizeInvoice = 165,
        SignInvoice = 166,
        SetPriceAtSales = 167,
        #endregion

        #region "ValbeVan.Accounts"
        PaymentSchedules = 168,
        UpdateInterestRate = 169,
        #endregion

        #region "ValbeVan.Products"
        StocksByStores = 170,
        #endregion

        #region "ValbeVan.Accounts"
        StockAge = 171,
        #endregion

        #region "ValbeVan.Loyalty"
        LoyalBalances = 172,
        #endregion

        #region "ValbeVan.Products"
        UpdateMarginCost = 173,
        #endregion

        AuthorizeStaffScore = 174,

        #region "ValbeVan.Shop"
        GiveStockIncentives = 175,
        #endregion

        #region "ValbeVan.Stocks"
        Incentives = 176,
        #endregion

        #region "ValbeVan.Shop"
        AssetCategories = 177,
        #endregion

        #region "ValbeVan.Stocks"
        Assets = 178,
        #endregion

        #region "ValbeVan.Medical"
        /// <summary>
        /// Medical block 179 to 181; TestResults at 215 lies outside any region.
        /// </summary>
        LabResults = 179,
        LabTests = 180,
        LabReferences = 181,
        #endregion

        #region "ValbeVan.Pricing"
        CashFlow = 182,
        #endregion

        #region "ValbeVan.Shop"
        TransferHistory = 183,
        TransferSummary = 184,
        #endregion

        #region "ValbeVan.Inventory"
        DeleteProformaInvoice = 185,
        #endregion

        #region "ValbeVan.Pricing"
        Payments = 186,
        #endregion

        #region "ValbeVan.Shop"
        ViewCostPrice = 187,
        #endregion

        #region "ValbeVan.Inventory"
        PresaleDetails = 188,
        #endregion

        #region "ValbeVan.Pricing"
        ApplyGeneralMarkup = 189,
        #endregion

        #region "ValbeVan.Shop"
        ViewProfitOnSales = 190,
        #endregion

        #region "ValbeVan.Accounts"
        BankReconciliation = 191,
        ConfirmReconciliation = 192,
        #endregion

        #region "ValbeVan.Transactions"
        Guests = 193,
        Reservations = 194,
        #endregion

        #region "ValbeVan.Products"
        Rooms = 195,
        HouseKeeping = 196,
        #endregion

        #region "ValbeVan.Productions"
        #region "ValbeVan.Products"
        /// <summary>
        /// Nested regions: Productions encloses the Products and Accounts blocks, 197 to 201, and
        /// C# requires the inner #endregion to come before the outer one.
        /// </summary>
        RawMaterials = 197,
        ProductFormula = 198,
        #endregion

        #region "ValbeVan.Accounts"
        /// <summary>
        /// Accounts block nested inside Productions, 199 to 201; nesting does not change values.
        /// </summary>
        CashLedger = 199,
        GeneralLedger = 200,
        TransactorAccounts = 201,
        #endregion
        #endregion

        #region "ValbeVan.Pricing"
        BankPayments = 202,
        #endregion

        #region "ValbeVan.Products"
        ManageCards = 203,
        #endregion

        MergeAccounts = 204,
        MergeProducts = 205,
        ResendStocks = 206,

        #region "ValbeVan.TransactionReport"
        /// <summary>
        /// ReservationReport, 207, is under ValbeVan.TransactionReport, spelled without the s used
        /// by the TransactionsReport blocks.
        /// </summary>
        ReservationReport = 207,
        #endregion

        #region "ValbeVan.Inventory"
        StockSummary = 208,
        #endregion

        #region "ValbeVan.Stocks"
        RecentPurchases = 209,
        #endregion

        ManageStaffShift = 210,
        OutletStocks = 211,
        ViewAllReport = 212,

        #region "ValbeVan.Shop"
        PrintPriceTags = 213,
        #endregion

        #region "ValbeVan.Staffs"
        UserGroups = 214,
        #endregion

        TestResults = 215,

        #region "ValbeVan.Operations"
        #region "ValbeVan.Medical"
        /// <summary>
        /// Operations encloses two inner blocks, Medical 216 and 217 and Billings 218 to 220, each
        /// closed before the outer one.
        /// </summary>
        MedicalFrontDesk = 216,
        Kitchen = 217,
        #endregion

        #region "ValbeVan.Billings"
        ExternalLoans = 218,
        DriveJobs = 219,
        Suppliers = 220,
        #endregion
        #endregion

        /// <summary>
        /// Eight ungrouped values, 221 to 228, with no gaps.
        /// </summary>
        EditExpenses = 221,
        ManageRoomTypes = 222,
        DeleteInvoice = 223,
        Infractions = 224,
        ReviewInfractions = 225,
        InfractionsReport = 226,
        AccessControlledStores = 227,
        StockCountSessions = 228,

        #region "ValbeVan.Stocks"
        /// <summary>
        /// Stocks block, 229 and 230; the Stocks title recurs for single values up to 249.
        /// </summary>
        OutletProducts = 229,
        ResolveFraudAlert = 230,
        #endregion

        Dashboard = 231,

        #region "ValbeVan.Layaway"
        DeleteInvoicesLayaway = 232,
        #endregion

        #region "ValbeVan.Setup"
        TableManagement = 233,
        #endregion

        MergeTransactors = 234,

        #region "ValbeVan.Restaurant"
        /// <summary>
        /// Restaurant block, 235 and 236; AuthorizeTableItemRemoval at 242 uses the same title.
        /// </summary>
        AssignTable = 235,
        CancelTable = 236,
        #endregion

        #region "ValbeVan.Operations"
        #region "ValbeVan.Incentive"
        /// <summary>
        /// Operations wraps an Incentive block, 237 and 238, the same nesting pattern as at 216.
        /// </summary>
        GiveSamples = 237,
        IncentiveItems = 238,
        #endregion
        #endregion

        #region "ValbeVan.Billings"
        #region "ValbeVan.DriveJob"
        /// <summary>
        /// Billings wraps a DriveJob block, 239 and 240; DriveJobs itself is 219.
        /// </summary>
        DriveJobReport = 239,
        DriveJobSummaryReport = 240,
        #endregion
        #endregion

        #region "ValbeVan.Accounts"
        BankDepositReport = 241,
        #endregion

        #region "ValbeVan.Restaurant"
        AuthorizeTableItemRemoval = 242,
        #endregion

        #region "ValbeVan.Accounts"
        AuthorizeAmortization = 243,
        #endregion

        #region "ValbeVan.Tax"
        /// <summary>
        /// Tax block, 244; TaxedTransactions at 248 reopens the Tax title.
        /// </summary>
        RemitTax = 244,
        #endregion

        #region "ValbeVan.Pricing"
        PriceLogs = 245,
        #endregion

        #region "ValbeVan.Stocks"
        FinalizeStockCount = 246,
        #endregion

        #region "ValbeVan.Shop"
        AddFreeItemsToSales = 247,
        #endregion

        #region "ValbeVan.Tax"
        TaxedTransactions = 248,
        #endregion

        #region "ValbeVan.Stocks"
        ManageConnection = 249,
        #endregion

        #region "ValbeVan.Pricing"
        ChangeCostPrice = 250,
        #endregion

        #region "ValbeVan.Transactors"
        /// <summary>
        /// ItemSummaryByCustomer, 251, is the last member under a Transactors title.
        /// </summary>
        ItemSummaryByCustomer = 251,
        #endregion

        #region "ValbeVan.Customers"
        LoyaltyStats = 252,
        #endregion

        #region "ValbeVan.Pricing"
        CustomerPriceProfile = 253,
        #endregion

        #region "ValbeVan.Staffs"
        Commands = 254,
        #endregion

        #region "ValbeVan.ImportExport"
        ExportData = 254,
        #endregion
    }
}
