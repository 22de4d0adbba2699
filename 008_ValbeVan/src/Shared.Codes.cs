/*
 * Helpers for a point-of-sale desktop app: database-name filtering, price rounding,
 * duplicate-payment checks, receipt and staff-score codes, dispensing and picking of sales, outlet
 * sync from the cloud, local file output, generated T-SQL scripts and fixed option lists for the
 * UI. Staff-score codes are built by GenarateStaffScoreCode and decoded by ReadStaffScoreCode,
 * which must rebuild the same permutation from GetSortKeys. DispenseReceipt either looks a sale up
 * by receipt number or decodes a code and passes it to ProcessSalesCode, which records a dispense
 * or inserts picks. Most database work goes through the shared DataContext and
 * GetGenericRepository, and changes are committed per call.
 */
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using Newtonsoft.Json;
using ValbeVan.Common.Extensions;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan
{
    public static partial class Shared
    {
        /// <summary>
        /// Returns the database_name of every row except the SQL Server system and report-server
        /// databases, in table order and with the original casing; the comparison is
        /// case-insensitive because each name is lowered first.
        /// </summary>
        public static List<string> GetDBNames(DataTable tbl)
        {
            List<string> list = new List<string>();
            foreach (DataRow dr in tbl.Rows)
            {
                if (dr["database_name"].ToString().ToLower() != "master"
                    && dr["database_name"].ToString().ToLower() != "tempdb"
                    && dr["database_name"].ToString().ToLower() != "msdb"
                    && dr["database_name"].ToString().ToLower() != "reportserver"
                    && dr["database_name"].ToString().ToLower() != "reportservertempdb"
                    && dr["database_name"].ToString().ToLower() != "model")
                {
                    list.Add(dr["database_name"].ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// Rounds up to the next multiple of rounding, e.g. price 1234.5 with rounding 50 gives
        /// ceil(24.69) = 25, so 1250; a non-positive rounding returns the price unchanged, which
        /// also avoids dividing by zero.
        /// </summary>
        public static decimal Round(decimal price, int rounding)
        {
            if (rounding <= 0)
            {
                return price;
            }
            // Ceiling moves toward positive infinity, so a negative price moves toward zero:
            // -1234.5 with 50 gives -24 * 50 = -1200.
            return Math.Ceiling(price / rounding) * rounding;
        }

        /// <summary>
        /// True when at least one deposit of this amount for this transactor exists from seven days
        /// before Now onward.
        /// </summary>
        public static bool CheckDeposit(decimal amount, int transactorId)
        {
            var count = DataContext.CheckDeposit(transactorId, amount, Now.AddDays(-7));

            return count > 0;
        }

        /// <summary>
        /// Same seven-day window as CheckDeposit, applied to payments.
        /// </summary>
        public static bool CheckPayment(decimal amount, int transactorId)
        {
            var count = DataContext.CheckPayment(transactorId, amount, Now.AddDays(-7));

            return count > 0;
        }

        /// <summary>
        /// Duplicate check for a bank deposit: true when any stored deposit on the same calendar
        /// day matches on one of six pairings of amount, customer, payer, reference and account.
        /// </summary>
        public static bool CheckBankDeposit(BankDeposit deposit)
        {
            // A null or empty reference becomes an empty string, and single quotes are removed
            // from a non-empty one.
            var reference = string.IsNullOrEmpty(deposit.Reference) ? string.Empty : deposit.Reference.Replace("'", string.Empty);
            var paidBy = deposit.PaidBy ?? string.Empty;

            // The numbered placeholders are filled from the trailing arguments in order, so {4} is
            // the cleaned reference and {5} the account; CAST to date makes only the day matter,
            // not the time.
            var result = DataContext.ExecuteQuery<int>(
                "SELECT COUNT(*) FROM BankDeposits "
                + "WHERE ((Amount = {0}) AND (CustomerId = {1}) AND (CAST(Date AS date) = CAST({2} AS date))) "
                + "OR ((Amount = {0}) AND (PaidBy = {3}) AND (CAST(Date AS date) = CAST({2} AS date))) "
                + "OR ((Amount = {0}) AND (Reference = {4}) AND (CAST(Date AS date) = CAST({2} AS date))) "
                + "OR ((Reference = {4}) AND (CustomerId = {1}) AND (CAST(Date AS date) = CAST({2} AS date))) "
                + "OR ((Reference = {4}) AND (AccountId = {5}) AND (CAST(Date AS date) = CAST({2} AS date))) "
                + "OR ((Reference = {4}) AND (PaidBy = {3}) AND (CAST(Date AS date) = CAST({2} AS date))) ",
                deposit.Amount, deposit.CustomerId, deposit.Date, paidBy, reference, deposit.AccountId);

            // COUNT(*) yields one row, so First always has a value to read.
            return result.First() > 0;
        }

        // Sort Keys Generators

        public static int[] GetSortKeys(int count, int key)
        {
            // Values are drawn from 11 to 88 inclusive, so count must be at most 78 or the loop
            // can never collect enough distinct values; the same key and count always give the
            // same permutation.
            Random rnd = new Random(key + count);   //we provide seed, so Random will produce reproducible result
            // Keyed by the random value and holding the insertion index, so reading Values in key
            // order gives the indices 0..count-1 shuffled.
            SortedDictionary<int, int> dict = new SortedDictionary<int, int>();

            int i = 0;
            while (i < count)
            {
                int j = rnd.Next(11, 89);
                // A repeated random value is skipped without advancing i, so each index gets
                // exactly one unique key.
                if (!dict.ContainsKey(j))
                {
                    dict.Add(j, i);
                    i++;
                }
            }

            return dict.Values.ToArray();
        }

        /// <summary>
        /// Packs type, count, amount and page into a digit string, scrambles it with a permutation
        /// seeded from id and length, and prefixes the id so ReadStaffScoreCode can rebuild the
        /// same permutation.
        /// </summary>
        public static string GenarateStaffScoreCode(StaffScoreType type, int count, decimal amount, int id, int page)
        {
            // Only the whole part of the amount is kept; 250.75 becomes 250.
            int am = (int)amount;

            // Layout is type, two-digit count, amount length, amount, two-digit page; type 1,
            // count 3, amount 250, page 1 gives "1" "03" "3" "250" "01" = "103325001". The decoder
            // reads type as one digit and amount length as one digit, and count and page must fit
            // their two-digit fields.
            string str = $"{(int)type}{count:00}{am.ToString().Length}{am}{page:00}";
            string newstr = string.Empty;

            // Position k of the output takes str[keys[k]], so the decoder writes each character
            // back to index keys[k].
            foreach (var i in GetSortKeys(str.Length, id))
            {
                newstr += str[i].ToString();
            }

            // The id's digit count goes first, e.g. id 42 gives "242" followed by the scrambled
            // digits; ids therefore have at most nine digits.
            return $"{id.ToString().Length}{id}{newstr}";
        }

        /// <summary>
        /// Reverses GenarateStaffScoreCode: reads the id, regenerates the permutation with the same
        /// length and id, unscrambles, then splits the fixed fields.
        /// </summary>
        public static StaffScoreItem ReadStaffScoreCode(string staffCode)
        {
            var idlen = Convert.ToInt16(staffCode.Substring(0, 1));
            var id = Convert.ToInt32(staffCode.Substring(1, idlen));
            var str = staffCode.Substring(1 + idlen);

            // The scrambled part has the same length as the original, so seed key + count and the
            // keys match the encoder's.
            int[] keys = GetSortKeys(str.Length, id);

            char[] chars = new char[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                // Inverse of the encoder's str[keys[k]] lookup: the character at scrambled
                // position i returns to position keys[i].
                chars[keys[i]] = str[i];
            }
            str = string.Join(string.Empty, chars);

            // The fourth character is the digit count of the amount, which sets where the amount
            // ends and the page begins; for "103325001" it is 3, so the amount is "250" and the
            // page "01".
            var alen = Convert.ToInt16(str.Substring(3, 1));

            return new StaffScoreItem()
            {
                PrintCode = staffCode,
                Code = str,
                Type = (StaffScoreType)Convert.ToInt16(str.Substring(0, 1)),
                Count = Convert.ToInt16(str.Substring(1, 2)),
                Amount = Convert.ToDecimal(str.Substring(4, alen)),
                Page = Convert.ToInt16(str.Substring(4 + alen)),
                Id = id
            };
        }

        /// <summary>
        /// With IsReceiptNo the argument is treated as a receipt number; otherwise it is decoded as
        /// a staff-score code and handled by ProcessSalesCode.
        /// </summary>
        public static void DispenseReceipt(string salesCode, int staffId, bool IsReceiptNo = false)
        {
            var db = DataContext;

            if (IsReceiptNo)
            {
                // Matches the receipt number case-insensitively and only among sales journals.
                var journal = db.Journals.Where(x => (x.ReceiptNo.ToLower() == salesCode.ToLower()) && (x.TypeId == (int)JournalTypes.Sales)).ToList();
                if (!journal.Any())
                {
                    throw new InvalidOperationException("Oops! The receipt entered is invalid, please check and try again!");
                }

                var rec = journal.First();

                // The picked check runs before the dispensed check, so a sale with both reports
                // the fraud message.
                if (rec.JournalAssists != null && rec.JournalAssists.Any(x => x.Type == StaffScoreType.Pick))
                {
                    throw new InvalidOperationException($"Fraud Alert! You can't dispensed an item that was picked\n");
                }

                if (rec.JournalAssists != null && rec.JournalAssists.Any(x => x.Type == StaffScoreType.Dispensed))
                {
                    // Names the staff member on the first existing Dispensed entry.
                    throw new InvalidOperationException($"Oops! Receipt already dispensed by \n{( rec.JournalAssists.First(x => x.Type == StaffScoreType.Dispensed)).Staff.FullName}\n");
                }

                // Records the dispense against the full sale: its total amount and the number of
                // its stock lines.
                rec.JournalAssists.Add(new JournalAssist()
                {
                    StaffId = staffId,
                    Amount = rec.Amount,
                    Count = rec.Stocks.Count(),
                    Date = Now,
                    Type = StaffScoreType.Dispensed,
                });

                // Nothing is stored until this commit; any throw above leaves the database
                // unchanged.
                db.SubmitChanges();
            }

            else
            {
                ProcessSalesCode(ReadStaffScoreCode(salesCode), staffId);
            }
        }

        /// <summary>
        /// Acts on a decoded code by its type: Invoice records a dispense on a sales journal,
        /// PreSales inserts picks for a whole invoice, and every other type throws.
        /// </summary>
        public static void ProcessSalesCode(StaffScoreItem score, int staffId)
        {
            var db = DataContext; var ds = GetGenericRepository();
            // Captured once so every entry made by this call shares one timestamp.
            var date = Now;

            switch (score.Type)
            {
                case StaffScoreType.Invoice:

                    // Here score.Id is the journal id carried in the code, and the journal must be
                    // a sale.
                    var journal = db.Journals.Where(x => x.JournalId == score.Id && x.TypeId == (int)JournalTypes.Sales).ToList();
                    if (!journal.Any())
                    {
                        throw new InvalidOperationException("Oops! The code entered is invalid, please check and try again!");
                    }

                    var rec = journal.First();

                    // Same guards as the receipt path in DispenseReceipt: a picked sale cannot be
                    // dispensed and a sale is dispensed only once.
                    if (rec.JournalAssists != null && rec.JournalAssists.Any(x => x.Type == StaffScoreType.Pick))
                    {
                        throw new InvalidOperationException($"Fraud Alert! You can't dispensed an item that was picked\n");
                    }

                    if (rec.JournalAssists != null && rec.JournalAssists.Any(x => x.Type == StaffScoreType.Dispensed))
                    {
                        throw new InvalidOperationException($"Oops! Receipt / Invoice already dispensed by \n{(rec.JournalAssists.First(x => x.Type == StaffScoreType.Dispensed)).Staff.FullName}\n");
                    }

                    rec.JournalAssists.Add(new JournalAssist()
                    {
                        StaffId = staffId,
                        Amount = rec.Amount,
                        Count = rec.Stocks.Count(),
                        Date = date,
                        Type = StaffScoreType.Dispensed,
                    });

                    db.SubmitChanges();
                    break;

                case StaffScoreType.PreSales:

                    // For PreSales the code's id names an invoice rather than a journal.
                    var invoice = ds.Get<InvoiceView>(SqlFactory.GetInvoice(score.Id));

                    if (invoice.Type != InvoiceTypes.PreSales)
                    {
                        throw new InvalidOperationException($"Presale type is expected not {invoice.Type.GetName()}");
                    }

                    // If any item is already fully picked, the whole invoice is refused.
                    if (ds.GetList<InvoiceItemView>(SqlFactory.GetInvoiceItems(invoice.Id)).Any(x => x.PickComplete))
                    {
                        throw new InvalidOperationException($"Oops! Receipt / Invoice already dispensed / picked by someone else\n");
                    }

                    // Adds one pick per invoice item for its full Stock quantity, taken from the
                    // first warehouse or, when none is returned, the first shop, stamped with the
                    // staff id and server time.
                    db.ExecuteCommand(
                        "INSERT INTO InvoiceItemPicks (ItemId, Quantity, StoreId, StaffId, Date) \n"
                        + $"SELECT Id, Stock, ISNULL(dbo.GetFirstWarehouse(), dbo.GetFirstShop()), {staffId}, GETDATE() "
                        + $"FROM vw_InvoiceItems WHERE InvoiceId = {invoice.Id} ORDER BY Description;");
                    break;

                case StaffScoreType.Dispensed:
                    throw new InvalidOperationException("This function has been disabled by the admin");

                case StaffScoreType.Pick:
                    throw new InvalidOperationException("Picking should be handled for the individual items");

                default:
                    throw new NotImplementedException("There is currently no provision for this kind of transaction");
            }
        }

        /// <summary>
        /// Turns a leading letter into its two-digit alphabet position, e.g. "E12345" gives
        /// "0512345"; any other first character just returns the input uppercased, and an empty
        /// string makes Substring throw.
        /// </summary>
        public static string ReceiptAlphaToNum(string receiptNo)
        {
            // Lowering first lets both "E" and "e" reach the same case.
            receiptNo = receiptNo.ToLower();

            var code = receiptNo.Substring(0, 1);
            switch (code)
            {
                case "a":
                    // Replace removes every occurrence of the letter, not only the leading one, so
                    // "a1a2" gives "0112".
                    return "01" + receiptNo.Replace(code, string.Empty);
                case "b":
                    return "02" + receiptNo.Replace(code, string.Empty);
                case "c":
                    return "03" + receiptNo.Replace(code, string.Empty);
                case "d":
                    return "04" + receiptNo.Replace(code, string.Empty);
                case "e":
                    return "05" + receiptNo.Replace(code, string.Empty);
                case "f":
                    return "06" + receiptNo.Replace(code, string.Empty);
                case "g":
                    return "07" + receiptNo.Replace(code, string.Empty);
                case "h":
                    return "08" + receiptNo.Replace(code, string.Empty);
                case "i":
                    return "09" + receiptNo.Replace(code, string.Empty);
                case "j":
                    return "10" + receiptNo.Replace(code, string.Empty);
                case "k":
                    return "11" + receiptNo.Replace(code, string.Empty);
                case "l":
                    return "12" + receiptNo.Replace(code, string.Empty);
                case "m":
                    return "13" + receiptNo.Replace(code, string.Empty);
                case "n":
                    return "14" + receiptNo.Replace(code, string.Empty);
                case "o":
                    return "15" + receiptNo.Replace(code, string.Empty);
                case "p":
                    return "16" + receiptNo.Replace(code, string.Empty);
                case "q":
                    return "17" + receiptNo.Replace(code, string.Empty);
                case "r":
                    return "18" + receiptNo.Replace(code, string.Empty);
                case "s":
                    return "19" + receiptNo.Replace(code, string.Empty);
                case "t":
                    return "20" + receiptNo.Replace(code, string.Empty);
                case "u":
                    return "21" + receiptNo.Replace(code, string.Empty);
                case "v":
                    return "22" + receiptNo.Replace(code, string.Empty);
                case "w":
                    return "23" + receiptNo.Replace(code, string.Empty);
                case "x":
                    return "24" + receiptNo.Replace(code, string.Empty);
                case "y":
                    return "25" + receiptNo.Replace(code, string.Empty);
                case "z":
                    return "26" + receiptNo.Replace(code, string.Empty);
                default:
                    return receiptNo.ToUpper();
            }
        }

        /// <summary>
        /// Inverse of ReceiptAlphaToNum: a leading "01" to "26" becomes the letter A to Z, e.g.
        /// "0512345" gives "E12345"; inputs shorter than two characters make Substring throw.
        /// </summary>
        public static string ReceiptNumToAlpha(string receiptNo)
        {
            receiptNo = receiptNo.ToLower();

            var code = receiptNo.Substring(0, 2);
            switch (code)
            {
                case "01":
                    // The rest keeps the lowercase from the ToLower above; only the default branch
                    // uppercases the whole string.
                    return "A" + receiptNo.Substring(2);
                case "02":
                    return "B" + receiptNo.Substring(2);
                case "03":
                    return "C" + receiptNo.Substring(2);
                case "04":
                    return "D" + receiptNo.Substring(2);
                case "05":
                    return "E" + receiptNo.Substring(2);
                case "06":
                    return "F" + receiptNo.Substring(2);
                case "07":
                    return "G" + receiptNo.Substring(2);
                case "08":
                    return "H" + receiptNo.Substring(2);
                case "09":
                    return "I" + receiptNo.Substring(2);
                case "10":
                    return "J" + receiptNo.Substring(2);
                case "11":
                    return "K" + receiptNo.Substring(2);
                case "12":
                    return "L" + receiptNo.Substring(2);
                case "13":
                    return "M" + receiptNo.Substring(2);
                case "14":
                    return "N" + receiptNo.Substring(2);
                case "15":
                    return "O" + receiptNo.Substring(2);
                case "16":
                    return "P" + receiptNo.Substring(2);
                case "17":
                    return "Q" + receiptNo.Substring(2);
                case "18":
                    return "R" + receiptNo.Substring(2);
                case "19":
                    return "S" + receiptNo.Substring(2);
                case "20":
                    return "T" + receiptNo.Substring(2);
                case "21":
                    return "U" + receiptNo.Substring(2);
                case "22":
                    return "V" + receiptNo.Substring(2);
                case "23":
                    return "W" + receiptNo.Substring(2);
                case "24":
                    return "X" + receiptNo.Substring(2);
                case "25":
                    return "Y" + receiptNo.Substring(2);
                case "26":
                    return "Z" + receiptNo.Substring(2);
                default:
                    return receiptNo.ToUpper();
            }
        }

        /// <summary>
        /// Passes straight through to the business API service for the given business id.
        /// </summary>
        public static async Task<ValbeVan.Common.Models.BusinessConnections> GetConnectionsFromCloud(string businessId)
        {
            return await GetBusinessApiService().GetConnections(businessId);
        }

        /// <summary>
        /// Brings the local Outlets table in line with the cloud list for the configured business:
        /// outlets whose id exists locally get the cloud name, new ones are inserted, and local
        /// outlets missing from the cloud are left alone.
        /// </summary>
        public static async Task SyncOutlets()
        {
            var localdb = DataContext;
            // Only the first AppConfig row supplies the business id.
            var config = localdb.AppConfigs.First();
            var cloudOutlets = await GetBusinessApiService().GetOutlets(config.BusinessId);
            var localIds = localdb.Outlets.Select(x => x.OutletId).ToList();

            var sql = string.Empty;
            var args = new List<object>();

            foreach (var x in cloudOutlets.Where(x => localIds.Contains(x.Id)))
            {
                // Triple braces print a literal placeholder, and args.Count is the next free
                // index, so the first update uses {0} and {1}, the next {2} and {3}; the values
                // must be added in the same order as their placeholders.
                sql += $"UPDATE Outlets SET Description = {{{args.Count}}} WHERE (OutletId = {{{args.Count + 1}}});\n ";
                args.Add(x.Name);
                args.Add(x.Id);
            }

            foreach (var x in cloudOutlets.Where(x => !localIds.Contains(x.Id)))
            {
                // Insert placeholders keep counting from where the updates stopped, with the id
                // before the name to match the column list.
                sql += $"INSERT INTO Outlets (OutletId, Description) VALUES ({{{args.Count}}}, {{{args.Count + 1}}});\n ";
                args.Add(x.Id);
                args.Add(x.Name);
            }



            // Skipped when the cloud list is empty so no empty command is sent.
            if (!string.IsNullOrEmpty(sql))
            {
                localdb.ExecuteCommand(sql, args.ToArray());
            }
        }

        /// <summary>
        /// Lives in the machine-wide common application data folder, while the products file goes
        /// to the user's Personal folder.
        /// </summary>
        private static string ConnectionFileName => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ValbeVan\conn.stf";
        private static string ProductsFileName => Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\ValbeVan\Products.csv";

        public static void WriteConnectionsToFile()
        {
            // Hands the saved ConnectionString setting to ConfigFile.Update; ConnectionFileName is
            // not used here.
            ConfigFile.Update(Properties.Settings.Default.ConnectionString);
        }

        /// <summary>
        /// Writes active products as "description,price" lines, overwriting any earlier file; any
        /// error is swallowed, so callers get no sign of failure.
        /// </summary>
        public static void WriteProductsToFile()
        {
            try
            {
                var products = DataContext.Products.Where(x => x.Active).ToList();
                if (!products.Any())
                {
                    return;
                }

                string path = ProductsFileName;
                // The folder is derived by removing the file name from the path and created when
                // missing.
                if (!Directory.Exists(path.Replace("\\Products.csv", string.Empty)))
                {
                    Directory.CreateDirectory(path.Replace("\\Products.csv", string.Empty));
                }

                using (StreamWriter writer = new StreamWriter(path))
                {
                    // Commas are removed from descriptions and from the N2 price, so 1234.5
                    // becomes "1,234.50" then "1234.50", keeping two fields per line.
                    writer.WriteLine(string.Join(Environment.NewLine, products.Select(product => product.Description.Replace(",", string.Empty) + "," + product.Price.ToString("N2").Replace(",", string.Empty))));
                }
            }

            catch { }
        }

        /// <summary>
        /// Always overwrites the file.
        /// </summary>
        public static void WriteToFile(StringBuilder builder, string filename)
        {
            WriteToFile(builder.ToString(), filename, false);
        }

        public static void WriteToFile(string str, string filename, bool append = false)
        {
            // With append false any existing file is replaced; WriteLine also adds a trailing
            // newline.
            using (StreamWriter writer = new StreamWriter(filename, append))
            {
                writer.WriteLine(str);
            }
        }

        public static bool GetConnectionsFileExist()
        {
            return File.Exists(ConnectionFileName);
        }

        /// <summary>
        /// DateTime.MinValue means the file is missing or its time could not be read.
        /// </summary>
        public static DateTime GetConnectionsFileModifiedDate()
        {
            try
            {
                string path = ConnectionFileName;
                return File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.MinValue;
            }

            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// A new generator is built on every access, with the current DataContext and repository.
        /// </summary>
        public static SyncSqlGenerator SyncGenerator => new SyncSqlGenerator(DataContext, GetGenericRepository());

        /// <summary>
        /// Builds a T-SQL batch that sets every stock level in a store to zero by posting
        /// offsetting movements; productFilter is appended raw after each store condition, so it
        /// must start with AND or be empty.
        /// </summary>
        public static string GetZeroStocksScript(int storeId, User user, string productFilter = "")
        {
            // A fresh GUID tags the EnteredBy of every row this batch inserts, so the later steps
            // can find just those rows.
            return $"declare @id varchar(50) = '{Guid.NewGuid()}';\n"
                + $"declare @storeid int = {storeId};\n"
                + "\n-- adjust for negative\n"
                + "\nINSERT INTO Stocks (ProductId, StaffId, EnteredBy, EnteredOn, StoreId, Price, PercentDiscount, StockIn, StockOut, TypeId)\n"
                + $"SELECT ProductId, {user.UserId} AS StaffId, @id AS EnteredBy, GETDATE() AS EnteredOn, @storeid AS StoreId, CostPrice, 0 AS PercentDiscount, ABS(Quantity) AS StockIn, 0 AS StockOut, {(int)StockTypes.StockAdjustment} AS TypeId\n"
                + $"FROM vw_StoreItems where Quantity < 0 AND StoreId = @storeid {productFilter}\n"
                + "\n-- adjust for positive\n"
                + "\nINSERT INTO Stocks (ProductId, StaffId, EnteredBy, EnteredOn, StoreId, Price, PercentDiscount, StockIn, StockOut, TypeId)\n"
                + $"SELECT ProductId, {user.UserId} AS StaffId, @id AS EnteredBy, GETDATE() AS EnteredOn, @storeid AS StoreId, CostPrice, 0 AS PercentDiscount, 0 AS StockIn, Quantity AS StockOut, {(int)StockTypes.AdjustOut} AS TypeId\n"
                + $"FROM vw_StoreItems where Quantity > 0 AND StoreId = @storeid {productFilter}\n"
                + "\n-- add stock adjustments\n"
                + "\nINSERT INTO StockAdjustments (StockId, Remarks, TypeId)\nSELECT StockId, 'All stocks turned to zero' AS Remarks, 0 AS typeid\nFROM Stocks WHERE EnteredBy = @id\n"
                + "\n-- normalize id\n"
                + "\nUPDATE Stocks SET EnteredBy = '" + user.Username?.Replace("'", "''") + "' WHERE EnteredBy = @id";
        }

        /// <summary>
        /// A streak counts only above 999, so 999 returns false and 1000 true.
        /// </summary>
        public static bool CheckStreak(int streak)
        {
            return streak > 999;
        }

        /// <summary>
        /// Deletes profiles listed by vw_StaleProfileIds, clearing the two tables that reference a
        /// profile before the PriceProfiles rows.
        /// </summary>
        public static string GetCleanUpProfilesScript()
        {
            return "DELETE FROM PriceProfileProducts WHERE (ProfileId IN (SELECT ProfileId FROM vw_StaleProfileIds));" 
                + "\nDELETE FROM RoomTypeProfilePrices WHERE (ProfileId IN (SELECT ProfileId FROM vw_StaleProfileIds));" 
                + "\nDELETE FROM PriceProfiles WHERE (ProfileId IN (SELECT ProfileId FROM vw_StaleProfileIds));";
        }

        /// <summary>
        /// Serializes data to JSON and posts it with a "key" header and a JSON content type;
        /// WebClient errors and non-success responses are thrown to the caller.
        /// </summary>
        public static void Post<TEntity>(string requestUrl, TEntity data)
        {
            using (var client = new WebClient())
            {
                client.Headers.Add("key", "YOUR_API_KEY");
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(requestUrl, JsonConvert.SerializeObject(data));                    
            }
        }

        public static bool TransferQueryExist(string transferNo)
        {
            // Matches Ref case-insensitively; true if any batch query has that reference.
            return DataContext.BatchQueries.Count(x => x.Ref.ToLower() == transferNo.ToLower()) > 0;
        }

        public static List<ListItem> GetPeriodOptions()
        {
            // Each Id is the length of the unit in days, so a count of units times Id gives a day
            // span.
            return new List<ListItem>() { 
                new ListItem() { Id = 1, Description = "Days" },  
                new ListItem() { Id = 7, Description = "Weeks" }, 
                new ListItem() { Id = 30, Description = "Months" },  
                new ListItem() { Id = 365, Description = "Years" },  
            };
        }

        public static List<ListItem> GetProductSelectModes()
        {
            return new List<ListItem>()
            {
                new ListItem() { Id = 0, Description = "All Products" },
                new ListItem() { Id = 1, Description = "Department" },
                new ListItem() { Id = 2, Description = "Category" },
                new ListItem() { Id = 3, Description = "Manufacturer" },
                new ListItem() { Id = 4, Description = "Selected Products" },
            };
        }

        /// <summary>
        /// Id 1 stands for 1.5 times; from 2 to 5 the Id equals the multiplier, and 0 means no
        /// exclusion.
        /// </summary>
        public static List<ListItem> GetProductExclusions()
        {
            return new List<ListItem>()
            {
                new ListItem() { Id = 0, Description = "None" },
                new ListItem() { Id = 1, Description = "1.5 x Consumption Rate" },
                new ListItem() { Id = 2, Description = "2 x Consumption Rate" },
                new ListItem() { Id = 3, Description = "3 x Consumption Rate" },
                new ListItem() { Id = 4, Description = "4 x Consumption Rate" },
                new ListItem() { Id = 5, Description = "5 x Consumption Rate" },
            };
        }

        public static List<ListItem> GetProductImpactOptions()
        {
            // Listed best first; Id 0 with "-" means no rating.
            return new List<ListItem>()
            {
                new ListItem() { Id = 3, Description = "High Performing" },
                new ListItem() { Id = 2, Description = "Medium Performing" },
                new ListItem() { Id = 1, Description = "Low Performing" },
                new ListItem() { Id = 0, Description = "-" }
            };
        }

        public static List<ListItem> GetProductDemandOptions()
        {
            return new List<ListItem>()
            {
                new ListItem() { Id = 3, Description = "Stable" },
                new ListItem() { Id = 2, Description = "Moderate" },
                new ListItem() { Id = 1, Description = "Unstable" },
                new ListItem() { Id = 0, Description = "-" }
            };
        }

        public static void UpdateReorderSettings(int threshold, int reorderPeriod, int orderPeriod, DateTime endDate)
        {
            // Has no WHERE clause, so every AppConfig row is updated; the end date is written as
            // day, abbreviated month name in the current culture, and year.
            DataContext.ExecuteCommand($"UPDATE AppConfig SET ReorderThreshold = {threshold}, ReorderSaferPeriod = {reorderPeriod}, OrderPeriod = {orderPeriod}, ReorderEndDate = '{endDate:dd-MMM-yyy}'");
        }
    }
}
