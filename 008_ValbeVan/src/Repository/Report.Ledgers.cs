/*
 * Builds the data behind the application's reports: running-balance ledgers for cash accounts,
 * general accounts and credit customers, plus filtered lists of customers, suppliers, logs, stock,
 * coupons and staff. Most methods start from a SELECT on a database view, append one AND clause
 * per active filter, and pass the string to Shared.DataContext.ExecuteQuery or the generic
 * repository's GetList. The ledger methods ask a stored function for the opening balance, add an
 * opening row, then walk the fetched rows in date order and keep a running credit-minus-debit
 * balance. The methods keep no state of their own and read through the shared data context.
 */
using ValbeVan.Repository;
using Microsoft.Reporting.WinForms;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using ValbeVan.Permit;
using StaffView = ValbeVan.Entities.StaffView;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        #region End Of Day Ledgers

        /// <summary>
        /// Returns an opening-balance row followed by one row per cash entry, or one row per day
        /// when summarize is true. Each row's Balance is the opening balance carried forward by
        /// every earlier row's credit minus debit.
        /// </summary>
        public static List<LedgerItem> GetCashLedger(DateTime from, DateTime to, int id, bool summarize)
        {
            var dc = Shared.DataContext;
            var ret = new List<LedgerItem>();
            // The opening balance is taken at the start of the from day, so it covers everything
            // before that date.
            var balance = dc.GetOpeningCashBalance(id, from.Date).Value;

            if (summarize)
            {
                // Summarized rows come from vw_DailyCashLedgers and are filtered on whole dates.
                // Both the from and to days are therefore included without a time part.
                var items = dc
                    .ExecuteQuery<DailyCashLedger>(
                        $"SELECT * FROM vw_DailyCashLedgers WHERE AccountId = {id} " +
                        $"AND (Date BETWEEN '{from.Date:dd/MMM/yyy}' AND '{to.Date:dd/MMM/yyy}') ");

                // A positive opening balance is shown as a credit and a negative one as a debit;
                // zero fills neither column. For example, a balance of -250 gives Debit 250,
                // Credit 0, Balance -250.
                ret.Add(new LedgerItem { Balance = balance,
                    Credit = balance > 0 ? Math.Abs(balance) : 0,
                    Debit = balance < 0 ? Math.Abs(balance) : 0,
                    Date = from.Date, Description = "Opening Balance",
                    Receipt = string.Empty
                });

                // Rows are sorted in memory by Date before the running balance is built, so the
                // balance follows date order and not the order the view returns.
                foreach (var item in items.OrderBy(x => x.Date))
                {
                    // Credits raise the balance and debits lower it. For example, an opening
                    // balance of 100 followed by a day with Credit 50 and Debit 30 gives 120.
                    balance += item.Credit - item.Debit;

                    ret.Add(new LedgerItem
                    {
                        Balance = balance,
                        Debit = item.Debit,
                        Credit = item.Credit,
                        Date = item.Date,
                        Account = item.Account,
                        Description = $"Daily transaction summary for {item.Date:dddd, dd MMM, yyy}.",
                        AccountId = id,
                        Count = item.Count,
                        EnteredOn = item.EnteredOn
                    });
                }
            }
            else
            {
                // Detailed rows come from vw_CashLedgers. The upper bound is 23:59 on the to day,
                // so entries timed during that day are included.
                var items = dc
                    .ExecuteQuery<CashLedger>(
                        $"SELECT * FROM vw_CashLedgers WHERE AccountId = {id} " +
                        $"AND (Date Between '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy 23:59}')").ToList();

                ret.Add(new LedgerItem
                {
                    Balance = balance,
                    Credit = balance > 0 ? Math.Abs(balance) : 0,
                    Debit = balance < 0 ? Math.Abs(balance) : 0,
                    Date = from.Date,
                    Description = "Opening Balance",
                    Receipt = string.Empty
                });

                foreach (var item in items.OrderBy(x => x.Date))
                {
                    balance += item.Credit - item.Debit;
                    // Count is 1 because each detailed row is a single entry, while summarized
                    // rows carry the view's per-day count.
                    ret.Add(new LedgerItem
                    {
                        Balance = balance,
                        Debit = item.Debit,
                        Credit = item.Credit,
                        Date = item.Date,
                        Account = item.Account,
                        Description = item.Remarks,
                        AccountId = id,
                        EnteredOn = item.EnteredOn,
                        Count = 1
                    });
                }
            }

            return ret;
        }

        /// <summary>
        /// Works the same way as GetCashLedger but for general accounts. It takes the opening
        /// balance from GetOpeningBalance and its rows from vw_DailyLedgers or vw_Ledgers.
        /// </summary>
        public static List<LedgerItem> GetGeneralLedger(DateTime from, DateTime to, int id, bool summarize)
        {
            var dc = Shared.DataContext;
            var ret = new List<LedgerItem>();
            var balance = dc.GetOpeningBalance(id, from.Date).Value;

            if (summarize)
            {
                var items = dc
                    .ExecuteQuery<DailyLedger>(
                        $"SELECT * FROM vw_DailyLedgers WHERE AccountId = {id} " +
                        $"AND (Date BETWEEN '{from.Date:dd/MMM/yyy}' AND '{to.Date:dd/MMM/yyy}') ");

                // Same sign split as the cash ledger: a positive opening balance goes in Credit, a
                // negative one in Debit.
                ret.Add(new LedgerItem
                {
                    Balance = balance,
                    Credit = balance > 0 ? Math.Abs(balance) : 0,
                    Debit = balance < 0 ? Math.Abs(balance) : 0,
                    Date = from.Date, Description = "Opening Balance",
                    Receipt = string.Empty
                });

                foreach (var item in items.OrderBy(x => x.Date))
                {
                    balance += item.Credit - item.Debit;

                    ret.Add(new LedgerItem
                    {
                        Balance = balance,
                        Debit = item.Debit,
                        Credit = item.Credit,
                        Date = item.Date,
                        Account = item.Account,
                        Description = $"Daily transaction summary for {item.Date:dddd, dd MMM, yyy}.",
                        AccountId = id,
                        Count = item.Count,
                        EnteredOn = item.EnteredOn
                    });
                }
            }
            else
            {
                // The detailed general ledger uses the same 23:59 upper bound as the cash ledger,
                // so the whole to day is covered.
                var items = dc
                    .ExecuteQuery<LedgerView>(
                        $"SELECT * FROM vw_Ledgers WHERE AccountId = {id} " +
                        $"AND (Date Between '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy 23:59}')").ToList();

                ret.Add(new LedgerItem
                {
                    Balance = balance,
                    Credit = balance > 0 ? Math.Abs(balance) : 0,
                    Debit = balance < 0 ? Math.Abs(balance) : 0,
                    Date = from.Date,
                    Description = "Opening Balance",
                    Receipt = string.Empty
                });

                foreach (var item in items.OrderBy(x => x.Date))
                {
                    balance += item.Credit - item.Debit;
                    ret.Add(new LedgerItem
                    {
                        Balance = balance,
                        Debit = item.Debit,
                        Credit = item.Credit,
                        Date = item.Date,
                        Account = item.Account,
                        Description = item.Remarks,
                        AccountId = id,
                        EnteredOn = item.EnteredOn,
                        Count = 1
                    });
                }
            }

            return ret;
        }

        #endregion

        #region Customers

        /// <summary>
        /// The base condition Id &gt;= 0 lets every later filter start with AND. Each tag id adds
        /// its own IN clause, so a customer must carry every requested tag, and an empty tagIds
        /// array applies no tag filter.
        /// </summary>
        public static List<CustomerView> GetCustomersReport(CustomerReportType type, string searchText, params int[] tagIds)
        {
            var builder = new StringBuilder("SELECT * FROM vw_Customers WHERE Id >= 0 ");

            // Only the Loyal and Credit report types add a flag condition; any other type lists
            // all customers.
            if (type == CustomerReportType.Loyal)
                builder.Append("AND (IsLoyal = 1) ");

            if (type == CustomerReportType.Credit)
                builder.Append("AND (IsCredit = 1) ");

            // Doubling single quotes keeps the search text inside the LIKE literal, which matches
            // it anywhere in the Tags column.
            if (!string.IsNullOrEmpty(searchText))
                builder.Append("AND (Tags LIKE '%" + searchText.Replace("'", "''") + "%') ");

            foreach (var tagId in tagIds)
            {
                builder.Append($"AND (Id IN (SELECT Id FROM CustomerTags WHERE (TagId = {tagId}))) ");
            }

            builder.Append($"ORDER BY FullName");

            return Shared.GetGenericRepository().GetList<CustomerView>(builder.ToString()).ToList();
        }

        /// <summary>
        /// Works like GetCustomersReport for suppliers, except that tag membership is checked
        /// through TransactorTags.TransactorId.
        /// </summary>
        public static List<SupplierView> GetSuppliersReport(string searchText, params int[] tagIds)
        {
            var builder = new StringBuilder("SELECT * FROM vw_Suppliers WHERE SupplierId >= 0 ");

            if (!string.IsNullOrEmpty(searchText))
                builder.Append("AND (Tags LIKE '%" + searchText.Replace("'", "''") + "%') ");

            foreach (var tagId in tagIds)
            {
                builder.Append($"AND (SupplierId IN (SELECT TransactorId FROM TransactorTags WHERE (TagId = {tagId}))) ");
            }

            builder.Append($"ORDER BY FullName");

            return Shared.GetGenericRepository().GetList<SupplierView>(builder.ToString()).ToList();
        }

        /// <summary>
        /// Filters on CreatedOn from the start of the from day to 23:59 on the to day.
        /// </summary>
        public static List<CreditorSummary> GetCreditCustomersSummary(DateTime from, DateTime to)
        {
            return Shared.DataContext.ExecuteQuery<CreditorSummary>(
                        $"SELECT * FROM vw_CreditorSummaries " +
                        $"WHERE (CreatedOn BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy 23:59}') ").ToList();
        }

        /// <summary>
        /// Builds a credit customer's ledger from the LoyalTransactions table with LINQ instead of
        /// raw SQL. The running balance is carried the same way as in the other ledgers.
        /// </summary>
        public static List<LedgerItem> GetCreditCustomerLedger(DateTime from, DateTime to, int customerId)
        {
            var dc = Shared.DataContext;
            var ret = new List<LedgerItem>();
            // The opening balance is read at the start of the from day, for this customer only.
            var balance = dc.GetLoyaltyOpeningBalance(customerId, from.Date).Value;
            // The half-open range from.Date up to the day after to.Date takes in the whole to day.
            // For example, 1 Mar to 3 Mar keeps entries up to the end of 3 Mar.
            var items = dc.LoyalTransactions.Where(x => x.CustomerId == customerId
                && (x.Date >= from.Date && x.Date < to.Date.AddDays(1))).ToList();

            // Unlike the cash and general ledgers, this opening row leaves both Debit and Credit
            // at zero and shows the amount only in Balance.
            ret.Add(new LedgerItem
            {
                Balance = balance,
                Debit = 0,
                Credit = 0,
                Date = from.Date, Description = "Opening Balance",
                Receipt = string.Empty
            });

            foreach (var item in items.OrderBy(x => x.Date))
            {
                balance += item.Credit - item.Debit;

                // Id carries the journal id and Receipt the receipt number, so each row can be
                // traced back to its journal.
                ret.Add(new LedgerItem
                {
                    Id = item.JournalId,
                    Balance = balance,
                    Debit = item.Debit,
                    Credit = item.Credit,
                    Date = item.Date,
                    Account = item.FullName,
                    Description = item.Description,
                    Receipt = item.ReceiptNo
                });
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Returns an empty list when no sale belongs to the journal.
        /// </summary>
        public static List<Sale> GetJournalDetails(int journalId)
        {
            return Shared.DataContext.Sales.Where(x => x.JournalId == journalId).ToList();
        }

        /// <summary>
        /// First throws InvalidOperationException when no journal has this id; the lookups below
        /// behave the same way.
        /// </summary>
        public static Journal GetJournal(int journalId)
        {
            return Shared.DataContext.Journals.First(x => x.JournalId == journalId);
        }

        public static Journal GetJournal(string receiptNo)
        {
            // The {0} placeholder makes ExecuteQuery send the receipt number as a query parameter
            // rather than splicing it into the text.
            return Shared.DataContext.ExecuteQuery<Journal>("SELECT * FROM Journals WHERE ReceiptNo = {0}", receiptNo).First();
        }

        public static Journal GetJournalFromStock(int stockId)
        {
            // Finds the stock row by id and returns the journal linked to it.
            return Shared.DataContext.Stocks.First(x => x.StockId == stockId).Journal;
        }

        public static Movement GetMovement(int moveId)
        {
            return Shared.DataContext.Movements.First(x => x.MoveId == moveId);
        }

        public static Movement GetMovementFromStock(int stockId)
        {
            // Takes the first movement item for the stock id and returns the movement that owns
            // it.
            return Shared.DataContext.MovementItems.First(x => x.StockId == stockId).Movement;
        }

        public static Refund GetRefund(int refundId)
        {
            return Shared.DataContext.Refunds.First(x => x.RefundId == refundId);
        }

        /// <summary>
        /// Covers one calendar day from 00:00 to 23:59 and filters on EnteredOn, not Date.
        /// </summary>
        public static List<TransactorLedger> GetTransactorLedgers(int transactorId, DateTime date)
        {
            return Shared.DataContext
                    .ExecuteQuery<TransactorLedger>(
                    $"SELECT * FROM vw_TransactorLedgers WHERE TransactorId = {transactorId} " +
                    $"AND EnteredOn Between '{date:dd/MMM/yyy}' AND '{date:dd/MMM/yyy 23:59}'").ToList();
        }

        /// <summary>
        /// Same single-day EnteredOn window as GetTransactorLedgers, read from vw_Ledgers.
        /// </summary>
        public static List<LedgerView> GetLedgers(int accountId, DateTime date)
        {
            return Shared.DataContext
                    .ExecuteQuery<LedgerView>(
                    $"SELECT * FROM vw_Ledgers WHERE AccountId = {accountId} " +
                    $"AND EnteredOn Between '{date:dd/MMM/yyy}' AND '{date:dd/MMM/yyy 23:59}'").ToList();
        }

        /// <summary>
        /// Same single-day EnteredOn window, read from vw_CashLedgers.
        /// </summary>
        public static List<CashLedger> GetCashLedgers(int accountId, DateTime date)
        {
            return Shared.DataContext
                    .ExecuteQuery<CashLedger>(
                    $"SELECT * FROM vw_CashLedgers WHERE AccountId = {accountId} " +
                    $"AND EnteredOn Between '{date:dd/MMM/yyy}' AND '{date:dd/MMM/yyy 23:59}'").ToList();
        }

        /// <summary>
        /// Here the 23:59 is written outside the format braces but produces the same upper bound.
        /// </summary>
        public static List<ProductLogView> GetProductLogs(DateTime from, DateTime to, int productId, int staffId)
        {
            var builder = new StringBuilder("SELECT * FROM vw_ProductLogs " +
                    $"WHERE (Date BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy} 23:59') ");

            // A productId or staffId of zero or less applies no filter.
            if (productId > 0)
                builder.Append($"AND (ProductId = {productId}) ");

            if (staffId > 0)
                builder.Append($"AND (StaffId = {staffId}) ");

            builder.Append("ORDER BY Date");

            return Shared.GetGenericRepository().GetList<ProductLogView>(builder.ToString());
        }

        public static List<PriceLogView> GetPriceLogs(DateTime from, DateTime to, int typeId, int productId, string username)
        {
            var builder = new StringBuilder("SELECT * FROM vw_PriceLogs " +
                    $"WHERE (Date BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy} 23:59') ");

            // These filters treat any negative value as "all", so zero is a real type or product
            // id.
            if (typeId >= 0)
                builder.Append($"AND (TypeId = {typeId}) ");

            if (productId >= 0)
                builder.Append($"AND (ProductId = {productId}) ");

            // The username goes in as the {0} parameter that ExecuteQuery fills from its argument
            // list.
            if (!string.IsNullOrEmpty(username))
                builder.Append("AND (Username = {0}) ");

            builder.Append("ORDER BY Date");

            return Shared.DataContext.ExecuteQuery<PriceLogView>(builder.ToString(), username).ToList();
        }

        /// <summary>
        /// Lists stock rows entered in the date range, in EnteredOn order.
        /// </summary>
        public static List<StockView> GetStockHistory(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int storeId, int typeId, int staffId)
        {
            var builder = new StringBuilder("SELECT * FROM vw_Stocks " +
                    $"WHERE EnteredOn BETWEEN '{from:dd/MMM/yyy}' AND '{to:dd/MMM/yyy 23:59}' ");

            // GetSalesFilterListQuery supplies the product filter, applied to the ProductId
            // column.
            builder.Append(GetSalesFilterListQuery(filterMode, filterIds, "ProductId"));

            // A negative storeId, typeId or staffId leaves that filter out.
            if (storeId >= 0)
                builder.Append($"AND StoreId = {storeId} ");

            if (typeId >= 0)
                builder.Append($"AND TypeId = {typeId} ");

            if (staffId >= 0)
                builder.Append($"AND StaffId = {staffId} ");

            builder.Append("Order By EnteredOn ");

            return Shared.DataContext.ExecuteQuery<StockView>(builder.ToString()).ToList();
        }

        /// <summary>
        /// Passes the range and the optional product and store straight to SqlFactory, then runs
        /// the script it returns.
        /// </summary>
        public static List<InventoryTrackerItem> GetInventoryTracking(DateTime from, DateTime to, int? productId, int? storeId)
        {
            var sql = Objects.SqlFactory.GetInventoryTrackerScript(from, to, productId, storeId);
            return Shared.GetGenericRepository().GetList<InventoryTrackerItem>(sql);
        }

        /// <summary>
        /// Chooses a text for a stock row from its type. Adjustments use the adjustment remarks,
        /// and moves name the store. Any other type uses the journal remarks when a journal is
        /// linked, or else the stock type's description.
        /// </summary>
        private static string GetTrackDescription(Stock stock)
        {
            switch ((StockTypes)stock.TypeId)
            {
                case StockTypes.Adjusted:
                    return stock.StockAdjustment.Remarks;

                case StockTypes.MovedOut:
                    return $"Stock movement to {stock.Store.Name}";

                case StockTypes.MoveIn:
                    return $"Stock movement form {stock.Store.Name}";

                default:
                    return stock.Journal != null ? stock.Journal.Remarks : stock.StockType.Description;
            }
        }

        /// <summary>
        /// Returns closing stock for the given date. A storeId of 0 or more switches to the
        /// per-store view, and a negative value for any filter id means that filter is not applied.
        /// </summary>
        public static List<ClosingStock> GetStockValuation(DateTime date, int departmentId, int categoryId, int manufacturerId, int storeId, int supplierId, 
            StockReportModes mode = StockReportModes.NoLimit, int quantity = 0)
        {
            var dc = Shared.DataContext;

            // First throws InvalidOperationException when AppConfigs has no row.
            var config = dc.AppConfigs.First();
            bool applyStreak = Shared.CheckStreak(config.Streak);
            var viewName = storeId >= 0 ? "vw_StoreClosingStocks" : "vw_ClosingStocks";
            var streakQueryPart = "";

            // When the streak check passes, UpdateStreak runs first. The inner join then keeps
            // only products that have a Streaks row with Mode 1.
            if (applyStreak)
            {
                UpdateStreak(dc, config.Streak);
                streakQueryPart = $"INNER JOIN Streaks ON {viewName}.ProductId = Streaks.Reed AND Streaks.Mode = 1 ";
            }

            // The SQL from GetUpdateClosingCostSql(date) is sent in the same batch before the
            // SELECT. The date argument of ExecuteQuery fills any {0} placeholder in that batch.
            var queryString = GetUpdateClosingCostSql(date) +
                $"\nSELECT * FROM {viewName} {streakQueryPart} WHERE ProductId > 0 ";

            if (categoryId >= 0)
                queryString += $"AND CategoryId = {categoryId} ";

            if (departmentId >= 0)
                queryString += $"AND DepartmentId = {departmentId} ";

            if (manufacturerId >= 0)
                queryString += $"AND ManufacturerId = {manufacturerId} ";

            if (storeId >= 0)
                queryString += $"AND StoreId = {storeId} ";

            if (supplierId >= 0)
                queryString += $"AND ProductId IN (SELECT ProductId FROM SupplierProducts WHERE SupplierId = {supplierId}) ";

            // Less, Equal and More compare Quantity with quantity. For example, Less with quantity
            // 5 adds Quantity < 5, while NoLimit or any other mode adds nothing.
            switch (mode)
            {
                case StockReportModes.Less:
                    queryString += $"AND Quantity < {quantity} ";
                    break;

                case StockReportModes.Equal:
                    queryString += $"AND Quantity = {quantity} ";
                    break;

                case StockReportModes.More:
                    queryString += $"AND Quantity > {quantity} ";
                    break;

                default:
                    break;
            }

            return dc.ExecuteQuery<ClosingStock>(queryString, date).ToList();
        }

        public static List<CouponView> GetCoupons(DateTime from, DateTime to, int customerId, int statusId)
        {
            var builder = new StringBuilder();

            // AppendFormat formats the dates into the text. The range runs from the start of the
            // from day up to, but not including, the day after to.
            builder.AppendFormat("SELECT * FROM vw_Coupons WHERE (EnteredOn >= '{0:dd/MMM/yyy}') " +
                "AND (EnteredOn < '{1:dd/MMM/yyy}') ", from, to.AddDays(1));

            if (customerId >= 0)
            {
                builder.AppendFormat("AND (CustomerId = {0}) ", customerId);
            }

            // Any statusId of 0 or more only restricts the list to redeemed coupons; the value
            // itself is not compared.
            if (statusId >= 0)
                builder.Append("AND (RedeemedOn IS NOT NULL) ");

            return Shared.GetGenericRepository().GetList<CouponView>(builder.ToString());
        }

        #region Staff Maintenance

        /// <summary>
        /// Filters staff in SQL by qualification, designation and resumption date, then filters by
        /// birthday in memory and sorts by name.
        /// </summary>
        public static List<StaffView> GetStaffList(DateTime? from, DateTime? to, DateTime? bdayfrom, DateTime? bdayto, int qualificationId, int designationId)
        {
            var now = Shared.Now;
            var sql = "SELECT * FROM vw_Staffs WHERE StaffId > 0 ";

            if (qualificationId >= 0)
                sql += $"AND (QualificationId = {qualificationId}) ";

            if (designationId >= 0)
                sql += $"AND (DesignationId = {designationId}) ";

            // Both ResumedOn bounds are strict and compare with midnight of the given day.
            if (from.HasValue)
                sql += $"AND (ResumedOn > '{from:dd/MMM/yyy}') ";

            if (to.HasValue)
                sql += $"AND (ResumedOn < '{to:dd/MMM/yyy}') ";

            var ret = Shared.DataContext.ExecuteQuery<StaffView>(sql).ToList();
            // The birthday filter runs in memory because each birthday has to be moved into the
            // bound's year, which BirthdayIn does.
            if (bdayfrom.HasValue || bdayto.HasValue)
            {
                // Staff with no date of birth are dropped only when a birthday bound is given.
                ret = ret.Where(x => x.DateOfBirth.HasValue).ToList();

                // Each birthday is moved into the year of the bound it is compared with (when both
                // bounds are given, to its first occurrence after bdayfrom), and the comparisons are
                // strict. For example, with a date of birth of 15 Mar 1990 and
                // bdayfrom set to 1 Mar 2024, the birthday becomes 15 Mar 2024, which is later, so
                // that staff member is kept. A birthday that falls exactly on a bound is excluded.
                if (bdayfrom.HasValue && bdayto.HasValue)
                    ret = ret.Where(x => (BirthdayIn(x.DateOfBirth.Value, bdayfrom.Value.Year) > bdayfrom.Value.Date
                        ? BirthdayIn(x.DateOfBirth.Value, bdayfrom.Value.Year)
                        : BirthdayIn(x.DateOfBirth.Value, bdayfrom.Value.Year + 1)) < bdayto.Value.Date).ToList();

                else if (bdayfrom.HasValue)
                    ret = ret.Where(x => BirthdayIn(x.DateOfBirth.Value, bdayfrom.Value.Year) > bdayfrom.Value.Date).ToList();

                else
                    ret = ret.Where(x => BirthdayIn(x.DateOfBirth.Value, bdayto.Value.Year) < bdayto.Value.Date).ToList();
            }

            // Sorting by FullName happens after all filtering, on the in-memory list.
            return ret.OrderBy(x => x.FullName).ToList();
        }

        /// <summary>
        /// Clamps the day to the target month's length. For example, 29 Feb 1992 in 2023 becomes 28
        /// Feb 2023, which avoids an invalid date.
        /// </summary>
        private static DateTime BirthdayIn(DateTime dob, int year)
        {
            return new DateTime(year, dob.Month, Math.Min(dob.Day, DateTime.DaysInMonth(year, dob.Month)));
        }
        
        #endregion

        /// <summary>
        /// Totals each staff member's activity counts and values over the date range.
        /// </summary>
        public static List<StaffAnalysisItem> GetStaffAnalysisReport( DateTime LDate, DateTime UDate)
        {
            var dc = Shared.DataContext;
            // Shared.SummarizeStaffAnalysis is called before the query, so the query reads
            // StaffAnalysisItems after that call has run for the same range.
            Shared.SummarizeStaffAnalysis(LDate, UDate);

            // Gives one row per StaffId with every count and value summed, MIN(Id) as the row id
            // and the latest date in range as Date. Staff with no rows in range are absent.
            return dc.ExecuteQuery<StaffAnalysisItem>(
                $"SELECT  MIN(Id) AS Id, StaffId, MAX(Date) AS Date, SUM(SalesCount) AS SalesCount, SUM(SalesValue) AS SalesValue, SUM(DispenseCount) AS DispenseCount, SUM(DispenseValue) AS DispenseValue, SUM(PresaleCount) AS PresaleCount, SUM(PresaleValue) AS PresaleValue, SUM(PostingCount) AS PostingCount, SUM(PostingValue) AS PostingValue, SUM(CheckCount) AS CheckCount, SUM(CheckValue) AS CheckValue, SUM(PickCount) AS PickCount, SUM(PickValue) AS PickValue, SUM(MealCount) AS MealCount, SUM(MealValue) AS MealValue, SUM(MealServedCount) AS MealServedCount, SUM(MealServedValue) AS MealServedValue, SUM(MealPackedCount) AS MealPackedCount, SUM(MealPackedValue) AS MealPackedValue, SUM(CleanCount) AS CleanCount, SUM(CleanValue) AS CleanValue, SUM(AdjustCount) AS AdjustCount, SUM(AdjustValue) AS AdjustValue\n" +
                "FROM StaffAnalysisItems\n" +
                $"WHERE Date BETWEEN '{LDate:dd/MMM/yyy}' AND '{UDate:dd/MMM/yyy} 23:59'\n" +
                "GROUP BY StaffId").ToList();
        }
    }
}
