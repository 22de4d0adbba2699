/*
 * Holds the application's fixed catalogue of access roles as a three-level tree: sections contain
 * groups, and groups contain role items. The constructor builds all three lists from literal data,
 * plus a separate list of roles linked to multiple stores. Every query method reads those lists
 * through a LINQ filter on one key, such as section, group, type, function or id. FilterRoles is
 * the only method that changes state. It swaps in a named subset of roles and then rebuilds the
 * group and section lists from what remains, so later calls see only branches that still lead to a
 * role.
 */
using ValbeVan.Common;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan
{
	/// <summary>
	/// Each instance builds fresh lists in its constructor, so filtering one instance does not
	/// affect another. Nothing here restores entries that FilterRoles removed, so a caller that
	/// needs the full catalogue again must create a new instance. All three tree lists are linked
	/// only by enum values: a role points to its group through its Group property, and a group
	/// points to its section through its Section property.
	/// </summary>
	public class RoleManager
	{
		/// <summary>
		/// Top level of the tree. It is not readonly because FilterRoles replaces it with a reduced
		/// list. Its order is the construction order below, and GetSections returns it in that
		/// order.
		/// </summary>
		private List<RoleSection> _sections;
		/// <summary>
		/// Middle level of the tree. It is not readonly because FilterRoles replaces it with only
		/// the groups that surviving roles still reference. Each entry's Section property is the
		/// value that GetGroups(RoleSections) and the section rebuild in FilterRoles compare
		/// against.
		/// </summary>
		private List<RoleGroup> _groups;
		/// <summary>
		/// Leaf level and the driver of filtering. After FilterRoles, the group and section lists
		/// are trimmed to whatever this list still refers to, so it must be replaced before the
		/// other two.
		/// </summary>
		private List<RoleItem> _roles;
		/// <summary>
		/// Readonly fixes only the reference. GetMultiStoreRoles hands out this same list object,
		/// so anything a caller adds to or removes from it is seen by every later caller.
		/// FilterRoles never touches it, so it keeps its full contents even when the role catalogue
		/// has been narrowed.
		/// </summary>
		private readonly List<Roles> _multiStoreRoles;

		/// <summary>
		/// Takes no input and builds the whole catalogue in a fixed order: sections, groups, roles,
		/// then the multi-store list. Nothing here checks that a role's group exists in the group
		/// list, or that a group's section exists in the section list. Those links hold only as far
		/// as the literal data keeps them. If a role named a group absent from the group list, the
		/// role would still be returned by GetRoles, but FilterRoles would yield no group for it.
		/// </summary>
		public RoleManager()
		{
			// The sections are stored in the order written here, not sorted by their trailing
			// number, which runs 0, 2, 5, 1, 6, 3, 4 down the list. Any caller that wants them
			// ordered by that number must sort them itself, because GetSections returns this exact
			// sequence.
			_sections = new List<RoleSection>() {
								new RoleSection(ValbeVan.Common.RoleSections.Admin, "Admin", "Admin", 0),
								new RoleSection(ValbeVan.Common.RoleSections.Accounting, "Accounting", "Accounting", 2),
								new RoleSection(ValbeVan.Common.RoleSections.Shop, "Shop", "Sales", 5),
								new RoleSection(ValbeVan.Common.RoleSections.HR, "HR", "HR", 1),
								new RoleSection(ValbeVan.Common.RoleSections.Reporting, "Reporting", "Reports", 6),
								new RoleSection(ValbeVan.Common.RoleSections.Medical, "Medical", "Medical", 3),
								new RoleSection(ValbeVan.Common.RoleSections.Hotel, "Hotel", "Hotel", 4)
							};

			// Each group is tied to a section through the value its Section property exposes;
			// FilterRoles uses that value to decide which sections survive. Entries here may share
			// a caption or a trailing number with another group (two of them use "Properties" and
			// 4). Lookups key only on the first argument, the RoleGroups id, so shared captions or
			// numbers do not merge groups. The list order is what GetGroups returns.
			_groups = new List<RoleGroup>() {
								new RoleGroup(ValbeVan.Common.RoleGroups.Stores, "Stores", 0, "Stores", 0),
								new RoleGroup(ValbeVan.Common.RoleGroups.Products, "Products & Services", 0, "Products", 1),
								new RoleGroup(ValbeVan.Common.RoleGroups.Stocks, "Inventory Management", 0, "Stocks", 2),
								new RoleGroup(ValbeVan.Common.RoleGroups.Transactors, "Transactors", 0, "Transactors", 3),
								new RoleGroup(ValbeVan.Common.RoleGroups.Staffs, "Staff & Users", 3, "Staffs", 301),
								new RoleGroup(ValbeVan.Common.RoleGroups.Miscellaneous, "Miscellaneous", 0, "Misc", 6),
								new RoleGroup(ValbeVan.Common.RoleGroups.Accounts, "Accounts", 1, "Accounts", 101),
								new RoleGroup(ValbeVan.Common.RoleGroups.Payroll, "Payroll", 3, "Payroll", 302),
								new RoleGroup(ValbeVan.Common.RoleGroups.Sales, "Point of Sales", 2, "Sales", 9),
								new RoleGroup(ValbeVan.Common.RoleGroups.TransactionsReport, "Transaction Reports", 4, "Transactions", 401),
								new RoleGroup(ValbeVan.Common.RoleGroups.InventoryReport, "Inventory Reports", 4, "Inventory", 403),
								new RoleGroup(ValbeVan.Common.RoleGroups.AccountsReport, "Accounts Reports", 4, "Accounts", 404),
								new RoleGroup(ValbeVan.Common.RoleGroups.TransactorsReport, "Transactor Reports", 4, "Transactors", 405),
								new RoleGroup(ValbeVan.Common.RoleGroups.StaffsReport, "Staffs Reports", 4, "Staffs", 407),
								new RoleGroup(ValbeVan.Common.RoleGroups.DataManagement, "Data Management", 0, "Data", 5),
								new RoleGroup(ValbeVan.Common.RoleGroups.Clinic, "Clinic", 5, "Clinic", 502),
								new RoleGroup(ValbeVan.Common.RoleGroups.Laboratory, "Laboratory", 5, "Laboratory", 501),
								new RoleGroup(ValbeVan.Common.RoleGroups.MedicalReport, "Medical Reports", 4, "Medical", 406),
								new RoleGroup(ValbeVan.Common.RoleGroups.SalesReport, "Sales Report", 4, "SalesReport", 402),
								new RoleGroup(ValbeVan.Common.RoleGroups.Ward, "Ward", 5, "Ward", 503),
								new RoleGroup(ValbeVan.Common.RoleGroups.Properties, "Properties", 0, "Properties", 4),
								new RoleGroup(ValbeVan.Common.RoleGroups.Expenses, "Expenses", 1, "Expenses", 102),
								new RoleGroup(ValbeVan.Common.RoleGroups.Assets, "Assets", 1, "Assets", 103),
								new RoleGroup(ValbeVan.Common.RoleGroups.HotelFrontDesk, "Front Desk", 6, "FrontDesk", 601),
								new RoleGroup(ValbeVan.Common.RoleGroups._Vacant, "Properties", 0, "Properties", 4),
								new RoleGroup(ValbeVan.Common.RoleGroups.Productions, "Production Management", 0, "Productions", 2),
								new RoleGroup(ValbeVan.Common.RoleGroups.CashControl, "Cash Control", 1, "CashControl", 104)
							};
			// Every role the rest of the application can query must appear here.
			// GetRoles(IEnumerable<Roles>), and so FilterRoles, drops any Roles value that has no
			// entry, without raising an error. The second argument decides which group the role is
			// filed under, and through that group, which section. The RoleType and RoleFunctions
			// arguments feed the GetRoles(RoleType) and GetRoles(RoleFunctions) overloads. Entries
			// may share a caption, a route-like name or a number with another entry, for example
			// several Reports entries use 70. Queries match only on the Roles id and the group,
			// type or function, so such sharing does not combine entries.
			_roles = new List<RoleItem>() {
								new RoleItem(ValbeVan.Common.Roles.Stores, ValbeVan.Common.RoleGroups.Stocks, "Stores", "Stores", RoleType.Menu, 0, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Departments, ValbeVan.Common.RoleGroups.Products, "Departments", "Departments", RoleType.Menu, 2, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Manufacturers, ValbeVan.Common.RoleGroups.Products, "Manufacturers", "Manufacturers", RoleType.Menu, 1, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Categories, ValbeVan.Common.RoleGroups.Products, "Categories", "Categories", RoleType.Menu, 3, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ChangePrice, ValbeVan.Common.RoleGroups.Products, "Change Price", "ChangePrice", RoleType.Hidden, 4, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Products, ValbeVan.Common.RoleGroups.Products, "Products", "Products", RoleType.Menu, 5, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.WholesaleDefinition, ValbeVan.Common.RoleGroups.Products, "Wholesale Definition", "WholeSales", RoleType.Menu, 7, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.WatchlistItems, ValbeVan.Common.RoleGroups.Products, "Watchlist Items", "WatchItems", RoleType.Menu, 9, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Supppliers, ValbeVan.Common.RoleGroups.Transactors, "Manage Suppliers", "Suppliers", RoleType.Menu, 301, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Supplies, ValbeVan.Common.RoleGroups.Stocks, "Posting Error", "PostingError", RoleType.Menu, 13, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.VoidSupplies, ValbeVan.Common.RoleGroups.Productions, "Productions", "Productions", RoleType.Menu, 2503, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AdjustStocks, ValbeVan.Common.RoleGroups.Stocks, "Adjust Stocks", "AdjustStocks", RoleType.Menu, 15, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Stocks, ValbeVan.Common.RoleGroups.Stocks, "Stocks", "Stocks", RoleType.Menu, 17, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PurchaseStocks, ValbeVan.Common.RoleGroups.Stocks, "Purchase Stocks", "Posting", RoleType.Menu, 12, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.StockMovement, ValbeVan.Common.RoleGroups.Stocks, "Transfer to Stores", "StoreTransfer", RoleType.Menu, 16, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeRefunds, ValbeVan.Common.RoleGroups.Stocks, "Authorize Sales Refund", "Refunds", RoleType.Menu, 18, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.GenerateProfomaInvoice, ValbeVan.Common.RoleGroups.Sales, "Generate Proforma Invoice", "GenerateInvoice", RoleType.Menu, 55, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.GenerateOrder, ValbeVan.Common.RoleGroups.Stocks, "Generate Order", "GenerateOrder", RoleType.Menu, 21, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PendingOrders, ValbeVan.Common.RoleGroups.Stocks, "Pending Orders", "Orders", RoleType.Menu, 22, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.DeleteOrder, ValbeVan.Common.RoleGroups.Stocks, "Delete / Clear Orders", "DeleteOrder", RoleType.Hidden, 23, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.IssueDiscounts, ValbeVan.Common.RoleGroups.Stocks, "Authorize Discounts", "Discount", RoleType.Hidden, 25, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Qualifications, ValbeVan.Common.RoleGroups.Staffs, "Qualifications", "Qualifications", RoleType.Menu, 30, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Designations, ValbeVan.Common.RoleGroups.Staffs, "Designations", "Designations", RoleType.Menu, 30, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Regions, ValbeVan.Common.RoleGroups.Transactors, "Manage Tags", "Tags", RoleType.Inactive, 303, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Customers, ValbeVan.Common.RoleGroups.Transactors, "Manage Customers", "Customers", RoleType.Menu, 304, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.CreditCustomers, ValbeVan.Common.RoleGroups.Transactors, "Credit Customers", "Creditors", RoleType.Hidden, 305, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.LoyalCustomers, ValbeVan.Common.RoleGroups.Transactors, "Loyal Customers", "Loyals", RoleType.Inactive, 306, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Staffs, ValbeVan.Common.RoleGroups.Staffs, "Staffs", "Staffs", RoleType.Menu, 31, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.UserManagement, ValbeVan.Common.RoleGroups.Staffs, "User Management", "Users", RoleType.Menu, 32, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.StaffLogItems, ValbeVan.Common.RoleGroups.Staffs, "Staff Log Items", "LogTypes", RoleType.Menu, 30, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.StaffLog, ValbeVan.Common.RoleGroups.Staffs, "Staff Log", "Logs", RoleType.Menu, 31, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ReprintReceipt, ValbeVan.Common.RoleGroups.Miscellaneous, "Reprint Receipt", "Reprint", RoleType.Menu, 36, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.InvoiceDetails, ValbeVan.Common.RoleGroups.Miscellaneous, "Invoice Details", "", RoleType.Menu, 37, false, RoleFunctions.Settings),
								new RoleItem(ValbeVan.Common.Roles.StoreSettings, ValbeVan.Common.RoleGroups.Miscellaneous, "System Settings", "", RoleType.Menu, 38, false, RoleFunctions.Settings),
								new RoleItem(ValbeVan.Common.Roles.LoyaltySetup, ValbeVan.Common.RoleGroups.Miscellaneous, "Loyalty Setup", "", RoleType.Menu, 39, false, RoleFunctions.Settings),
								new RoleItem(ValbeVan.Common.Roles.ExpenseItems, ValbeVan.Common.RoleGroups.Expenses, "Expenses Categories", "AccountItems", RoleType.Menu, 42, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Expenses, ValbeVan.Common.RoleGroups.Expenses, "Manage Expenses", "Expenses", RoleType.Menu, 43, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Accounts, ValbeVan.Common.RoleGroups.Accounts, "Chart of Accounts", "OperationalAccounts", RoleType.Menu, 40, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AccountPosting, ValbeVan.Common.RoleGroups.Accounts, "Account Posting", "Posting", RoleType.Menu, 44, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.CustomersAccount, ValbeVan.Common.RoleGroups.Accounts, "Receivable Accounts", "Receivables", RoleType.Menu, 43, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.SuppliersAccount, ValbeVan.Common.RoleGroups.Accounts, "Payable Accounts", "Payables", RoleType.Menu, 43, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Evacuation, ValbeVan.Common.RoleGroups.CashControl, "Evacuation", "Evacuate", RoleType.Menu, 46, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Banks, ValbeVan.Common.RoleGroups.Payroll, "Banks", "Banks", RoleType.Menu, 47, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AttendanceGroups, ValbeVan.Common.RoleGroups.Payroll, "Shift Management", "AttendanceGroups", RoleType.Menu, 48, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.StaffLoan, ValbeVan.Common.RoleGroups.Payroll, "Staff Loan", "Loans", RoleType.Menu, 50, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeLoan, ValbeVan.Common.RoleGroups.Payroll, "Authorize Loan", "", RoleType.Hidden, 51, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PayrollStaffs, ValbeVan.Common.RoleGroups.Payroll, "Payroll Staffs", "Staffs", RoleType.Menu, 49, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Payroll, ValbeVan.Common.RoleGroups.Payroll, "Monthly Payroll", "Payrolls", RoleType.Menu, 52, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AuthorizePayroll, ValbeVan.Common.RoleGroups.Payroll, "Authorize Payroll", "", RoleType.Hidden, 53, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Sales, ValbeVan.Common.RoleGroups.Sales, "Sales", "Index", RoleType.Menu, 54, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.TransactionSummary, ValbeVan.Common.RoleGroups.TransactionsReport, "Transaction Summary", "Summary", RoleType.Menu, 57, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.SalesReport, ValbeVan.Common.RoleGroups.SalesReport, "Sales Details", "AllSales", RoleType.Menu, 63, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.RefundsReport, ValbeVan.Common.RoleGroups.TransactionsReport, "Refunds Report", "Refunds", RoleType.Menu, 60, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.DiscountReport, ValbeVan.Common.RoleGroups.TransactionsReport, "Discount Report", "Discounts", RoleType.Menu, 60, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.SalesMarginReport, ValbeVan.Common.RoleGroups.TransactionsReport, "Sales Margin Report", "Margins", RoleType.Inactive, 61, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StockReport, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Report", "Stocks", RoleType.Menu, 63, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ProductSalesTracking, ValbeVan.Common.RoleGroups.TransactionsReport, "Product Sales Tracking", "Tracking", RoleType.Inactive, 61, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.SupplybyProduct, ValbeVan.Common.RoleGroups.InventoryReport, "Supply by Product", "Supplies", RoleType.Menu, 70, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.Orders, ValbeVan.Common.RoleGroups.InventoryReport, "Orders", "Orders", RoleType.Menu, 78, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ProformaInvoices, ValbeVan.Common.RoleGroups.InventoryReport, "Proforma Invoices", "Proformas", RoleType.Inactive, 78, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StockAdjustments, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Adjustments", "Adjustments", RoleType.Menu, 73, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ReorderList, ValbeVan.Common.RoleGroups.InventoryReport, "Reorder List", "Reorder", RoleType.Menu, 67, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AccountsSummary, ValbeVan.Common.RoleGroups.AccountsReport, "Trial Balance", "TrialBalance", RoleType.Menu, 85, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.LedgerSummary, ValbeVan.Common.RoleGroups.AccountsReport, "Ledger Summary", "LedgerSummary", RoleType.Menu, 80, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AccountReceivable, ValbeVan.Common.RoleGroups.AccountsReport, "Account Receivable", "Receivables", RoleType.Menu, 81, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AccountPayable, ValbeVan.Common.RoleGroups.AccountsReport, "Account Payable", "Payables", RoleType.Menu, 82, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.Incomes, ValbeVan.Common.RoleGroups.AccountsReport, "Receivable / Payable Summary", "RPSummary", RoleType.Menu, 83, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StaffLoanReport, ValbeVan.Common.RoleGroups.AccountsReport, "Staff Loan", "Loans", RoleType.Inactive, 88, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.DeductionsAndBonuses, ValbeVan.Common.RoleGroups.AccountsReport, "Deductions And Bonuses", "PayrollAdjustments", RoleType.Menu, 87, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.Payrolls, ValbeVan.Common.RoleGroups.AccountsReport, "Payrolls", "Payrolls", RoleType.Menu, 89, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.TransactorLedger, ValbeVan.Common.RoleGroups.AccountsReport, "Transactor Ledger", "TransactorLedger", RoleType.Menu, 79, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.BalanceSheet, ValbeVan.Common.RoleGroups.AccountsReport, "Balance Sheet", "BalanceSheet", RoleType.Menu, 86, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ChequeLogs, ValbeVan.Common.RoleGroups.AccountsReport, "Income Statement", "ProfitLoss", RoleType.Menu, 84, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.CustomersList, ValbeVan.Common.RoleGroups.TransactorsReport, "Customers List", "Customers", RoleType.Menu, 90, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.CreditCustomersList, ValbeVan.Common.RoleGroups.TransactorsReport, "Credit Customers List", "Creditors", RoleType.Inactive, 96, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.LoyalCustomersList, ValbeVan.Common.RoleGroups.TransactorsReport, "Loyal Customers List", "Loyals", RoleType.Inactive, 91, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StaffList, ValbeVan.Common.RoleGroups.StaffsReport, "Staff List", "Staffs", RoleType.Menu, 98, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StaffLogs, ValbeVan.Common.RoleGroups.StaffsReport, "Staff Logs", "StaffLogs", RoleType.Menu, 99, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.UsersList, ValbeVan.Common.RoleGroups.StaffsReport, "Users List", "Users", RoleType.Inactive, 100, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.UserActivities, ValbeVan.Common.RoleGroups.StaffsReport, "User Activities", "Activities", RoleType.Inactive, 101, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.SalesSummary, ValbeVan.Common.RoleGroups.SalesReport, "Sales Summary", "SalesSummary", RoleType.Menu, 62, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.Services, ValbeVan.Common.RoleGroups.Products, "Services", "Services", RoleType.Menu, 5, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ExpiringProducts, ValbeVan.Common.RoleGroups.InventoryReport, "Expiring Products", "Expiring", RoleType.Menu, 66, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.MovementSummary, ValbeVan.Common.RoleGroups.InventoryReport, "Store Transfer Summary", "MovementSummary", RoleType.Menu, 75, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StockMovements, ValbeVan.Common.RoleGroups.InventoryReport, "Store Transfers", "Movements", RoleType.Menu, 74, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.WarehouseTracker, ValbeVan.Common.RoleGroups.InventoryReport, "Stock History", "StockHistory", RoleType.Menu, 77, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.LoyalCustomerLedger, ValbeVan.Common.RoleGroups.TransactorsReport, "Loyalty Ledger", "LoyalLedger", RoleType.Menu, 94, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.InventoryTracker, ValbeVan.Common.RoleGroups.InventoryReport, "Inventory Tracker", "InventoryTracker", RoleType.Menu, 77, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.SupplySummary, ValbeVan.Common.RoleGroups.InventoryReport, "Supply Summary", "SupplySummary", RoleType.Menu, 71, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StockValuation, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Valuation", "StockValuation", RoleType.Menu, 64, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ReturnOutward, ValbeVan.Common.RoleGroups.Stocks, "Supply Refund", "Refund", RoleType.Menu, 19, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.SupplybyInvoice, ValbeVan.Common.RoleGroups.InventoryReport, "Supply by Invoice", "Invoices", RoleType.Menu, 70, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.Coupons, ValbeVan.Common.RoleGroups.TransactorsReport, "Coupons", "Coupons", RoleType.Menu, 95, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.CountStocks, ValbeVan.Common.RoleGroups.Stocks, "Count Stocks", "CountStocks", RoleType.Menu, 15, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.DeletedProducts, ValbeVan.Common.RoleGroups.Products, "Deleted Products", "DeletedProducts", RoleType.Menu, 10, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ReturnToWarehouse, ValbeVan.Common.RoleGroups.Stocks, "Return To Warehouse", "WarehouseReturn", RoleType.Hidden, 17, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ProductRanking, ValbeVan.Common.RoleGroups.SalesReport, "Product Ranking", "ProductRanking", RoleType.Menu, 70, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeCoupon, ValbeVan.Common.RoleGroups.Sales, "Authorize Coupon", "AuthorizeCoupon", RoleType.Hidden, 55, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.CreditCustomerLedger, ValbeVan.Common.RoleGroups.TransactorsReport, "Credit Customer Ledger", "CreditorLedger", RoleType.Inactive, 97, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.LoyalSales, ValbeVan.Common.RoleGroups.TransactorsReport, "Customer Sales", "Sales", RoleType.Menu, 92, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.CustomerRanking, ValbeVan.Common.RoleGroups.TransactorsReport, "Customer Ranking", "Ranking", RoleType.Menu, 93, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.PriceProfiles, ValbeVan.Common.RoleGroups.Products, "Price Profiles", "PriceProfiles", RoleType.Menu, 6, true, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ChangeDesignatedPrice, ValbeVan.Common.RoleGroups.Products, "Change Designated Price", "ChangeDesignatedPrice", RoleType.Hidden, 8, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.SetupStore, ValbeVan.Common.RoleGroups.Sales, "Setup Store", " ", RoleType.Hidden, 56, false, RoleFunctions.Settings),
								new RoleItem(ValbeVan.Common.Roles.DownloadStocks, ValbeVan.Common.RoleGroups.DataManagement, "Download Stocks", "DownloadStocks", RoleType.Menu, 102, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.UploadSales, ValbeVan.Common.RoleGroups.DataManagement, "Upload Sales", "UploadSales", RoleType.Menu, 103, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.SalesAnalysis, ValbeVan.Common.RoleGroups.SalesReport, "Sales Analysis", "SalesAnalysis", RoleType.Menu, 70, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.EvacuateCash, ValbeVan.Common.RoleGroups.Accounts, "Evacuate Cash", "", RoleType.Hidden, 46, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PreSales, ValbeVan.Common.RoleGroups.Sales, "Presales", "PreSales", RoleType.Menu, 62, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.ReturnOutwardReport, ValbeVan.Common.RoleGroups.InventoryReport, "Supply Refund", "ReturnOutward", RoleType.Menu, 72, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.PresalesReport, ValbeVan.Common.RoleGroups.SalesReport, "Presales", "PreSalesReport", RoleType.Menu, 70, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.PresalesSummary, ValbeVan.Common.RoleGroups.TransactionsReport, "Presale Summary", "PresaleSummary", RoleType.Menu, 57, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ReceiveStocks, ValbeVan.Common.RoleGroups.Sales, "Receive Stocks", "ReceiveStocks", RoleType.Menu, 63, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Locations, ValbeVan.Common.RoleGroups.Stocks, "Locations", "Locations", RoleType.Menu, 1, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.CashOnly, ValbeVan.Common.RoleGroups.Sales, "CashOnly", "Cash Only", RoleType.Hidden, 55, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.RefundSummary, ValbeVan.Common.RoleGroups.SalesReport, "Refund Summary", "RefundSummary", RoleType.Inactive, 62, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeCreditSales, ValbeVan.Common.RoleGroups.Sales, "Authorize Credit Sales", "AuthCreditSales", RoleType.Hidden, 55, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.CreateLoyalCustomersAtSales, ValbeVan.Common.RoleGroups.Sales, "Create Loyal Customer at Sales", "CreateLoyalsAtSales", RoleType.Hidden, 55, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.WorkFreeDays, ValbeVan.Common.RoleGroups.Payroll, "Leave Management", "FreeDays", RoleType.Menu, 48, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.TaxableProducts, ValbeVan.Common.RoleGroups.Products, "Taxable Products", "Taxables", RoleType.Menu, 9, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeWatchListSales, ValbeVan.Common.RoleGroups.Sales, "Authorize Watchlist Sales", "AuthWatchListSales", RoleType.Hidden, 55, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Wholesale, ValbeVan.Common.RoleGroups.Sales, "Wholesales", "WholeSales", RoleType.Menu, 54, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.PriceLevels, ValbeVan.Common.RoleGroups.Products, "Price Levels", "PriceLevels", RoleType.Menu, 6, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.BonusDeduction, ValbeVan.Common.RoleGroups.Payroll, "Bonus / Deduction", "PayrollAdjustments", RoleType.Menu, 51, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.StockAdjustmentTypes, ValbeVan.Common.RoleGroups.Stocks, "Stock Adjustment Types", "AdjustmentTypes", RoleType.Menu, 11, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.StaffAnalysis, ValbeVan.Common.RoleGroups.StaffsReport, "Staff Analysis", "StaffAnalysis", RoleType.Menu, 101, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.OnlineProducts, ValbeVan.Common.RoleGroups.Products, "Online Products", "OnlineProducts", RoleType.Menu, 9, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.TransferToOutlets, ValbeVan.Common.RoleGroups.Stocks, "Transfer to Outlets", "OutletTransfer", RoleType.Menu, 16, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.UniversalStocks, ValbeVan.Common.RoleGroups.Stocks, "Universal Stocks", "UniversalStocks", RoleType.Menu, 17, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ExpensesReport, ValbeVan.Common.RoleGroups.TransactionsReport, "Expense Summary", "ExpenseSummary", RoleType.Menu, 57, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.BankAccounts, ValbeVan.Common.RoleGroups.Accounts, "Cash / Bank Accounts", "BankAccounts", RoleType.Menu, 41, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AuthorizePOSTerminalChange, ValbeVan.Common.RoleGroups.Miscellaneous, "Authorize POS Terminal Change", "AuthPOSTerminalChange", RoleType.Hidden, 34, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PayrollExemptions, ValbeVan.Common.RoleGroups.Payroll, "Exemptions", "PayrollExemptions", RoleType.Menu, 51, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Patients, ValbeVan.Common.RoleGroups.Transactors, "Manage Patients", "Patients", RoleType.Menu, 307, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.MedicalServices, ValbeVan.Common.RoleGroups.Clinic, "Patient Record", "PatientRecord", RoleType.Menu, 105, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Appointments, ValbeVan.Common.RoleGroups.Clinic, "Consultations", "Consultations", RoleType.Menu, 106, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.MedicalTests, ValbeVan.Common.RoleGroups.Clinic, "Appointments", "Appointments", RoleType.Menu, 107, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.OldServices, ValbeVan.Common.RoleGroups.Products, "Services", "Services", RoleType.Inactive, 5, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Deductions, ValbeVan.Common.RoleGroups.Staffs, "Adjust Staff Score", "Deductions", RoleType.Menu, 36, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PatientsReport, ValbeVan.Common.RoleGroups.MedicalReport, "Patients List", "Patients", RoleType.Menu, 108, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Attendance, ValbeVan.Common.RoleGroups.MedicalReport, "Attendance Report", "Attendance", RoleType.Menu, 109, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ScheduleReport, ValbeVan.Common.RoleGroups.MedicalReport, "Appointment Schedules", "Schedules", RoleType.Inactive, 110, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.Schedules, ValbeVan.Common.RoleGroups.Sales, "Sell Test", "LabSales", RoleType.Menu, 106, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.Payee, ValbeVan.Common.RoleGroups.Payroll, "Payee", "Payee", RoleType.Inactive, 49, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AuthorizePayments, ValbeVan.Common.RoleGroups.Accounts, "Authorize None Cash Payments", "AuthorizePayments", RoleType.Hidden, 34, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeProfileChange, ValbeVan.Common.RoleGroups.Miscellaneous, "Authorize Price Profile Change", "AuthorizeProfileChange", RoleType.Hidden, 34, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.TransactionDetails, ValbeVan.Common.RoleGroups.TransactionsReport, "Transaction Details", "Details", RoleType.Menu, 58, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ProductSales, ValbeVan.Common.RoleGroups.SalesReport, "Product Sales", "ProductSales", RoleType.Inactive, 63, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ServiceSales, ValbeVan.Common.RoleGroups.SalesReport, "Service Sales", "ServiceSales", RoleType.Inactive, 63, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.OnlineWholesaleItems, ValbeVan.Common.RoleGroups.Products, "Online Wholesale Items", "OnlineWSItems", RoleType.Menu, 9, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.OutletTransfers, ValbeVan.Common.RoleGroups.InventoryReport, "Outlet Transfers", "Transfers", RoleType.Menu, 76, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.UpdateExpiry, ValbeVan.Common.RoleGroups.Stocks, "Update Product Expiry", "UpdateExpiry", RoleType.Menu, 15, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.DiscountSales, ValbeVan.Common.RoleGroups.SalesReport, "Discount Sales", "DiscountSales", RoleType.Menu, 70, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.InPatients, ValbeVan.Common.RoleGroups.Ward, "In-Patients", "InPatients", RoleType.Menu, 106, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AvailableBeds, ValbeVan.Common.RoleGroups.Ward, "Available Beds", "AvailableBeds", RoleType.Menu, 106, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.StaffAttendance, ValbeVan.Common.RoleGroups.StaffsReport, "Staff Attendance", "StaffAttendance", RoleType.Menu, 101, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.EvacuationSummary, ValbeVan.Common.RoleGroups.AccountsReport, "Evacuation Summary", "EvacuationSummary", RoleType.Menu, 78, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.WholesalesReport, ValbeVan.Common.RoleGroups.SalesReport, "Wholesale Details", "Wholesales", RoleType.Menu, 65, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.WholesaleSummary, ValbeVan.Common.RoleGroups.SalesReport, "Wholesale Summary", "WholesaleSummary", RoleType.Menu, 64, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ExpenseDetails, ValbeVan.Common.RoleGroups.TransactionsReport, "Expense Details", "ExpenseDetails", RoleType.Menu, 59, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.PaymentSummary, ValbeVan.Common.RoleGroups.TransactionsReport, "Payment Summary", "PaymentSummary", RoleType.Menu, 57, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.PaymentDetails, ValbeVan.Common.RoleGroups.TransactionsReport, "Payment Details", "PaymentDetails", RoleType.Menu, 59, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ViewSalesMargin, ValbeVan.Common.RoleGroups.SalesReport, "View Profit", "ViewSalesMargin", RoleType.Hidden, 70, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ProductLogs, ValbeVan.Common.RoleGroups.InventoryReport, "Product Logs", "ProductLogs", RoleType.Menu, 77, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ScanInvoice, ValbeVan.Common.RoleGroups.Accounts, "Scan Invoice", "ScanInvoice", RoleType.Hidden, 111, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeInvoice, ValbeVan.Common.RoleGroups.Accounts, "Authorize Invoice", "AuthorizeInvoice", RoleType.Hidden, 111, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.SignInvoice, ValbeVan.Common.RoleGroups.Accounts, "Sign Invoice", "SignInvoice", RoleType.Hidden, 111, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.SetPriceAtSales, ValbeVan.Common.RoleGroups.Sales, "Set Price At Sales", "SetPriceAtSales", RoleType.Hidden, 112, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.PaymentSchedules, ValbeVan.Common.RoleGroups.Accounts, "Payment Schedules", "PaymentSchedules", RoleType.Menu, 45, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.UpdateInterestRate, ValbeVan.Common.RoleGroups.Accounts, "Update Interest Rate", "UpdateInterestRate", RoleType.Hidden, 112, false, RoleFunctions.Settings),
								new RoleItem(ValbeVan.Common.Roles.StocksByStores, ValbeVan.Common.RoleGroups.InventoryReport, "Stocks by Stores", "StoreStocks", RoleType.Menu, 63, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StockAge, ValbeVan.Common.RoleGroups.InventoryReport, "Age of Stocks", "StockAge", RoleType.Menu, 65, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.LoyalBalances, ValbeVan.Common.RoleGroups.Accounts, "Loyalty Balances", "LoyalBalances", RoleType.Menu, 45, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.UpdateMarginCost, ValbeVan.Common.RoleGroups.Stocks, "Update Margin Cost", "UpdateMarginCost", RoleType.Menu, 15, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeStaffScore, ValbeVan.Common.RoleGroups.Staffs, "Authorize Staff Score", "AuthorizeStaffScore", RoleType.Hidden, 36, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.GiveStockIncentives, ValbeVan.Common.RoleGroups.Stocks, "Give Stock Reward", "GiveStockIncentives", RoleType.Hidden, 12, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Incentives, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Rewards / Samples", "Incentives", RoleType.Menu, 72, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AssetCategories, ValbeVan.Common.RoleGroups.Assets, "Asset Categories", "AssetCategories", RoleType.Menu, 42, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Assets, ValbeVan.Common.RoleGroups.Assets, "Manage Assets", "Assets", RoleType.Menu, 43, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.LabResults, ValbeVan.Common.RoleGroups.Laboratory, "Test Results", "LabResults", RoleType.Menu, 106, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.LabTests, ValbeVan.Common.RoleGroups.Laboratory, "Manage Tests", "LabTests", RoleType.Menu, 106, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.LabReferences, ValbeVan.Common.RoleGroups.Laboratory, "Manage References", "LabReferences", RoleType.Menu, 106, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.CashFlow, ValbeVan.Common.RoleGroups.AccountsReport, "Cash Flow Statement", "CashFlow", RoleType.Menu, 84, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.TransferHistory, ValbeVan.Common.RoleGroups.InventoryReport, "Outlet Transfer History", "TransferHistory", RoleType.Menu, 76, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.TransferSummary, ValbeVan.Common.RoleGroups.InventoryReport, "Outlet Transfer Summary", "TransferSummary", RoleType.Menu, 76, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.DeleteProformaInvoice, ValbeVan.Common.RoleGroups.Sales, "Delete Proforma Invoice", "DeleteProformaInvoice", RoleType.Hidden, 55, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Payments, ValbeVan.Common.RoleGroups.Accounts, "Payments", "PaymentJournals", RoleType.Menu, 44, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ViewCostPrice, ValbeVan.Common.RoleGroups.Products, "View Cost Price", "ViewCostPrice", RoleType.Hidden, 4, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.PresaleDetails, ValbeVan.Common.RoleGroups.TransactionsReport, "Presale Details", "PresaleDetails", RoleType.Menu, 59, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ApplyGeneralMarkup, ValbeVan.Common.RoleGroups.Products, "Apply General Markup", "ApplyGeneralMockup", RoleType.Hidden, 4, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ViewProfitOnSales, ValbeVan.Common.RoleGroups.Sales, "View Profit On Sales", "ViewProfitOnSales", RoleType.Hidden, 112, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.BankReconciliation, ValbeVan.Common.RoleGroups.CashControl, "Bank Reconciliation", "Reconciliation", RoleType.Menu, 45, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ConfirmReconciliation, ValbeVan.Common.RoleGroups.CashControl, "Confirm Bank Reconciliation", "ConfirmReconciliation", RoleType.Hidden, 45, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Guests, ValbeVan.Common.RoleGroups.Transactors, "Manage Guests", "Guests", RoleType.Menu, 308, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Reservations, ValbeVan.Common.RoleGroups.Sales, "Reservations", "Reservations", RoleType.Menu, 2301, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.Rooms, ValbeVan.Common.RoleGroups.Properties, "Manage Rooms", "ManageRooms", RoleType.Menu, 2401, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.HouseKeeping, ValbeVan.Common.RoleGroups.HotelFrontDesk, "House Keeping", "HouseKeeping", RoleType.Menu, 2301, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.RawMaterials, ValbeVan.Common.RoleGroups.Productions, "Raw Materials", "RawMaterials", RoleType.Menu, 2501, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ProductFormula, ValbeVan.Common.RoleGroups.Productions, "Product Formulas", "ProductFormulas", RoleType.Menu, 2502, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.CashLedger, ValbeVan.Common.RoleGroups.AccountsReport, "Cash Ledger", "CashLedger", RoleType.Menu, 79, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.GeneralLedger, ValbeVan.Common.RoleGroups.AccountsReport, "General Ledger", "GeneralLedger", RoleType.Menu, 79, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.TransactorAccounts, ValbeVan.Common.RoleGroups.Accounts, "Transactor Accounts", "TransactorAccounts", RoleType.Menu, 43, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.BankPayments, ValbeVan.Common.RoleGroups.CashControl, "Manage Bank Payments", "BankPayments", RoleType.Menu, 43, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ManageCards, ValbeVan.Common.RoleGroups.Miscellaneous, "Manage Cards", "ManageCards", RoleType.Hidden, 36, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.MergeAccounts, ValbeVan.Common.RoleGroups.Accounts, "Merge Accounts", "MergeAccounts", RoleType.Hidden, 40, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.MergeProducts, ValbeVan.Common.RoleGroups.Products, "Merge Products", "MergeProducts", RoleType.Hidden, 10, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ResendStocks, ValbeVan.Common.RoleGroups.Stocks, "Resend Stocks", "ResendStocks", RoleType.Hidden, 16, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ReservationReport, ValbeVan.Common.RoleGroups.SalesReport, "Reservations", "ReservationReport", RoleType.Menu, 70, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.StockSummary, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Summary", "StockSummary", RoleType.Menu, 77, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.RecentPurchases, ValbeVan.Common.RoleGroups.Stocks, "Recent Purchases", "Purchases", RoleType.Menu, 12, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ManageStaffShift, ValbeVan.Common.RoleGroups.Payroll, "Manage Staff Shift", "ManageStaffShift", RoleType.Hidden, 48, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.OutletStocks, ValbeVan.Common.RoleGroups.Stocks, "Outlet Stocks", "OutletStocks", RoleType.Menu, 17, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ViewAllReport, ValbeVan.Common.RoleGroups.SalesReport, "View Reports without Limits", "ViewAllReport", RoleType.Hidden, 70, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.PrintPriceTags, ValbeVan.Common.RoleGroups.Products, "Print Price Tags", "Products", RoleType.Hidden, 4, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.UserGroups, ValbeVan.Common.RoleGroups.Staffs, "User Groups", "UserGroups", RoleType.Menu, 32, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.TestResults, ValbeVan.Common.RoleGroups.MedicalReport, "Test Results", "TestResults", RoleType.Menu, 110, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.MedicalFrontDesk, ValbeVan.Common.RoleGroups.Sales, "Front Desk", "FrontDesk", RoleType.Menu, 100, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.Kitchen, ValbeVan.Common.RoleGroups.HotelFrontDesk, "Kitchen", "Kitchen", RoleType.Menu, 2302, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.ExternalLoans, ValbeVan.Common.RoleGroups.Accounts, "Manage External Loans", "ExternalLoans", RoleType.Menu, 43, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.DriveJobs, ValbeVan.Common.RoleGroups.Staffs, "Manage Drive Jobs", "DriveJobs", RoleType.Menu, 36, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.Suppliers, ValbeVan.Common.RoleGroups.TransactorsReport, "Suppliers List", "Suppliers", RoleType.Menu, 89, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.EditExpenses, ValbeVan.Common.RoleGroups.Expenses, "Edit Expenses", "EditExpenses", RoleType.Hidden, 43, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ManageRoomTypes, ValbeVan.Common.RoleGroups.Properties, "Manage Room Types", "ManageRoomTypes", RoleType.Menu, 2402, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.DeleteInvoice, ValbeVan.Common.RoleGroups.Sales, "Delete / Clear Invoices", "DeleteInvoice", RoleType.Hidden, 54, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Infractions, ValbeVan.Common.RoleGroups.Staffs, "Manage Infractions", "Infractions", RoleType.Menu, 35, true, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ReviewInfractions, ValbeVan.Common.RoleGroups.Staffs, "Review Infractions", "ReviewInfractions", RoleType.Hidden, 35, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.InfractionsReport, ValbeVan.Common.RoleGroups.StaffsReport, "Infractions", "InfractionsReport", RoleType.Menu, 99, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.AccessControlledStores, ValbeVan.Common.RoleGroups.Stocks, "Access Controlled Stores", "AccessControlledStores", RoleType.Hidden, 0, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.StockCountSessions, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Count Sessions", "StockCounts", RoleType.Menu, 73, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.OutletProducts, ValbeVan.Common.RoleGroups.Products, "Outlet Products", "OutletProducts", RoleType.Menu, 9, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ResolveFraudAlert, ValbeVan.Common.RoleGroups.Miscellaneous, "Resolve Fraud Alert", "ResolveFraudAlert", RoleType.Hidden, 34, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Dashboard, ValbeVan.Common.RoleGroups.Miscellaneous, "View Dashboard", "Dashboard", RoleType.Hidden, 0, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.DeleteInvoicesLayaway, ValbeVan.Common.RoleGroups.Sales, "Delete / Clear Invoices & Layaways", "DeleteInvoicesLayaway", RoleType.Hidden, 23, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.TableManagement, ValbeVan.Common.RoleGroups.Sales, "Table Management", "Tables", RoleType.Menu, 54, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.MergeTransactors, ValbeVan.Common.RoleGroups.Transactors, "Merge Transactors", "MergeTransactors", RoleType.Hidden, 309, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AssignTable, ValbeVan.Common.RoleGroups.Sales, "Assign Table Transaction", "AssignTable", RoleType.Hidden, 25, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.CancelTable, ValbeVan.Common.RoleGroups.Sales, "Cancel Table Transaction", "CancelTable", RoleType.Hidden, 25, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.GiveSamples, ValbeVan.Common.RoleGroups.Stocks, "Give Product Samples", "GiveSamples", RoleType.Hidden, 12, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.IncentiveItems, ValbeVan.Common.RoleGroups.InventoryReport, "Stock Reward / Sample Items", "IncentiveItems", RoleType.Menu, 72, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.DriveJobReport, ValbeVan.Common.RoleGroups.StaffsReport, "Drive Jobs", "DriveJobs", RoleType.Menu, 101, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.DriveJobSummaryReport, ValbeVan.Common.RoleGroups.StaffsReport, "Drive Job Summary", "DriveJobSummary", RoleType.Menu, 101, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.BankDepositReport, ValbeVan.Common.RoleGroups.TransactionsReport, "Bank Deposits", "BankDeposits", RoleType.Menu, 60, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeTableItemRemoval, ValbeVan.Common.RoleGroups.Sales, "Authorize Table Item Removal", "AuthorizeTableItemRemoval", RoleType.Hidden, 25, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AuthorizeAmortization, ValbeVan.Common.RoleGroups.Accounts, "Authorize Depreciation", "AuthorizeAmortization", RoleType.Hidden, 43, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.RemitTax, ValbeVan.Common.RoleGroups.Accounts, "Manage Sales Tax", "RemitTax", RoleType.Menu, 45, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.PriceLogs, ValbeVan.Common.RoleGroups.InventoryReport, "Price Logs", "PriceLogs", RoleType.Menu, 77, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.FinalizeStockCount, ValbeVan.Common.RoleGroups.Stocks, "Finalize Stock Count", "FinalizeStockCount", RoleType.Hidden, 15, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.AddFreeItemsToSales, ValbeVan.Common.RoleGroups.Sales, "Add Free Items to Sales", "AddFreeItemsToSales", RoleType.Hidden, 15, false, RoleFunctions.Sales),
								new RoleItem(ValbeVan.Common.Roles.TaxedTransactions, ValbeVan.Common.RoleGroups.TransactionsReport, "Sales Tax", "TaxedTransactions", RoleType.Menu, 158, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.ManageConnection, ValbeVan.Common.RoleGroups.Miscellaneous, "Manage Connections", "", RoleType.Hidden, 39, false, RoleFunctions.Settings),
								new RoleItem(ValbeVan.Common.Roles.ChangeCostPrice, ValbeVan.Common.RoleGroups.Products, "Change Cost Price", "ChangeCostPrice", RoleType.Hidden, 4, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.ItemSummaryByCustomer, ValbeVan.Common.RoleGroups.SalesReport, "Item Summary by Customer", "ItemSummaryByCustomer", RoleType.Menu, 70, true, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.LoyaltyStats, ValbeVan.Common.RoleGroups.TransactorsReport, "Loyalty Stats", "LoyaltyStats", RoleType.Menu, 95, false, RoleFunctions.Reports),
								new RoleItem(ValbeVan.Common.Roles.CustomerPriceProfile, ValbeVan.Common.RoleGroups.Transactors, "Assign Price to Customer", "CustomerPriceProfile", RoleType.Hidden, 305, false, RoleFunctions.Admin),
								new RoleItem(ValbeVan.Common.Roles.Commands, ValbeVan.Common.RoleGroups.Miscellaneous, "View Commands", "ViewCommands", RoleType.Hidden, 100, false, RoleFunctions.Operations),
								new RoleItem(ValbeVan.Common.Roles.ExportData, ValbeVan.Common.RoleGroups.Miscellaneous, "Export Data", "ExportData", RoleType.Hidden, 101, false, RoleFunctions.Operations)
							};

			// A flat list of Roles values kept apart from the tree. It is not derived from the
			// role items, so adding a role to it does not require a matching RoleItem. Because
			// FilterRoles never changes it, it can name roles that the filtered catalogue no
			// longer contains. Callers should check against GetRoles if they need both conditions.
			_multiStoreRoles = new List<Roles>() {
								Roles.OutletStocks,
								Roles.TransferToOutlets, Roles.UniversalStocks, Roles.OutletTransfers,
								Roles.TransferHistory, Roles.TransferSummary, Roles.OutletTransfers
							};
		}

		/// <summary>
		/// Narrows the catalogue to the roles named in a comma-separated list of Roles member
		/// names, such as "Stores,Sales". Parsing uses Enum.Parse without the ignore-case flag, so
		/// names must match the enum's casing. Numeric text is also accepted as an underlying
		/// value. The filter applies to the current lists, not the original ones, so two calls in a
		/// row keep only roles named in both.
		/// </summary>
		public void FilterRoles(string filterRolesString)
		{
			// A null or empty string skips filtering entirely and leaves all three lists as they
			// were. A string of only spaces is not empty, so it goes on to parsing.
			if (!string.IsNullOrEmpty(filterRolesString))
			{
				// Split keeps empty pieces, so "Stores,,Sales" produces an empty middle element,
				// and Enum.Parse rejects it with an ArgumentException; an unknown name does the
				// same. ToList forces every element to be parsed here, before any field is
				// assigned. A bad element therefore throws while the role, group and section lists
				// are still unchanged, and the manager is not left half filtered.
				var filterRoles = filterRolesString.Split(',').Select(x => (Roles)System.Enum.Parse(typeof(Roles), x)).ToList();
				// GetRoles walks the current role list and keeps the items whose id is in the
				// parsed list. The result follows catalogue order, not input order, and repeated
				// names do not repeat items. For "Sales,Stores,Sales", the parsed list is [Sales,
				// Stores, Sales]. The result is two items: the Stores entry first, because it
				// comes first in the catalogue, then the Sales entry. A valid Roles name with no
				// catalogue entry is simply left out.
				_roles = GetRoles(filterRoles);
				// This must run after the role list is replaced. The Select and Distinct are
				// deferred and are evaluated inside GetGroups against the new role list. Run
				// earlier, they would keep every group in the full catalogue. Continuing the
				// example, the Stores role is filed under the Stocks group and the Sales role
				// under the Sales group. The group list is cut to those two, in their existing
				// order: Stocks before Sales.
				_groups = GetGroups(_roles.Select(x => x.Group).Distinct());
				// This must run after the group list is replaced, for the same reason: the
				// deferred section selection reads the new groups. Only sections that at least one
				// surviving group points to remain, in their original list order. Sections whose
				// groups all lost their roles disappear, so the tree has no empty branches.
				_sections = GetSections(_groups.Select(x => x.Section).Distinct());
			}
		}

		/// <summary>
		/// Returns every section currently held: all seven after construction, or the survivors of
		/// the last FilterRoles call.
		/// </summary>
		public List<RoleSection> GetSections()
		{
			// The caller receives the manager's own list, not a copy. Adding, removing or
			// reordering entries through it changes what every later query sees. It also changes
			// what FilterRoles starts from, until FilterRoles assigns a new list.
			return _sections;
		}

		/// <summary>
		/// Keeps the sections whose id appears in the given collection, in the manager's order, not
		/// the argument's. Ids with no matching section are ignored, and an empty collection gives
		/// an empty list. The result is a new list, so changing it does not affect the manager. A
		/// null argument makes the Contains call inside the filter throw once the first section is
		/// tested.
		/// </summary>
		public List<RoleSection> GetSections(IEnumerable<RoleSections> sections)
		{
			// The argument's Contains is called once per section. A deferred query passed in, such
			// as the Select and Distinct used by FilterRoles, is re-evaluated for every section
			// and reflects the state of its source at that moment.
			return _sections.Where(x => sections.Contains(x.Id)).ToList();
		}

		/// <summary>
		/// Returns every group currently held, in construction order or as trimmed by FilterRoles.
		/// </summary>
		public List<RoleGroup> GetGroups()
		{
			// Like GetSections(), this exposes the manager's own group list. Changes made through
			// it affect later queries, including the group rebuild inside FilterRoles.
			return _groups;
		}
		/// <summary>
		/// Collects the groups whose Section equals the given section, in list order, as a new
		/// list. A section with no groups yields an empty list rather than null. After FilterRoles,
		/// only groups that still have roles can be returned.
		/// </summary>
		public List<RoleGroup> GetGroups(RoleSections section)
		{
			// This is an equality test on the group's Section property. Changing which section a
			// group belongs to means changing the value that property carries, not the group's
			// position in the list.
			return _groups.Where(x => x.Section == section).ToList();
		}
		/// <summary>
		/// Keeps the groups whose id is in the given collection, in the manager's order. Duplicate
		/// ids in the argument produce no duplicate groups, and unknown ids are skipped.
		/// FilterRoles uses this overload to cut the group list down to the groups that surviving
		/// roles reference.
		/// </summary>
		public List<RoleGroup> GetGroups(IEnumerable<RoleGroups> groups)
		{
			// The argument's Contains runs once per group. With a deferred query, such as the one
			// FilterRoles passes, each test re-reads that query's source, which at that point is
			// the already replaced role list.
			return _groups.Where(x => groups.Contains(x.Id)).ToList();
		}

		/// <summary>
		/// Returns every role currently held, in construction order or as narrowed by FilterRoles.
		/// This is the only overload that returns a list the caller can use to change the manager's
		/// state.
		/// </summary>
		public List<RoleItem> GetRoles()
		{
			// The caller gets the live field. Adding or removing items through it changes the
			// results of every other GetRoles overload and of HasRoles, and it changes the
			// starting set for the next FilterRoles call.
			return _roles;
		}

		/// <summary>
		/// Selects the roles whose RoleType matches, as a new list in catalogue order. For example,
		/// RoleType.Inactive returns the "Manage Tags" entry among others, and RoleType.Hidden
		/// returns entries such as "Change Price". A type that no current role uses gives an empty
		/// list.
		/// </summary>
		public List<RoleItem> GetRoles(RoleType type)
		{
			// This is a plain equality filter, so each role is counted under exactly one type, the
			// one passed to its constructor.
			return _roles.Where(x => x.Type == type).ToList();
		}

		/// <summary>
		/// Selects the roles whose RoleFunctions value matches, as a new list in catalogue order.
		/// For example, RoleFunctions.Settings includes "Invoice Details", "System Settings" and
		/// "Loyalty Setup". A function that no current role carries returns an empty list, not
		/// null.
		/// </summary>
		public List<RoleItem> GetRoles(RoleFunctions fn)
		{
			// Function is independent of group: one group can hold roles with different functions,
			// as the Stocks group mixes Admin and Operations entries. Filtering by function
			// therefore cuts across sections.
			return _roles.Where(x => x.Function == fn).ToList();
		}

		/// <summary>
		/// Lists the roles filed under one group, as a new list in catalogue order. For example,
		/// RoleGroups.Ward returns the In-Patients entry before the Available Beds entry, because
		/// that is their order in the role list. After FilterRoles, only surviving roles of that
		/// group are returned.
		/// </summary>
		public List<RoleItem> GetRoles(RoleGroups group)
		{
			// Membership comes only from each role's Group property, so moving a role to another
			// group means changing its second constructor argument above.
			return _roles.Where(x => x.Group == group).ToList();
		}

		/// <summary>
		/// Keeps the roles whose id is in the given collection, in catalogue order. Each matching
		/// role appears once, however often its id is repeated in the argument. Ids with no
		/// catalogue entry are dropped without notice. FilterRoles relies on this overload to build
		/// its reduced role list.
		/// </summary>
		public List<RoleItem> GetRoles(IEnumerable<Roles> roles)
		{
			// The argument's Contains is evaluated once per catalogue entry. Passing a List or
			// HashSet avoids re-running a deferred query for every role.
			return _roles.Where(x => roles.Contains(x.Id)).ToList();
		}

		/// <summary>
		/// Returns the roles marked as depending on more than one store. The list is built once in
		/// the constructor and is never narrowed by FilterRoles.
		/// </summary>
		public List<Roles> GetMultiStoreRoles()
		{
			// The same list object is returned on every call, not a copy. A caller that modifies
			// it changes the answer for every later caller of this method.
			return _multiStoreRoles;
		}

		/// <summary>
		/// Reports whether at least one current role is filed under the given group. Only the role
		/// list is consulted, not the group list. For example, on a fresh manager
		/// RoleGroups.DataManagement gives true because of the Download Stocks entry. After
		/// FilterRoles("Stores") it gives false, since only the Stores role, filed under Stocks,
		/// remains.
		/// </summary>
		public bool HasRoles(RoleGroups group)
		{
			// List.Exists stops at the first match and returns false for an empty role list. It
			// reflects any filtering or any change made through the list returned by GetRoles().
			return _roles.Exists(x => x.Group == group);
		}

	}
}
