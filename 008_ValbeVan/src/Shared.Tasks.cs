/*
 * Static helpers that read and update store, outlet, customer, price-profile, account and
 * configuration data through the shared DataContext or a generic repository, mostly by building
 * SQL text and executing it. Customer lookups all start from one base SELECT over transactor
 * accounts and customers. Credit searches extend it with a UNION of reserved rooms, and single
 * lookups narrow it with an extra AND clause. Maintenance methods come in pairs: the parameterless
 * overload passes the shared DataContext to one taking a StoreDataContext, which runs a script
 * from SqlFactory. RunTask joins the chosen scripts into a single batch, optionally wrapped in a
 * guard that stamps AppConfig's last-run date so the batch runs once per period.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Data;
using StaffView = ValbeVan.Entities.StaffView;

namespace ValbeVan
{
	public static partial class Shared
	{
		/// <summary>
		/// Builds a save-dialog filter of one format pair followed by an all-files pair, e.g. Pdf
		/// gives "PDF Files (*.pdf)|*.pdf|All Files (*.*) | *.*". A mode with no case yields only
		/// the all-files pair; the trailing pipe in each case separates it from that pair.
		/// </summary>
		public static string GetSaveFileDialogFilter(PrintMode printAction)
		{
			string txt = string.Empty;
			switch (printAction)
			{
				case PrintMode.Pdf:
					txt = "PDF Files (*.pdf)|*.pdf|";
					break;

				case PrintMode.Word:
					txt = "Word Documents (*.doc)|*.doc|";
					break;

				case PrintMode.Excel:
					txt = "Excel Worksheets (*.xls)|*.xls|";
					break;

				case PrintMode.Png:
					txt = "PNG Image File (*.png)|*.png|";
					break;

				case PrintMode.Jpg:
					txt = "JPeg Image File (*.jpg)|*.jpg|";
					break;
			}

			txt += "All Files (*.*) | *.*";
			return txt;
		}

		/// <summary>
		/// Trim is called directly, so a null argument throws.
		/// </summary>
		public static string Capitalize(string txt)
		{
			return txt.Trim().ToUpper();
		}

		/// <summary>
		/// First throws when no product has the id. The result is the description of the first
		/// product location in the given store, or an empty string when the product has no location
		/// there.
		/// </summary>
		public static string GetLocationIn(int productId, int storeId)
		{
			var prod = DataContext.Products.First(x => x.ProductId == productId);
			return prod.ProductLocations.Any(x => x.Location.Store.StoreId == storeId) ?
				prod.ProductLocations.First(x => x.Location.Store.StoreId == storeId).Location.Description : string.Empty;
		}

		public static List<Store> GetStores()
		{
			return DataContext.Stores.ToList();
		}

		public static List<Outlet> GetOutlets()
		{
			return DataContext.Outlets.ToList();
		}

		/// <summary>
		/// Every outlet except the one whose id is passed in.
		/// </summary>
		public static List<Outlet> GetOtherOutlets(int thisOutletId)
		{
			return DataContext.Outlets.Where(x => x.OutletId != thisOutletId).ToList();
		}

		public static int GetOutletCount()
		{
			return DataContext.Outlets.Count();
		}

		/// <summary>
		/// True when at least one store row has the id.
		/// </summary>
		public static bool StoreExists(int storeId)
		{
			return DataContext.Stores.Count(x => x.StoreId == storeId) > 0;
		}

		public static bool OutletExists(int outletId)
		{
			return DataContext.Outlets.Count(x => x.OutletId == outletId) > 0;
		}

		/// <summary>
		/// Returns a deferred query; the filter runs only when the result is enumerated.
		/// </summary>
		public static IEnumerable<Store> GetStores(bool salesAllowed)
		{
			return DataContext.Stores.Where(x => x.AllowSales == salesAllowed);
		}

		public static CustomerView GetCustomer(int id)
		{
			return GetGenericRepository().Get<CustomerView>(ValbeVan.Objects.SqlFactory.GetSelectByIdQuery("vw_Customers", id, "Id"));
		}

		/// <summary>
		/// Base customer query, ending in its WHERE clause so callers can append more AND
		/// conditions. A positive count adds TOP(count); zero or negative returns all rows. The
		/// query text is matched anywhere inside Tags, with single quotes doubled so O'Neil becomes
		/// O''Neil. Null becomes empty, giving LIKE '%%', which matches every non-null Tags value.
		/// The column aliases shape each row for CustomerModel.
		/// </summary>
		public static string GetCustomerModelQuery(string query, int count = 1000)
		{
			return "SELECT " + (count > 0 ? string.Format("TOP({0})", count) : "") + " T.TransactorId AS Id, C.Code, T.FullName AS Description, T.TotalCredit, T.TotalDebit, T.Balance, C.CreditLimit, C.DaysLimit, " +
				" CAST(C.IsCredit AS bit) AS IsCredit, C.IsLoyal, C.ExemptTax AS NoTax, 0 AS RoomId, C.PriceProfileId, C.Tags" +
				" FROM vw_TransactorAccounts AS T INNER JOIN vw_Customers AS C ON T.TransactorId = C.Id " +
	string.Format(@"WHERE (T.TransactorId > 0) AND (T.TransactorId <> {0}) AND (C.Tags LIKE '%{1}%')", 10, (query ?? "").Replace("'", "''"));
		}

		/// <summary>
		/// Adds a credit-or-positive-balance condition to the base WHERE clause, then UNIONs rows
		/// from vw_ReservedRooms with StatusId 1. Those rows carry zero balances and false flags,
		/// the guest id as Id, the room id as RoomId, and "Charge to &lt;room&gt; - &lt;guest&gt;"
		/// as Description. The room half has no TOP and no tag filter, so count and query limit
		/// only the customer half. Its column order must match the first SELECT for the UNION to
		/// line up.
		/// </summary>
		public static string GetCreditCustomerModelQuery(string query, int count = 1000)
		{
			return GetCustomerModelQuery(query, count) + " AND ((C.IsCredit = 1) OR (T.Balance > 0))\nUNION\n" +
														"SELECT GuestId AS Id, RoomCode AS Code, 'Charge to ' + Room + ' - ' + Guest AS Description, " +
														"CAST(0 AS money) AS TotalCredit, CAST(0 AS money) AS TotalDebit, CAST(0 AS money) AS Balance, 0 AS CreditLimit, 0 AS DaysLimit, " +
														"CAST(0 AS bit) AS IsCredit, CAST(0 AS bit) AS IsLoyal, CAST(0 AS bit) AS NoTax, Id AS RoomId, PriceProfileId, Tags " +
														"FROM vw_ReservedRooms WHERE StatusId = 1";
		}

		/// <summary>
		/// TOP is applied in SQL with no ORDER BY, so the row limit is taken before this in-memory
		/// sort by Description.
		/// </summary>
		public static List<CustomerModel> SearchCustomers(string query, int count = 1000)
		{
			return GetGenericRepository().GetList<CustomerModel>(GetCustomerModelQuery(query, count))
				.OrderBy(x => x.Description).ToList();
		}

		public static List<CustomerModel> SearchCreditCustomers(string query, int count = 1000)
		{
			return GetGenericRepository().GetList<CustomerModel>(GetCreditCustomerModelQuery(query, count))
				.OrderBy(x => x.Description).ToList();
		}

		/// <summary>
		/// Uses an empty tag filter and TOP(1), then appends a match on the customer id. Because
		/// the filter is LIKE '%%', a customer whose Tags is NULL is not returned.
		/// </summary>
		public static CustomerModel GetCustomerModel(int id)
		{
			return GetGenericRepository().Get<CustomerModel>(string.Format("{0} AND (C.Id = {1})", GetCustomerModelQuery("", 1), id));
		}

		public static CustomerModel GetCustomerModel(string code)
		{
			// The code is passed as the {0} argument of ExecuteQuery, which sends it as a query
			// parameter. First throws if no customer has that code.
			return DataContext.ExecuteQuery<CustomerModel>(GetCustomerModelQuery("", 1) + " AND (C.Code = {0})", code ?? "").First();
		}

		/// <summary>
		/// Counts the customer when the balance minus the new amount falls below the negative
		/// credit limit; a NULL balance counts as 0. For example, balance -800, amount 300 and
		/// CreditLimit 1000 give -1100 &lt; -1000, so the result is true.
		/// </summary>
		public static bool CreditLimitExceeded(int customerId, decimal amount)
		{
			return (DataContext.ExecuteQuery<int>(string.Format("SELECT COUNT(*) AS Count FROM Customers WHERE (CustomerId = {0}) ", customerId) +
			   string.Format("AND (ISNULL(dbo.GetCustomerBalance({0}), 0)-{1} < -CreditLimit)", customerId, amount))).First() > 0;
		}

		/// <summary>
		/// True when the customer's balance is negative and DaysLimit is smaller than the value
		/// dbo.GetCreditDays returns for that customer.
		/// </summary>
		public static bool DaysLimitExceeded(int customerId)
		{
			return DataContext.ExecuteQuery<int>(string.Format("SELECT COUNT(*) AS Count FROM Customers WHERE (CustomerId = {0}) ", customerId) +
			   string.Format("AND (ISNULL(dbo.GetCustomerBalance({0}), 0) < 0) AND (DaysLimit < dbo.GetCreditDays({1}))", customerId, customerId)).First() > 0;
		}

		/// <summary>
		/// Joins the credit-limit and days-limit conditions with OR in one query. The result equals
		/// CreditLimitExceeded or DaysLimitExceeded, with a single round trip.
		/// </summary>
		public static bool CreditOrDaysLimitExceeded(int customerId, decimal amount)
		{
			return (from x in DataContext.ExecuteQuery<int>(
						"SELECT COUNT(*) AS Count FROM Customers " +
						string.Format("WHERE ((CustomerId = {0})  AND (ISNULL(dbo.GetCustomerBalance({1}), 0)-{2} < -CreditLimit)) ", customerId, customerId, amount) +
						string.Format("OR ((CustomerId = {0}) AND (ISNULL(dbo.GetCustomerBalance({1}), 0) < 0) AND (DaysLimit < dbo.GetCreditDays({2})))", customerId, customerId, customerId))
					select x).First() > 0;
		}

		/// <summary>
		/// The retail entry (ProfileId 0) is inserted at the front first and the default entry
		/// (ProfileId -1) ahead of it, so with both flags the order is default, retail, then the
		/// stored profiles. A null or empty label falls back to the built-in description.
		/// </summary>
		public static List<PriceProfile> GetPriceProfiles(bool includeRetail = false, bool includeDefault = false, string retailPriceLebel = "", string defaultPriceLebel = "")
		{
			var lst = DataContext.PriceProfiles.ToList();
			if (includeRetail)
				lst.Insert(0, new PriceProfile()
				{
					Description = string.IsNullOrEmpty(retailPriceLebel) ? "Retail or Base Price" : retailPriceLebel,
					ProfileId = 0
				});
			if (includeDefault)
				lst.Insert(0, new PriceProfile()
				{
					Description = string.IsNullOrEmpty(defaultPriceLebel) ? "Default Price Profile" : defaultPriceLebel,
					ProfileId = -1
				});

			return lst;
		}

		/// <summary>
		/// Deferred query for the profile's price rows for one product; it runs when enumerated.
		/// </summary>
		public static IEnumerable<PriceProfileItem> GetProfilePriceByProfile(int productId, int profileId)
		{
			return DataContext.PriceProfileItems.Where(x => x.ProfileId == profileId && x.ProductId == productId);
		}

		/// <summary>
		/// forceAutoPayment drops the manual option, so with forceAutoPayment true and
		/// enablePaymentService false the list is empty.
		/// </summary>
		public static List<PosProvider> GetPOSProviders(bool enablePaymentService, bool forceAutoPayment)
		{
			var retVal = new List<PosProvider>();

			if (!forceAutoPayment)
				retVal.Add(PosProvider.Create(POSTerminalProviders.None, "Manual / None", false, false));

			if (enablePaymentService)
				retVal.AddRange(new List<PosProvider>{PosProvider.Create(POSTerminalProviders.MoniePoint, "MoniePoint", true, true)});

			return retVal;
		}

		/// <summary>
		/// Each type becomes its integer value and the values are comma-joined, so types with
		/// values 1 and 3 give IN (1,3).
		/// </summary>
		public static List<Account> GetAccounts(params AccountType[] types)
		{
			return DataContext.ExecuteQuery<Account>("SELECT * FROM Accounts WHERE TypeId IN (" + string.Join(",", types.Select(type => (int)type)) + ")").ToList();
		}

		public static List<Account> GetBankAccounts()
		{
			return GetAccounts(AccountType.Bank).ToList();
		}

		/// <summary>
		/// Selects pending, unflagged deposits that are unlocked, whose lock has expired, or that
		/// are locked by this user. Without the payment service, deposits are also limited by an
		/// account-id threshold and auto deposits are excluded. Ids to exclude are appended only
		/// when the array is non-null and non-empty.
		/// </summary>
		public static List<BankDepositView> GetAvailableBankDeposits(int userId, bool paymentServiceActive, params int[] excludeDepositIds)
		{
			var sb = new StringBuilder("SELECT * FROM vw_BankDeposits " +
					string.Format("WHERE (StatusId = {0}) ", (int)BankDepositStatus.Pending) +
					string.Format("AND (LockedTill IS NULL OR LockedTill < GETDATE() OR LockedById = {0}) ", userId) +
					"AND (Flagged = 0) ");

			if (!paymentServiceActive)
			{
				sb.Append(string.Format("AND (AccountId > {0}) ", 21));
				sb.Append("AND (IsAuto = 0) ");
			}
			if (excludeDepositIds != null && excludeDepositIds.Length > 0)
				sb.Append("AND (Id NOT IN (" + string.Join(",", excludeDepositIds) + ")) ");

			return GetGenericRepository().GetList<BankDepositView>(sb.ToString());
		}

		public static bool PriceProfileIsActive(Roles role)
		{
			return (bool) DataContext.RoleExists((int) role);
		}

		/// <summary>
		/// Deletes the files directly inside the tmp folder under the application base directory;
		/// subfolders are left alone. A file that fails to delete is skipped so the rest still go.
		/// GetFiles throws if the folder does not exist.
		/// </summary>
		public static void ClearTemp()
		{
			var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "tmp");
			foreach (var fi in dir.GetFiles())
			{
				try
				{
					fi.Delete();
				}
				catch { }
			}
		}

		/// <summary>
		/// Finds type-1 journals with an empty ReceiptNo and sets each one to GenerateReceiptNo of
		/// its journal id. All updates go to the database as one newline-joined batch, and no
		/// command is sent when nothing needs a number.
		/// </summary>
		public static void NormalizeReceipts()
		{
			var dc = DataContext;
			var receiptNeeding = dc.ExecuteQuery<int>("SELECT JournalId FROM Journals WHERE (TypeId = 1) AND (ReceiptNo = '')").ToList();
			if (receiptNeeding.Any())
				dc.ExecuteCommand(string.Join("\n", receiptNeeding
					.Select(x => string.Format("UPDATE Journals SET ReceiptNo = '{0}' WHERE (JournalId = {1})", GenerateReceiptNo(x), x))));
		}

		public static void CreateTodayStockBalance()
		{
			CreateTodayStockBalance(DataContext);
		}

		public static void CreateTodayStockBalance(StoreDataContext db)
		{
			// Store ids are read first so the script covers every store currently in the table.
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetTodayStockBalanceScript(db.Stores.Select(x => x.StoreId).ToList()));
		}

		public static void ExtendBackupReqByOneDay()
		{
			ExtendBackupReqByOneDay(DataContext);
		}

		public static void ExtendBackupReqByOneDay(StoreDataContext db)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetExtendBackupReqByOneDayScript());
		}

		public static void ResetDailyTaskDate()
		{
			ResetDailyTaskDate(DataContext);
		}

		public static void ResetDailyTaskDate(StoreDataContext db)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetResetDailyTaskDateScript());
		}

		public static void ResetLastSyncDate()
		{
			ResetLastSyncDate(DataContext);
		}

		public static void ResetLastSyncDate(StoreDataContext db)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetResetLastSyncDateScript());
		}

		public static void InsertProfilePrices()
		{
			InsertProfilePrices(DataContext);
		}

		public static void InsertProfilePrices(StoreDataContext db)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetInsertProfilePricesScript());
		}

		public static void UpdateProfilePrices()
		{
			UpdateProfilePrices(DataContext);
		}

		public static void UpdateProfilePrices(StoreDataContext db)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetUpdateProfilePricesScript());
		}

		public static void UpdateProfilePrices(int id)
		{
			UpdateProfilePrices(DataContext, id);
		}

		public static void UpdateProfilePrices(StoreDataContext db, int id)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetUpdateProfilePricesByProfileScript(id));
		}

		public static void UpdateProductProfilePrices(int id)
		{
			UpdateProductProfilePrices(DataContext, id);
		}

		public static void UpdateProductProfilePrices(StoreDataContext db, int id)
		{
			db.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetUpdateProfilePricesByProductScript(id));
		}

		/// <summary>
		/// Sets each product's ReorderLevel and OrderQuantity from the universal or local columns
		/// of vw_AutoReorders. The mode chooses the grouping column for the filter. All and Product
		/// update every product joined to the view and ignore value. Any other mode throws before
		/// any SQL runs.
		/// </summary>
		public static void UpdateAutoReorder(bool useUniversal, ProductSelectMode mode, int value)
		{
			var sb = new StringBuilder("UPDATE products SET " +
						"Products.ReorderLevel = A." + (useUniversal ? "UniversalReorderQty" : "LocalReorderQty") + ", " +
						" Products.OrderQuantity = A." + (useUniversal ? "UniversalOrderQty" : "LocalOrderQty") + " " +
						"FROM Products INNER JOIN vw_AutoReorders A ON Products.ProductId = A.ProductId ");
			string col = null;
			switch (mode)
			{
				case ProductSelectMode.Department:
					col = "DepartmentId";
					break;

				case ProductSelectMode.Category:
					col = "CategoryId";
					break;

				case ProductSelectMode.Manufacturer:
					col = "ManufacturerId";
					break;

				case ProductSelectMode.Brand:
					col = "BrandId";
					break;

				case ProductSelectMode.All:
				case ProductSelectMode.Product:
					break;

				default:
					throw new InvalidOperationException("You have selected an unsupported product grouping");
			}
			// For example, Category with value 5 appends WHERE A.CategoryId = 5.
			if (mode != ProductSelectMode.All && mode != ProductSelectMode.Product)
				sb.AppendLine(string.Format("WHERE A.{0} = {1}", col, value));

			DataContext.ExecuteCommand(sb.ToString());
		}

		public static void RunTask(AppConfig config, TaskFrequency periodicCheck, 
			bool updateProductLastDates = false, bool createStockBalance = false, bool alignStockBalance = false, bool insertProfilePrices = false,										  bool clearStaleInvoiceEmails = false, bool clearStalePresales = false, bool capitalize = false,
			bool resolveMarginErrors = false, bool updateStocksMarginCostForStockIns = false, bool updateCompletedStocks = false,
			bool updateProductConsumptionRates = false, bool ensureProductCacheUpdates = false,
			bool clearInactiveCustomers = false, bool topUpDailyStats = false)
		{
			var dc = Shared.DataContext;
			var repository = GetGenericRepository();

			var sb = new StringBuilder();

			string clearInactiveSql = string.Empty;

			// For a periodic frequency, the batch opens with IF NOT EXISTS on the matching
			// last-run date, compared by day, or by week, month or quarter together with year, or
			// by year alone. The guarded block's first statement stamps the date, so later calls
			// in the same period skip the block. TaskFrequency.Now adds neither the guard nor the
			// closing END.
			switch (periodicCheck)
			{
				case TaskFrequency.Daily:
					sb.AppendLine("IF NOT EXISTS(SELECT * FROM AppConfig WHERE DailyTaskLastDate >= CAST(GETDATE() as date)) BEGIN");
					sb.AppendLine();
					sb.AppendLine("UPDATE AppConfig SET DailyTaskLastDate = GETDATE();");
					sb.AppendLine();
					break;

				case TaskFrequency.Weekly:
					sb.AppendLine("IF NOT EXISTS(SELECT * FROM AppConfig WHERE DATEPART(week, WeeklyTaskLastDate) = DATEPART(week, GETDATE()) AND DATEPART(year, WeeklyTaskLastDate) = DATEPART(year, GETDATE())) BEGIN");
					sb.AppendLine();
					sb.AppendLine("UPDATE AppConfig SET WeeklyTaskLastDate = GETDATE();");
					sb.AppendLine();
					break;

				case TaskFrequency.Monthly:
					sb.AppendLine("IF NOT EXISTS(SELECT * FROM AppConfig WHERE DATEPART(month, MonthlyTaskLastDate) = DATEPART(month, GETDATE()) AND DATEPART(year, MonthlyTaskLastDate) = DATEPART(year, GETDATE())) BEGIN");
					sb.AppendLine();
					sb.AppendLine("UPDATE AppConfig SET MonthlyTaskLastDate = GETDATE();");
					sb.AppendLine();
					break;

				case TaskFrequency.Quarterly:
					sb.AppendLine("IF NOT EXISTS(SELECT * FROM AppConfig WHERE DATEPART(quarter, QuarterlyTaskLastDate) = DATEPART(quarter, GETDATE()) AND DATEPART(year, QuarterlyTaskLastDate) = DATEPART(year, GETDATE())) BEGIN");
					sb.AppendLine();
					sb.AppendLine("UPDATE AppConfig SET QuarterlyTaskLastDate = GETDATE();");
					sb.AppendLine();
					break;

				case TaskFrequency.Yearly:
					sb.AppendLine("IF NOT EXISTS(SELECT * FROM AppConfig WHERE DATEPART(year, YearlyTaskLastDate) = DATEPART(year, GETDATE())) BEGIN");
					sb.AppendLine();
					sb.AppendLine("UPDATE AppConfig SET YearlyTaskLastDate = GETDATE();");
					sb.AppendLine();
					break;
			}

			// Creating today's stock balance takes precedence; the align script is added only when
			// creation is not requested.
			if (createStockBalance)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetTodayStockBalanceScript(dc.Stores.Select(x => x.StoreId).ToList()));
				sb.AppendLine();
			}
			else if (alignStockBalance)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetAlignStockBalanceScript(dc.Stores.Select(x => x.StoreId).ToList()));
				sb.AppendLine();
			}

			if (updateProductLastDates)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetUpdateProductLastDatesScript());
				sb.AppendLine();
			}

			// The consumption option includes the daily stats insert, placed before the
			// consumption update. topUpDailyStats alone adds just that insert.
			if (updateProductConsumptionRates)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetInsertDailyStockStatsScript());
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetUpdateProductConsumptionScript(config.OutletId));
				sb.AppendLine();
			}
			else if (topUpDailyStats)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetInsertDailyStockStatsScript());
				sb.AppendLine();
			}

			if (insertProfilePrices)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetInsertProfilePricesScript());
				sb.AppendLine();
			}

			if (clearStalePresales)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetClearStalePresalesScript(config.PreSaleValidity));
				sb.AppendLine();
			}

			if (clearStaleInvoiceEmails)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetClearStaleInvoiceEmailsScript());
				sb.AppendLine();
			}

			if (updateStocksMarginCostForStockIns)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetUpdateStockCostForStockInScript());
				sb.AppendLine();
			}

			if (ensureProductCacheUpdates)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetEnsureProductCacheUpdateScript());
				sb.AppendLine();
			}

			// The generated SQL is kept so the same text can be handed to SyncGenerator after the
			// batch executes.
			if (clearInactiveCustomers)
			{
				clearInactiveSql = ValbeVan.Objects.SqlFactory.GetClearInactiveCustomersScript(config.TransactorValidityDays, 10, Shared.ClearInactiveCustomersDelayDays, 365 * 2);
				sb.AppendLine(clearInactiveSql);
				sb.AppendLine();
			}

			if (capitalize)
			{
				sb.AppendLine(ValbeVan.Objects.SqlFactory.GetCapitalizeScript());
				sb.AppendLine();
			}

			// Closes the BEGIN opened by the periodic guard above.
			if (periodicCheck != TaskFrequency.Now)
			{
				sb.AppendLine();
				sb.AppendLine("END");
			}

			// Every selected script runs in one Execute call, in the order appended.
			repository.Execute(sb.ToString());

			// Runs only when the flag is set and Execute returned without throwing. It does not
			// depend on whether the period guard let the batch's statements run.
			if (clearInactiveCustomers)
				SyncGenerator.GenerateForInactiveCustomers(clearInactiveSql, config.TransactorValidityDays);
		}

		/// <summary>
		/// NotifiedYears becomes YearsSpent rounded down to a multiple of staffNotifyYears; e.g. 11
		/// years with an interval of 5 gives floor(2.2) * 5 = 10. A null YearsSpent or a zero
		/// interval throws.
		/// </summary>
		public static void ResolveStaffNotification(StaffView staff, int staffNotifyYears)
		{
			DataContext.ExecuteCommand(string.Format("UPDATE Staffs SET NotifiedYears = {1} WHERE (StaffId = {0})", staff.StaffId, Math.Floor(staff.YearsSpent.Value / (decimal)staffNotifyYears) * staffNotifyYears));
		}

		/// <summary>
		/// First throws when no store has the id; GetOutlet and GetOutletTransfer behave the same
		/// way.
		/// </summary>
		public static Store GetStore(int storeId)
		{
			return DataContext.Stores.First(x => x.StoreId == storeId);
		}

		public static Outlet GetOutlet(int id)
		{
			return DataContext.Outlets.First(x => x.OutletId == id);
		}

		public static OutletTransfer GetOutletTransfer(int id)
		{
			return DataContext.OutletTransfers.First(x => x.TransferId == id);
		}

		/// <summary>
		/// Sets the named column on every AppConfig row. The bool is written through SQLSerialize
		/// without quotes, while the string and DateTime overloads quote the serialized value.
		/// </summary>
		public static void UpdateConfigSetting(string col, bool value)
		{
			DataContext.ExecuteCommand("UPDATE AppConfig SET " + col + " = " + Common.Utils.SQLSerialize(value));
		}

		public static void UpdateConfigSetting(string col, string value)
		{
			DataContext.ExecuteCommand("UPDATE AppConfig SET " + col + " = '" + Common.Utils.SQLSerialize(value) + "'");
		}

		public static void UpdateConfigSetting(string col, int value)
		{
			DataContext.ExecuteCommand(string.Format("UPDATE AppConfig SET {0} = {1}", col, value));
		}

		public static void UpdateConfigSetting(string col, DateTime value)
		{
			DataContext.ExecuteCommand("UPDATE AppConfig SET " + col + " = '" + Common.Utils.SQLSerialize(value) + "'");
		}

		/// <summary>
		/// Writes the outlet id, then reads the config row again so the caller gets the stored
		/// state.
		/// </summary>
		public static AppConfig UpdateOutletGetConfig(int outletId)
		{
			var dc = DataContext;
			dc.ExecuteCommand("UPDATE AppConfig SET OutletId = " + outletId);
			return dc.AppConfigs.First();
		}

		/// <summary>
		/// Clears the logo with a direct command, then assigns the new binary on the tracked config
		/// entity and submits it before returning the first config row.
		/// </summary>
		public static AppConfig UpdateLogoGetConfig(System.Data.Linq.Binary bite)
		{
			var dc = DataContext;
			dc.ExecuteCommand("UPDATE AppConfig SET Logo = NULL");
			dc.AppConfigs.First().Logo = bite;
			dc.SubmitChanges();

			return dc.AppConfigs.First();
		}

		public static AppConfig UpdateBusinessIdGetConfig(string businessId)
		{
			var dc = DataContext;
			// The business id is sent as a query parameter; null is stored as an empty string.
			dc.ExecuteCommand("UPDATE AppConfig SET BusinessId = {0}", businessId ?? "");
			return dc.AppConfigs.First();
		}

		public static AppConfig GetConfig()
		{
			return DataContext.AppConfigs.First();
		}

		/// <summary>
		/// CheckWebPOS runs before the lookup of point of sale 0; First throws if that row is still
		/// absent.
		/// </summary>
		public static PointOfSale GetWebPOS()
		{
			var dc = DataContext;
			dc.CheckWebPOS();
			return dc.PointOfSales.First(x => x.PointOfSaleId == 0);
		}
	}
}
