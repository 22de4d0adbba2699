/*
 * Stateless helpers shared across the program. They cover stock type groupings, API and payment
 * endpoint lists, SQL literal escaping and script builders, input validation and name cleaning,
 * product formula serialization, and generators for codes and references. Most generators call
 * GetDateCode, which derives a number from the local clock, and either prepend fixed digits or
 * return it unchanged. The array and dictionary properties build a new instance on every read, so
 * callers can change what they get without affecting anyone else.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Utilities;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Common
{
    public static class Utils
    {
        /// <summary>
        /// Stock movement types treated as inbound.
        /// </summary>
        public static readonly StockTypes[] StockInTypes = new[]
        {
            StockTypes.Supply,
            StockTypes.AdjustIn,
            StockTypes.TransferIn,
            StockTypes.IncentiveIn,
            StockTypes.PackingIn,
            StockTypes.UnpackingIn,
            StockTypes.GiftIn,
            StockTypes.ForwardingBalance,
            StockTypes.SamplesIn,
            StockTypes.ProductionIn,
        };

        /// <summary>
        /// Any stock out type without item refund columns
        /// </summary>
        public static readonly StockTypes[] StockOutNoRefundTypes = new[]
        {
            StockTypes.SupplyRefund,

            // STOCK OUT TYPES

            StockTypes.Sales,
            StockTypes.AdjustOut,
            StockTypes.ProductionOut,
            StockTypes.ServiceOut,
            StockTypes.ComboOut,
            StockTypes.TransferOut,
            StockTypes.PackingOut,
            StockTypes.UnpackingOut,
            StockTypes.GiftOut,
            StockTypes.SamplesOut,
            StockTypes.IncentiveOut
        };

        /// <summary>
        /// The same twelve entries as StockOutNoRefundTypes, followed by ServiceIn, ComboIn and
        /// SalesRefund, fifteen in all.
        /// </summary>
        public static readonly StockTypes[] StockOutTypes = new[]
        {
            StockTypes.SupplyRefund,

            // STOCK OUT TYPES

            StockTypes.Sales,
            StockTypes.AdjustOut,
            StockTypes.ProductionOut,
            StockTypes.ServiceOut,
            StockTypes.ComboOut,
            StockTypes.TransferOut,
            StockTypes.PackingOut,
            StockTypes.UnpackingOut,
            StockTypes.GiftOut,
            StockTypes.SamplesOut,
            StockTypes.IncentiveOut,

            StockTypes.ServiceIn,
            StockTypes.ComboIn,
            StockTypes.SalesRefund
        };
        public const string APIKey = "YOUR_API_KEY";

        /// <summary>
        /// Builds a single-entry header dictionary under the name "key" on each read.
        /// </summary>
        public static Dictionary<string, string> ApiKeyHeader
        {
            get
            {
                return new Dictionary<string, string>
                {
                    ["key"] = APIKey
                };
            }
        }

        /// <summary>
        /// Each read allocates a new array, so changing an element never affects later reads; the
        /// other URL properties below behave the same way.
        /// </summary>
        public static APIUrl[] BusinessURLs
        {
            get
            {
                return new[]
                {
                    new APIUrl("http://crm-api.example"),
                    new APIUrl("http://business-api.example"),
                    new APIUrl("http://business-api2.example"),
                    new APIUrl("http://api.vendor.example")
                };
            }
        }

        public static APIUrl[] TestBusinessURLs
        {
            get
            {
                return new[]
                {
                    new APIUrl("https://crm-api-dev.example"),
                    new APIUrl("https://localhost:56031"),
                };
            }
        }

        public static PaymentUrl[] TestPaymentURLs
        {
            get
            {
                return new[]
                {
                    new PaymentUrl("http://payments-dev.example/api"),
                    new PaymentUrl("http://localhost:7149/api"),
                };
            }
        }

        public static PaymentUrl[] PaymentURLs
        {
            get
            {
                return new[]
                {
                    new PaymentUrl("http://pay.vendor.example/api"),
                    new PaymentUrl("http://pay-processor.example/api"),
                };
            }
        }

        [Obsolete]
        public static APIUrl[] CloudURLs
        {
            get
            {
                return new[]
                {
                    new APIUrl("http://cloud-api.example")
                };
            }
        }

        [Obsolete]
        public static APIUrl[] TestCloudURLs
        {
            get
            {
                return new[]
                {
                    new APIUrl("https://cloud-api-dev.example")
                };
            }
        }

        [Obsolete]
        public static APIUrl[] FunctionURLs
        {
            get
            {
                return new[]
                {
                    new APIUrl("https://functions.example/api"),
                };
            }
        }

        [Obsolete]
        public static APIUrl[] TestFunctionURLs
        {
            get
            {
                return new[]
                {
                    new APIUrl("https://functions-dev.example/api")
                };
            }
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a SQL string literal, turning it's into
        /// it''s. Null passes through as null.
        /// </summary>
        public static string SQLSerialize(string rawString)
        {
            return rawString?.Replace("'", "''");
        }

        /// <summary>
        /// true becomes "1" and false becomes "0", matching SQL bit values.
        /// </summary>
        public static string SQLSerialize(bool value)
        {
            return Convert.ToInt32(value).ToString();
        }

        public static string SQLSerialize(DateTime? value)
        {
            // A null date serializes to an empty string, not to the SQL keyword NULL.
            if (value == null) return "";

            return SQLSerialize(value.Value);
        }

        public static string SQLSerialize(DateTime value)
        {
            // Invariant culture keeps English month abbreviations whatever the machine culture.
            // With yyy, a four-digit year prints in full.
            return value.ToString("dd/MMM/yyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string SQLSerialize(IEnumerable<string> ids)
        {
            // Each id is escaped and wrapped in quotes, so ["a", "b'c"] gives 'a','b''c' for an IN
            // list. A null id becomes '' and an empty sequence gives an empty string.
            return string.Join(",", ids.Select(x => $"'{SQLSerialize(x)}'"));
        }

        public static string[] GetUnits()
        {
            // A new array is split from the fixed list on each call, in the list's order.
            return "Ampoule,Bar,Bottle,Can,Capsule,Carton,Crate,Cup,Kg,Pack,Packet,Piece,Roll,Sachet,Strip,Tablet,Tube,Tin,Unit,Vial".Split(',');
        }

        public static string GetHostPW(DateTime date)
        {
            // Joins three parts: the entry at index Month-1 of a twelve-entry list, then @ on even
            // hours or # on odd hours, then the sum of the numbers that the yydd and HHMM format
            // strings produce. Each term has at most four digits, so each fits Int16 and the sum
            // is computed as int.
            return $"{"janizary,febonaci,marchete,apricot,mayback,juanita,julep,augurer,septics,octadic,novele,declaw".Split(',')[date.Month - 1]}{(date.Hour % 2 == 0 ? "@" : "#")}" +
                $"{(Convert.ToInt16(date.ToString("yydd")) + Convert.ToInt16(date.ToString("HHMM")))}";
        }

        public static bool IsSameWeek(DateTime? date1, DateTime? date2)
        {
            return IsSameWeek(date1, date2, DayOfWeek.Monday);
        }

        public static bool IsSameWeek(DateTime? date1, DateTime? date2, DayOfWeek firstDayOfWeek)
        {
            // Either date being null gives false.
            if (date1 != null && date2 != null)
            {
                var calendar = CultureInfo.CurrentCulture.Calendar;
                var week1 = calendar.GetWeekOfYear(date1.Value, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
                var week2 = calendar.GetWeekOfYear(date2.Value, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);

                // Only the week numbers are compared, so dates in different years that share a
                // week number count as the same week.
                return week1 == week2;
            }

            return false;
        }

        public static int GetWeek(DateTime date)
        {
            return GetWeek(date, DayOfWeek.Monday);
        }

        public static int GetWeek(DateTime date, DayOfWeek firstDayOfWeek)
        {
            // With FirstFourDayWeek, week 1 is the first week holding at least four days of the
            // new year, so early January days can report week 52 or 53.
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, firstDayOfWeek);
        }

        public static string GetDateCode()
        {
            // ToFileTime gives local time as 100-nanosecond ticks, an 18-digit number for current
            // clocks.
            var nowCode = DateTime.Now.ToFileTime().ToString();
            var half = nowCode.Length / 2;
            // The first half of the digits is added to the digits after the middle one, which is
            // skipped. For example, 123456789012345678 gives 123456789 + 12345678 = 135802467.
            var refCode = Convert.ToInt64(nowCode.Substring(0, half)) + Convert.ToInt64(nowCode.Substring(half + 1));

            return refCode.ToString();
        }

        public static string GenerateBrandCode()
        {
            // The code generators prepend a fixed five-digit string to GetDateCode, while the
            // reference generators below return GetDateCode unchanged.
            return $"78276{GetDateCode()}";
        }

        public static string GenerateProductCode()
        {
            return $"78277{GetDateCode()}";
        }

        public static string GenerateServiceCode()
        {
            return $"78278{GetDateCode()}";
        }

        public static string GenerateCustomerCode()
        {
            return $"78279{GetDateCode()}";
        }

        public static string GenerateCouponCode()
        {
            return $"{GetDateCode()}";
        }

        public static string GenerateJournalRef()
        {
            return $"{GetDateCode()}";
        }

        public static string GeneratePaymentRef()
        {
            return $"{GetDateCode()}";
        }

        public static string GeneratePaymentRef(DateTime date)
        {
            // Twelve digits in the same yyMMddHHmmss shape that PaymentReference writes for its
            // date segment.
            return date.ToString("yyMMddHHmmss");
        }

        public static string GenerateOrderRef()
        {
            return $"{GetDateCode()}";
        }

        public static string GenerateLayAwayTag()
        {
            return $"{GetDateCode()}";
        }

        public static string GenerateCountSessionRef()
        {
            return $"{GetDateCode()}";
        }

        public static string GenerateInvoiceNo(InvoiceTypes type)
        {
            // PreSales invoices get an empty number; every other type gets a fresh date code.
            if (type != InvoiceTypes.PreSales)
            {
                return $"{GetDateCode()}";
            }

            return string.Empty;
        }

        public static string GenerateReceiptNo(int id)
        {
            var numericCount = 5;
            // The id is padded to at least seven digits. The last five stay numeric and the
            // leading part becomes letters. 1234567 gives M34567, 42 gives A00042, and 12345678
            // gives ET45678 because 123 = 4×26+19.
            var outletCode = id.ToString("0000000");
            var alphaValue = Convert.ToInt64(outletCode.Substring(0, outletCode.Length - numericCount));

            return $"{ConvertToAlpha(alphaValue)}{outletCode.Substring(outletCode.Length - numericCount)}";
        }

        public static string ConvertToAlpha(long value)
        {
            char[] highLetter = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

            var reversedStrBuilder = new StringBuilder();
            do
            {
                // Base 26 with A as zero, building from the least significant letter: 0 gives A,
                // 25 gives Z, 26 gives BA. The do-while ensures zero still yields one letter.
                reversedStrBuilder.Insert(0, highLetter[value % 26]);
                value /= 26;
            } while (value > 0);

            return reversedStrBuilder.ToString();
        }

        public static string GenerateAppointmentRef(DateTime date)
        {
            // Ten digits at minute precision, so two calls within the same minute return the same
            // reference.
            return $"{date:yyMMddHHmm}";
        }

        public static int GeneratePayrollId(DateTime date)
        {
            // yyy prints a four-digit year in full, followed by two month digits, giving a
            // six-digit yyyyMM number.
            return Convert.ToInt32($"{date:yyyMM}");
        }

        public static class Sql
        {
            public static string GetSystemIdDateSql(string database)
            {
                // SQL Server query for the creation date of the named database. The name is
                // escaped before it is placed in the literal.
                return $"SELECT create_date as Date FROM sys.databases WHERE name = '{SQLSerialize(database)}';";
            }

            public static string GetSystemIdSql(DateTime systemKeyDate)
            {
                // Seeding with the date's millisecond makes the serial depend only on
                // systemKeyDate, so the same date always yields the same serial.
                Random systemKeyRan = new Random(systemKeyDate.Millisecond);

                // A 16-digit timestamp, plus 82 to 181 times 10^15, plus a number from the second
                // range, stays far below the Int64 maximum.
                var serial = Convert.ToInt64(systemKeyDate.ToString("yyMMddHHmmssffff")) + (systemKeyRan.Next(82, 182) * 1000000000000000) + systemKeyRan.Next(39893498, 993749899);

                // Inserts row 0 when Consents is empty; otherwise overwrites Serial on every
                // existing row.
                return $"IF NOT EXISTS(SELECT * FROM Consents) " +
                    $"BEGIN " +
                    $"  INSERT INTO Consents (Id, Serial, Date) VALUES(0, {serial}, GETDATE()); " +
                    $"END; " +
                    $"ELSE " +
                    $"BEGIN " +
                    $"UPDATE Consents SET Serial = {serial} END;\n";
            }

            public static string GetUsageCountScript()
            {
                // Produces a single scalar: the sum of row counts across all listed tables.
                return @"
                SELECT (
	                (SELECT count(*) FROM Journals) + 
	                (SELECT count(*) FROM JournalServices) + 
	                (SELECT count(*) FROM Ledgers) + 
	                (SELECT count(*) FROM Payments) + 
	                (SELECT count(*) FROM StockCountSessions) + 
	                (SELECT count(*) FROM Consultations) + 
	                (SELECT count(*) FROM BankDeposits) + 
	                (SELECT count(*) FROM ChartItems) + 
	                (SELECT count(*) FROM LayAways) + 
	                (SELECT count(*) FROM Invoices) + 
	                (SELECT count(*) FROM Amortizations) + 
	                (SELECT count(*) FROM HealthRecords) + 
	                (SELECT count(*) FROM LabResults) + 
	                (SELECT count(*) FROM Loans) + 
	                (SELECT count(*) FROM OldCosts) + 
	                (SELECT count(*) FROM Payrolls) + 
	                (SELECT count(*) FROM PayrollAdjustments) + 
	                (SELECT count(*) FROM PayrollExemptions) + 
	                (SELECT count(*) FROM PayrollStaffs) + 
	                (SELECT count(*) FROM Productions) + 
	                (SELECT count(*) FROM Reservations) + 
	                (SELECT count(*) FROM RoomBookings)
                );";
            }
        }

        /// <summary>
        /// Validates that the phone number consists of at least nine digits.
        /// </summary>
        /// <param name="phoneNumber">The phone number input by the user.</param>
        /// <returns>Returns true if successful.</returns>
        public static bool IsValidPhoneNumber(string phoneNumber)
        {
            // Besides the nine-digit minimum, \d also accepts non-ASCII Unicode digits. Spaces,
            // '+' and dashes fail the match, and a null argument makes IsMatch throw
            // ArgumentNullException.
            Regex regexObj = new Regex(@"^\d{9,}$");

            // Return the validated phone number matching, by determining if the inputted phone number matches the regular expression.
            return regexObj.IsMatch(phoneNumber);
        }

        /// <summary>
        /// Validatest the email address for invalid mail input.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public static bool IsValidateEmailAddress(string emailAddress)
        {
            // The last label must be 2 to 4 word characters, so longer top-level domains are
            // rejected.
            Regex regexObj = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$");

            return regexObj.IsMatch(emailAddress);
        }

        public static bool IsValidateUsername(string username)
        {
            // Accepts only ASCII letters and digits, with at least one character, so an empty
            // string fails.
            Regex regexObj = new Regex(@"^[a-zA-Z0-9]+$");

            return regexObj.IsMatch(username);
        }

        public static string CleanName(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;

            // Keeps ASCII letters, digits, whitespace, hyphens and apostrophes and drops
            // everything else.
            string cleanName = Regex.Replace(input, @"[^a-zA-Z0-9\s\-']", "");
            // Whitespace runs collapse to one space before trimming, so "  a \t b " becomes "a b".
            cleanName = Regex.Replace(cleanName, @"\s+", " ").Trim();

            return cleanName;
        }

        public static string CreateFileName(string input)
        {
            // Apostrophes are dropped and spaces become hyphens. The two hyphen passes shrink "A -
            // B" from A---B to A--B to A-B, then it is lowercased to a-b.
            string cleanName = CleanName(input)
                .Replace("'", "")
                .Replace(".", "")
                .Replace(",", "")
                .Replace("&", "")
                .Replace(" ", "-")
                .Replace("--", "-")
                .Replace("--", "-");

            return cleanName.ToLower();
        }

        public static bool IsValidExpiryDate(DateTime? expiryDate, bool enforceExpiry, DateTime now)
        {
            // Null passes only when expiry is not enforced. A value must fall between now and one
            // hundred years after now, both ends inclusive.
            if (!enforceExpiry && expiryDate == null)
            {
                return true;
            }
            else if (enforceExpiry && expiryDate == null)
            {
                return false;
            }
            else if (expiryDate != null)
            {
                if (expiryDate < now || expiryDate > now.AddYears(100))
                {
                    return false;
                }
            }
            return true;
        }

        public static Dictionary<int, string> GetQualifications()
        {
            // A new dictionary is built on each call, keyed 0 to 8.
            return new Dictionary<int, string>
            {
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

        /// <summary>
        /// Any id at or below the configured default counts, not just an exact match.
        /// </summary>
        public static bool IsOpenMarket(int id) => id <= Configuration.Defaults.Transactors.OpenMarket;

        public static bool IsCashCustomer(int id) => id <= Configuration.Defaults.Transactors.CashCustomer;

        /// <summary>
        /// The first occurrence keeps its name and each repeat gets a counter. For example, a, a,
        /// a, b gives a, "a 1", "a 2", b. A null element makes ContainsKey throw.
        /// </summary>
        public static List<string> FindAndRenameDuplicates(IEnumerable<string> strings)
        {
            var counts = new Dictionary<string, int>();
            var result = new List<string>();

            foreach (var str in strings)
            {
                if (counts.ContainsKey(str))
                {
                    counts[str]++;
                    result.Add($"{str} {counts[str] - 1}");
                }
                else
                {
                    counts[str] = 1;
                    result.Add(str);
                }
            }

            return result;
        }

        public static string DecorateConnectionWithTrust(string connectionString)
        {
            // When Search reports no TrustServerCertificate setting, trailing whitespace and
            // semicolons are trimmed before appending, so "Server=x;" becomes
            // "Server=x;TrustServerCertificate=True;".
            if (!connectionString.Search("TrustServerCertificate"))
            {
                connectionString = $"{connectionString.Trim().TrimEnd(';')};TrustServerCertificate=True;";
            }

            return connectionString;
        }

        public static string SerializeProductFormular(ProductFormularModel model)
        {
            // Items (P1, 2) and (P2, 0.5) with quantity 3 give P1=2,P2=0.5|3. Item quantities use
            // invariant culture, while the trailing quantity uses the current culture.
            return $"{string.Join(",", model.Items.Select(x => SerializeProductFormularItem(x)))}|{model.Quantity}";
        }

        public static string SerializeProductFormularItem(ProductFormularItem model)
        {
            return SerializeProductFormularItem(model.Id, model.Quantity);
        }

        public static string SerializeProductFormularItem(string universalId, double quantity)
        {
            return $"{universalId}={quantity.ToString(CultureInfo.InvariantCulture)}";
        }

        public static ProductFormularModel DeserializeProductFormular(string data)
        {
            // Without a '|' segment the quantity defaults to 1, and a parsed value of zero or less
            // also becomes 1. The trailing quantity is parsed with the current culture, matching
            // how it is written.
            var parts = data.Split('|');

            var items = parts[0].Split(',').Select(x => DeserializeProductFormularItem(x)).ToList();

            double quantity = 1;

            if (parts.Length > 1)
            {
                quantity = double.Parse(parts[1]);

                if (quantity <= 0) quantity = 1;
            }

            return new ProductFormularModel(quantity, items);
        }

        public static ProductFormularItem DeserializeProductFormularItem(string data)
        {
            // Each entry must contain '='; otherwise reading parts[1] throws
            // IndexOutOfRangeException.
            var parts = data.Split('=');

            return new ProductFormularItem(parts[0], double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        public static string CreateItemKey(SalesItemType type, int itemId, int wholesaleId)
        {
            // Both enum overloads cast to int, so SalesItemType and CartItemType values with the
            // same number produce the same key.
            return CreateItemKey((int)type, itemId, wholesaleId);
        }

        public static string CreateItemKey(CartItemType type, int itemId, int wholesaleId)
        {
            return CreateItemKey((int)type, itemId, wholesaleId);
        }

        public static string CreateItemKey(int type, int itemId, int wholesaleId)
        {
            // Produces "type-itemId-wholesaleId", so type 2, item 15 and wholesale 0 give 2-15-0.
            return $"{type}-{itemId}-{wholesaleId}";
        }

        /// <summary>
        /// Counts back the configured number of days from the local current time.
        /// </summary>
        public static DateTime GetDefaultLastActivityDate () => DateTime.Now.AddDays (-Configuration.Defaults.Transactors.LastActivityDaysAgo);
    }
}
