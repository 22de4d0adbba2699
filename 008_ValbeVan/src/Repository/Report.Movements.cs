/*
 * Builds report data on stock movements, supplies, expiring stock, outlet transfers and customer
 * and transactor ledgers. Every method reads from the shared data context or connection string
 * held by Shared, and none of them writes. The two summary methods pick one of three grouping
 * levels from the filter ids, then pass each group's stock rows to MergeStocks to total them per
 * product. The two ledger methods start from an opening balance fetched for the start date and
 * then add each transaction in date order, so every row carries a running balance.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using ValbeVan.Permit;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using OutletTransferView = ValbeVan.Data.OutletTransferView;
using OutletTransferItemView = ValbeVan.Entities.OutletTransferItemView;
using LoyalTransaction = ValbeVan.Data.LoyalTransaction;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// Groups stock rows with TypeId 3 in the date range into DailySalesGroup rows. A
        /// non-negative categoryId takes priority and groups by manufacturer. Otherwise a
        /// non-negative departmentId groups by category. Otherwise all rows are grouped by
        /// department. A negative id means that filter is off. TotalCost is always 0.
        /// </summary>
        public static List<DailySalesGroup> GetMovementSummary(DateTime from, DateTime to, int departmentId, int categoryId)
        {
            StoreDataContext db = Shared.DataContext;
            List<DailySalesGroup> result = new List<DailySalesGroup>();

            if (categoryId >= 0)
            {
                // The range runs from midnight of from up to, but not including, midnight after
                // to, so all of to's day counts. For example, from 3 Mar 14:00 and to 5 Mar gives
                // 3 Mar 00:00 up to 6 Mar 00:00.
                List<Stock> list = db.Stocks.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1) && x.TypeId == 3 && x.Product.CategoryId == categoryId).ToList();
                // The rows are loaded once by ToList, so grouping, summing and MergeStocks run in
                // memory on that list. If no rows match, the result is empty.
                foreach (int id in list.Select(x => x.Product.ManufacturerId).Distinct())
                {
                    result.Add(new DailySalesGroup
                    {
                        Description = list.First(x => x.Product.ManufacturerId == id).Product.Manufacturer.Name,
                        TotalCost = 0,
                        TotalSales = list.Where(x => x.Product.ManufacturerId == id).Sum(x => x.Gross),
                        Details = MergeStocks(list.Where(x => x.Product.ManufacturerId == id))
                    });
                }
            }
            else if (departmentId >= 0)
            {
                // The department branch is only reached when categoryId is negative.
                List<Stock> list = db.Stocks.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1) && x.TypeId == 3 && x.Product.Category.DepartmentId == departmentId).ToList();
                foreach (int id in list.Select(x => x.Product.CategoryId).Distinct())
                {
                    result.Add(new DailySalesGroup
                    {
                        Description = list.First(x => x.Product.CategoryId == id).Product.Category.Description,
                        TotalCost = 0,
                        TotalSales = list.Where(x => x.Product.CategoryId == id).Sum(x => x.Gross),
                        Details = MergeStocks(list.Where(x => x.Product.CategoryId == id))
                    });
                }
            }
            else
            {
                // With both filters negative, every row of this type in the range is grouped by
                // its product's category's department.
                List<Stock> list = db.Stocks.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1) && x.TypeId == 3).ToList();
                foreach (int id in list.Select(x => x.Product.Category.DepartmentId).Distinct())
                {
                    result.Add(new DailySalesGroup
                    {
                        Description = list.First(x => x.Product.Category.DepartmentId == id).Product.Category.Department.Description,
                        TotalCost = 0,
                        TotalSales = list.Where(x => x.Product.Category.DepartmentId == id).Sum(x => x.Gross),
                        Details = MergeStocks(list.Where(x => x.Product.Category.DepartmentId == id))
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Collapses stock rows into one DailySalesItem per ProductId, in first-seen order. The
        /// description comes from the first row's product. Quantity and Gross are summed. For
        /// example, two rows for one product with quantities 2 and 3 and gross 10 and 15 give
        /// TotalQuantity 5 and TotalSales 25.
        /// </summary>
        private static List<DailySalesItem> MergeStocks(IEnumerable<Stock> stocks)
        {
            List<DailySalesItem> result = new List<DailySalesItem>();
            // The stocks sequence is enumerated once for the distinct ids and again for each id.
            foreach (int id in stocks.Select(x => x.ProductId).Distinct())
            {
                List<Stock> list = stocks.Where(x => x.ProductId == id).ToList();
                result.Add(new DailySalesItem
                {
                    Description = list.First().Product.Description,
                    TotalQuantity = list.Sum(x => x.Quantity),
                    TotalCost = 0,
                    TotalSales = list.Sum(x => x.Gross)
                });
            }
            return result;
        }

        /// <summary>
        /// Works like GetMovementSummary, with the same filter priority and grouping levels, but
        /// selects rows whose TypeId equals StockTypes.Supply. Gross is summed into TotalSales and
        /// TotalCost is 0.
        /// </summary>
        public static List<DailySalesGroup> GetSupplySummary(DateTime from, DateTime to, int departmentId, int categoryId)
        {
            StoreDataContext db = Shared.DataContext;
            List<DailySalesGroup> result = new List<DailySalesGroup>();
            List<Stock> list = new List<Stock>();

            // The initial empty list is replaced in every branch, so it is only the starting
            // value.
            if (categoryId >= 0)
            {
                list = db.Stocks.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1) && x.TypeId == (int)StockTypes.Supply && x.Product.CategoryId == categoryId).ToList();
                foreach (int id in list.Select(x => x.Product.ManufacturerId).Distinct())
                {
                    result.Add(new DailySalesGroup
                    {
                        Description = list.First(x => x.Product.ManufacturerId == id).Product.Manufacturer.Name,
                        TotalCost = 0,
                        TotalSales = list.Where(x => x.Product.ManufacturerId == id).Sum(x => x.Gross),
                        Details = MergeStocks(list.Where(x => x.Product.ManufacturerId == id))
                    });
                }
            }
            else if (departmentId >= 0)
            {
                list = db.Stocks.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1) && x.TypeId == (int)StockTypes.Supply && x.Product.Category.DepartmentId == departmentId).ToList();
                foreach (int id in list.Select(x => x.Product.CategoryId).Distinct())
                {
                    result.Add(new DailySalesGroup
                    {
                        Description = list.First(x => x.Product.CategoryId == id).Product.Category.Description,
                        TotalCost = 0,
                        TotalSales = list.Where(x => x.Product.CategoryId == id).Sum(x => x.Gross),
                        Details = MergeStocks(list.Where(x => x.Product.CategoryId == id))
                    });
                }
            }
            else
            {
                list = db.Stocks.Where(x => x.EnteredOn >= from.Date && x.EnteredOn < to.Date.AddDays(1) && x.TypeId == (int)StockTypes.Supply).ToList();
                foreach (int id in list.Select(x => x.Product.Category.DepartmentId).Distinct())
                {
                    result.Add(new DailySalesGroup
                    {
                        Description = list.First(x => x.Product.Category.DepartmentId == id).Product.Category.Department.Description,
                        TotalCost = 0,
                        TotalSales = list.Where(x => x.Product.Category.DepartmentId == id).Sum(x => x.Gross),
                        Details = MergeStocks(list.Where(x => x.Product.Category.DepartmentId == id))
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Hands all filters to SqlFactory, which builds the query script, and maps the returned
        /// rows to AvailableStockInEntry through the generic repository.
        /// </summary>
        public static List<AvailableStockInEntry> GetExpiringProducts(DateTime? from, DateTime? to,
            int departmentId, int categoryId, int manufacturerId)
        {
            // The arguments go in the order manufacturer, category, department, from, to, which
            // differs from this method's own parameter order.
            string script = SqlFactory.GetFetchAvailableStockItemsScript(manufacturerId, categoryId, departmentId, from, to);
            return Shared.GetGenericRepository().GetList<AvailableStockInEntry>(script);
        }

        /// <summary>
        /// Expects at least one id. The ids are joined as, for example, 4,9,12 into the IN list,
        /// and the Movements rows with those MoveIds are returned.
        /// </summary>
        public static List<Movement> GetMovements(List<int> ids)
        {
            return Shared.DataContext.ExecuteQuery<Movement>("select * from Movements where MoveId IN (" + string.Join(",", ids) + ") ").ToList();
        }

        /// <summary>
        /// Lists vw_Movements rows entered between the start of from and 23:59 on to. A negative
        /// staffId returns every staff member's rows.
        /// </summary>
        public static List<MovementView> GetMovements(DateTime from, DateTime to, int staffId)
        {
            // The dates are formatted straight into the SQL text as day, month-name and year
            // strings, and BETWEEN includes both ends.
            string query = "SELECT * FROM vw_Movements " +
                string.Format("WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') ", from, to);
            if (staffId >= 0)
            {
                query += string.Format("AND StaffId = {0} ", staffId);
            }
            return Shared.DataContext.ExecuteQuery<MovementView>(query).ToList();
        }

        public static List<OutletTransfer> GetTransfers(List<int> ids)
        {
            return Shared.DataContext.ExecuteQuery<OutletTransfer>("SELECT * FROM OutletTransfers WHERE TransferId IN (" + string.Join(",", ids) + ") ").ToList();
        }

        /// <summary>
        /// Lists transfers dated in the range. outletId matches either the originating or the
        /// destination outlet. Negative outletId or statusId, and null or empty text filters, are
        /// skipped.
        /// </summary>
        public static List<OutletTransferView> GetTransfers(DateTime from, DateTime to, int outletId, int statusId, string username, string transferNo)
        {
            StringBuilder builder = new StringBuilder("SELECT * FROM vw_OutletTransfers WHERE " +
                string.Format("(Date BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') ", from, to));
            // The text filters are passed as query parameters. Each placeholder index is taken
            // from parameters.Count before its value is added, so the indexes stay in step with
            // the array.
            List<object> parameters = new List<object>();
            if (outletId >= 0)
            {
                builder.Append(string.Format("AND ((OriginatingId = {0}) OR (DestinationId = {1})) ", outletId, outletId));
            }
            if (statusId >= 0)
            {
                builder.Append(string.Format("AND StatusId = {0} ", statusId));
            }
            if (!string.IsNullOrEmpty(username))
            {
                // If both text filters are set, username becomes {0} and transferNo becomes {1}.
                // If only transferNo is set, it becomes {0}.
                builder.Append("AND Username = {" + parameters.Count + "} ");
                parameters.Add(username);
            }
            if (!string.IsNullOrEmpty(transferNo))
            {
                builder.Append("AND TransferNo LIKE {" + parameters.Count + "} ");
                // Wrapping the value in % turns the LIKE into a contains match, so "12" finds
                // "TR-0120".
                parameters.Add("%" + transferNo + "%");
            }

            return Shared.DataContext.ExecuteQuery<OutletTransferView>(builder.ToString(), parameters.ToArray()).ToList();
        }

        /// <summary>
        /// Returns every vw_OutletTransferItems row for one TransferId.
        /// </summary>
        public static List<Entities.OutletTransferItemView> GetTransferItems(int transferId)
        {
            string query = string.Format("SELECT * FROM vw_OutletTransferItems WHERE (TransferId = {0})", transferId);
            return Shared.DataContext.ExecuteQuery<Entities.OutletTransferItemView>(query).ToList();
        }

        /// <summary>
        /// Lists transfer item rows dated in the range, filtered by product through filterMode and
        /// filterIds, then by staff, outlet and type. A negative id turns its filter off. The
        /// results are ordered by Date.
        /// </summary>
        public static List<OutletTransferItemView> GetTransferHistory(DateTime from, DateTime to,
            SalesFilterList filterMode, List<int> filterIds, int typeId, int outletId, int staffId,
            string transferNo)
        {
            var builder = new StringBuilder("SELECT * FROM vw_OutletTransferItems WHERE Date " +
                string.Format("BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}' ", from, to));
            List<object> parameters = new List<object>();
            // The fragment from GetSalesFilterListQuery is appended straight after the date
            // clause, so it must begin with its own AND, or be empty, for the WHERE to stay valid.
            builder.Append(GetSalesFilterListQuery(filterMode, filterIds, "ProductId"));
            if (staffId >= 0)
            {
                builder.Append(string.Format("AND (StaffId = {0}) ", staffId));
            }
            if (outletId >= 0)
            {
                builder.Append(string.Format("AND ((OriginatingId = {0}) OR (DestinationId = {1})) ", outletId, outletId));
            }
            if (typeId >= 0)
            {
                builder.Append(string.Format("AND (TypeId = {0}) ", typeId));
            }
            if (!string.IsNullOrEmpty(transferNo))
            {
                // The transferNo text is matched against the Tags column rather than a TransferNo
                // column, as a contains match through a parameter.
                builder.Append("AND (Tags LIKE {" + parameters.Count + "}) ");
                parameters.Add("%" + transferNo + "%");
            }
            // ORDER BY has to come last, after every optional filter has been appended.
            builder.Append("Order By Date ");
            return Shared.DataContext.ExecuteQuery<OutletTransferItemView>(builder.ToString(), parameters.ToArray()).ToList();
        }

        /// <summary>
        /// Builds a customer's loyalty ledger. An opening-balance row comes first, followed by one
        /// row per transaction. Each row's Balance is the previous balance plus Credit minus Debit.
        /// </summary>
        public async static Task<List<LedgerItem>> GetLoyalCustomerLedger(DateTime from, DateTime to, int customerId)
        {
            // Dapper opens this closed connection for the query and closes it afterwards. The data
            // context is used only for the opening balance.
            SqlConnection connection = new SqlConnection(Shared.Connection);
            StoreDataContext db = Shared.DataContext;
            List<LedgerItem> ledger = new List<LedgerItem>();
            // Assumes the opening balance comes back with a value, since .Value is read directly.
            decimal openBal = db.GetLoyaltyOpeningBalance(customerId, from.Date).Value;
            // Covers from's date up to, but not including, the day after to, so to's whole day is
            // included.
            string sql = $"SELECT * FROM vw_LoyalTransactions WHERE (CustomerId = {customerId}) " +
                $"AND (Date >= '{from.Date:dd-MMM-yyy}') AND (Date < '{to.AddDays(1).Date:dd-MMM-yyy}')";
            List<LoyalTransaction> items = (await connection.QueryAsync<LoyalTransaction>(sql)).ToList();
            // The opening row keeps Debit and Credit at 0, and only Balance carries the starting
            // amount.
            ledger.Add(new LedgerItem
            {
                Balance = openBal,
                Debit = 0,
                Credit = 0,
                Date = from.Date,
                Description = "Opening Balance",
                Receipt = string.Empty
            });
            // The transactions are sorted by Date in memory. OrderBy is stable, so rows with the
            // same Date keep the order the query returned them in.
            foreach (LoyalTransaction tran in items.OrderBy(x => x.Date))
            {
                // For example, an opening balance of 100, then a credit of 50, then a debit of 20
                // gives balances of 150 and 130.
                openBal += tran.Credit - tran.Debit;
                ledger.Add(new LedgerItem
                {
                    Id = tran.Id,
                    JournalId = tran.JournalId,
                    Balance = openBal,
                    Debit = tran.Debit,
                    Credit = tran.Credit,
                    Date = tran.Date,
                    Account = tran.FullName,
                    Description = tran.Type,
                    Receipt = tran.ReceiptNo,
                    Status = tran.Status,
                    SoldBy = tran.SoldBy,
                    SoldOn = tran.SoldOn,
                    AuthorizedBy = tran.AuthorizedBy
                });
            }
            return ledger;
        }

        /// <summary>
        /// Builds a transactor's ledger from an opening balance and running total. When summarize
        /// is true, it uses one row per day from the daily view. Otherwise it uses one row per
        /// transaction with Count 1.
        /// </summary>
        public static List<LedgerItem> GetTransactorLedger(DateTime from, DateTime to, int id, bool summarize)
        {
            StoreDataContext db = Shared.DataContext;
            List<LedgerItem> ledger = new List<LedgerItem>();
            decimal openBal = db.GetOpeningTransactorBalance(id, from.Date).Value;
            // Both branches add the same opening row. A positive balance shows as Credit, a
            // negative one as Debit, and zero leaves both at 0. For example, -40 gives Debit 40.
            if (summarize)
            {
                // The daily view is filtered on whole dates, from.Date through to.Date inclusive,
                // with no time part.
                IEnumerable<DailyTransactorLedger> items = db.ExecuteQuery<DailyTransactorLedger>(
                    string.Format("SELECT * FROM vw_DailyTransactorLedgers WHERE TransactorId = {0} ", id) +
                    string.Format("AND (Date BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy}') ", from.Date, to.Date));
                ledger.Add(new LedgerItem
                {
                    Balance = openBal,
                    Credit = openBal > 0 ? Math.Abs(openBal) : 0,
                    Debit = openBal < 0 ? Math.Abs(openBal) : 0,
                    Date = from.Date,
                    Description = "Opening Balance",
                    Receipt = string.Empty
                });
                // Each day's net of Credit minus Debit is added to the balance. Count is taken
                // from the daily row.
                foreach (DailyTransactorLedger tran in items.OrderBy(x => x.Date))
                {
                    openBal += tran.Credit - tran.Debit;
                    ledger.Add(new LedgerItem
                    {
                        Balance = openBal,
                        Debit = tran.Debit,
                        Credit = tran.Credit,
                        Date = tran.Date,
                        Account = tran.Transactor,
                        Description = string.Format("Daily transaction summary for {0:dddd, dd MMM, yyy}.", tran.Date),
                        AccountId = id,
                        Count = tran.Count,
                        EnteredOn = tran.EnteredOn
                    });
                }
            }
            else
            {
                // The detail view runs from the start of from to 23:59 on to, matching the other
                // list queries.
                List<TransactorLedger> items = db.ExecuteQuery<TransactorLedger>(
                    string.Format("SELECT * FROM vw_TransactorLedgers WHERE TransactorId = {0} ", id) +
                    string.Format("AND (Date Between '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}')", from, to)).ToList();
                ledger.Add(new LedgerItem
                {
                    Balance = openBal,
                    Credit = openBal > 0 ? Math.Abs(openBal) : 0,
                    Debit = openBal < 0 ? Math.Abs(openBal) : 0,
                    Date = from.Date,
                    Description = "Opening Balance",
                    Receipt = string.Empty
                });
                foreach (TransactorLedger tran in items.OrderBy(x => x.Date))
                {
                    // Follows the same running-balance rule as the summarized branch, so both
                    // modes end on the same balance for the same transactions.
                    openBal += tran.Credit - tran.Debit;
                    ledger.Add(new LedgerItem
                    {
                        Balance = openBal,
                        Debit = tran.Debit,
                        Credit = tran.Credit,
                        Date = tran.Date,
                        Account = tran.Transactor,
                        Description = tran.Remarks,
                        AccountId = id,
                        EnteredOn = tran.EnteredOn,
                        Count = 1
                    });
                }
            }
            return ledger;
        }
    }
}
