/*
 * Static helpers shared across the app: endpoint lists, SQL literal escaping and statement text,
 * code generators, validators, name cleaning, product formula encoding and stock-type groupings.
 * Most generators go through GetDateCode, so their output follows the local clock. Arrays, lists
 * and dictionaries are built anew on each call, except the three readonly StockTypes arrays, which
 * are shared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;
using ValbeVan.Common.Models;

namespace ValbeVan.Common.Utilities {
    public static class Utils {
        public const string APIKey = "YOUR_API_KEY";

        /// <summary>
        /// Built anew on each read, so a caller that changes it does not affect other callers.
        /// </summary>
        public static Dictionary<string, string> ApiKeyHeader => new Dictionary<string, string> { { "key", APIKey } };

        public static APIUrl[] BusinessURLs => new[] {
            new APIUrl ("http://crm-api.example"),
            new APIUrl ("http://api-primary.example"),
            new APIUrl ("http://api-secondary.example"),
            new APIUrl ("http://api.example")
        };

        public static APIUrl[] TestBusinessURLs => new[] {
            new APIUrl ("https://crm-api-dev.example"),
            new APIUrl ("https://localhost:56031")
        };

        public static PaymentUrl[] TestPaymentURLs => new[] {
            new PaymentUrl ("http://payments-dev.example/api"),
            new PaymentUrl ("http://localhost:7149/api")
        };

        public static PaymentUrl[] PaymentURLs => new[] {
            new PaymentUrl ("http://pay.example/api"),
            new PaymentUrl ("http://pay-processor.example/api")
        };

        [Obsolete]
        public static APIUrl[] CloudURLs => new[] { new APIUrl ("http://cloud-api.example") };

        [Obsolete]
        public static APIUrl[] TestCloudURLs => new[] { new APIUrl ("https://cloud-api-dev.example") };

        [Obsolete]
        public static APIUrl[] FunctionURLs => new[] { new APIUrl ("https://functions.example/api") };

        [Obsolete]
        public static APIUrl[] TestFunctionURLs => new[] { new APIUrl ("https://functions-dev.example/api") };

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal: O'Brien becomes
        /// O''Brien. Null stays null.
        /// </summary>
        public static string SQLSerialize (string rawString) => rawString?.Replace ("'", "''");

        public static string SQLSerialize (bool value) => (value ? 1 : 0).ToString ();

        public static string SQLSerialize (DateTime? value) {
            if (value.HasValue) {
                return SQLSerialize (value.Value);
            }
            return "";
        }

        /// <summary>
        /// The invariant culture fixes the month abbreviation to English, so the output reads like
        /// dd/Mar/yyyy HH:mm:ss on any machine.
        /// </summary>
        public static string SQLSerialize (DateTime value) => value.ToString ("dd/MMM/yyy HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// Each id is escaped, quoted and joined with commas for an IN list, so a and O'B give
        /// 'a','O''B'.
        /// </summary>
        public static string SQLSerialize (IEnumerable<string> ids) => string.Join (",", ids.Select (x => "'" + SQLSerialize (x) + "'"));

        public static string[] GetUnits () {
            return "Ampoule,Bar,Bottle,Can,Capsule,Carton,Crate,Cup,Kg,Pack,Packet,Piece,Roll,Sachet,Strip,Tablet,Tube,Tin,Unit,Vial".Split (',');
        }

        /// <summary>
        /// Builds a host password that changes with time. The month picks one of twelve words, an
        /// even hour adds @ and an odd hour adds #, and the suffix is the sum of two four-digit
        /// numbers.
        /// </summary>
        public static string GetHostPW (DateTime date) {
            var words = "PLACEHOLDER_01,PLACEHOLDER_02,PLACEHOLDER_03,PLACEHOLDER_04,PLACEHOLDER_05,PLACEHOLDER_06,PLACEHOLDER_07,PLACEHOLDER_08,PLACEHOLDER_09,PLACEHOLDER_10,PLACEHOLDER_11,PLACEHOLDER_12".Split (',');
            var prefix = words[date.Month - 1] + (date.Hour % 2 == 0 ? "@" : "#");
            // In .NET formats MM is the month, so HHMM is the hour followed by the month. A
            // two-digit year of 24 with day 15 gives 2415, hour 14 with month 3 gives 1403, and
            // the sum is 3818, well within Int16.
            var suffix = (Convert.ToInt16 (date.ToString ("yydd")) + Convert.ToInt16 (date.ToString ("HHMM"))).ToString ();
            return prefix + suffix;
        }

        public static bool IsSameWeek (DateTime? date1, DateTime? date2) => IsSameWeek (date1, date2, DayOfWeek.Monday);

        /// <summary>
        /// Returns false unless both dates have values. Only week numbers from the current
        /// culture's calendar are compared, not years.
        /// </summary>
        public static bool IsSameWeek (DateTime? date1, DateTime? date2, DayOfWeek firstDayOfWeek) {
            if (date1.HasValue && date2.HasValue) {
                var calendar = CultureInfo.CurrentCulture.Calendar;
                return calendar.GetWeekOfYear (date1.Value, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek) == calendar.GetWeekOfYear (date2.Value, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
            }
            return false;
        }

        public static int GetWeek (DateTime date) => GetWeek (date, DayOfWeek.Monday);

        /// <summary>
        /// Week 1 is the first week, starting on firstDayOfWeek, that has at least four days in the
        /// new year, so early January days can fall in week 52 or 53.
        /// </summary>
        public static int GetWeek (DateTime date, DayOfWeek firstDayOfWeek) {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear (date, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
        }

        /// <summary>
        /// Splits the decimal file time at half its length, skips the digit at that index and adds
        /// the two parts. For 123456789012345678, 123456789 + 12345678 gives 135802467.
        /// </summary>
        public static string GetDateCode () {
            var fileTime = DateTime.Now.ToFileTime ().ToString ();
            var half = fileTime.Length / 2;
            return (Convert.ToInt64 (fileTime.Substring (0, half)) + Convert.ToInt64 (fileTime.Substring (half + 1))).ToString ();
        }

        /// <summary>
        /// Each kind gets its own five-digit prefix before the date code, so codes of different
        /// kinds always differ.
        /// </summary>
        public static string GenerateBrandCode () => "78276" + GetDateCode ();
        public static string GenerateProductCode () => "78277" + GetDateCode ();
        public static string GenerateServiceCode () => "78278" + GetDateCode ();
        public static string GenerateCustomerCode () => "78279" + GetDateCode ();
        public static string GenerateCouponCode () => GetDateCode ();
        public static string GenerateJournalRef () => GetDateCode ();
        public static string GeneratePaymentRef () => GetDateCode ();
        public static string GeneratePaymentRef (DateTime date) => date.ToString ("yyMMddHHmmss");
        public static string GenerateOrderRef () => GetDateCode ();
        public static string GenerateLayAwayTag () => GetDateCode ();
        public static string GenerateCountSessionRef () => GetDateCode ();

        /// <summary>
        /// PreSales invoices get an empty number, and every other type gets a new date code.
        /// </summary>
        public static string GenerateInvoiceNo (InvoiceTypes type) {
            if (type != InvoiceTypes.PreSales) {
                return GetDateCode ();
            }
            return "";
        }

        /// <summary>
        /// Pads the id to at least seven digits, keeps the last five as digits and turns the rest
        /// into letters. For example, 42 gives A00042, 1234567 gives M34567, and 30000000 gives
        /// LO00000.
        /// </summary>
        public static string GenerateReceiptNo (int id) {
            int digits = 5;
            string padded = id.ToString ("0000000");
            long leading = Convert.ToInt64 (padded.Substring (0, padded.Length - digits));
            return string.Format ("{0}{1}", ConvertToAlpha (leading), padded.Substring (padded.Length - digits));
        }

        /// <summary>
        /// Writes the value in base 26 with A as zero, most significant letter first: 0 gives A, 25
        /// gives Z and 26 gives BA. The do-while makes zero still produce one letter.
        /// </summary>
        public static string ConvertToAlpha (long value) {
            char[] letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray ();
            var builder = new StringBuilder ();
            do {
                builder.Insert (0, letters[value % 26]);
                value /= 26;
            } while (value > 0);
            return builder.ToString ();
        }

        public static string GenerateAppointmentRef (DateTime date) => date.ToString ("yyMMddHHmm");

        public static int GeneratePayrollId (DateTime date) => Convert.ToInt32 (date.ToString ("yyyMM"));

        /// <summary>
        /// Accepts only a run of at least nine digits, so a leading +, spaces or dashes fail.
        /// </summary>
        public static bool IsValidPhoneNumber (string phoneNumber) {
            var regex = new Regex ("^\\d{9,}$");
            return regex.IsMatch (phoneNumber);
        }

        /// <summary>
        /// The local part allows word characters, hyphens and dots. The domain needs one or more
        /// labels each followed by a dot, then a final label of two to four characters.
        /// </summary>
        public static bool IsValidateEmailAddress (string emailAddress) {
            var regex = new Regex ("^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,4}$");
            return regex.IsMatch (emailAddress);
        }

        public static bool IsValidateUsername (string username) {
            var regex = new Regex ("^[a-zA-Z0-9]+$");
            return regex.IsMatch (username);
        }

        /// <summary>
        /// Removes everything except ASCII letters, digits, whitespace, hyphens and apostrophes,
        /// collapses whitespace runs to one space and trims: "  Jo's  Café &amp; Co. " becomes
        /// "Jo's Caf Co".
        /// </summary>
        public static string CleanName (string input) {
            if (string.IsNullOrWhiteSpace (input)) {
                return string.Empty;
            }
            return Regex.Replace (Regex.Replace (input, "[^a-zA-Z0-9\\s\\-']", ""), "\\s+", " ").Trim ();
        }

        /// <summary>
        /// Two passes that replace -- with - shrink runs of up to four hyphens, so "a - b" becomes
        /// a---b and then a-b.
        /// </summary>
        public static string CreateFileName (string input) {
            return CleanName (input).Replace ("'", "").Replace (".", "").Replace (",", "").Replace ("&", "").Replace (" ", "-").Replace ("--", "-").Replace ("--", "-").ToLower ();
        }

        /// <summary>
        /// A missing expiry passes only when expiry is not enforced. A date that is present must
        /// lie between now and now plus 100 years, boundaries included, whatever enforceExpiry
        /// says.
        /// </summary>
        public static bool IsValidExpiryDate (DateTime? expiryDate, bool enforceExpiry, DateTime now) {
            if (!enforceExpiry && !expiryDate.HasValue) {
                return true;
            }
            if (enforceExpiry && !expiryDate.HasValue) {
                return false;
            }
            if (expiryDate < now || expiryDate > now.AddYears (100)) {
                return false;
            }
            return true;
        }

        public static Dictionary<int, string> GetQualifications () {
            return new Dictionary<int, string> {
                { 0, "None" },
                { 1, "Primary School" },
                { 2, "Junior School" },
                { 3, "Senior School" },
                { 4, "Diploma" },
                { 5, "Higher Diploma" },
                { 6, "First Degree" },
                { 7, "Second Degree" },
                { 8, "NCE" }
            };
        }

        public static bool IsOpenMarket (int id) => id <= Configuration.Defaults.Transactors.OpenMarket;

        public static bool IsCashCustomer (int id) => id <= Configuration.Defaults.Transactors.CashCustomer;

        /// <summary>
        /// Keeps the first occurrence and numbers later ones, so a, a, b, a gives a, a 1, b, a 2.
        /// The order and length match the input.
        /// </summary>
        public static List<string> FindAndRenameDuplicates (IEnumerable<string> strings) {
            var counts = new Dictionary<string, int> ();
            var result = new List<string> ();
            foreach (var value in strings) {
                if (counts.ContainsKey (value)) {
                    counts[value]++;
                    result.Add (string.Format ("{0} {1}", value, counts[value] - 1));
                } else {
                    counts[value] = 1;
                    result.Add (value);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the trust setting unless the Search extension finds it. Trailing semicolons are
        /// trimmed first, so Server=x; becomes Server=x;TrustServerCertificate=True;.
        /// </summary>
        public static string DecorateConnectionWithTrust (string connectionString) {
            if (!connectionString.Search ("TrustServerCertificate")) {
                connectionString = connectionString.Trim ().TrimEnd (';') + ";TrustServerCertificate=True;";
            }
            return connectionString;
        }

        /// <summary>
        /// The format is id=quantity pairs joined by commas, then a bar and the formula quantity,
        /// all in invariant culture: A=2,B=0.5|3.
        /// </summary>
        public static string SerializeProductFormular (ProductFormularModel model) {
            return string.Format (CultureInfo.InvariantCulture, "{0}|{1}", string.Join (",", model.Items.Select (x => SerializeProductFormularItem (x))), model.Quantity);
        }

        public static string SerializeProductFormularItem (ProductFormularItem model) => SerializeProductFormularItem (model.Id, model.Quantity);

        public static string SerializeProductFormularItem (string universalId, double quantity) => string.Format (CultureInfo.InvariantCulture, "{0}={1}", universalId, quantity);

        /// <summary>
        /// A missing, zero or negative quantity after the bar becomes 1, so A=2 and A=2|0 both give
        /// quantity 1. A piece without = throws IndexOutOfRangeException.
        /// </summary>
        public static ProductFormularModel DeserializeProductFormular (string data) {
            var parts = data.Split ('|');
            var items = parts[0].Split (',').Select (x => DeserializeProductFormularItem (x)).ToList ();
            double quantity = 1;
            if (parts.Length > 1) {
                quantity = double.Parse (parts[1], CultureInfo.InvariantCulture);
                if (quantity <= 0) {
                    quantity = 1;
                }
            }
            return new ProductFormularModel (quantity, items);
        }

        public static ProductFormularItem DeserializeProductFormularItem (string data) {
            var parts = data.Split ('=');
            return new ProductFormularItem (parts[0], double.Parse (parts[1], CultureInfo.InvariantCulture));
        }

        public static string CreateItemKey (SalesItemType type, int itemId, int wholesaleId) => CreateItemKey ((int) type, itemId, wholesaleId);

        public static string CreateItemKey (CartItemType type, int itemId, int wholesaleId) => CreateItemKey ((int) type, itemId, wholesaleId);

        /// <summary>
        /// Joins the three numbers with hyphens, so type 1, item 25 and wholesale 0 give 1-25-0.
        /// The enum overloads pass the enum's integer value.
        /// </summary>
        public static string CreateItemKey (int type, int itemId, int wholesaleId) => string.Format ("{0}-{1}-{2}", type, itemId, wholesaleId);

        public static DateTime GetDefaultLastActivityDate () => DateTime.Now.AddDays (-Configuration.Defaults.Transactors.LastActivityDaysAgo);

        /// <summary>
        /// Drops null and blank parts, joins the rest with single spaces and lowercases, so Ann,
        /// null, Lee gives ann lee.
        /// </summary>
        public static string GetSearchText (params string[] searchParameters) {
            return string.Join (" ", searchParameters.Where (x => !string.IsNullOrWhiteSpace (x))).ToLower ();
        }

        public static readonly StockTypes[] StockInTypes = {
            StockTypes.Supply, StockTypes.AdjustIn, StockTypes.TransferIn, StockTypes.IncentiveIn, StockTypes.PackingIn, StockTypes.UnpackingIn,
            StockTypes.GiftIn, StockTypes.ForwardingBalance, StockTypes.SamplesIn, StockTypes.ProductionIn, StockTypes.ExpenseConsumableIn
        };

        public static readonly StockTypes[] StockOutNoRefundTypes = {
            StockTypes.SupplyRefund, StockTypes.Sales, StockTypes.AdjustOut, StockTypes.ProductionOut, StockTypes.ServiceOut, StockTypes.ComboOut,
            StockTypes.TransferOut, StockTypes.PackingOut, StockTypes.UnpackingOut, StockTypes.GiftOut, StockTypes.SamplesOut, StockTypes.IncentiveOut,
            StockTypes.ExpenseConsumableOut
        };

        /// <summary>
        /// Matches StockOutNoRefundTypes, plus ServiceIn, ComboIn and SalesRefund.
        /// </summary>
        public static readonly StockTypes[] StockOutTypes = {
            StockTypes.SupplyRefund, StockTypes.Sales, StockTypes.AdjustOut, StockTypes.ProductionOut, StockTypes.ServiceOut, StockTypes.ComboOut,
            StockTypes.TransferOut, StockTypes.PackingOut, StockTypes.UnpackingOut, StockTypes.GiftOut, StockTypes.SamplesOut, StockTypes.IncentiveOut,
            StockTypes.ExpenseConsumableOut, StockTypes.ServiceIn, StockTypes.ComboIn, StockTypes.SalesRefund
        };

        public static class Sql {
            /// <summary>
            /// The name is escaped with SQLSerialize before it goes inside the quoted literal.
            /// </summary>
            public static string GetSystemIdDateSql (string database) {
                return "SELECT create_date as Date FROM sys.databases WHERE name = '" + SQLSerialize (database) + "';";
            }

            public static string GetSystemIdSql (DateTime systemKeyDate) {
                var rnd = new Random (systemKeyDate.Millisecond);
                // Reads the yyMMddHHmmssffff stamp as a number, then adds a multiple of 10^15 from
                // 82 to 181 and an eight- or nine-digit offset. Random is seeded with the
                // millisecond, so stamps that share a millisecond value get the same offsets.
                var serial = Convert.ToInt64 (systemKeyDate.ToString ("yyMMddHHmmssffff")) + rnd.Next (82, 182) * 1000000000000000L + rnd.Next (39893498, 993749899);
                // Inserts a row with Id 0 when Consents is empty. Otherwise it sets Serial on
                // every existing row.
                return string.Format ("IF NOT EXISTS(SELECT * FROM Consents) BEGIN  INSERT INTO Consents (Id, Serial, Date) VALUES(0, {0}, GETDATE()); END; ELSE BEGIN UPDATE Consents SET Serial = {0} END;\n", serial);
            }

            /// <summary>
            /// Returns one value: the summed row counts of 22 tables.
            /// </summary>
            public static string GetUsageCountScript () {
                return "\r\n                SELECT (\r\n\t                (SELECT count(*) FROM Journals) + \r\n\t                (SELECT count(*) FROM JournalServices) + \r\n\t                (SELECT count(*) FROM Ledgers) + \r\n\t                (SELECT count(*) FROM Payments) + \r\n\t                (SELECT count(*) FROM StockCountSessions) + \r\n\t                (SELECT count(*) FROM Consultations) + \r\n\t                (SELECT count(*) FROM BankDeposits) + \r\n\t                (SELECT count(*) FROM ChartItems) + \r\n\t                (SELECT count(*) FROM LayAways) + \r\n\t                (SELECT count(*) FROM Invoices) + \r\n\t                (SELECT count(*) FROM Amortizations) + \r\n\t                (SELECT count(*) FROM HealthRecords) + \r\n\t                (SELECT count(*) FROM LabResults) + \r\n\t                (SELECT count(*) FROM Loans) + \r\n\t                (SELECT count(*) FROM OldCosts) + \r\n\t                (SELECT count(*) FROM Payrolls) + \r\n\t                (SELECT count(*) FROM PayrollAdjustments) + \r\n\t                (SELECT count(*) FROM PayrollExemptions) + \r\n\t                (SELECT count(*) FROM PayrollStaffs) + \r\n\t                (SELECT count(*) FROM Productions) + \r\n\t                (SELECT count(*) FROM Reservations) + \r\n\t                (SELECT count(*) FROM RoomBookings)\r\n                );";
            }
        }
    }
}
