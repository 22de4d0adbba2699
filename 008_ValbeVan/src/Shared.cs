/*
 * Static helpers for the desktop app. They keep the SQL Server connection string, bring the
 * database schema up to the app version, and provide utilities such as barcodes, base conversion,
 * printer and share lists, sale-line sorting and a below-cost check. Schema work goes from
 * CompareVersionsAsync, GenerateDBObjectsAsync or ResetDBViewsAndFunctionsAsync into
 * RunScriptsAsync, which writes each embedded .sql resource to a temporary file and runs it with a
 * SQLCMD executable found on disk. The Connection string, used by the script runners and the
 * connection-string helpers, comes from Settings.Default; ChangeConnection overwrites and saves
 * it. Each synchronous method blocks on its async counterpart.
 */
using BarcodeLib;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using ValbeVan.Permit;
using ValbeVan.Properties;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Printing;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan
{
    public static partial class Shared
    {
        /// <summary>
        /// Fixed version string; CompareVersionsAsync compares the database version against it as
        /// text before running any upgrade scripts.
        /// </summary>
        public static string AutoVersion
        {
            get
            {
                return "1.8.0.425";
            }
        }
        public const int ClearInactiveCustomersDelayDays = 14;
        public const int CashAccountId = ValbeVan.Common.Configuration.Defaults.Accounts.Cash;
        public static List<int> StreakRoles
        {
            get
            {
                // The comma list is parsed again on every access, so each caller gets its own new
                // List it can change without affecting others.
                return "50,52,53,54,56,111,129,146,159,160,161,188,62,63,64,65,66,67,68,69,70,71,72,156,182,199,200,96,106,110,115,152,152,157,158,162"
                    .Split(',')
                    .Select(x => Convert.ToInt32(x))
                    .ToList();
            }
        }
        public static void ChangeConnection(string connectionString)
        {
            // Save persists the value, so the new connection string is also what Connection
            // returns on the next start.
            Settings.Default.ConnectionString = connectionString;
            Settings.Default.Save();
        }
        public static void UpdateUniversalIds()
        {
            // Held in a local so both calls run against the same context instance, with the update
            // happening before the set.
            var db = DataContext;
            db.UpdateUniversalIds();
            db.SetUniversalIds();
        }
        public const long SecretKey = 38794983409;
        public static List<InfractionView> GetPendingInfractions(int userId)
        {
            return GetGenericRepository().GetList<InfractionView>($"SELECT * FROM vw_Infractions WHERE StaffId = {userId} AND Notified = 0");
        }
        public static void ResetDBViewsAndFunctions()
        {
            ResetDBViewsAndFunctionsAsync().GetAwaiter().GetResult();
        }
        public static async Task ResetDBViewsAndFunctionsAsync(IProgress<string> progress = null)
        {
            // The resource name is matched case-insensitively; First throws if no ResetViews
            // script is embedded.
            Assembly assembly = Assembly.GetExecutingAssembly();
            string path = assembly
                .GetManifestResourceNames()
                .First(name => name.ToLower() == "valbevan.scripts.resetviews.sql".ToLower());
            string scripts = "";
            using (Stream s = assembly.GetManifestResourceStream(path))
            using (StreamReader r = new StreamReader(s))
            {
                scripts = r.ReadToEnd();
            }

            // Stripping the namespace prefix gives the short name used for the temporary file and
            // the progress messages.
            await RunScriptsAsync(Connection, scripts, path.Replace("ValbeVan.Scripts.", string.Empty), progress);
        }
        public static List<WholesaleItem> SortSalesItem(List<WholesaleItem> salesItems, SaleSortItem order)
        {
            switch (order)
            {
                // Each case returns a new sorted list and leaves the input list in its original
                // order.
                case SaleSortItem.Description: return salesItems.OrderBy(x => x.Description).ToList();
                case SaleSortItem.DescriptionDesc: return salesItems.OrderByDescending(x => x.Description).ToList();
                case SaleSortItem.Quantity: return salesItems.OrderBy(x => x.Quantity).ToList();
                case SaleSortItem.QuantityDesc: return salesItems.OrderByDescending(x => x.Quantity).ToList();
                case SaleSortItem.Price: return salesItems.OrderBy(x => x.Price).ToList();
                case SaleSortItem.PriceDesc: return salesItems.OrderByDescending(x => x.Price).ToList();
                // "Total" sorts on TotalStocks, not on a price total.
                case SaleSortItem.Total: return salesItems.OrderBy(x => x.TotalStocks).ToList();
                case SaleSortItem.TotalDesc: return salesItems.OrderByDescending(x => x.TotalStocks).ToList();
                // Any unlisted sort option falls back to ascending description.
                default: return salesItems.OrderBy(x => x.Description).ToList();
            }
        }
        /// <summary>
        /// Same ordering rules as the WholesaleItem overload, applied to store sale lines.
        /// </summary>
        public static List<StoreSalesItem> SortSalesItem(List<StoreSalesItem> salesItems, SaleSortItem order)
        {
            switch (order)
            {
                case SaleSortItem.Description: return salesItems.OrderBy(x => x.Description).ToList();
                case SaleSortItem.DescriptionDesc: return salesItems.OrderByDescending(x => x.Description).ToList();
                case SaleSortItem.Quantity: return salesItems.OrderBy(x => x.Quantity).ToList();
                case SaleSortItem.QuantityDesc: return salesItems.OrderByDescending(x => x.Quantity).ToList();
                case SaleSortItem.Price: return salesItems.OrderBy(x => x.Price).ToList();
                case SaleSortItem.PriceDesc: return salesItems.OrderByDescending(x => x.Price).ToList();
                case SaleSortItem.Total: return salesItems.OrderBy(x => x.TotalStocks).ToList();
                case SaleSortItem.TotalDesc: return salesItems.OrderByDescending(x => x.TotalStocks).ToList();
                default: return salesItems.OrderBy(x => x.Description).ToList();
            }
        }
        public static void UpdateJournalPayments()
        {
            DataContext.ExecuteCommand(SqlFactory.GetUpdateJournalPaymentsScripts());
        }
        public static AppVersion GetVersionStatus(string appVersion)
        {
            return new AppVersion(appVersion);
        }
        public static void CompareVersions(string appVersion)
        {
            // GetAwaiter().GetResult() rethrows the original exception instead of wrapping it in
            // an AggregateException.
            CompareVersionsAsync(appVersion).GetAwaiter().GetResult();
        }
        public static async Task CompareVersionsAsync(string appVersion, IProgress<string> progress = null)
        {
            appVersion = string.Join(".", appVersion.Split('.').Take(2)) + string.Format(".{0:00}", Convert.ToInt16(appVersion.Split('.')[2]));
            string dbVersion = string.Empty;
            try
            {
                var db = DataContext;
                dbVersion = db.GetDBVersion();
                // The stored procedure result is cast to VersionResults; values with no case below
                // fall through the switch and the method returns without running scripts.
                var result = (VersionResults)db.CheckVersion(appVersion).Value;
                switch (result)
                {
                    case VersionResults.Ok:
                        {
                            // A plain string comparison, so versions are ordered character by
                            // character rather than numerically.
                            if (string.Compare(dbVersion, Shared.AutoVersion) < 0)
                            {
                                throw new InvalidOperationException("The version of the database is too low, please contact the system administrator - " + dbVersion);
                            }

                            Assembly assembly = Assembly.GetExecutingAssembly();
                            // Selects update scripts named after the database's current version,
                            // up to and including the app version. With database "1.8.02" and app
                            // "1.8.05", Updates.1.8.03.sql to Updates.1.8.05.sql are run in name
                            // order.
                            var toRun = assembly.GetManifestResourceNames()
                                .Where(name => name.ToLower().StartsWith("valbevan.scripts.updates")
                                    && string.Compare(name, "ValbeVan.Scripts.Updates." + dbVersion + ".sql") > 0
                                    && !(string.Compare(name, "ValbeVan.Scripts.Updates." + appVersion + ".sql") > 0))
                                .OrderBy(x => x)
                                .ToList();

                            // The views script is added after the sorted updates, so views and
                            // functions are rebuilt once every table change has been applied.
                            toRun.AddRange(assembly.GetManifestResourceNames()
                                    .Where(name => name.ToLower() == "valbevan.scripts.resetviews.sql"));

                            int currentScript = 0;
                            int totalScripts = toRun.Count;
                            foreach (string path in toRun)
                            {
                                currentScript++;
                                string scripts = "";
                                using (Stream s = assembly.GetManifestResourceStream(path))
                                using (StreamReader r = new StreamReader(s))
                                {
                                    scripts = r.ReadToEnd();
                                }
                                // Strips either prefix, so update scripts and the views script
                                // both report a short file name.
                                var fileName = path.Replace("ValbeVan.Scripts.Updates.", string.Empty).Replace("ValbeVan.Scripts.", string.Empty);
                                progress?.Report($"Upgrading database ({currentScript} of {totalScripts}): {fileName}");
                                await RunScriptsAsync(Connection, scripts, fileName, progress);
                            }

                            // The version is checked again after the scripts. Anything other than
                            // Invalidate is treated as a failed upgrade.
                            result = (VersionResults)db.CheckVersion(appVersion).Value;
                            if (result != VersionResults.Invalidate)
                            {
                                throw new InvalidOperationException("An attempt to upgrade your database (" + dbVersion + ") to match software version (" + appVersion + ") failed,");
                            }

                            break;
                        }
                    case VersionResults.Outdated:
                        {
                            throw new InvalidOperationException("Software version is out of date, kindly update the system with the latest version");
                        }
                }
            }
            catch (Exception e)
            {
                // Every failure, including the version messages thrown above, is rewrapped with
                // both version strings so support can see what was compared.
                throw new InvalidOperationException("Could not validate Software version! \n\n" + e.Message +
                    "\nplease try again or contact customer support for help!\n\n" +
                    "App: " + appVersion + ";\n" +
                    "DB: " + dbVersion);
            }
        }
        public static int GetDays(int count, PeriodOptions period)
        {
            // The enum's numeric value is used as a day count; for example, count 3 with a period
            // whose value is 7 gives 21.
            return count *  (int)period;
        }
        public static void Log(Exception ex)
        {
        }
        public static void GenerateDBObjects(string connectionString)
        {
            // Blocks on the async version, so it must not be called from a context that the
            // awaited work needs to return to.
            GenerateDBObjectsAsync(connectionString).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Uses the given connection string rather than the saved one, so a database can be built
        /// before ChangeConnection points the app at it.
        /// </summary>
        public static async Task GenerateDBObjectsAsync(string connectionString, IProgress<string> progress = null)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Schema runs before ResetViews, so views and functions are created after the
                // tables they read. First throws if either resource is missing.
                var scriptPaths = new List<string>
                {
                    assembly.GetManifestResourceNames().First(name => name.ToLower() == "valbevan.scripts.schema.sql"),
                    assembly.GetManifestResourceNames().First(name => name.ToLower() == "valbevan.scripts.resetviews.sql"),
                };

                foreach (string scriptPath in scriptPaths)
                {
                    string scripts = "";
                    using (Stream s = assembly.GetManifestResourceStream(scriptPath))
                    using (StreamReader r = new StreamReader(s))
                    {
                        scripts = r.ReadToEnd();
                    }

                    var fileName = scriptPath.Replace("ValbeVan.Scripts.", string.Empty);
                    progress?.Report("Executing " + fileName + "...");
                    await RunScriptsAsync(connectionString, scripts, fileName, progress);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether a missing resource, a missing SQLCMD or a script error,
                // surfaces as one message carrying the inner text.
                throw new InvalidOperationException("Could not generate ValbeVan objects on the specified database, please contact the system administrator\n\n" + ex.Message);
            }
        }
        public static void RestoreSuspect()
        {
          
        }
        
        public static void RunScripts(string connectionString, string scripts, string filename)
        {
            RunScriptsAsync(connectionString, scripts, filename).GetAwaiter().GetResult();
        }
        /// <summary>
        /// All work runs on a thread-pool thread via Task.Run, so the blocking SQLCMD call does not
        /// hold the caller's thread.
        /// </summary>
        public static async Task RunScriptsAsync(string connectionString, string scripts, string filename, IProgress<string> progress = null)
        {
            await Task.Run(() =>
            {
                progress?.Report("Executing " + filename + "...");

                // The first candidate path that exists wins, in the order GetSQLCMDLocations
                // builds them.
                var sqlPath = GetSQLCMDLocations().FirstOrDefault(x => File.Exists(x));
                // The script is written under the common application data folder using the given
                // file name, so two runs with the same name share one path.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), filename);
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.Write(scripts);
                }

                if (string.IsNullOrEmpty(sqlPath))
                {
                    // Raised when none of the known SQLCMD locations exists on this machine.
                    throw new InvalidOperationException("Could not apply change script, please run it manually and try to open ValbeVan again");
                }

                var c = new SqlConnectionStringBuilder(connectionString);
                // Server, login, password and database come from the connection string, so it must
                // carry SQL credentials and an initial catalog.
                var sqlHelper = new SqlcmdHelper(sqlPath, c.DataSource, c.UserID, c.Password, c.InitialCatalog);
                sqlHelper.ExecuteQueryFile(path);

                // The temporary file is removed once SQLCMD has executed it.
                File.Delete(path);
            });
        }

        /// <summary>
        /// Builds 20 candidate paths, covering both Program Files folders with ten client tool
        /// versions each. "Program Files" paths come first with versions ascending, so the lowest
        /// installed 64-bit version is preferred.
        /// </summary>
        private static List<string> GetSQLCMDLocations()
        {
            string[] versions = new string[] {
                    "110",
                    "120",
                    "130",
                    "140",
                    "150",
                    "160",
                    "170",
                    "180",
                    "190",
                    "200"
                };

            string[] programFiles = new string[] { "Program Files", "Program Files (x86)" };

            var list = new List<string>(programFiles.Count() * versions.Count());
            foreach (var programFile in programFiles)
            {
                foreach (var version in versions)
                {
                    list.Add(@"C:\" + programFile + @"\Microsoft SQL Server\Client SDK\ODBC\" + version + @"\Tools\Binn\SQLCMD.EXE");
                }
            }

            return list;
        }
        public static void ResetHost()
        {
            // The new password hash comes from Utils.GetHostPW fed with database server time, so
            // it depends on when the reset runs.
            var updateHost = "UPDATE Users SET Password = '" + Utils.GetHostPW(Shared.Now).EncodeSHA256() + "' WHERE Username = 'host'";
            DataContext.ExecuteCommand(updateHost);
        }
        public static void DoDemo()
        {
            // Deactivates everything, then reactivates up to 100 products and 5 services. TOP
            // without ORDER BY leaves the choice of rows to SQL Server.
            var productsScript =
            @"UPDATE Products SET Active = 0;
            UPDATE TOP(100) Products SET Active = 1;
            UPDATE Services SET Active = 0;
            UPDATE TOP(5) Services SET Active = 1;
            ";

            DataContext.ExecuteCommand(productsScript);
        }
        public static void LogCard(int type, int cardNumber, string dateData, string data)
        {
            var db = DataContext;
            // Stamped with database server time rather than local clock time, and saved
            // immediately with SubmitChanges.
            db.CardLogs.InsertOnSubmit(new CardLog
            {
                CardNo = cardNumber.ToString(),
                Data = data,
                Date = Shared.Now,
                DateData = dateData,
                Type = type
            });
            db.SubmitChanges();
        }
        public static void CheckWebPointOfSale()
        {
            DataContext.CheckWebPOS();
        }
        public static AppConfig Config
        {
            get
            {
                // Reads the first AppConfigs row on each access; First throws if the table is
                // empty.
                return DataContext.AppConfigs.First();
            }
        }
        public const int DefaultCommandTimeout = 600;
        public static string Connection
        {
            get
            {
                return Settings.Default.ConnectionString;
            }
        }
        public static SqlConnectionStringBuilder GetConnectionBuilder()
        {
            return GetConnectionBuilder(Connection);
        }
        public static SqlConnectionStringBuilder GetConnectionBuilder(string connectionString)
        {
            return new SqlConnectionStringBuilder(connectionString);
        }
        public static string GetDBServer()
        {
            var c = new SqlConnectionStringBuilder(Connection);
            return c.DataSource;
        }
        public static bool CheckServer(string connectionString)
        {
            var cs = new SqlConnectionStringBuilder(connectionString);
            // Keeps credentials and catalog but targets the local default instance (".") before
            // testing the connection.
            cs.DataSource = ".";
            return Shared.ConnectionOk(cs.ConnectionString);
        }
        public static string GetMasterConnection()
        {
            var c = new SqlConnectionStringBuilder(Connection);
            // Same server and login, switched to the master database, for work that cannot run
            // inside the application database.
            c.InitialCatalog = "master";
            return c.ConnectionString;
        }
        public static string GetDatabaseName()
        {
            var c = new SqlConnectionStringBuilder(Connection);
            return c.InitialCatalog;
        }
        public static IEnumerable<string> GetPrinters()
        {
            var ps = new PrintServer();
            // Includes both locally installed queues and connected network printers, returning
            // their full names.
            return ps.GetPrintQueues(new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }).Select(x => x.FullName);
        }
        public static List<string> GetNetworkPaths()
        {
            var list = new List<string>();
            using (ManagementClass mc = new ManagementClass("Win32_Share"))
            {
                using (ManagementClass cs = new ManagementClass("Win32_computersystem"))
                {
                    string computername = null;
                    foreach (var item in cs.GetInstances())
                    {
                        // If several instances are returned, the name of the last one is kept.
                        computername = item["Name"].ToString();
                    }

                    foreach (ManagementObject share in mc.GetInstances())
                    {
                        // Each share is turned into a UNC path of the form \\computer\share.
                        list.Add(string.Format(@"\\{0}\{1}", computername, share["Name"]));
                    }
                }
            }

            return list;
        }
        public static Image GenerateBarcode(string data, bool includeLabel = true)
        {
            // Defaults to an image 100 high by 300 wide.
            return GenerateBarcode(data, 100, 300, includeLabel);
        }
        public static Image GenerateBarcode(string data, int imageHeight, int imageWidth, bool includeLabel = true)
        {
            // Defaults to Code 128 with the barcode centred.
            return GenerateBarcode(data, imageHeight, imageWidth, includeLabel, TYPE.CODE128, AlignmentPositions.CENTER);
        }
        public static Image GenerateBarcode(string data, int imageHeight, int imageWidth, bool includeLabel, TYPE type, AlignmentPositions alignment)
        {
            // Black bars (000000) on a white background (FFFFFF).
            var foreColor = "000000";
            var backColor = "FFFFFF";

            var barcode = new Barcode
            {
                IncludeLabel = includeLabel,
                Alignment = alignment
            };

            // Whitespace is trimmed before encoding. Width is passed before height here, the
            // reverse of this method's parameter order.
            return barcode.Encode(type, data.Trim(), ColorTranslator.FromHtml("#" + foreColor), ColorTranslator.FromHtml("#" + backColor), imageWidth, imageHeight);
        }
        public static string ReportGenericText
        {
            get
            {
                return "Click Show Filter to display filter dialog and Print Report to print.";
            }
        }
        public static SystemKey GetKeyBar()
        {
            var c = new SqlConnectionStringBuilder(Connection);
            // The {0} placeholder is filled from the argument, picking this database's row from
            // sys.databases by its name; First throws if no row matches.
            var key = DataContext.ExecuteQuery<SystemKey>("select service_broker_guid as Id, name as Description, create_date as Date from sys.databases where name = {0};", c.InitialCatalog).First();
            return key;
        }
        public static string SystemIdSQL
        {
            get
            {
                // The database creation date is the only input, so the serial is the same each
                // time for the same database.
                var lDate = GetKeyBar().Date;
                // Seeding Random with the creation millisecond makes both Next calls below give
                // the same values on every run for a given database.
                var r = new Random(lDate.Millisecond);
                return string.Format(@"IF NOT EXISTS(SELECT * FROM Consents) BEGIN 
                                           INSERT INTO Consents (Id, Serial, Date) VALUES(0, {0}, GETDATE());
                                       END; ELSE BEGIN
                                           UPDATE Consents SET Serial = {0}
                                       END;
                ", (Convert.ToInt64(lDate.ToString("yyMMddHHmmssffff")) + r.Next(82, 182) * 1000000000000000 + r.Next(39893498, 993749899)));
            }
        }
        public static DateTime Now
        {
            get
            {
                // Asks the database for its current date on every access, so all callers share
                // server time; Value throws if the database returns null.
                return DataContext.CurrentDate().Value;
            }
        }

        /// <summary>
        /// Reads digits right to left, multiplying each by the base raised to its position. For
        /// example, "1z" in base 36 becomes "1Z" = 1×36 + 35 = 71.
        /// </summary>
        public static long FromBaseX(string basex, int IBase)
        {
            basex = basex.ToUpper();
            var hexString = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            Int64 x = 0;
            for (int i = basex.Length - 1; i >= 0; i--)
            {
                Char oneChar = basex[i];
                int num = hexString.IndexOf(oneChar);
                if (num != -1)
                {
                    Int64 IBaseAmt = (Int64)Math.Pow(IBase, basex.Length - 1 - i);
                    x = x + (num * IBaseAmt);
                }
                else
                {
                    // Any character outside 0–9 and A–Z stops the conversion with
                    // InvalidCastException.
                    throw new InvalidCastException();
                }
            }
            return x;
        }
        public static string ToBaseX(long value, int IBase)
        {
            // Bases are limited to 2–36 because the digit table holds 36 symbols.
            if (IBase < 2 || IBase > 36)
            {
                throw new InvalidOperationException("Base is out of range. Please enter a value between 2 and 36.");
            }
            string hexString = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            hexString = hexString.Substring(0, IBase);
            var sb = new StringBuilder();
            // A do-while loop so that zero still yields "0". For example, 71 in base 36 gives
            // remainder 35 ("Z") then 1, which builds "1Z".
            do
            {
                var mod = value % IBase;
                sb.Insert(0, hexString[(int)mod]);
                value = value / IBase;
            } while (value >= 1);

            return sb.ToString();
        }
        public static void SalesCostsOk(IEnumerable<CartItem> items)
        {
            string sql = "";
            var parameters = new List<object>();
            // Each call stores a value and returns its {n} placeholder. Values travel as query
            // arguments alongside the text, and placeholder numbers stay in step across both
            // SELECTs.
            Func<object, string> param = value =>
            {
                parameters.Add(value);
                return "{" + (parameters.Count - 1) + "}";
            };

            if (items.Any(x => x.Type == CartItemType.Product))
            {
                // For two products this produces "(ProductId = {0} and {1} < Cost) or (ProductId =
                // {2} and {3} < Cost)". A row is returned when the retail price is below the
                // stored cost.
                sql += "SELECT Description from Products WHERE (" + string.Join(" or ",
                    items.Where(o => o.Type == CartItemType.Product).Select(x => $"(ProductId = {param(x.Id)} and {param(x.RetailPrice)} < Cost)")) + ")";
            }

            // UNION ALL is only added when both product and service items exist, so each SELECT
            // can also stand alone.
            if (items.Any(x => x.Type == CartItemType.Product) && items.Any(x => x.Type == CartItemType.Service))
            {
                sql += @"
UNION ALL
";
            }

            if (items.Any(x => x.Type == CartItemType.Service))
            {
                sql += "SELECT Description from Services WHERE (" + string.Join(" or ",
                    items.Where(o => o.Type == CartItemType.Service).Select(x => $"(ServiceId = {param(x.Id)} and {param(x.RetailPrice)} < Cost)")) + ")";
            }

            if (string.IsNullOrEmpty(sql))
            {
                // A cart with neither products nor services has nothing to check, so no query is
                // sent.
                return;
            }

            var list = DataContext.ExecuteQuery<string>(sql, parameters.ToArray()).ToList();
            if (list.Any())
            {
                // Every offending description is listed in the message, and the wording changes
                // between one item and several.
                throw new InvalidOperationException("Can't sell " + (list.Count > 1 ? "these items" : "this item") + " below cost price\n\n" + string.Join("\n", list));
            }
        }
    }
}
