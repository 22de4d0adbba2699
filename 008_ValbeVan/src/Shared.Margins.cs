/*
 * Static helpers for stock margin costing, promotions, emailed invoices, daily staff-analysis
 * summaries, hashing and encoding, database checks, login validation, coupons and payment modes.
 * Margin costing runs two ways: UpdateStockMarginCosts rewrites one stock's cost rows in a single
 * SQL batch, and GetMargins allocates a stock-out quantity over the oldest in-memory stock-ins
 * with a balance. Overloads without a context pass the shared DataContext to the overload that
 * takes one, so both query the same way. Most database work builds SQL text with string.Format and
 * runs it through the repository or the data context.
 */
using Newtonsoft.Json;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ValbeVan.Common.Desktop.Utilities;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan
{
    public static partial class Shared
    {
        /// <summary>
        /// Rebuilds margin data for one stock from its stock-in rows. When there are no rows the
        /// builder stays empty and nothing is executed. Otherwise every statement goes to the
        /// database in one Execute call, in order: close old stock-ins, set MarginCost, replace the
        /// Margins rows, then copy the cost to linked refund stocks. A null repo is replaced with a
        /// fresh repository.
        /// </summary>
        private static void UpdateStockMarginCosts(int stockId, GenericRepository repo, bool isFix)
        {
            if (repo == null)
                repo = GetGenericRepository();

            var sb = new StringBuilder();
            var cmd = SqlFactory.GetFetchStockInsForStockScript(stockId, isFix);
            var items = repo.GetList<StockInItemModel>(cmd);
            if (items.Count > 0)
            {
                var qty = items.Sum(x => x.MarginQuantity);
                // Quantity-weighted average price, with a plain price average when total quantity
                // is not positive. Example: prices 100 x2 and 130 x1 give (200 + 130) / 3 = 110;
                // with both quantities zero they give (100 + 130) / 2 = 115. Count is known to be
                // non-zero inside this branch.
                var cost = qty > 0 ? items.Sum(x => x.Price * x.MarginQuantity) / items.Sum(x => x.MarginQuantity) : items.Sum(x => x.Price) / items.Count;
                var first = items.First();
                
                // Marks as complete the incomplete stock-in rows of the same product whose StockId
                // is lower than the first fetched row's. It only touches rows entered before the
                // first day of the month nine months before that row's date. The 01 in the format
                // is copied literally, so only the month and year of the shifted date are used.
                sb.AppendLine("UPDATE Stocks SET Complete = 1 WHERE TypeId IN (SELECT TypeId FROM vw_StockInTypes) AND (Complete = 0) " +
                    string.Format("AND (ProductId = {0}) AND (StockId < {1}) ", first.ProductId, first.StockId) + 
                    string.Format("AND (EnteredOn < '{0:01/MMM/yyy}');", first.Date.AddMonths(-9)));
                sb.AppendLine(string.Format("UPDATE Stocks SET MarginCost = {0} WHERE StockId = {1};", cost, stockId));
                // Existing Margins rows for this stock are deleted before the inserts below, so
                // rerunning the method for the same stock does not duplicate them.
                sb.AppendLine(string.Format("DELETE FROM Margins WHERE StockId = {0};", stockId));
                foreach (var x in items)
                    sb.AppendLine(@"INSERT INTO Margins (StockId, StockInId, Cost, StockIn, StockOut) " +
                        string.Format("VALUES ({0}, {1}, {2}, 0, {3})", stockId, x.StockId, x.Price, x.MarginQuantity));
                // Refund stocks tied to this sales stock through vw_RefundSalesStocks receive the
                // same MarginCost as the sale.
                sb.AppendLine(string.Format("UPDATE Stocks SET MarginCost = {0}", cost) +
                    string.Format("WHERE (StockId IN (SELECT RefundStockId FROM vw_RefundSalesStocks WHERE (SalesStockId = {0})));", stockId));
            }
            if (sb.Length > 0)
                repo.Execute(sb.ToString());
        }

        /// <summary>
        /// Splits ids into consecutive groups of batchSize, with a shorter last group. Example:
        /// five ids with batchSize 2 give [1,2], [3,4], [5]. The same list object is yielded each
        /// time and then cleared, so a caller must finish with one batch before asking for the
        /// next. A batchSize of zero or less never matches the count, so all ids come back as one
        /// batch.
        /// </summary>
        private static IEnumerable<IEnumerable<int>> BatchStockIds(IEnumerable<int> stockIds, int batchSize)
        {
            List<int> batch = new List<int>();
            foreach (var stockId in stockIds)
            {
                batch.Add(stockId);
                if (batch.Count == batchSize)
                {
                    yield return batch;
                    batch.Clear();
                }
            }
            if (batch.Count > 0)
            {
                yield return batch;
            }
        }

        public static Promo GetPromo(AppConfig config)
        {
            return GetPromo(config, DataContext);
        }
        
        /// <summary>
        /// A LoyaltyProgram of zero or less yields an unsaved cash-back Promo with Id 0, built
        /// entirely from the config's loyalty settings. Any other value must match a stored Promo,
        /// because First throws when none does.
        /// </summary>
        public static Promo GetPromo(AppConfig config, StoreDataContext db)
        {
            if (config.LoyaltyProgram <= 0)
            {
                return new Promo
                {
                    Id = 0,
                    Active = true,
                    Description = "Default Program",
                    Discount = config.LoyaltyCouponValue,
                    Type = PromoType.CashBack,
                    ModeId = config.LoyaltyMode,
                    PointValue = config.LoyaltyPointValue,
                    Threshold = config.LoyaltyThreshold,
                    Validity = config.LoyaltyValidity
                };
            }

            return db.Promos.First(x => x.Id == config.LoyaltyProgram);
        }

        public static List<Promo> GetPromos()
        {
            return GetPromos(DataContext);
        }
        
        public static List<Promo> GetPromos(StoreDataContext db)
        {
            return db.Promos.ToList();
        }

        public static List<Promo> GetDiscountPromos(int id)
        {
            return GetDiscountPromos(id, DataContext);
        }
        
        /// <summary>
        /// Returns promos that have the given Id and the Discount type. A promo with that Id but
        /// another type gives an empty list.
        /// </summary>
        public static List<Promo> GetDiscountPromos(int id, StoreDataContext db)
        {
            return db.Promos.Where(x => x.Id == id && x.TypeId == (int)PromoType.Discount).ToList();
        }

        /// <summary>
        /// Queues an emailed invoice as a BatchMessage row of type EmailInvoice, holding the
        /// invoice serialized to JSON. Nothing is queued when the customer's email is empty or
        /// lacks an @. Any exception, such as a missing Transactor, is caught and dropped, so a
        /// failed invoice never reaches the caller.
        /// </summary>
        public static void SaveInvoice(Journal journal, decimal balance, AppConfig config, StoreDataContext db)
        {
            try
            {
                if (string.IsNullOrEmpty(journal.Transactor.EmailAddress) || !journal.Transactor.EmailAddress.Contains("@"))
                    return;
                // Gross, Discount and Net totals are summed from these sales rows, while Amount is
                // taken from the journal itself.
                var sales = db.Sales.Where(x => x.JournalId == journal.JournalId).ToList();
                var invoice = new EmailInvoice
                {
                    Currency = "₦",
                    Receipt = journal.ReceiptNo,
                    Date = journal.Date,
                    Customer = journal.Transactor.FullName,
                    Address = journal.Transactor.Address,
                    Phone = journal.Transactor.MobileNo,
                    Email = journal.Transactor.EmailAddress,
                    Balance = balance,
                    Company = config.CompanyName,
                    CompanyAddress = config.Address,
                    CompanyPhone = config.PhoneNo,
                    CompanyEmail = config.EmailAddress,
                    CompanyWebsite = config.Website,
                    Items = sales.Select(item => new EmailInvoiceItem { Description = item.Description, Price = item.Price, Quantity = item.Quantity.ToString("N2").Replace(".00", ""), Total = item.Gross }).ToList(),
                    Payments = journal.Payments.Select(payment => new EmailInvoicePayment { Description = payment.Description, Amount = payment.Amount }).ToList(),
                    Gross = sales.Sum(x => x.Gross),
                    Discount = sales.Sum(x => x.Discount),
                    Net = sales.Sum(x => x.Net),
                    Amount = journal.Amount
                };
                // Both the queued row and any other pending changes on db are written by the
                // SubmitChanges call that follows.
                db.BatchMessages.InsertOnSubmit(new BatchMessage
                {
                    Date = Now,
                    Message = "",
                    Model = JsonConvert.SerializeObject(invoice),
                    TypeId = (int)BatchMessageType.EmailInvoice
                });
                db.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Allocates a stock-out quantity to the oldest stock-in margins of the same product, first
        /// in first out. It returns one Margin per stock-in it draws from. It changes its inputs:
        /// stock.StockOut is reduced and each used margin's StockOut is increased, so later calls
        /// sharing the margins list see what is already taken. Any exception, including a
        /// non-numeric entry in Tools.StockOutTypes, is caught, and the rows built so far are
        /// returned.
        /// </summary>
        public static List<Margin> GetMargins(StockTypes type, Margina stock, List<Margina> margins)
        {
            var stockMargins = new List<Margin>();
            try
            {
                // Only types whose numeric value appears in the comma-separated
                // Tools.StockOutTypes are allocated. Any other type returns an empty list.
                if (Tools.StockOutTypes.Split(',').Any(x => Convert.ToInt16(x) == (Int16)type))
                {
                    while (true)
                    {
                        // Picks the earliest-dated margin of this product with a positive Balance.
                        // The loop stops when none is left, even if part of the quantity is still
                        // unallocated.
                        var items = margins.Where(x => (x.ProductId == stock.ProductId) && (x.Balance > 0)).OrderBy(x => x.Date).Take(1);
                        if (items.Count() <= 0) break;
                        var margin = items.First();
                        // When this margin covers the rest, one row takes the whole remaining
                        // quantity and the loop ends. Example: wanting 10 from balances 4 at 50
                        // then 8 at 60 gives 4 at 50 through the else branch, then 6 at 60 here.
                        if (margin.Balance >= stock.StockOut)
                        {
                            var item = new Margin
                            {
                                StockInId = margin.MarginId,
                                StockId = stock.StockId,
                                StockIn = 0,
                                StockOut = stock.StockOut,
                                Cost = margin.Price,
                                ProductId = stock.ProductId,
                            };
                            // For a Purchase the allocated quantity is recorded as StockIn rather
                            // than StockOut.
                            if (type == StockTypes.Purchase)
                            {
                                item.StockIn = item.StockOut;
                                item.StockOut = 0;
                            }
                            stockMargins.Add(item);
                            margin.StockOut += stock.StockOut;
                            stock.StockOut = 0;
                            break;
                        }
                        else
                        {
                            var item = new Margin
                            {
                                StockInId = margin.MarginId,
                                StockId = stock.StockId,
                                StockIn = 0,
                                StockOut = margin.Balance,
                                Cost = margin.Price,
                                ProductId = stock.ProductId,
                            };
                            if (type == StockTypes.Purchase)
                            {
                                item.StockIn = item.StockOut;
                                item.StockOut = 0;
                            }
                            stockMargins.Add(item);
                            // The margin's whole balance is consumed and the remainder is carried
                            // into the next pass for the next oldest margin.
                            stock.StockOut -= margin.Balance;
                            margin.StockOut += margin.Balance;
                        }
                    }
                }
            }
            catch
            {
            }
            return stockMargins;
        }

        /// <summary>
        /// Fills StaffAnalysisItems with one row per day per staff member who is not disengaged.
        /// Before the days are listed, all rows for the latest stored day are deleted, so that day
        /// is recomputed along with every day in the range that has no rows. The 1800-second
        /// command timeout covers these long-running statements.
        /// </summary>
        public static void SummarizeStaffAnalysis(DateTime from, DateTime to)
        {
            var dc = DataContext;
            dc.CommandTimeout = 1800;
            // The lower bound is shifted back one day because the series starts at DATEADD(dd, rn,
            // @dt1) with rn from 1. This yields from..to inclusive, so from 1 Mar to 3 Mar gives
            // 1, 2 and 3 Mar. The four-way cross join of sys.objects only serves as a row-number
            // source large enough for any range.
            var dates = dc.ExecuteQuery<DateTime>(string.Format(@"
                IF ((SELECT COUNT(*) FROM StaffAnalysisItems) > 0)
                BEGIN
	                DELETE FROM StaffAnalysisItems
	                WHERE (CAST(Date AS date) = CAST((SELECT TOP (1) Date FROM StaffAnalysisItems ORDER BY Date DESC) AS date))
                END

                DECLARE @dt1 Datetime='{0:dd/MMM/yyy}'
                DECLARE @dt2 Datetime='{1:dd/MMM/yyy}'
                ;WITH ctedaterange 
                    AS (SELECT [rn]=Row_number() OVER(ORDER BY (SELECT NULL)) FROM sys.objects a 
                                CROSS JOIN sys.objects b 
                                CROSS JOIN sys.objects c 
                                CROSS JOIN sys.objects d) 
                SELECT Dateadd(dd, rn, @dt1) AS Date
                FROM   ctedaterange 
                WHERE  [rn] <= Datediff(dd, @dt1, @dt2) 
                AND Dateadd(dd, rn, @dt1) not in (SELECT cast(Date as date) FROM StaffAnalysisItems WHERE (Date BETWEEN @dt1 AND @dt2) group by date)",
                 from.AddDays(-1), to));
            // ToList reads every date before the first insert runs on the same data context. Each
            // day is then inserted with its own command.
            foreach (var day in dates.ToList())
            {
                // Each day runs from midnight to 23:59:00 inclusive through BETWEEN. UniqueKey is
                // the day as yyMMdd, a hyphen and the StaffId. TypeId columns map as 0 Posting, 1
                // Sales, 2 Presale, 3 Dispense, 4 Pick, 5 Check, 6 Meal, 7 MealServed, 8
                // MealPacked, 9 Clean and 10 Adjust. ISNULL turns a day with no scores into zero
                // counts and values.
                var sql = string.Format(@"DECLARE @sdate datetime = '{0:dd/MMM/yyy}';
                    DECLARE @edate datetime = '{1:dd/MMM/yyy 23:59}';
                    DECLARE @key varchar(20) = '{2:yyMMdd}';
                    INSERT INTO StaffAnalysisItems 
                        (StaffId, Date, UniqueKey, PostingCount, PostingValue, SalesCount, SalesValue, DispenseCount, DispenseValue, 
                         PresaleCount, PresaleValue, CheckCount, CheckValue, PickCount, PickValue, MealCount, MealValue, 
	                     MealServedCount, MealServedValue, MealPackedCount, MealPackedValue, CleanCount, CleanValue, AdjustCount, AdjustValue)
                    SELECT 
	                    StaffId,
	                    @sdate AS Date,
	                    @key + '-' + CAST(StaffId AS varchar) AS UniqueKey,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 0) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS PostingCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 0) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS PostingValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 1) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS SalesCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 1) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS SalesValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 3) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS DispenseCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 3) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS DispenseValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 2) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS PresaleCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 2) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS PresaleValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 5) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS CheckCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 5) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS CheckValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 4) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS PickCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 4) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS PickValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 6) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS MealCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 6) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS MealValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 7) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS MealServedCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 7) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS MealServedValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 8) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS MealPackedCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 8) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS MealPackedValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 9) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS CleanCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 9) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS CleanValue,
                        (SELECT ISNULL(SUM(Count),0) FROM vw_PreStaffScores WHERE (TypeId = 10) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS AdjustCount,
                        (SELECT ISNULL(SUM(Amount),0) FROM vw_PreStaffScores WHERE (TypeId = 10) AND (vw_PreStaffScores.StaffId = vw_Staffs.StaffId) AND (vw_PreStaffScores.Date BETWEEN @sdate AND @edate)) AS AdjustValue
                    FROM vw_Staffs WHERE Disengaged = 0", day.Date, day.Date, day);
                dc.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Returns 32 cryptographically random bytes as Base64, which is always 44 characters.
        /// </summary>
        public static string CreateSalt()
        {
            var rng = new RNGCryptoServiceProvider();
            var bytes = new byte[32];
            rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes);
        }
        
        /// <summary>
        /// Extension method that hashes the UTF-16 little-endian bytes of the string with SHA-256
        /// and returns the 32-byte digest as 44 Base64 characters. The same text encoded another
        /// way, such as UTF-8, would hash differently.
        /// </summary>
        public static string EncodeSHA256(this string Data)
        {
            var enc = new UnicodeEncoding();
            var bytes = enc.GetBytes(Data);
            var sha256 = new SHA256Managed();
            return Convert.ToBase64String(sha256.ComputeHash(bytes));
        }

        /// <summary>
        /// Returns the Base64 of the string's ASCII bytes, for example abc becomes YWJj. DecodeSHA1
        /// reverses it. Characters outside ASCII become question marks and cannot be recovered.
        /// </summary>
        public static string EncodeSHA1(string Data)
        {
            return Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes(Data));
        }

        /// <summary>
        /// Throws FormatException when Data is not valid Base64.
        /// </summary>
        public static string DecodeSHA1(string Data)
        {
            byte[] bytes = Convert.FromBase64String(Data);
            return ASCIIEncoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Returns true when the connection opens. When it does not, the exception from Open
        /// propagates, so this method never returns false.
        /// </summary>
        public static bool IsDBConnectionValid(string connectionString)
        {
            var cnn = new SqlConnection(connectionString);
            cnn.Open();
            cnn.Close();
            return true;
        }

        /// <summary>
        /// Counts both tables and views, since information_schema.tables lists both. Connection
        /// errors propagate to the caller.
        /// </summary>
        public static bool DatabaseEmpty(string connectionString)
        {
            var dc = new StoreDataContext(new SqlConnection(connectionString));
            var tables = dc.ExecuteQuery<string>("SELECT LOWER(TABLE_NAME) FROM information_schema.tables").ToList();
            return !tables.Any();
        }

        /// <summary>
        /// Returns true only when all six named tables exist, compared in lower case so the check
        /// ignores case. A missing table throws inside the try and, like a connection error, ends
        /// as false.
        /// </summary>
        public static bool ConnectionOk(string connectionString)
        {
            try
            {
                var dc = new StoreDataContext(connectionString);
                var tables = dc.ExecuteQuery<string>("SELECT LOWER(TABLE_NAME) FROM information_schema.tables").ToList();
                if (tables.Contains("appconfig") && tables.Contains("journals") && tables.Contains("ledgers")
                    && tables.Contains("stocks") && tables.Contains("stores") && tables.Contains("offices"))
                    return true;
                throw new InvalidOperationException("The selected database is not with the right schema!");
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool MasterConnectionOk()
        {
            try
            {
                // ToList never yields null, so this returns true whenever the query on
                // sys.assemblies succeeds, and false when it throws.
                var dc = new StoreDataContext(GetMasterConnection());
                var assemblies = dc.ExecuteQuery<string>("SELECT * FROM sys.assemblies").ToList();
                return assemblies != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns Invalid for an unknown user or a wrong password. A matching password goes
        /// through ValidateUser, which can still throw for an inactive or blocked account. With
        /// ApplyStreak on, a password longer than four characters whose last four parse as an int
        /// is retried without them. Example: mypass0123 checks mypass, then stores streak 123 both
        /// in the settings and in the caller's config.
        /// </summary>
        public static PasswordStatus UserIsValid(string username, string password, ref AppConfig config, out User user)
        {
            var dc = DataContext;
            IHashService hash = new HashService();
            user = dc.Users.FirstOrDefault(x => x.Username == username);
            if (user != null)
            {
                var pwd = new PasswordModel(user.Password, config.PasswordDaysToExpire, Now, hash);
                if (pwd.IsValid(password))
                {
                    return ValidateUser(user, pwd.Status, config);
                }
                else if (config.ApplyStreak && password.Length > 4)
                {
                    int streak;
                    if (int.TryParse(password.Substring(password.Length - 4), out streak))
                    {
                        var pwd2 = password.Substring(0, password.Length - 4);
                        if (pwd.IsValid(pwd2))
                        {
                            UpdateConfigSetting("Streak", streak);
                            config.Streak = streak;
                            return ValidateUser(user, pwd.Status, config);
                        }
                    }
                }
                return PasswordStatus.Invalid;
            }
            return PasswordStatus.Invalid;
        }
        /// <summary>
        /// Checks run in order and the first failure throws with its message. An Invalid status
        /// throws even though the password matched. A staff OutletId of zero allows login at any
        /// outlet.
        /// </summary>
        private static PasswordStatus ValidateUser(User user, PasswordStatus status, AppConfig config)
        {
            if (status == PasswordStatus.Invalid)
                throw new InvalidOperationException("Username and/or password is invalid, please try again");
            if (!user.Active)
                throw new InvalidOperationException("Your account not active");
            if (!user.Staff.Active)
                throw new InvalidOperationException("Your profile not active");
            if (user.Staff.Disengaged)
                throw new InvalidOperationException("You have been disengaged");
            if ((user.Staff.OutletId > 0) && (user.Staff.OutletId != config.OutletId))
                throw new InvalidOperationException("You are not authorized to login at this outlet, please contact the admin");
            return status;
        }

        public static bool CouponIdValid(string code)
        {
            // Reads .Value of the nullable result, so a null from ValidateCoupon throws
            // InvalidOperationException.
            return DataContext.ValidateCoupon(code).Value;
        }

        /// <summary>
        /// Matches the code regardless of case. Any failure, including no matching coupon, is
        /// rethrown as InvalidOperationException with a message for the user.
        /// </summary>
        public static Coupon GetCoupon(string code)
        {
            try
            {
                return DataContext.Coupons.First(x => x.Code.ToLower() == code.ToLower());
            }
            catch
            {
                throw new InvalidOperationException("the coupon code provided is invalid, please check and try again");
            }
        }

        public static AppConfig GetAppConfig()
        {
            // Reads the first AppConfig row and throws when the table is empty.
            return DataContext.AppConfigs.First();
        }

        /// <summary>
        /// Fixed payment-mode list with Ids 0 to 5, which the overload below matches against
        /// PaymentMode values cast to int.
        /// </summary>
        public static IEnumerable<ListItem> GetPaymentModes()
        {
            return new List<ListItem>
            {
                new ListItem { Id = 0, Description = "Cash" },
                new ListItem { Id = 1, Description = "Cheque" },
                new ListItem { Id = 2, Description = "POS Terminal" },
                new ListItem { Id = 3, Description = "Credit" },
                new ListItem { Id = 4, Description = "Bank Payment" },
                new ListItem { Id = 5, Description = "Web payment" },
            };
        }

        /// <summary>
        /// Results keep the order of the fixed list, not of the arguments. Values with no matching
        /// Id are ignored, and no arguments give an empty list.
        /// </summary>
        public static List<ListItem> GetPaymentModes(params PaymentMode[] paymentModes)
        {
            return GetPaymentModes().Where(x => paymentModes.Select(o => (int)o).Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Maps each StockId in the journal's vw_InventoryUnits rows to its Stock text.
        /// ToDictionary throws if a StockId appears twice.
        /// </summary>
        public static Dictionary<int, string> GetInventoryUnitDescription(int journalId)
        {
            return DataContext.ExecuteQuery<ListItem>(string.Format("SELECT StockId AS Id, Stock AS Description FROM vw_InventoryUnits WHERE JournalId = {0}", journalId))
                              .ToDictionary(x => x.Id, x => x.Description);
        }
    }
}
