/*
 * Static helpers on the Shared class that build pick lists of ListItem values, format dates and
 * amounts, and read or write the database through DataContext or a generic repository. Login codes
 * are an HMAC over the username, password and the next day's date. GenerateAuthBarcode prints such
 * a code as a barcode, and LoginWithCode turns a scanned code back into a user by recomputing the
 * code for every user. Merge, Amortize and SavePromo change stored records, and CheckDateTime and
 * CheckPaymentRef throw InvalidOperationException to block an action. The methods read the class
 * members DataContext, Now and SecretKey and otherwise call one another only through the
 * login-code chain.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using ValbeVan.Permit;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using Gender = ValbeVan.Entities.Gender;

namespace ValbeVan
{
    public static partial class Shared
    {
        public static List<ListItem> GetOrderRecipients()
        {
            // Suppliers get GroupId 0 and outlets GroupId 1, so after the sort by description a
            // caller can still tell the two kinds apart.
            var recipients = new List<ListItem>();
            // Skip(1) drops the first supplier returned. Id 17 is filtered out here so it appears
            // only once, as the fixed first entry added below.
            recipients.AddRange(Repository.Report.GetSuppliers("All Suppliers").Skip(1).Where(x => x.Id != 17).Select(x => new ListItem { Id = x.Id, Description = x.Description.ToUpper(), GroupId = 0 }));
            // The " Outlet" suffix is added before ToUpper, so an outlet named "Main" is listed as
            // "MAIN OUTLET".
            recipients.AddRange(Repository.Report.GetOutlets().Skip(1).Select(x => new ListItem { Id = x.Id, Description = (x.Description + " Outlet").ToUpper(), GroupId = 1 }));

            var results = recipients.OrderBy(x => x.Description)
                .ToList();
            // Inserted after sorting so "OPEN MARKET" always stays at index 0, whatever the
            // alphabetical order of the other names.
            results.Insert(0, new ListItem { Id = 17, Description = "OPEN MARKET", GroupId = 0 });

            return results;
        }

        public static string GetDateRangeDescription(DateTime from, DateTime to)
        {
            // Repeats only the parts that differ: the same month gives "between dd & dd MMM yyyy",
            // the same year gives "between dd MMM & dd MMM yyyy", and different years print both
            // full dates. The "yyy" specifier pads the year to at least three digits, so a
            // four-digit year prints in full.
            if ((from.Month == to.Month) && (from.Year == to.Year))
                return string.Format("between {0:dd} & {1:dd MMM yyy}", from, to);
            else if (from.Year == to.Year)
                return string.Format("between {0:dd MMM} & {1:dd MMM yyy}", from, to);
            else
                return string.Format("between {0:dd MMM yyy} & {1:dd MMM yyy}", from, to);
        }

        public static void DeleteDirectory(string target_dir)
        {
            // Both listings are taken before anything is deleted, so the loops work on fixed
            // arrays.
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                // Clearing attributes such as read-only first lets File.Delete remove the file
                // instead of failing with an access error.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                // Depth-first recursion empties each subdirectory before it is removed. Any IO
                // failure propagates and leaves the tree partly deleted.
                DeleteDirectory(dir);
            }

            // A non-recursive delete works here only because both loops above have already emptied
            // the directory.
            Directory.Delete(target_dir, false);
        }

        public static List<Gender> GetGenders()
        {
            // Materialises the whole Genders table into a list.
            return DataContext.Genders.ToList();
        }

        public static List<ListItem> GetIdTypes()
        {
            // The Ids are the stored values of the id type, with 0 meaning "None".
            return new ListItem[]
            {
                new ListItem {Id = 0, Description = "None"},
                new ListItem {Id = 1, Description = "Passport"},
                new ListItem {Id = 2, Description = "Driver's License"},
                new ListItem {Id = 3, Description = "National Id"},
                new ListItem {Id = 4, Description = "Voter's Id"},
                new ListItem {Id = 5, Description = "Company Id"},
                new ListItem {Id = 6, Description = "Other"}
            }.ToList();
        }

        public static ProductView GetProduct(string barcode)
        {
            var repo = GetGenericRepository();
            // The barcode is handed to SqlFactory to build the query, and the repository maps the
            // first result to a ProductView.
            return repo.Get<ProductView>(SqlFactory.GetProductScript(barcode));
        }

        public static string CSVSafe(object str)
        {
            // Only removes commas, so "1,250" becomes "1250". No quoting is added, and a null
            // argument throws NullReferenceException from ToString.
            return str.ToString().Replace(",", "");
        }

        public static List<ListItem> GetLocalBackupIntervals()
        {
            // Each Id is the interval in minutes, matching its label.
            return new List<ListItem>
            {
                new ListItem(5, "Every 5 minutes"),
                new ListItem(10, "Every 10 minutes"),
                new ListItem(15, "Every 15 minutes"),
                new ListItem(30, "Every 30 minutes"),
                new ListItem(60, "Every hour"),
            };
        }

        public static List<ListItem> GetCloudBackupIntervals()
        {
            // Each Id is the interval in hours, from 1 to 12.
            return new List<ListItem>
            {
                new ListItem(1, "Every hour"),
                new ListItem(2, "Every 2 hours"),
                new ListItem(3, "Every 3 hours"),
                new ListItem(4, "Every 4 hours"),
                new ListItem(5, "Every 5 hours"),
                new ListItem(6, "Every 6 hours"),
                new ListItem(7, "Every 7 hours"),
                new ListItem(8, "Every 8 hours"),
                new ListItem(9, "Every 9 hours"),
                new ListItem(10, "Every 10 hours"),
                new ListItem(11, "Every 11 hours"),
                new ListItem(12, "Every 12 hours"),
            };
        }

        public static List<ListItem> GetAvailableDrives()
        {
            var drives = new List<ListItem>();

            try
            {
                // The outer try covers a failure while listing the drives, and the method then
                // returns whatever it collected so far, possibly an empty list.
                foreach (var drive in DriveInfo.GetDrives())
                {
                    // Only fixed disks that are ready are offered, so removable, network and
                    // optical drives and drives without media are skipped.
                    if (drive.DriveType != DriveType.Fixed)
                        continue;
                    if (!drive.IsReady)
                        continue;

                    try
                    {
                        // Reading drive properties inside this inner try means a drive that throws
                        // when queried is left out while the others are still listed.
                        var available = drive.AvailableFreeSpace;
                        var letter = drive.Name.Substring(0, 1).ToUpper();

                        // The Id is the character code of the upper-cased drive letter, so "C:\"
                        // gives Id 67 and the label "Drive C: (volume label)".
                        drives.Add(new ListItem((int)letter[0], "Drive " + letter + ": (" + drive.VolumeLabel + ")"));
                    }
                    catch 
                    {
                        //Ignore add 
                    }

                    
                }
            }
            catch 
            {
            }

            return drives;
        }

        public static string TimeAgo(DateTime dateTime)
        {
            // A date in the future gives a negative span, which falls into the first branch.
            var span = DateTime.Now.Subtract(dateTime);

            // Time span
            if (span <= TimeSpan.FromSeconds(60))
            {
                // span.Seconds is the seconds part of the span, from 0 to 59, not the total number
                // of seconds.
                return string.Format("{0} seconds ago", span.Seconds);
            }
            else if (span <= TimeSpan.FromMinutes(60))
            {
                if (span.Minutes <= 1)
                    return "about a minute ago";

                // Uses the minutes part, so a 45-minute span gives "about 45 minutes ago".
                return string.Format("about {0} minutes ago", span.Minutes);
            }
            else if (span <= TimeSpan.FromHours(24))
            {
                if (span.Hours <= 1)
                    return "about an hour ago";

                // A 90-minute span has Hours = 1 and reads "about an hour ago", and a 5-hour span
                // reads "about 5 hours ago".
                return string.Format("about {0} hours ago", span.Hours);
            }
            else if (span <= TimeSpan.FromDays(30))
            {
                if (span.Days <= 1)
                    return "yesterday";

                // A span of 1 day and some hours reads "yesterday", and a span of 10 days reads
                // "about 10 days ago".
                return string.Format("about {0} days ago", span.Days);
            }
            else if (span <= TimeSpan.FromDays(365))
            {
                if (span.Days <= 30)
                    return "about a month ago";

                // Months are counted as 30-day blocks with integer division, so a span of 100 days
                // gives 100 / 30 = 3, which reads "about 3 months ago".
                return string.Format("about {0} months ago", span.Days / 30);
            }
            else
            {
                if (span.Days <= 365)
                    return "about a year ago";

                // Years are counted as 365-day blocks with integer division, so a span of 800 days
                // gives 2.
                return string.Format("about {0} years ago", span.Days / 365);
            }
        }

        public static List<ListItem> GetSortTypes()
        {
            // The list order is the order shown to the user, and each Id is the sort code. That is
            // why the Ids are not in sequence.
            return new List<ListItem>
            {
                new ListItem(0, "Description Ascending"),
                new ListItem(1, "Description Descending"),
                new ListItem(4, "Price Ascending"),
                new ListItem(5, "Price Descending"),
                new ListItem(2, "Quantity Ascending"),
                new ListItem(3, "Quantity Descending"),
                new ListItem(6, "Total Quantity Ascending"),
                new ListItem(7, "Total Quantity Descending"),
            };
        }

        public static decimal CleanUpForChart(decimal totalCost)
        {
            // Expresses an amount in thousands with two decimals, so 123456 becomes 123.46.
            return Math.Round((totalCost / 1000), 2);
        }

        public static int GetLayawyProfileId(int layAwayId)
        {
            // The int id is formatted straight into the query text. First throws
            // InvalidOperationException when no layaway has that id.
            return DataContext.ExecuteQuery<int>($"SELECT ProfileId FROM LayAways WHERE LayAwayId = {layAwayId}").First();

        }

        public static string ConvertImageTo64String(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                // The bitmap is always re-encoded as JPEG, whatever format it came from.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static Stream Convert64StringToStream(string base64String)
        {
            var jpegBytes = Convert.FromBase64String(base64String);
            // The stream is left open and returned to the caller.
            return new MemoryStream(jpegBytes, 0, jpegBytes.Length);
        }

        public static Image Convert64StringToImage(string base64String)
        {
            // The stream is not disposed here, because Image.FromStream needs its stream for as
            // long as the image is used. The true argument turns on embedded colour management.
            return Image.FromStream(Convert64StringToStream(base64String), true);
        }

        public static string GenerateLoginCode(string username, string password)
        {
            // The expiry is tomorrow's date at midnight, so every call made on the same day
            // returns the same code, and the code changes from one day to the next.
            var input = $"{username}|{password}";
            return GenerateLoginCode(input, Now.Date.AddDays(1));
        }

        public static string GenerateLoginCode(string input, DateTime expiryDate)
        {
            // Keyed with SecretKey, so only code holding the same key produces matching values.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SecretKey.ToString())))
            {
                // The expiry is added to the hashed text as a UTC file time, so the same input
                // with a different expiry date gives an unrelated hash.
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes($"{input}|{expiryDate.ToFileTimeUtc()}"));
                // The first 8 bytes of the 32-byte hash are read as an unsigned 64-bit integer, in
                // the machine's byte order, and printed as a decimal string of up to 20 digits.
                return BitConverter.ToUInt64(hash, 0).ToString();
            }
        }

        public static bool ValidationLoginCode(string code, string input, DateTime expiryDate)
        {
            // Valid only when the expiry date matches the one used to make the code, because the
            // expiry is part of the hashed text.
            return (code == GenerateLoginCode(input, expiryDate));
        }

        public static void GenerateAuthBarcode(string username, string password, Printer printer, string printerName, short pageWidth = 0)
        {
            // The barcode encodes the same daily code that LoginWithCode rebuilds, so a printed
            // barcode stops matching once the next day's code is in use.
            var barcode = new Bitmap(GenerateBarcode(GenerateLoginCode(username, password)));
            
            // Only Receipt and Barcode print; any other printer value does nothing.
            if (printer == Printer.Receipt)
            {
                // "".Split(',') returns a one-element array, so the Select produces exactly one
                // ReportData row for the report.
                using (var document = new ReportDocument("LoginCode80", "".Split(',').Select(x => new ReportData {Username = username, BarcodeImage = ImageToByte(barcode)})))
                {
                    document.Action = PrintMode.Print;
                    document.Orientation = PrintOrientations.Portrait;
                    document.Size = PrintSize.A4;
                    document.PrinterName = printerName;
                    document.PageWidth = pageWidth;
                    document.Print();
                }
            }
            else if (printer == Printer.Barcode)
            {
                using (var document = new BarcodeDocument())
                {
                    // The label printer path prints a single copy with the username as the product
                    // text and a fixed page width of 24. The pageWidth argument is used only on
                    // the receipt path.
                    document.Pagewidth = 24;
                    document.BarcodeData = barcode;
                    document.Data = new BarcodeData { Product = username };
                    document.Copies = 1;
                    document.PrinterName = printerName;
                    document.PrintMode = BarcodePrintMode.Print;
                    document.Print();
                }
            }
        }

        public static User LoginWithCode(string barcode)
        {
            // Computes the code for every user and looks the scanned value up. ToDictionary throws
            // ArgumentException when two users share the same username and password, and the
            // indexer throws KeyNotFoundException when no user matches.
            var userId = DataContext.UserViews.ToDictionary(x => GenerateLoginCode(x.Username, x.Password), y => y.UserId)[barcode];

            return GetUser(userId);
        }

        public static decimal GetPercentProfit(decimal net, decimal cost)
        {
            // A zero or negative cost is reported as 100 percent, which also avoids dividing by
            // zero.
            if (cost <= 0)
                return 100m;

            // Profit is given as a percentage of cost: a net of 150 on a cost of 100 gives (1.5 -
            // 1) * 100 = 50.
            return ((net / cost) - 1) * 100;
        }

        public static void Merge(List<TransactorView> models, TransactorView model)
        {
            var data = DataContext;

            // The whole merge is refused when any selected record has TransactorId below 18, which
            // the message describes as system records.
            if (models.Any(x => x.TransactorId < 18))
                throw new InvalidOperationException("One or more of the select person belongs to the system and therefore cannot be merged");

            // The target is removed from the list so it is not deleted along with the records
            // being merged into it.
            models = models.Where(x => x.TransactorId != model.TransactorId).ToList();

            var universalId = $"{model.UniversalId}".Replace("'", "''");
            // Each UniversalId is wrapped in single quotes with any embedded quotes doubled,
            // giving a list such as 'a','b' for the IN clause.
            var universalIds = string.Join(",", models.Select(x => "'" + $"{x.UniversalId}".Replace("'", "''") + "'"));
            // A subquery text rather than a list of numbers, so each statement below works out the
            // local ids from Transactors at the moment it runs.
            var ids = "SELECT TransactorId FROM Transactors WHERE UniversalId IN (" + universalIds + ")";

            //Staffs
            var staffCountSql = "SELECT COUNT(*) FROM Staffs WHERE StaffId IN (" + ids + ")";
            var cnt = data.ExecuteQuery<int>(staffCountSql).First();
            // Merging stops before anything is written if any record to be merged is a staff
            // member.
            if (cnt > 0)
                throw new InvalidOperationException("One or more selected persons is a staff, merging a staff is not supported");

            //Update Fks to use the new universalId
            var sql = @"
	UPDATE Consultations SET PatientId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE PatientId IN (" + ids + @"); 
	DELETE FROM Patients WHERE PatientId IN (" + ids + @");
	DELETE FROM Guests WHERE Id IN (" + ids + @");
	UPDATE Coupons SET CustomerId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE CustomerId IN (" + ids + @"); 
	UPDATE PaymentPlans SET CustomerId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE CustomerId IN (" + ids + @"); 
	UPDATE ReservedRooms SET GuestId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE GuestId IN (" + ids + @"); 
	DELETE FROM Customers WHERE CustomerId IN (" + ids + @");
	UPDATE SupplierOrders SET SupplierId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE SupplierId IN (" + ids + @");
	DELETE FROM SupplierProducts WHERE SupplierId IN (" + ids + @");
	DELETE FROM Suppliers WHERE SupplierId IN (" + ids + @");
	UPDATE Incentives SET TransactorId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE TransactorId IN (" + ids + @");
	DELETE FROM TransactorTags WHERE TransactorId IN (" + ids + @");
	UPDATE Journals SET TransactorId = dbo.GetLocalTransactorId('" + universalId + @"') WHERE TransactorId IN (" + ids + @");
	DELETE FROM Transactors WHERE UniversalId IN (" + universalIds + ");";

            // The statements are wrapped by SqlFactory.WrapSqlTryBlock and run as one command.
            data.ExecuteCommand(SqlFactory.WrapSqlTryBlock(sql));
            // The same SQL text is passed to SyncGenerator.Generate together with the target and
            // the merged records.
            SyncGenerator.Generate(model, models, sql);
        }

        public static void CheckDateTime()
        {
            // Compares the local clock with the Now member of the class.
            CheckDateTime(DateTime.Now, Now);
        }

        public static void CheckDateTime(DateTime systemDate, DateTime serverDate)
        {
            // The difference counts in either direction, so a clock that is more than 15 minutes
            // fast or slow both throw.
            if (Math.Abs((systemDate - serverDate).TotalMinutes) > 15)
                throw new InvalidOperationException($"System date appears to be invalid,\n\n" +
                                                    $"System time: {DateTime.Now:ddd dd/MMM/yyy HH:mm:ss}\n" +
                                                    $"Server time: {serverDate:ddd dd/MMM/yyy HH:mm:ss}\n\n" +
                                                    $"Please correct the time to continue.");
        }

        public static void CheckPaymentRef(PaymentModel payment, int limit)
        {
            // The {0} and {1} placeholders are left for ExecuteQuery to fill with parameter
            // values. The type id and the limit are written straight into the text.
            string GetSql()
            {
                var sql = new StringBuilder();
                sql.Append($"SELECT COUNT(*) FROM Payments WHERE (TypeId = {(int)payment.Type}) ");
                // When a gateway reference is present, a match on either reference counts as a
                // duplicate.
                if (!string.IsNullOrWhiteSpace(payment.GatewayRef))
                    sql.Append("AND ((Ref = {0}) OR (GatewayRef = {1})) ");
                else
                    sql.Append("AND (Ref = {0}) ");
                
                // Subtracting a number from GETDATE() in SQL Server subtracts days, so a limit of
                // 30 checks payments dated within the last 30 days.
                sql.Append($"AND (Date > GETDATE()-{limit})");

                return sql.ToString();
            }
            
            // The check runs only when the limit is positive and the payment was not created
            // automatically. Null references are passed as empty strings, and {1} is simply unused
            // when there is no gateway reference.
            if ((limit > 0) && (payment.IsAuto == false))
                if (DataContext.ExecuteQuery<int>(GetSql(), payment.Ref ?? "", payment.GatewayRef ?? "").First() > 0)
                    throw new InvalidOperationException("A payment with the reference " + payment.Ref + " already exists\nplease check the reference.");
        }

        public static void Amortize()
        {
            var data = DataContext;

            // Selects schedule lines that are due, not yet posted (JournalId is null) and belong
            // to an approved amortization, oldest first.
            var scheds = data.ExecuteQuery<AmortizationSchedule>(@"
                SELECT S.* FROM AmortizationSchedules AS S 
                INNER JOIN Amortizations AS A ON S.AmortizationId = A.Id
                WHERE (Date <= GETDATE()) AND (JournalId IS NULL) AND A.Approved = 1
                ORDER BY Date").ToList();

            // One timestamp is taken for the whole run, so every journal created here has the same
            // EnteredOn.
            var curdate = Now;
            foreach (var schedule in scheds)
            {
                // The parent journal's type decides the remarks, the journal type and whether an
                // expense line is added.
                var isDepriciation = (schedule.Amortization.Journal.Type == JournalTypes.Depriciation);
                var journal = new Journal
                {
                    StaffId = schedule.Amortization.Journal.StaffId,
                    ReceiptNo = schedule.Amortization.Journal.ReceiptNo,
                    EnteredBy = schedule.Amortization.Journal.EnteredBy,
                    EnteredOn = curdate,
                    Date = schedule.Date,
                    TransactorId = schedule.Amortization.Journal.TransactorId,
                    PointOfSaleId = schedule.Amortization.Journal.PointOfSaleId,
                    OutletId = schedule.Amortization.Journal.OutletId,
                    Remarks = (isDepriciation ? schedule.Amortization.Journal.Remarks : "Depreciation on " + schedule.Amortization.Journal.Asset.Description),
                    TypeId = (isDepriciation ) ?  (int) JournalTypes.UpdateLedger : (int)JournalTypes.Expensing
                };

                // The two ledgers post the same amount as a debit and a credit, so each journal
                // created here balances.
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = schedule.Amortization.DebitId,
                    Credit = 0,
                    Debit = schedule.Amount,
                });

                journal.Ledgers.Add(new Ledger
                {
                    AccountId = schedule.Amortization.CreditId,
                    Credit = schedule.Amount,
                    Debit = 0,
                });

                if (schedule.Amortization.Journal.Type == JournalTypes.Depriciation)
                {
                    // Throws and ends the run when the item is missing. Schedules already handled
                    // in earlier iterations stay posted.
                    var item = data.AccountItems.FirstOrDefault(x => x.ItemId == schedule.Amortization.ItemId) ??
                               throw new InvalidOperationException("The attached item could not be foound");
                    journal.Expenses.Add(new Expense
                    {
                        ItemId = item.ItemId,
                        Cost = schedule.Amount,
                        Quantity = 1
                    });
                }
                
                data.Journals.InsertOnSubmit(journal);
                // Submitted first so the new journal gets its JournalId, which is then stored on
                // the schedule and saved in a second submit. A linked schedule is excluded from
                // the next run by the JournalId IS NULL filter.
                data.SubmitChanges();

                schedule.JournalId = journal.JournalId;
                data.SubmitChanges();
            }
        }

        public static decimal CalculateSalesTax(bool taxable, TaxCalculationModes taxMode, decimal taxRate, decimal amount)
        {
            // Nothing is charged when the item is not taxable or the rate is zero or negative,
            // whatever the mode.
            if (taxable == false)
                return 0;

            if (taxRate <= 0)
                return 0;

            if (taxMode == TaxCalculationModes.Normal) 
                return amount - ((amount * 100m) / (100m + (taxRate)));
            
            if (taxMode == TaxCalculationModes.Inclusive)
                return Math.Round((amount * taxRate / 100), 2);

            return 0;
        }

        public static void ResetDBKeys()
        {
            // Removes every row in Consents.
            DataContext.ExecuteCommand("DELETE FROM Consents");
        }

        public static decimal GetLoyaltyBalance(int id, decimal newamount)
        {
            // FirstOrDefault gives 0 when the customer has no balance row, so the result is then
            // just newamount.
            return DataContext.ExecuteQuery<decimal>($"SELECT Balance FROM vw_UniversalBalances WHERE (CustomerId = {id})").FirstOrDefault()
                   + newamount;
        }

        public static string GetReportTitle(string title, DateTime? from, DateTime? to)
        {
            // The whole title is upper-cased: a missing end date adds " TILL DATE", and a missing
            // start date leaves out the "from" part.
            return (title + (!from.HasValue ? "" : $" from {from:dd-MMM-yyy}") + (!to.HasValue ? $" till date" : $" to {to:dd-MMM-yyy}")).ToUpper();
        }

        public static List<ListItem> GetIntegratedOutlets(string emptyLabel = "All Outlets")
        {
            // Each outlet's Id is 0 and its real identifier is in Key, so callers have to tell
            // outlets apart by Key. Tags holds the lower-cased name for searching.
            var outlets = DataContext.ExecuteQuery<ListItem>("SELECT 0 AS Id, Id AS [Key], UPPER(Description) AS Description, LOWER(Description) AS Tags FROM vw_IntegratedOutlets ORDER BY Description").ToList();
            // The empty-label entry also has Id 0 and is always placed first.
            outlets.Insert(0, new ListItem(0, emptyLabel));
            return outlets;

        }

        public static List<SupplierModel> SearchSuppliers(string query)
        {
            // The query is passed as parameter {0} wrapped in % signs, so it matches anywhere in
            // Tags. Transactors with ids up to 17 are excluded.
            return DataContext.ExecuteQuery<SupplierModel>(
                @"SELECT vw_TransactorAccounts.TransactorId AS Id, Suppliers.Rep, vw_TransactorAccounts.FullName AS Description, 
                    vw_TransactorAccounts.TotalCredit, vw_TransactorAccounts.TotalDebit, vw_TransactorAccounts.Balance 
                    FROM vw_TransactorAccounts INNER JOIN Suppliers ON vw_TransactorAccounts.TransactorId = Suppliers.SupplierId 
                    WHERE (vw_TransactorAccounts.TransactorId > 17) AND (vw_TransactorAccounts.Tags LIKE {0})
                    ORDER BY vw_TransactorAccounts.FullName", "%" + query + "%").ToList();

        }

        public static IEnumerable<TransactorView> SearchTransactorsForPosting(string query)
        {
            // Returns at most 250 rows. TransactorId 2 is kept even though the rest of the range
            // starts above 7.
            return DataContext.ExecuteQuery<TransactorView>(
                "SELECT Top(250) * FROM vw_Transactors WHERE ((TransactorId > 7) OR (TransactorId = 2)) AND (Tags LIKE {0}) ORDER BY FullName", "%" + query + "%");
        }


        public static List<ListItem> GetQuantityFilter(IEnumerable<ListItem> items, string defaultDescription = "All Stocks")
        {
            // The first entry, with Id -2, stands for no quantity filter.
            var filters = new List<ListItem>{new ListItem(-2, defaultDescription)};
            // Each input item gives three entries with the same Id, marked -1, 0 or 1 with the
            // matching operator. Two items produce 1 + 6 = 7 entries.
            filters.AddRange(items.SelectMany(item => new []
            {
                new ListItem(item.Id, item.Description + " <", -1, item.Key, "<"),
                new ListItem(item.Id, item.Description + " =", 0, item.Key, "="),
                new ListItem(item.Id, item.Description + " >", 1, item.Key, ">"), 
            }));

            return filters;
        }

        public static List<ListItem> GetProductSelectList(ProductSelectMode selectionMode, Repository.Products rep, bool fetchProducts = false)
        {
            switch (selectionMode)
            {
                case ProductSelectMode.All:
                    // All and Product without fetchProducts return a single placeholder with Id 0
                    // instead of reading the repository.
                    return new[] {new ListItem(0, "All Products")}.ToList();

                case ProductSelectMode.Department:
                    return rep.GetDepartmentsAsListItems();

                case ProductSelectMode.Category:
                    return rep.GetCategoriesAsListItems();

                case ProductSelectMode.Manufacturer:
                    return rep.GetManufacturersAsListItems();

                case ProductSelectMode.Brand:
                    return rep.GetBrandsAsListItems();

                case ProductSelectMode.Product:
                    return (fetchProducts ? rep.GetProductsAsListItems() : new []{new ListItem(0, "Selected Products")}.ToList());

                default:
                    // Any other mode gives an empty list.
                    return new List<ListItem>();
            }
        }

        public static List<ListItem> GetProductSelectedList(IEnumerable<string> ids, ProductSelectMode selectionMode, GenericRepository repo = null)
        {
            // A repository is created only when none is passed in.
            if (repo == null)
                repo = GetGenericRepository();

            switch (selectionMode)
            {
                case ProductSelectMode.Department:
                    // Rows are matched on UniversalId from the serialized ids. GroupId carries the
                    // parent: the department itself here, the department for categories, the
                    // manufacturer for manufacturers and brands, and the category for products.
                    return repo.GetList<ListItem>("SELECT DepartmentId, DepartmentId AS GroupId, UniversalId AS [Key], Description, LOWER(Description) AS Tags FROM Departments WHERE (UniversalId IN (" + ids.SQLSerialize() + "));");

                case ProductSelectMode.Category:
                    return repo.GetList<ListItem>("SELECT CategoryId, DepartmentId AS GroupId, UniversalId AS [Key], Description, LOWER(Description) AS Tags FROM Categories WHERE (UniversalId IN (" + ids.SQLSerialize() + "));");

                case ProductSelectMode.Manufacturer:
                    return repo.GetList<ListItem>("SELECT ManufacturerId, ManufacturerId AS GroupId, UniversalId AS [Key], Name AS Description, LOWER(Name) AS Tags FROM Manufacturers WHERE (UniversalId IN (" + ids.SQLSerialize() + "));");

                case ProductSelectMode.Brand:
                    return repo.GetList<ListItem>("SELECT Id, ManufacturerId AS GroupId, UniversalId AS [Key], Description, Tags FROM vw_Brands WHERE (UniversalId IN (" + ids.SQLSerialize() + "));");

                case ProductSelectMode.Product:
                    return repo.GetList<ListItem>("SELECT ProductId, CategoryId AS GroupId, UniversalId AS [Key], Description, Tags FROM vw_Products WHERE (UniversalId IN (" + ids.SQLSerialize() + "));");

                default:
                    // All and any other mode return an empty list, since there is nothing to look
                    // up.
                    return new List<ListItem>();
            }
        }

        public static decimal MaskCost(decimal costPrice, bool canViewCostPrice, bool showCostOnPrint)
        {
            // The real cost is returned only when the user may see cost prices and printing of
            // costs is on. Otherwise 0 is shown.
            if ((canViewCostPrice == false) || (showCostOnPrint == false))
                return 0;

            return costPrice;
        }

        public static void SavePromo(Promo promo)
        {
            var data = DataContext;
            // A positive Id means an existing promo, whose stored row is updated from the
            // argument. Otherwise the argument itself is inserted.
            if (promo.Id > 0)
            {
                var item = data.Promos.FirstOrDefault(x => x.Id == promo.Id) ?? throw new InvalidOperationException("The promo could not be found");
                item.Update(promo);
            }
            else
            {
                data.Promos.InsertOnSubmit(promo);
            }
            // One submit commits either the update or the insert.
            data.SubmitChanges();
        }

        public static void DeletePromo(int id)
        {
            // Deleting an id that does not exist affects no rows and does not throw.
            DataContext.ExecuteCommand($"DELETE FROM Promos WHERE Id = {id}");
        }
    }
}
