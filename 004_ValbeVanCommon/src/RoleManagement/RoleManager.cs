/*
 * Builds an in-memory catalogue of permission roles in three linked layers: sections, groups that
 * point at a section, and individual roles that point at a group. It also keeps a separate list of
 * roles tied to working across several stores or outlets. The constructor fills every table, and
 * the getters then read them whole or narrowed by section, group, type, function or id.
 * FilterRoles is the only method that changes state. It cuts the role table down to a
 * comma-separated allow-list, then drops every group and section left with nothing beneath it, so
 * every later call on the same instance sees only the narrowed catalogue. Nothing is static, so
 * each new instance starts from the full tables and filtering one instance leaves the others
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.RoleManagement
{
    /// <summary>
    /// Owns the catalogue for one consumer at a time. The links run upward: a RoleItem names its
    /// group through Group, and a RoleGroup names its section through Section. Every narrowing
    /// query in the class walks those links by comparing enum ids, never labels. The parameterless
    /// getters hand out the stored lists themselves, while the parameterised ones build new lists.
    /// Code that mutates a returned list therefore changes this instance only when it came from a
    /// parameterless getter.
    /// </summary>
    public class RoleManager
    {
      
        /// <summary>
        /// Section table. It is not readonly because FilterRoles swaps in a narrowed copy; after
        /// that, the sections dropped by the filter are gone for the life of this instance.
        /// </summary>
        private List<RoleSection> _sections;
        /// <summary>
        /// Group table. FilterRoles reassigns it from the filtered roles, so it may end up holding
        /// fewer entries than the constructor put in, and it can become empty.
        /// </summary>
        private List<RoleGroup> _groups;
        /// <summary>
        /// Role table, the root of all filtering. FilterRoles narrows it first, and the group and
        /// section tables are then derived from whatever is left here. A change to this list
        /// therefore flows into the other two only through FilterRoles, not on its own.
        /// </summary>
        private List<RoleItem> _roles;
        /// <summary>
        /// Readonly only stops reassignment of the field. The list itself is still handed out by
        /// GetMultiStoreRoles and could be changed by a caller. FilterRoles never touches it, so it
        /// can still name roles that a filter has removed from the role table.
        /// </summary>
        private readonly List<Roles> _multiStoreRoles;

        /// <summary>
        /// Fills all four tables from fixed literals, with no arguments and no outside lookups. The
        /// full catalogue is therefore present as soon as construction ends, and FilterRoles can
        /// only remove from it, never add.
        /// </summary>
        public RoleManager()
        {
            // Seven sections, each RoleSections value used once. The trailing integers run from 0
            // to 6 with each value used once, but they are not in list order. Nothing in this
            // class sorts by them, so getters return sections in the order written here.
            _sections = new List<RoleSection>
            {
                new RoleSection(RoleSections.Admin, "Admin", "Admin", 0),
                new RoleSection(RoleSections.Accounting, "Accounting", "Accounting", 2),
                new RoleSection(RoleSections.Shop, "Shop", "Sales", 5),
                new RoleSection(RoleSections.HR, "HR", "HR", 1),
                new RoleSection(RoleSections.Reporting, "Reporting", "Reports", 6),
                new RoleSection(RoleSections.Medical, "Medical", "Medical", 3),
                new RoleSection(RoleSections.Hotel, "Hotel", "Hotel", 4),
            };
            // Twenty-seven groups, each RoleGroups value used once. The Properties and _Vacant
            // entries differ only in their id. No role below uses RoleGroups.Stores or
            // RoleGroups._Vacant, so any non-empty FilterRoles call removes both of those groups,
            // since groups survive only when a remaining role points at them.
            _groups = new List<RoleGroup>
            {
                new RoleGroup(RoleGroups.Stores, "Stores", 0, "Stores", 0),
                new RoleGroup(RoleGroups.Products, "Products & Services", 0, "Products", 1),
                new RoleGroup(RoleGroups.Stocks, "Inventory Management", 0, "Stocks", 2),
                new RoleGroup(RoleGroups.Transactors, "Transactors", 0, "Transactors", 3),
                new RoleGroup(RoleGroups.Staffs, "Staff & Users", 3, "Staffs", 301),
                new RoleGroup(RoleGroups.Miscellaneous, "Miscellaneous", 0, "Misc", 6),
                new RoleGroup(RoleGroups.Accounts, "Accounts", 1, "Accounts", 101),
                new RoleGroup(RoleGroups.Payroll, "Payroll", 3, "Payroll", 302),
                new RoleGroup(RoleGroups.Sales, "Point of Sales", 2, "Sales", 9),
                new RoleGroup(RoleGroups.TransactionsReport, "Transaction Reports", 4, "Transactions", 401),
                new RoleGroup(RoleGroups.InventoryReport, "Inventory Reports", 4, "Inventory", 403),
                new RoleGroup(RoleGroups.AccountsReport, "Accounts Reports", 4, "Accounts", 404),
                new RoleGroup(RoleGroups.TransactorsReport, "Transactor Reports", 4, "Transactors", 405),
                new RoleGroup(RoleGroups.StaffsReport, "Staffs Reports", 4, "Staffs", 407),
                new RoleGroup(RoleGroups.DataManagement, "Data Management", 0, "Data", 5),
                new RoleGroup(RoleGroups.Clinic, "Clinic", 5, "Clinic", 502),
                new RoleGroup(RoleGroups.Laboratory, "Laboratory", 5, "Laboratory", 501),
                new RoleGroup(RoleGroups.MedicalReport, "Medical Reports", 4, "Medical", 406),
                new RoleGroup(RoleGroups.SalesReport, "Sales Report", 4, "SalesReport", 402),
                new RoleGroup(RoleGroups.Ward, "Ward", 5, "Ward", 503),
                new RoleGroup(RoleGroups.Properties, "Properties", 0, "Properties", 4),
                new RoleGroup(RoleGroups.Expenses, "Expenses", 1, "Expenses", 102),
                new RoleGroup(RoleGroups.Assets, "Assets", 1, "Assets", 103),
                new RoleGroup(RoleGroups.HotelFrontDesk, "Front Desk", 6, "FrontDesk", 601),
                new RoleGroup(RoleGroups._Vacant, "Properties", 0, "Properties", 4),
                new RoleGroup(RoleGroups.Productions, "Production Management", 0, "Productions", 2),
                new RoleGroup(RoleGroups.CashControl, "Cash Control", 1, "CashControl", 104),
            };
            // Role table, one RoleItem per entry, kept in the order written. That order is what
            // GetRoles and its overloads return, because nothing here sorts by the numeric
            // argument. The RoleType values used are Menu, Hidden and Inactive, and the
            // RoleFunctions values are Admin, Operations, Sales, Settings and Reports.
            // Roles.ManageDevices appears twice, once as Hidden and once as Menu, so a lookup by
            // that id yields two items.
            _roles = new List<RoleItem>
            {
                new RoleItem(Roles.ManageShop835Orders, RoleGroups.Sales, "Manage Shop835 orders", "ManageShop835Orders", RoleType.Hidden, 56, false, RoleFunctions.Sales),
                new RoleItem(Roles.Stores, RoleGroups.Stocks, "Stores", "Stores", RoleType.Menu, 0, false, RoleFunctions.Admin),
                new RoleItem(Roles.Departments, RoleGroups.Products, "Departments", "Departments", RoleType.Menu, 2, false, RoleFunctions.Admin),
                new RoleItem(Roles.Manufacturers, RoleGroups.Products, "Manufacturers", "Manufacturers", RoleType.Menu, 1, false, RoleFunctions.Admin),
                new RoleItem(Roles.Categories, RoleGroups.Products, "Categories", "Categories", RoleType.Menu, 3, false, RoleFunctions.Admin),
                new RoleItem(Roles.ChangePrice, RoleGroups.Products, "Change Price", "ChangePrice", RoleType.Hidden, 4, false, RoleFunctions.Admin),
                new RoleItem(Roles.Products, RoleGroups.Products, "Products", "Products", RoleType.Menu, 5, false, RoleFunctions.Admin),
                new RoleItem(Roles.WholesaleDefinition, RoleGroups.Products, "Wholesale Definition", "WholeSales", RoleType.Menu, 7, false, RoleFunctions.Admin),
                new RoleItem(Roles.WatchlistItems, RoleGroups.Products, "Watchlist Items", "WatchItems", RoleType.Menu, 9, true, RoleFunctions.Admin),
                new RoleItem(Roles.Supppliers, RoleGroups.Transactors, "Manage Suppliers", "Suppliers", RoleType.Menu, 301, false, RoleFunctions.Admin),                
                new RoleItem(Roles.Supplies, RoleGroups.Stocks, "Posting Error", "Supplies", RoleType.Menu, 13, false, RoleFunctions.Operations),
                new RoleItem(Roles.Productions, RoleGroups.Productions, "Productions", "Productions", RoleType.Menu, 2503, true, RoleFunctions.Operations),
                new RoleItem(Roles.AdjustStocks, RoleGroups.Stocks, "Adjust Stocks", "AdjustStocks", RoleType.Menu, 15, true, RoleFunctions.Operations),
                new RoleItem(Roles.Stocks, RoleGroups.Stocks, "Stocks", "Stocks", RoleType.Menu, 17, false, RoleFunctions.Operations),
                new RoleItem(Roles.PurchaseStocks, RoleGroups.Stocks, "Purchase Stocks", "Posting", RoleType.Menu, 12, true, RoleFunctions.Operations),
                new RoleItem(Roles.StockMovement, RoleGroups.Stocks, "Transfer to Stores", "StoreTransfer", RoleType.Menu, 16, false, RoleFunctions.Operations),
                new RoleItem(Roles.AuthorizeRefunds, RoleGroups.Stocks, "Authorize Sales Refund", "Refunds", RoleType.Menu, 18, true, RoleFunctions.Operations),
                new RoleItem(Roles.GenerateProfomaInvoice, RoleGroups.Sales, "Generate Proforma Invoice", "GenerateInvoice", RoleType.Menu, 55, false, RoleFunctions.Sales),
                new RoleItem(Roles.GenerateOrder, RoleGroups.Stocks, "Generate Order", "GenerateOrder", RoleType.Menu, 21, true, RoleFunctions.Operations),
                new RoleItem(Roles.PendingOrders, RoleGroups.Stocks, "Pending Orders", "Orders", RoleType.Menu, 22, false,RoleFunctions.Operations),
                new RoleItem(Roles.DeleteOrder, RoleGroups.Stocks, "Delete / Clear Orders", "DeleteOrder", RoleType.Hidden, 23, false, RoleFunctions.Operations),
                new RoleItem(Roles.IssueDiscounts, RoleGroups.Stocks, "Authorize Discounts", "Discount", RoleType.Hidden, 25, false, RoleFunctions.Operations),
                new RoleItem(Roles.Qualifications, RoleGroups.Staffs, "Qualifications", "Qualifications", RoleType.Menu, 30, false, RoleFunctions.Admin),
                new RoleItem(Roles.Designations, RoleGroups.Staffs, "Designations", "Designations", RoleType.Menu, 30, false, RoleFunctions.Admin),
                new RoleItem(Roles.Regions, RoleGroups.Transactors, "Manage Tags", "Tags", RoleType.Inactive, 303, false, RoleFunctions.Admin),
                new RoleItem(Roles.Customers, RoleGroups.Transactors, "Manage Customers", "Customers", RoleType.Menu, 304, false, RoleFunctions.Admin),
                new RoleItem(Roles.CreditCustomers, RoleGroups.Transactors, "Credit Customers", "Creditors", RoleType.Hidden, 305, false, RoleFunctions.Admin),
                new RoleItem(Roles.LoyalCustomers, RoleGroups.Transactors, "Loyal Customers", "Loyals", RoleType.Inactive, 306, false, RoleFunctions.Admin),
                new RoleItem(Roles.Staffs, RoleGroups.Staffs, "Staffs", "Staffs", RoleType.Menu, 31, true, RoleFunctions.Admin),
                new RoleItem(Roles.UserManagement, RoleGroups.Staffs, "User Management", "Users", RoleType.Menu, 32, true, RoleFunctions.Admin),
                new RoleItem(Roles.StaffLogItems, RoleGroups.Staffs, "Staff Log Items", "LogTypes", RoleType.Menu, 30, false, RoleFunctions.Admin),
                new RoleItem(Roles.StaffLog, RoleGroups.Staffs, "Staff Log", "Logs", RoleType.Menu, 31, false, RoleFunctions.Operations),
                new RoleItem(Roles.ReprintReceipt, RoleGroups.Miscellaneous, "Reprint Receipt", "Reprint", RoleType.Menu, 36, false, RoleFunctions.Operations),
                new RoleItem(Roles.InvoiceDetails, RoleGroups.Miscellaneous, "Invoice Details", "", RoleType.Menu, 37, false, RoleFunctions.Settings),
                new RoleItem(Roles.StoreSettings, RoleGroups.Miscellaneous, "System Settings", "", RoleType.Menu, 38, false, RoleFunctions.Settings),
                new RoleItem(Roles.LoyaltySetup, RoleGroups.Miscellaneous, "Loyalty Setup", "", RoleType.Menu, 39, false, RoleFunctions.Settings),
                new RoleItem(Roles.ManageDevices, RoleGroups.Miscellaneous, "Manage Devices", "Devices", RoleType.Hidden, 40, false, RoleFunctions.Settings),
                new RoleItem(Roles.ExpenseItems, RoleGroups.Expenses, "Expenses Categories", "AccountItems", RoleType.Menu, 42, false, RoleFunctions.Admin),
                new RoleItem(Roles.Expenses, RoleGroups.Expenses, "Manage Expenses", "Expenses", RoleType.Menu, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.AuthorizeExpenses, RoleGroups.Expenses, "Authorize Expenses", "AuthorizeExpenses", RoleType.Hidden, 44, false, RoleFunctions.Operations),
                new RoleItem(Roles.Accounts, RoleGroups.Accounts, "Chart of Accounts", "OperationalAccounts", RoleType.Menu, 40, false, RoleFunctions.Operations),
                new RoleItem(Roles.ManageCheques, RoleGroups.Accounts, "Cheques", "Cheques", RoleType.Hidden, 42, false, RoleFunctions.Operations),
                new RoleItem(Roles.RecordIncome, RoleGroups.Accounts, "Record Income", "IncomeEntry", RoleType.Hidden, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.AccountPosting, RoleGroups.Accounts, "Account Posting", "Posting", RoleType.Menu, 44, true, RoleFunctions.Operations),
                new RoleItem(Roles.CustomersAccount, RoleGroups.Accounts, "Receivable Accounts", "Receivables", RoleType.Menu, 43, true, RoleFunctions.Operations),
                new RoleItem(Roles.SuppliersAccount, RoleGroups.Accounts, "Payable Accounts", "Payables", RoleType.Menu, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.Evacuation, RoleGroups.CashControl, "Evacuation", "Evacuate", RoleType.Menu, 46, true, RoleFunctions.Operations),
                new RoleItem(Roles.PayrollBanks, RoleGroups.Payroll, "Payroll Banks", "Banks", RoleType.Menu, 47, false, RoleFunctions.Admin),
                new RoleItem(Roles.AttendanceGroups, RoleGroups.Payroll, "Shift Management", "AttendanceGroups", RoleType.Menu, 48, true, RoleFunctions.Admin),
                new RoleItem(Roles.StaffLoan, RoleGroups.Payroll, "Staff Loan", "Loans", RoleType.Menu, 50, false, RoleFunctions.Operations),
                new RoleItem(Roles.AuthorizeLoan, RoleGroups.Payroll, "Authorize Loan", "", RoleType.Hidden, 51, false, RoleFunctions.Operations),
                new RoleItem(Roles.PayrollStaffs, RoleGroups.Payroll, "Payroll Staffs", "Staffs", RoleType.Menu, 49, true, RoleFunctions.Admin),
                new RoleItem(Roles.Payroll, RoleGroups.Payroll, "Monthly Payroll", "Payrolls", RoleType.Menu, 52, true, RoleFunctions.Operations),
                new RoleItem(Roles.AuthorizePayroll, RoleGroups.Payroll, "Authorize Payroll", "", RoleType.Hidden, 53, false, RoleFunctions.Operations),
                new RoleItem(Roles.AttendanceManagement, RoleGroups.Payroll, "Attendance", "Attendance", RoleType.Menu, 49, false, RoleFunctions.Operations),
                new RoleItem(Roles.Sales, RoleGroups.Sales, "Sales", "Index", RoleType.Menu, 54, false, RoleFunctions.Sales),
                new RoleItem(Roles.TransactionSummary, RoleGroups.TransactionsReport, "Transaction Summary", "Summary", RoleType.Menu, 57, false, RoleFunctions.Reports),
                new RoleItem(Roles.SalesReport, RoleGroups.SalesReport, "Sales Details", "AllSales", RoleType.Menu, 63, false, RoleFunctions.Reports),
                new RoleItem(Roles.RefundsReport, RoleGroups.TransactionsReport, "Refunds Report", "Refunds", RoleType.Menu, 60, true, RoleFunctions.Reports),
                new RoleItem(Roles.DiscountReport, RoleGroups.TransactionsReport, "Discount Report", "Discounts", RoleType.Menu, 60, false, RoleFunctions.Reports),
                new RoleItem(Roles.SalesMarginReport, RoleGroups.TransactionsReport, "Sales Margin Report", "Margins", RoleType.Inactive, 61, true, RoleFunctions.Reports),
                new RoleItem(Roles.StockReport, RoleGroups.InventoryReport, "Stock Report", "Stocks", RoleType.Menu, 63, false, RoleFunctions.Reports),
                new RoleItem(Roles.ProductSalesTracking, RoleGroups.TransactionsReport, "Product Sales Tracking", "Tracking", RoleType.Inactive, 61, false, RoleFunctions.Reports),
                new RoleItem(Roles.SupplybyProduct, RoleGroups.InventoryReport, "Supply by Product", "Supplies", RoleType.Menu, 70, true, RoleFunctions.Reports),
                new RoleItem(Roles.Orders, RoleGroups.InventoryReport, "Orders", "Orders", RoleType.Menu, 78, false, RoleFunctions.Reports),
                new RoleItem(Roles.ProformaInvoices, RoleGroups.InventoryReport, "Proforma Invoices", "Proformas", RoleType.Inactive, 78, false, RoleFunctions.Reports),
                new RoleItem(Roles.StockAdjustments, RoleGroups.InventoryReport, "Stock Adjustments", "Adjustments", RoleType.Menu, 73, true, RoleFunctions.Reports),
                new RoleItem(Roles.ReorderList, RoleGroups.InventoryReport, "Reorder List", "Reorder", RoleType.Menu, 67, false, RoleFunctions.Reports),
                new RoleItem(Roles.AccountsSummary, RoleGroups.AccountsReport, "Trial Balance", "TrialBalance", RoleType.Menu, 85, false, RoleFunctions.Reports),
                new RoleItem(Roles.LedgerSummary, RoleGroups.AccountsReport, "Ledger Summary", "LedgerSummary", RoleType.Menu, 80, false, RoleFunctions.Reports),
                new RoleItem(Roles.AccountReceivable, RoleGroups.AccountsReport, "Account Receivable", "Receivables", RoleType.Menu, 81, true, RoleFunctions.Reports),
                new RoleItem(Roles.AccountPayable, RoleGroups.AccountsReport, "Account Payable", "Payables", RoleType.Menu, 82, false, RoleFunctions.Reports),
                new RoleItem(Roles.Incomes, RoleGroups.AccountsReport, "Receivable / Payable Summary", "RPSummary", RoleType.Menu, 83, false, RoleFunctions.Reports),
                new RoleItem(Roles.StaffLoanReport, RoleGroups.AccountsReport, "Staff Loan", "Loans", RoleType.Inactive, 88, false, RoleFunctions.Reports),
                new RoleItem(Roles.DeductionsAndBonuses, RoleGroups.AccountsReport, "Deductions And Bonuses", "PayrollAdjustments", RoleType.Menu, 87, true, RoleFunctions.Reports),
                new RoleItem(Roles.Payrolls, RoleGroups.AccountsReport, "Payrolls", "Payrolls", RoleType.Menu, 89, false, RoleFunctions.Reports),
                new RoleItem(Roles.TransactorLedger, RoleGroups.AccountsReport, "Transactor Ledger", "TransactorLedger", RoleType.Menu, 79, true, RoleFunctions.Reports),
                new RoleItem(Roles.BalanceSheet, RoleGroups.AccountsReport, "Balance Sheet", "BalanceSheet", RoleType.Menu, 86, false, RoleFunctions.Reports),
                new RoleItem(Roles.ChequeLogs, RoleGroups.AccountsReport, "Income Statement", "ProfitLoss", RoleType.Menu, 84, true, RoleFunctions.Reports),
                new RoleItem(Roles.CustomersList, RoleGroups.TransactorsReport, "Customers List", "Customers", RoleType.Menu, 90, true, RoleFunctions.Reports),
                new RoleItem(Roles.CreditCustomersList, RoleGroups.TransactorsReport, "Credit Customers List", "Creditors", RoleType.Inactive, 96, true, RoleFunctions.Reports),
                new RoleItem(Roles.LoyalCustomersList, RoleGroups.TransactorsReport, "Loyal Customers List", "Loyals", RoleType.Inactive, 91, true, RoleFunctions.Reports),
                new RoleItem(Roles.StaffList, RoleGroups.StaffsReport, "Staff List", "Staffs", RoleType.Menu, 98, false, RoleFunctions.Reports),
                new RoleItem(Roles.StaffLogs, RoleGroups.StaffsReport, "Staff Logs", "StaffLogs", RoleType.Menu, 99, false, RoleFunctions.Reports),
                new RoleItem(Roles.UsersList, RoleGroups.StaffsReport, "Users List", "Users", RoleType.Inactive, 100, true, RoleFunctions.Reports),
                new RoleItem(Roles.UserActivities, RoleGroups.StaffsReport, "User Activities", "Activities", RoleType.Inactive, 101, false, RoleFunctions.Reports),
                new RoleItem(Roles.SalesSummary, RoleGroups.SalesReport, "Sales Summary", "SalesSummary", RoleType.Menu, 62, false, RoleFunctions.Reports),
                new RoleItem(Roles.Services, RoleGroups.Products, "Services", "Services", RoleType.Menu, 5, false, RoleFunctions.Admin),
                new RoleItem(Roles.ExpiringProducts, RoleGroups.InventoryReport, "Expiring Products", "Expiring", RoleType.Menu, 66, false, RoleFunctions.Reports),
                new RoleItem(Roles.MovementSummary, RoleGroups.InventoryReport, "Store Transfer Summary", "MovementSummary", RoleType.Menu, 75, false, RoleFunctions.Reports),
                new RoleItem(Roles.StockMovements, RoleGroups.InventoryReport, "Store Transfers", "Movements", RoleType.Menu, 74, true, RoleFunctions.Reports),
                new RoleItem(Roles.WarehouseTracker, RoleGroups.InventoryReport, "Stock History", "StockHistory", RoleType.Menu, 77, true, RoleFunctions.Reports),
                new RoleItem(Roles.LoyalCustomerLedger, RoleGroups.TransactorsReport, "Loyalty Ledger", "LoyalLedger", RoleType.Menu, 94, true, RoleFunctions.Reports),
                new RoleItem(Roles.InventoryTracker, RoleGroups.InventoryReport, "Inventory Tracker", "InventoryTracker", RoleType.Menu, 77, false, RoleFunctions.Reports),
                new RoleItem(Roles.SupplySummary, RoleGroups.InventoryReport, "Supply Summary", "SupplySummary", RoleType.Menu, 71, false, RoleFunctions.Reports),
                new RoleItem(Roles.StockValuation, RoleGroups.InventoryReport, "Stock Valuation", "StockValuation", RoleType.Menu, 64, false, RoleFunctions.Reports),
                new RoleItem(Roles.ReturnOutward, RoleGroups.Stocks, "Supply Refund", "Refund", RoleType.Menu, 19, false, RoleFunctions.Operations),
                new RoleItem(Roles.SupplybyInvoice, RoleGroups.InventoryReport, "Supply by Invoice", "Invoices", RoleType.Menu, 70, false, RoleFunctions.Reports),
                new RoleItem(Roles.Coupons, RoleGroups.TransactorsReport, "Coupons", "Coupons", RoleType.Menu, 95, false, RoleFunctions.Reports),
                new RoleItem(Roles.CountStocks, RoleGroups.Stocks, "Count Stocks", "CountStocks", RoleType.Menu, 15, false, RoleFunctions.Operations),
                new RoleItem(Roles.DeletedProducts, RoleGroups.Products, "Deleted Products", "DeletedProducts", RoleType.Menu, 10, true, RoleFunctions.Admin),
                new RoleItem(Roles.ReturnToWarehouse, RoleGroups.Stocks, "Return To Warehouse", "WarehouseReturn", RoleType.Hidden, 17, false, RoleFunctions.Operations),
                new RoleItem(Roles.ProductRanking, RoleGroups.SalesReport, "Product Ranking", "ProductRanking", RoleType.Menu, 70, true, RoleFunctions.Reports),
                new RoleItem(Roles.AuthorizeCoupon, RoleGroups.Sales, "Authorize Coupon", "AuthorizeCoupon", RoleType.Hidden, 55, false, RoleFunctions.Operations),
                new RoleItem(Roles.CreditCustomerLedger, RoleGroups.TransactorsReport, "Credit Customer Ledger", "CreditorLedger", RoleType.Inactive, 97, false, RoleFunctions.Reports),
                new RoleItem(Roles.LoyalSales, RoleGroups.TransactorsReport, "Customer Sales", "Sales", RoleType.Menu, 92, false, RoleFunctions.Reports),
                new RoleItem(Roles.CustomerRanking, RoleGroups.TransactorsReport, "Customer Ranking", "Ranking", RoleType.Menu, 93, false, RoleFunctions.Reports),
                new RoleItem(Roles.PriceProfiles, RoleGroups.Products, "Price Profiles", "PriceProfiles", RoleType.Menu, 6, true, RoleFunctions.Admin),
                new RoleItem(Roles.ChangeDesignatedPrice, RoleGroups.Products, "Change Designated Price", "ChangeDesignatedPrice", RoleType.Hidden, 8, false, RoleFunctions.Admin),
                new RoleItem(Roles.SetupStore, RoleGroups.Sales, "Setup Store", " ", RoleType.Hidden, 56, false, RoleFunctions.Settings),
                new RoleItem(Roles.DownloadStocks, RoleGroups.DataManagement, "Download Stocks", "DownloadStocks", RoleType.Menu, 102, false, RoleFunctions.Admin),
                new RoleItem(Roles.UploadSales, RoleGroups.DataManagement, "Upload Sales", "UploadSales", RoleType.Menu, 103, false, RoleFunctions.Admin),
                new RoleItem(Roles.SalesAnalysis, RoleGroups.SalesReport, "Sales Analysis", "SalesAnalysis", RoleType.Menu, 70, true, RoleFunctions.Reports),
                new RoleItem(Roles.EvacuateCash, RoleGroups.Accounts, "Evacuate Cash", "", RoleType.Hidden, 46, false, RoleFunctions.Operations),
                new RoleItem(Roles.PreSales, RoleGroups.Sales, "Presales", "PreSales", RoleType.Menu, 62, false, RoleFunctions.Sales),
                new RoleItem(Roles.ReturnOutwardReport, RoleGroups.InventoryReport, "Supply Refund", "ReturnOutward", RoleType.Menu, 72, false, RoleFunctions.Reports),
                new RoleItem(Roles.PresalesReport, RoleGroups.SalesReport, "Presales", "PreSalesReport", RoleType.Menu, 70, false, RoleFunctions.Reports),
                new RoleItem(Roles.PresalesSummary, RoleGroups.TransactionsReport, "Presale Summary", "PresaleSummary", RoleType.Menu, 57, false, RoleFunctions.Reports),
                new RoleItem(Roles.ReceiveStocks, RoleGroups.Sales, "Receive Stocks", "ReceiveStocks", RoleType.Menu, 63, false, RoleFunctions.Operations),
                new RoleItem(Roles.Locations, RoleGroups.Stocks, "Locations", "Locations", RoleType.Menu, 1, false, RoleFunctions.Admin),
                new RoleItem(Roles.CashOnly, RoleGroups.Sales, "CashOnly", "Cash Only", RoleType.Hidden, 55, false, RoleFunctions.Sales),
                new RoleItem(Roles.RefundSummary, RoleGroups.SalesReport, "Refund Summary", "RefundSummary", RoleType.Inactive, 62, false, RoleFunctions.Reports),
                new RoleItem(Roles.AuthorizeCreditSales, RoleGroups.Sales, "Authorize Credit Sales", "AuthCreditSales", RoleType.Hidden, 55, false, RoleFunctions.Operations),
                new RoleItem(Roles.CreateLoyalCustomersAtSales, RoleGroups.Sales, "Create Loyal Customer at Sales", "CreateLoyalsAtSales", RoleType.Hidden, 55, false, RoleFunctions.Operations),
                new RoleItem(Roles.WorkFreeDays, RoleGroups.Payroll, "Work-free Days", "FreeDays", RoleType.Menu, 48, false, RoleFunctions.Operations),
                new RoleItem(Roles.TaxableProducts, RoleGroups.Products, "Taxable Products", "Taxables", RoleType.Menu, 9, false, RoleFunctions.Admin),
                new RoleItem(Roles.AuthorizeWatchListSales, RoleGroups.Sales, "Authorize Watchlist Sales", "AuthWatchListSales", RoleType.Hidden, 55, false, RoleFunctions.Operations),
                new RoleItem(Roles.Wholesale, RoleGroups.Sales, "Wholesales", "WholeSales", RoleType.Menu, 54, false, RoleFunctions.Sales),
                new RoleItem(Roles.PriceLevels, RoleGroups.Products, "Price Levels", "PriceLevels", RoleType.Menu, 6, false, RoleFunctions.Admin),
                new RoleItem(Roles.BonusDeduction, RoleGroups.Payroll, "Bonus / Deduction", "PayrollAdjustments", RoleType.Menu, 51, false, RoleFunctions.Operations),
                new RoleItem(Roles.StockAdjustmentTypes, RoleGroups.Stocks, "Stock Adjustment Types", "AdjustmentTypes", RoleType.Menu, 11, false, RoleFunctions.Admin),
                new RoleItem(Roles.StaffAnalysis, RoleGroups.StaffsReport, "Staff Analysis", "StaffAnalysis", RoleType.Menu, 101, false, RoleFunctions.Reports),
                new RoleItem(Roles.OnlineProducts, RoleGroups.Products, "Online Products", "OnlineProducts", RoleType.Menu, 9, false, RoleFunctions.Admin),
                new RoleItem(Roles.TransferToOutlets, RoleGroups.Stocks, "Transfer to Outlets", "OutletTransfer", RoleType.Menu, 16, false, RoleFunctions.Operations),
                new RoleItem(Roles.UniversalStocks, RoleGroups.Stocks, "Universal Stocks", "UniversalStocks", RoleType.Menu, 17, false, RoleFunctions.Operations),
                new RoleItem(Roles.ExpensesReport, RoleGroups.TransactionsReport, "Expense Summary", "ExpenseSummary", RoleType.Menu, 57, false, RoleFunctions.Reports),
                new RoleItem(Roles.BankAccounts, RoleGroups.Accounts, "Cash / Bank Accounts", "BankAccounts", RoleType.Hidden, 41, false, RoleFunctions.Operations),
                new RoleItem(Roles.AuthorizePOSTerminalChange, RoleGroups.Miscellaneous, "Authorize POS Terminal Change", "AuthPOSTerminalChange", RoleType.Hidden, 34, false, RoleFunctions.Operations),
                new RoleItem(Roles.PayrollExemptions, RoleGroups.Payroll, "Exemptions", "PayrollExemptions", RoleType.Menu, 51, false, RoleFunctions.Operations),
                new RoleItem(Roles.Patients, RoleGroups.Transactors, "Manage Patients", "Patients", RoleType.Menu, 307, false, RoleFunctions.Admin),
                new RoleItem(Roles.MedicalServices, RoleGroups.Clinic, "Patient Record", "PatientRecord", RoleType.Menu, 105, false, RoleFunctions.Operations),
                new RoleItem(Roles.Appointments, RoleGroups.Clinic, "Consultations", "Consultations", RoleType.Menu, 106, false, RoleFunctions.Operations),
                new RoleItem(Roles.MedicalTests, RoleGroups.Clinic, "Appointments", "Appointments", RoleType.Menu, 107, false, RoleFunctions.Operations),
                new RoleItem(Roles.OldServices, RoleGroups.Products, "Services", "Services", RoleType.Inactive, 5, false, RoleFunctions.Admin),
                new RoleItem(Roles.Deductions, RoleGroups.Staffs, "Adjust Staff Score", "Deductions", RoleType.Menu, 36, false, RoleFunctions.Operations),
                new RoleItem(Roles.PatientsReport, RoleGroups.MedicalReport, "Patients List", "Patients", RoleType.Menu, 108, false, RoleFunctions.Admin),
                new RoleItem(Roles.Attendance, RoleGroups.MedicalReport, "Attendance Report", "Attendance", RoleType.Menu, 109, false, RoleFunctions.Reports),
                new RoleItem(Roles.ScheduleReport, RoleGroups.MedicalReport, "Appointment Schedules", "Schedules", RoleType.Inactive, 110, false, RoleFunctions.Reports),
                new RoleItem(Roles.Schedules, RoleGroups.Sales, "Sell Test", "LabSales", RoleType.Menu, 106, false, RoleFunctions.Sales),
                new RoleItem(Roles.Payee, RoleGroups.Payroll, "Payee", "Payee", RoleType.Inactive, 49, false, RoleFunctions.Admin),
                new RoleItem(Roles.AuthorizePayments, RoleGroups.Accounts, "Authorize None Cash Payments", "AuthorizePayments", RoleType.Hidden, 34, false, RoleFunctions.Admin),
                new RoleItem(Roles.AuthorizeProfileChange, RoleGroups.Miscellaneous, "Authorize Price Profile Change", "AuthorizeProfileChange", RoleType.Hidden, 34, false, RoleFunctions.Admin),
                new RoleItem(Roles.TransactionDetails, RoleGroups.TransactionsReport, "Transaction Details", "Details", RoleType.Menu, 58, true, RoleFunctions.Reports),
                new RoleItem(Roles.ProductSales, RoleGroups.SalesReport, "Product Sales", "ProductSales", RoleType.Inactive, 63, false, RoleFunctions.Reports),
                new RoleItem(Roles.ServiceSales, RoleGroups.SalesReport, "Service Sales", "ServiceSales", RoleType.Inactive, 63, false, RoleFunctions.Reports),
                new RoleItem(Roles.OnlineWholesaleItems, RoleGroups.Products, "Online Wholesale Items", "OnlineWSItems", RoleType.Menu, 9, false, RoleFunctions.Admin),
                new RoleItem(Roles.OutletTransfers, RoleGroups.InventoryReport, "Outlet Transfers", "Transfers", RoleType.Menu, 76, false, RoleFunctions.Reports),
                new RoleItem(Roles.UpdateExpiry, RoleGroups.Stocks, "Update Product Expiry", "UpdateExpiry", RoleType.Menu, 15, false, RoleFunctions.Operations),
                new RoleItem(Roles.DiscountSales, RoleGroups.SalesReport, "Discount Sales", "DiscountSales", RoleType.Menu, 70, false, RoleFunctions.Reports),
                new RoleItem(Roles.InPatients, RoleGroups.Ward, "In-Patients", "InPatients", RoleType.Menu, 106, false, RoleFunctions.Operations),
                new RoleItem(Roles.AvailableBeds, RoleGroups.Ward, "Available Beds", "AvailableBeds", RoleType.Menu, 106, false, RoleFunctions.Operations),
                new RoleItem(Roles.StaffAttendance, RoleGroups.StaffsReport, "Staff Attendance", "StaffAttendance", RoleType.Menu, 101, false, RoleFunctions.Reports),
                new RoleItem(Roles.EvacuationSummary, RoleGroups.AccountsReport, "Evacuation Summary", "EvacuationSummary", RoleType.Menu, 78, false, RoleFunctions.Reports),
                new RoleItem(Roles.WholesalesReport, RoleGroups.SalesReport, "Wholesale Details", "Wholesales", RoleType.Menu, 65, false, RoleFunctions.Reports),
                new RoleItem(Roles.WholesaleSummary, RoleGroups.SalesReport, "Wholesale Summary", "WholesaleSummary", RoleType.Menu, 64, true, RoleFunctions.Reports),
                new RoleItem(Roles.ExpenseDetails, RoleGroups.TransactionsReport, "Expense Details", "ExpenseDetails", RoleType.Menu, 59, false, RoleFunctions.Reports),
                new RoleItem(Roles.PaymentSummary, RoleGroups.TransactionsReport, "Payment Summary", "PaymentSummary", RoleType.Menu, 57, false, RoleFunctions.Reports),
                new RoleItem(Roles.PaymentDetails, RoleGroups.TransactionsReport, "Payment Details", "PaymentDetails", RoleType.Menu, 59, false, RoleFunctions.Reports),
                new RoleItem(Roles.ViewSalesMargin, RoleGroups.SalesReport, "View Profit", "ViewSalesMargin", RoleType.Hidden, 70, false, RoleFunctions.Reports),
                new RoleItem(Roles.ProductLogs, RoleGroups.InventoryReport, "Product Logs", "ProductLogs", RoleType.Menu, 77, false, RoleFunctions.Reports),
                new RoleItem(Roles.ScanInvoice, RoleGroups.Accounts, "Scan Invoice", "ScanInvoice", RoleType.Hidden, 111, false, RoleFunctions.Reports),
                new RoleItem(Roles.AuthorizeInvoice, RoleGroups.Accounts, "Authorize Invoice", "AuthorizeInvoice", RoleType.Hidden, 111, false, RoleFunctions.Operations),
                new RoleItem(Roles.SignInvoice, RoleGroups.Accounts, "Sign Invoice", "SignInvoice", RoleType.Hidden, 111, false, RoleFunctions.Operations),
                new RoleItem(Roles.SetPriceAtSales, RoleGroups.Sales, "Set Price At Sales", "SetPriceAtSales", RoleType.Hidden, 112, false, RoleFunctions.Sales),
                new RoleItem(Roles.PaymentSchedules, RoleGroups.Accounts, "Payment Schedules", "PaymentSchedules", RoleType.Menu, 45, false, RoleFunctions.Operations),
                new RoleItem(Roles.UpdateInterestRate, RoleGroups.Accounts, "Update Interest Rate", "UpdateInterestRate", RoleType.Hidden, 112, false, RoleFunctions.Settings),
                new RoleItem(Roles.StocksByStores, RoleGroups.InventoryReport, "Stocks by Stores", "StoreStocks", RoleType.Menu, 63, false, RoleFunctions.Reports),
                new RoleItem(Roles.StockAge, RoleGroups.InventoryReport, "Age of Stocks", "StockAge", RoleType.Menu, 65, false, RoleFunctions.Reports),
                new RoleItem(Roles.LoyalBalances, RoleGroups.Accounts, "Loyalty Balances", "LoyalBalances", RoleType.Menu, 45, true, RoleFunctions.Operations),
                new RoleItem(Roles.UpdateMarginCost, RoleGroups.Stocks, "Update Margin Cost", "UpdateMarginCost", RoleType.Menu, 15, false, RoleFunctions.Operations),
                new RoleItem(Roles.AuthorizeStaffScore, RoleGroups.Staffs, "Authorize Staff Score", "AuthorizeStaffScore", RoleType.Hidden, 36, false, RoleFunctions.Admin),
                new RoleItem(Roles.GiveStockIncentives, RoleGroups.Stocks, "Give Stock Reward", "GiveStockIncentives", RoleType.Hidden, 12, false, RoleFunctions.Operations),
                new RoleItem(Roles.Incentives, RoleGroups.InventoryReport, "Stock Rewards / Samples", "Incentives", RoleType.Menu, 72, true, RoleFunctions.Reports),
                new RoleItem(Roles.AssetCategories, RoleGroups.Assets, "Asset Categories", "AssetCategories", RoleType.Menu, 42, false, RoleFunctions.Admin),
                new RoleItem(Roles.Assets, RoleGroups.Assets, "Manage Assets", "Assets", RoleType.Menu, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.LabResults, RoleGroups.Laboratory, "Test Results", "LabResults", RoleType.Menu, 106, false, RoleFunctions.Operations),
                new RoleItem(Roles.LabTests, RoleGroups.Laboratory, "Manage Tests", "LabTests", RoleType.Menu, 106, true, RoleFunctions.Operations),
                new RoleItem(Roles.LabReferences, RoleGroups.Laboratory, "Manage References", "LabReferences", RoleType.Menu, 106, false, RoleFunctions.Admin),
                new RoleItem(Roles.CashFlow, RoleGroups.AccountsReport, "Cash Flow Statement", "CashFlow", RoleType.Menu, 84, false, RoleFunctions.Reports),
                new RoleItem(Roles.TransferHistory, RoleGroups.InventoryReport, "Outlet Transfer History", "TransferHistory", RoleType.Menu, 76, false, RoleFunctions.Reports),
                new RoleItem(Roles.TransferSummary, RoleGroups.InventoryReport, "Outlet Transfer Summary", "TransferSummary", RoleType.Menu, 76, false, RoleFunctions.Reports),
                new RoleItem(Roles.StockValuationSummary, RoleGroups.InventoryReport, "Stock Valuation Summary", "StockValuationSummary", RoleType.Menu, 64, false, RoleFunctions.Reports),
                new RoleItem(Roles.DeleteProformaInvoice, RoleGroups.Sales, "Delete Proforma Invoice", "DeleteProformaInvoice", RoleType.Hidden, 55, false, RoleFunctions.Operations),
                new RoleItem(Roles.Payments, RoleGroups.Accounts, "Payments", "PaymentJournals", RoleType.Menu, 44, true, RoleFunctions.Operations),
                new RoleItem(Roles.ViewCostPrice, RoleGroups.Products, "View Cost Price", "ViewCostPrice", RoleType.Hidden, 4, false, RoleFunctions.Admin),
                new RoleItem(Roles.PresaleDetails, RoleGroups.TransactionsReport, "Presale Details", "PresaleDetails", RoleType.Menu, 59, false, RoleFunctions.Reports),
                new RoleItem(Roles.ApplyGeneralMarkup, RoleGroups.Products, "Apply General Markup", "ApplyGeneralMockup", RoleType.Hidden, 4, false, RoleFunctions.Admin),
                new RoleItem(Roles.ViewProfitOnSales, RoleGroups.Sales, "View Profit On Sales", "ViewProfitOnSales", RoleType.Hidden, 112, false, RoleFunctions.Admin),
                new RoleItem(Roles.BankReconciliation, RoleGroups.CashControl, "Bank Reconciliation", "Reconciliation", RoleType.Menu, 45, false, RoleFunctions.Operations),
                new RoleItem(Roles.ConfirmReconciliation, RoleGroups.CashControl, "Confirm Bank Reconciliation", "ConfirmReconciliation", RoleType.Hidden, 45, false, RoleFunctions.Admin),
                new RoleItem(Roles.Guests, RoleGroups.Transactors, "Manage Guests", "Guests", RoleType.Menu, 308, false, RoleFunctions.Admin),
                new RoleItem(Roles.Reservations, RoleGroups.Sales, "Reservations", "Reservations", RoleType.Menu, 2301, false, RoleFunctions.Sales),
                new RoleItem(Roles.Rooms, RoleGroups.Properties, "Manage Rooms", "ManageRooms", RoleType.Menu, 2401, false, RoleFunctions.Admin),
                new RoleItem(Roles.HouseKeeping, RoleGroups.HotelFrontDesk, "House Keeping", "HouseKeeping", RoleType.Menu, 2301, false, RoleFunctions.Operations),
                new RoleItem(Roles.RawMaterials, RoleGroups.Productions, "Raw Materials", "RawMaterials", RoleType.Menu, 2501, false, RoleFunctions.Admin),
                new RoleItem(Roles.ProductFormula, RoleGroups.Productions, "Product Formulas", "ProductFormulas", RoleType.Menu, 2502, false, RoleFunctions.Admin),
                new RoleItem(Roles.CashLedger, RoleGroups.AccountsReport, "Cash Ledger", "CashLedger", RoleType.Menu, 79, false, RoleFunctions.Reports),
                new RoleItem(Roles.GeneralLedger, RoleGroups.AccountsReport, "General Ledger", "GeneralLedger", RoleType.Menu, 79, false, RoleFunctions.Reports),
                new RoleItem(Roles.TransactorAccounts, RoleGroups.Accounts, "Transactor Accounts", "TransactorAccounts", RoleType.Menu, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.BankPayments, RoleGroups.CashControl, "Manage Bank Payments", "BankPayments", RoleType.Menu, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.ManageCards, RoleGroups.Miscellaneous, "Manage Cards", "ManageCards", RoleType.Hidden, 36, false, RoleFunctions.Admin),
                new RoleItem(Roles.MergeAccounts, RoleGroups.Accounts, "Merge Accounts", "MergeAccounts", RoleType.Hidden, 40, false, RoleFunctions.Admin),
                new RoleItem(Roles.MergeProducts, RoleGroups.Products, "Merge Products", "MergeProducts", RoleType.Hidden, 10, false, RoleFunctions.Admin),
                new RoleItem(Roles.ResendStocks, RoleGroups.Stocks, "Resend Stocks", "ResendStocks", RoleType.Hidden, 16, false, RoleFunctions.Operations),
                new RoleItem(Roles.ReservationReport, RoleGroups.SalesReport, "Reservations", "ReservationReport", RoleType.Menu, 70, true, RoleFunctions.Reports),
                new RoleItem(Roles.StockSummary, RoleGroups.InventoryReport, "Stock Summary", "StockSummary", RoleType.Menu, 77, false, RoleFunctions.Reports),
                new RoleItem(Roles.RecentPurchases, RoleGroups.Stocks, "Recent Purchases", "Supplies", RoleType.Menu, 12, false, RoleFunctions.Operations),
                new RoleItem(Roles.ManageStaffShift, RoleGroups.Payroll, "Manage Staff Shift", "ManageStaffShift", RoleType.Hidden, 48, false, RoleFunctions.Operations),
                new RoleItem(Roles.OutletStocks, RoleGroups.Stocks, "Outlet Stocks", "UniversalStocks", RoleType.Menu, 17, false, RoleFunctions.Operations),
                new RoleItem(Roles.ViewAllReport, RoleGroups.SalesReport, "View Reports without Limits", "ViewAllReport", RoleType.Hidden, 70, false, RoleFunctions.Admin),
                new RoleItem(Roles.PrintPriceTags, RoleGroups.Products, "Print Price Tags", "Products", RoleType.Hidden, 4, false, RoleFunctions.Operations),
                new RoleItem(Roles.UserGroups, RoleGroups.Staffs, "User Groups", "UserGroups", RoleType.Menu, 32, false, RoleFunctions.Admin),
                new RoleItem(Roles.TestResults, RoleGroups.MedicalReport, "Test Results", "TestResults", RoleType.Menu, 110, false, RoleFunctions.Reports),
                new RoleItem(Roles.MedicalFrontDesk, RoleGroups.Sales, "Front Desk", "FrontDesk", RoleType.Menu, 100, false, RoleFunctions.Sales),
                new RoleItem(Roles.Kitchen, RoleGroups.HotelFrontDesk, "Kitchen", "Kitchen", RoleType.Menu, 2302, false, RoleFunctions.Sales),
                new RoleItem(Roles.ExternalLoans, RoleGroups.Accounts, "Manage External Loans", "ExternalLoans", RoleType.Menu, 43, false, RoleFunctions.Operations),
                new RoleItem(Roles.DriveJobs, RoleGroups.Staffs, "Manage Drive Jobs", "DriveJobs", RoleType.Menu, 36, false, RoleFunctions.Operations),
                new RoleItem(Roles.Suppliers, RoleGroups.TransactorsReport, "Suppliers List", "Suppliers", RoleType.Menu, 89, false, RoleFunctions.Admin),
                new RoleItem(Roles.EditExpenses, RoleGroups.Expenses, "Edit Expenses", "EditExpenses", RoleType.Hidden, 43, false, RoleFunctions.Admin),
                new RoleItem(Roles.ManageRoomTypes, RoleGroups.Properties, "Manage Room Types", "ManageRoomTypes", RoleType.Menu, 2402, false, RoleFunctions.Admin),
                new RoleItem(Roles.DeleteInvoice, RoleGroups.Sales, "Delete / Clear Invoices", "DeleteInvoice", RoleType.Hidden, 54, false, RoleFunctions.Admin),
                new RoleItem(Roles.Infractions, RoleGroups.Staffs, "Manage Infractions", "Infractions", RoleType.Menu, 35, true, RoleFunctions.Operations),
                new RoleItem(Roles.ReviewInfractions, RoleGroups.Staffs, "Review Infractions", "ReviewInfractions", RoleType.Hidden, 35, false, RoleFunctions.Admin),
                new RoleItem(Roles.InfractionsReport, RoleGroups.StaffsReport, "Infractions", "InfractionsReport", RoleType.Menu, 99, false, RoleFunctions.Operations),
                new RoleItem(Roles.AccessControlledStores, RoleGroups.Stocks, "Access Controlled Stores", "AccessControlledStores", RoleType.Hidden, 0, false, RoleFunctions.Admin),
                new RoleItem(Roles.StockCountSessions, RoleGroups.InventoryReport, "Stock Count Sessions", "StockCounts", RoleType.Menu, 73, false, RoleFunctions.Operations),
                new RoleItem(Roles.OutletProducts, RoleGroups.Products, "Outlet Products", "OutletProducts", RoleType.Menu, 9, false, RoleFunctions.Admin),
                new RoleItem(Roles.ResolveFraudAlert, RoleGroups.Miscellaneous, "Resolve Fraud Alert", "ResolveFraudAlert", RoleType.Hidden, 34, false, RoleFunctions.Admin),
                new RoleItem(Roles.Dashboard, RoleGroups.Miscellaneous, "View Dashboard", "Dashboard", RoleType.Hidden, 0, false, RoleFunctions.Admin),
                new RoleItem(Roles.DeleteInvoicesLayaway, RoleGroups.Sales, "Delete / Clear Invoices & Layaways", "DeleteInvoicesLayaway", RoleType.Hidden, 23, false, RoleFunctions.Admin),
                new RoleItem(Roles.TableManagement, RoleGroups.Sales, "Table Management", "Tables", RoleType.Menu, 54, false, RoleFunctions.Sales),
                new RoleItem(Roles.MergeTransactors, RoleGroups.Transactors, "Merge Transactors", "MergeTransactors", RoleType.Hidden, 309, false, RoleFunctions.Admin),
                new RoleItem(Roles.AssignTable, RoleGroups.Sales, "Assign Table Transaction", "AssignTable", RoleType.Hidden, 25, false, RoleFunctions.Admin),
                new RoleItem(Roles.CancelTable, RoleGroups.Sales, "Cancel Table Transaction", "CancelTable", RoleType.Hidden, 25, false, RoleFunctions.Admin),
                new RoleItem(Roles.GiveSamples, RoleGroups.Stocks, "Give Product Samples", "GiveSamples", RoleType.Hidden, 12, false, RoleFunctions.Operations),
                new RoleItem(Roles.IncentiveItems, RoleGroups.InventoryReport, "Stock Reward / Sample Items", "IncentiveItems", RoleType.Menu, 72, false, RoleFunctions.Reports),
                new RoleItem(Roles.DriveJobReport, RoleGroups.StaffsReport, "Drive Jobs", "DriveJobs", RoleType.Menu, 101, true, RoleFunctions.Reports),
                new RoleItem(Roles.DriveJobSummaryReport, RoleGroups.StaffsReport, "Drive Job Summary", "DriveJobSummary", RoleType.Menu, 101, false, RoleFunctions.Reports),
                new RoleItem(Roles.BankDepositReport, RoleGroups.TransactionsReport, "Bank Deposits", "BankDeposits", RoleType.Menu, 60, false, RoleFunctions.Reports),
                new RoleItem(Roles.AuthorizeTableItemRemoval, RoleGroups.Sales, "Authorize Table Item Removal", "AuthorizeTableItemRemoval", RoleType.Hidden, 25, false, RoleFunctions.Admin),
                new RoleItem(Roles.AuthorizeAmortization, RoleGroups.Accounts, "Authorize Depreciation", "AuthorizeAmortization", RoleType.Hidden, 43, false, RoleFunctions.Admin),
                new RoleItem(Roles.RemitTax, RoleGroups.Accounts, "Manage Sales Tax", "RemitTax", RoleType.Menu, 45, false, RoleFunctions.Operations),
                new RoleItem(Roles.PriceLogs, RoleGroups.InventoryReport, "Price Logs", "PriceLogs", RoleType.Menu, 77, false, RoleFunctions.Reports),
                new RoleItem(Roles.FinalizeStockCount, RoleGroups.Stocks, "Finalize Stock Count", "FinalizeStockCount", RoleType.Hidden, 15, false, RoleFunctions.Admin),
                new RoleItem(Roles.AddFreeItemsToSales, RoleGroups.Sales, "Add Free Items to Sales", "AddFreeItemsToSales", RoleType.Hidden, 15, false, RoleFunctions.Sales),
                new RoleItem(Roles.TaxedTransactions, RoleGroups.TransactionsReport, "Sales Tax", "TaxedTransactions", RoleType.Menu, 158, true, RoleFunctions.Reports),
                new RoleItem(Roles.ManageConnection, RoleGroups.Miscellaneous, "Manage Connections", "", RoleType.Hidden, 39, false, RoleFunctions.Settings),
                new RoleItem(Roles.ChangeCostPrice, RoleGroups.Products, "Change Cost Price", "ChangeCostPrice", RoleType.Hidden, 4, false, RoleFunctions.Admin),
                new RoleItem(Roles.ItemSummaryByCustomer, RoleGroups.SalesReport, "Item Summary by Customer", "ItemSummaryByCustomer", RoleType.Menu, 70, true, RoleFunctions.Reports),
                new RoleItem(Roles.LoyaltyStats, RoleGroups.TransactorsReport, "Loyalty Stats", "LoyaltyStats", RoleType.Menu, 95, false, RoleFunctions.Reports),
                new RoleItem(Roles.CustomerPriceProfile, RoleGroups.Transactors, "Assign Price to Customer", "CustomerPriceProfile", RoleType.Hidden, 305, false, RoleFunctions.Admin),
                new RoleItem(Roles.Commands, RoleGroups.Miscellaneous, "View Commands", "ViewCommands", RoleType.Hidden, 100, false, RoleFunctions.Operations),
                new RoleItem(Roles.ExportData, RoleGroups.Miscellaneous, "Export Data", "ExportData", RoleType.Hidden, 101, false, RoleFunctions.Operations),
                new RoleItem(Roles.LeaveAllowanceReport, RoleGroups.StaffsReport, "Leave Allowance Report", "LeaveAllowanceReport", RoleType.Menu, 101, false, RoleFunctions.Reports),
                new RoleItem(Roles.PensionManagers, RoleGroups.Payroll, "Pension Managers", "PensionManagers", RoleType.Menu, 48, false, RoleFunctions.Admin),
                new RoleItem(Roles.PensionReport, RoleGroups.AccountsReport, "Pension Report", "PensionReport", RoleType.Menu, 89, false, RoleFunctions.Reports),
                new RoleItem(Roles.ManageDevices, RoleGroups.Miscellaneous, "Manage Devices", "ManageDevices", RoleType.Menu, 38, false, RoleFunctions.Settings),
            };
            // Seven entries naming six distinct roles, because Roles.OutletTransfers is listed
            // twice. A Contains check against this list is unaffected by the repeat, but code that
            // counts or iterates it sees seven items.
            _multiStoreRoles = new List<Roles>
            {
                Roles.OutletStocks,
                Roles.TransferToOutlets,
                Roles.UniversalStocks,
                Roles.OutletTransfers,
                Roles.TransferHistory,
                Roles.TransferSummary,
                Roles.OutletTransfers,
            };
        }


        /// <summary>
        /// Narrows the catalogue to the roles named in a comma-separated string, then keeps only
        /// the groups and sections those roles still reach. Each call filters the tables as they
        /// stand, not the originals. A second call therefore keeps only roles passing both filters:
        /// after "Sales,Stocks", a call with "Stocks,Products" leaves just Stocks.
        /// </summary>
        public void FilterRoles(string filterRolesString)
        {
            // A null or empty string leaves all three tables exactly as they were, so passing
            // nothing means no restriction rather than "no roles". A string holding only spaces is
            // not caught here and goes on to parsing.
            if (!string.IsNullOrEmpty(filterRolesString))
            {
                // Splits on commas only and parses each piece by enum name, case-sensitively, so
                // "Sales,Stocks" becomes Roles.Sales and Roles.Stocks. An unknown name or an empty
                // piece, as in "Sales,,Stocks" or a trailing comma, makes Enum.Parse throw
                // ArgumentException. A numeric piece parses to that enum value even when no name
                // matches it. ToList forces every parse before any field is assigned, so a bad
                // token throws with all tables untouched.
                var rolesList = filterRolesString.Split(',').Select(x => (Roles)Enum.Parse(typeof(Roles), x)).ToList();
                // Matching goes through GetRoles over the current role table. Requested ids not
                // present there simply vanish without error, and repeating an id in the string
                // does not repeat it in the result. Table order is kept, not string order. If the
                // table itself holds an id twice, both entries stay.
                _roles = GetRoles(rolesList);
                // Must run after the role table is narrowed, since it reads the new roles to
                // decide which groups live. For "Sales,Stocks" the roles point at RoleGroups.Sales
                // and RoleGroups.Stocks, so only those two groups remain. Distinct keeps the
                // allow-list short, though GetGroups would drop repeats anyway. If no roles
                // remain, the group table becomes empty.
                _groups = GetGroups(_roles.Select(x => x.Group).Distinct());
                // Runs last because it needs the narrowed group table. Sections survive only when
                // a remaining group points at them, so a section whose groups all lost their roles
                // disappears. The Select and Distinct chain is deferred, so GetSections re-runs it
                // once for every stored section while checking membership.
                _sections = GetSections(_groups.Select(x => x.Section).Distinct());
            }
        }

        /// <summary>
        /// Returns the stored section list itself, whole or as narrowed by FilterRoles. Adding to
        /// or removing from the result changes what every later call on this instance sees.
        /// </summary>
        public List<RoleSection> GetSections()
        {
            return _sections;
        }

        /// <summary>
        /// Keeps stored sections whose Id is among the given values and returns them as a new list
        /// in stored order, not argument order. Ids that match nothing are ignored, and repeated
        /// ids do not duplicate results.
        /// </summary>
        public List<RoleSection> GetSections(IEnumerable<RoleSections> sections)
        {
            // Contains is evaluated once for each stored section, so a lazy sequence passed in is
            // enumerated again for each one. With no stored sections the argument is never read at
            // all.
            return _sections.Where(x => sections.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Returns the stored group list itself, so callers share and can alter the instance's
        /// current groups. After FilterRoles this holds only groups reachable from the remaining
        /// roles.
        /// </summary>
        public List<RoleGroup> GetGroups()
        {
            return _groups;
        }

        /// <summary>
        /// Collects every current group whose Section equals the given value, in stored order, as a
        /// new list. A section with no groups, or one dropped by filtering, gives an empty list
        /// rather than null.
        /// </summary>
        public List<RoleGroup> GetGroups(RoleSections section)
        {
            // Compares the enum Section field directly, so groups are matched by id alone. Two
            // groups with identical labels and numbers but different ids, such as Properties and
            // _Vacant, are each returned when they share the section.
            return _groups.Where(x => x.Section == section).ToList();
        }

        /// <summary>
        /// Selects current groups by id, in stored order, ignoring unknown or repeated ids.
        /// FilterRoles relies on this overload to turn the groups of the surviving roles into the
        /// new group table.
        /// </summary>
        public List<RoleGroup> GetGroups(IEnumerable<RoleGroups> groups)
        {
            // Each stored group triggers its own Contains pass over the argument. A deferred
            // sequence such as the Select and Distinct chain from FilterRoles is recomputed for
            // each group; a list or set avoids that cost.
            return _groups.Where(x => groups.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Returns the live role list, not a copy. Its contents reflect any earlier FilterRoles
        /// call, and changes made by the caller carry into later queries and into the next filter.
        /// </summary>
        public List<RoleItem> GetRoles()
        {
            return _roles;
        }

        /// <summary>
        /// Picks roles whose Type equals the argument, in table order. Called with RoleType.Menu on
        /// the full table it includes the Menu entry for ManageDevices but not the Hidden one,
        /// because each entry is tested separately.
        /// </summary>
        public List<RoleItem> GetRoles(RoleType type)
        {
            // A fresh list is built every call, so callers can change it freely without touching
            // the catalogue. When nothing matches, the result is empty rather than null.
            return _roles.Where(x => x.Type == type).ToList();
        }

        /// <summary>
        /// Selects roles by Function alone, across all groups and sections. A single function such
        /// as RoleFunctions.Reports can therefore return roles from several groups at once, in
        /// table order.
        /// </summary>
        public List<RoleItem> GetRoles(RoleFunctions fn)
        {
            // Equality on the enum value is the only test. Roles marked Inactive or Hidden are
            // returned alongside Menu roles when their function matches, since Type is not checked
            // here.
            return _roles.Where(x => x.Function == fn).ToList();
        }

        /// <summary>
        /// Lists the current roles that point at one group, in the order they appear in the table.
        /// This is the same test HasRoles uses, so a non-empty result here means HasRoles is true
        /// for that group.
        /// </summary>
        public List<RoleItem> GetRoles(RoleGroups group)
        {
            // After FilterRoles, a group that lost all its roles is also gone from the group
            // table. Asking for it here then yields an empty list rather than an error, since only
            // the role table is scanned.
            return _roles.Where(x => x.Group == group).ToList();
        }

        /// <summary>
        /// Returns every table entry whose Id is in the argument, as a new list in table order. One
        /// requested id can yield two items when the table holds it twice, as with ManageDevices.
        /// FilterRoles uses this overload to build the narrowed role table.
        /// </summary>
        public List<RoleItem> GetRoles(IEnumerable<Roles> roles)
        {
            // The argument is searched once per stored role, so a deferred sequence is re-run each
            // time. With an empty argument the result is empty; with no stored roles the argument
            // is never enumerated.
            return _roles.Where(x => roles.Contains(x.Id)).ToList();
        }
        /// <summary>
        /// Hands back the readonly multi-store list directly, including the repeated
        /// OutletTransfers entry. It is independent of FilterRoles, so callers wanting only roles
        /// that are still present must check them against GetRoles themselves.
        /// </summary>
        public List<Roles> GetMultiStoreRoles()
        {
            return _multiStoreRoles;
        }

        /// <summary>
        /// True when at least one current role points at the given group. List.Exists stops at the
        /// first match and returns false on an empty table, so after a filter that removed
        /// everything every group reports false.
        /// </summary>
        public bool HasRoles(RoleGroups group)
        {
            // Reads only the role table, never the group table. A group with no roles, such as
            // Stores or _Vacant, reports false even while it is still listed by GetGroups.
            return _roles.Exists(x => x.Group == group);
        }
    }
}
